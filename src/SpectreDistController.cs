/*
 * Controls a ranged enemy that moves like the spectre, translating its transform toward its target
 * each frame, and fires a projectile at it. Target selection follows the same rules: a random
 * player in multiplayer, otherwise the last active player, chosen again when that player goes
 * inactive. The trigger callbacks stop it and fire the Attack animation trigger while the target
 * is inside, then restore moveSpeed on exit. When HP first drops to 0 it marks itself dead and
 * lowers its spawner's live count.
 */
using UnityEngine;
using UnityEngine.AI;

public class SpectreDistController : MonoBehaviour {

    GameObject target;

    [SerializeField]
    float speed;
    [SerializeField]
    private float moveSpeed;
    private int HP = 100;
    [SerializeField]
    private GameObject projectile;
    [SerializeField]
    float projectileForce;

    NavMeshAgent agent;
    Animator anim;
    bool isDead;

    [HideInInspector]
    public GameObject spawner;

    // Use this for initialization
    void Start() {
        anim = GetComponent<Animator>();

        if (GameManager.instance.isMultiplayer) {
            //Recupérer tous les joueurs
            GameObject[] player = GameObject.FindGameObjectsWithTag("Player");
            //Choisir aléatoirement un joueur comme cible
            ChangeTarget(player[Random.Range(0, player.Length)]);
        } else {
            foreach (GameObject p in GameObject.FindGameObjectsWithTag("Player")) {
                if (p.GetComponent<PlayerController>() != null && p.GetComponent<PlayerController>().IsActif == true) {
                    ChangeTarget(p);
                }
            }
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

            transform.LookAt(target.transform.position);

            Vector3 v = Vector3.forward;
            v.y = Vector3.Normalize(target.transform.position - this.transform.position).y;
            // Translate uses local space, so the step follows the facing set by LookAt; the
            // distance is speed per frame.
            transform.Translate(Vector3.Normalize(v) * speed);
        } else {
            target = null;
            speed = 0;
        }

        // isDead guards this so the spawner's count drops only once; spawner must be set, as
        // Spawner does on creation.
        if (HP <= 0 && !isDead) {
            isDead = true;
            spawner.GetComponent<Spawner>().incrementActiveEnemy(false);
        }
    }

    void Attack() {
        GameObject proj = Instantiate(projectile, transform.position, Quaternion.identity);

        // The projectile's Rigidbody must be on its root object; the push grows with distance,
        // e.g. 4 units away with projectileForce 100 gives 400.
        proj.GetComponent<Rigidbody>().AddForce((target.transform.position - this.transform.position) * projectileForce);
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

    public void ChangeTarget(GameObject newTarget) {
        target = newTarget;
        // Retargeting resumes movement at moveSpeed, even if the enemy was stopped in range.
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
