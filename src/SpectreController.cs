/*
 * Controls a melee enemy that moves straight at its target by translating its transform each frame
 * instead of using a NavMesh. Start and Update choose the target the same way as the other enemy
 * controllers, and targetManager follows the target's PlayerController. Entering the target's
 * trigger stops the enemy and fires the Attack animation trigger; Attack deals 25 damage through
 * targetManager. When HP reaches 0 it stops moving and tells its spawner once.
 */
using UnityEngine;

public class SpectreController : MonoBehaviour {

    [SerializeField]
    private float speed;
    [SerializeField]
    private float moveSpeed;
    private int HP = 100;
    private int DMGValue = 25;

    private GameObject target;
    private PlayerController targetManager;

    Animator anim;
    bool isDead;

    [HideInInspector]
    public GameObject spawner;
    
    // Use this for initialization
    void Start() {
        anim = GetComponent<Animator>();

        // Needs at least one Player-tagged object, since the random index is taken from the array;
        // Random.Range with ints excludes the upper bound, so any player can be picked.
        if (GameManager.instance.isMultiplayer) {
            //Recupérer tous les joueurs
            GameObject[] player = GameObject.FindGameObjectsWithTag("Player");
            //Choisir aléatoirement un joueur comme cible
            ChangeTarget(player[Random.Range(0, player.Length)]);
            targetManager = target.GetComponent<PlayerController>();
        } else {
            foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player")) {
                if (p.GetComponent<PlayerController>() != null && p.GetComponent<PlayerController>().IsActif == true) {
                    ChangeTarget(p);
                }
            }
            targetManager = target.GetComponent<PlayerController>();
        }
    }

    // Update is called once per frame
    void Update() {
        if (!isDead) {
            if (!GameManager.instance.isMultiplayer && target != null) {
                if (!target.GetComponent<PlayerController>().IsActif) {
                    foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player")) {
                        if (p.GetComponent<PlayerController>() != null && p.GetComponent<PlayerController>().IsActif == true) {
                            ChangeTarget(p);
                        }
                    }
                }
            }

            // Movement is speed units per frame, not per second. v keeps local forward and takes
            // its y from the direction to the target: a target level with the enemy gives v = (0,
            // 0, 1).
            transform.LookAt(target.transform.position);

            Vector3 v = Vector3.forward;
            v.y = Vector3.Normalize(target.transform.position - this.transform.position).y;
            transform.Translate(Vector3.Normalize(v) * speed);
        } else {
            // With isDead set, the movement branch no longer runs and speed stays 0.
            target = null;
            speed = 0;
        }

        if (HP <= 0 && !isDead) {
            isDead = true;
            spawner.GetComponent<Spawner>().incrementActiveEnemy(false);
        }
    }

    void Attack() {
        targetManager.TakeDamage(DMGValue);
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject == target) { 
            anim.SetTrigger("Attack");
            speed = 0;
        }
    }

    private void OnTriggerStay(Collider other) {
        if (other.gameObject == target) {
            anim.SetTrigger("Attack");
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.gameObject == target) {
            speed = moveSpeed;
        }
    }

    void UpdateTargetManager() {
        targetManager = target.GetComponent<PlayerController>();
    }

    /// <summary>
    /// Refreshing targetManager here keeps Attack hitting the current target after a retarget.
    /// </summary>
    public void ChangeTarget(GameObject newTarget) {
        target = newTarget;
        UpdateTargetManager();
        speed = moveSpeed;
    }

    public int GetHP() {
        return HP;
    }

    public void SetHP(int newHP) {
        HP = newHP;
    }

    public void TakeDamage(int dmg) {
        HP -= dmg;
    }
}
