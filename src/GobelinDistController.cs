/*
 * Drives a ranged enemy that chases a player over the NavMesh and fires projectiles. Start picks a
 * target: a random player in multiplayer, otherwise the last active player found. Update keeps the
 * agent heading toward it and re-targets when the single-player target goes inactive. The trigger
 * callbacks stop the agent and fire the Attack animation trigger while the target is in range.
 * When HP reaches 0 the enemy tells its spawner once, stops, and is destroyed about three seconds
 * later.
 */
using UnityEngine;
using UnityEngine.AI;

public class GobelinDistController : MonoBehaviour {

    GameObject target;

    [SerializeField]
    float speed;

    [SerializeField]
    private GameObject projectile;

    [SerializeField]
    float projectileForce;

    NavMeshAgent agent;
    /// <summary>
    /// Lowered by TakeDamage with no floor; any value at or below 0 counts as dead.
    /// </summary>
    private int HP = 100;

    Animator anim;

    bool isDead;
    [HideInInspector]
    public GameObject spawner;
    /// <summary>
    /// Seconds since death; once past 3 the object is destroyed.
    /// </summary>
    float depopTimer;

    // Use this for initialization
    void Start() {
        agent = GetComponent<NavMeshAgent>();

        anim = GetComponent<Animator>();

        if (GameManager.instance.isMultiplayer) {
            //Recupérer tous les joueurs
            GameObject[] player = GameObject.FindGameObjectsWithTag("Player");
            //Choisir aléatoirement un joueur comme cible
            if (player.Length > 0)
                ChangeTarget(player[Random.Range(0, player.Length)]);
        } else {
            // Every active player is passed to ChangeTarget in turn, so the last active one found
            // ends up as the target.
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

            // With no active player found the target stays null, and the enemy stays where it is.
            if (target != null)
                agent.SetDestination(target.transform.position);
        } else {
            target = null;
            agent.speed = 0;
            agent.SetDestination(transform.position);

            depopTimer += Time.deltaTime;
            if (depopTimer > 3) {
                Destroy(this.gameObject);
            }
        }

        // Runs after the movement step, so the death takes effect from the next frame; isDead
        // makes the spawner's count drop only once. spawner must be set, as Spawner does when it
        // creates this enemy.
        if (HP <= 0 && !isDead) {
            isDead= true;
            spawner.GetComponent<Spawner>().incrementActiveEnemy(false);
        }
    }

    void Attack() {
        if (target == null)
            return;
        GameObject proj = Instantiate(projectile, transform.position, Quaternion.identity);

        proj.transform.forward = (transform.position - target.transform.position);
        // Force is the unnormalized offset times projectileForce, so it grows with distance: 10
        // units away with projectileForce 50 gives a push of 500.
        proj.GetComponentInChildren<Rigidbody>().AddForce((target.transform.position - this.transform.position) * projectileForce);
    }

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject == target) {
            anim.SetTrigger("Attack");
            // Entering the target's trigger halts the agent so it stands and attacks;
            // OnTriggerExit and ChangeTarget put the speed back to 5.5.
            agent.speed = 0;
        }
    }

    private void OnTriggerStay(Collider other) {
        if (other.gameObject == target) {
            anim.SetTrigger("Attack");
        }
    }

    private void OnTriggerExit(Collider other) {
        if (other.gameObject == target) {
            agent.speed = 5.5f;
        }
    }

    public void ChangeTarget(GameObject newTarget) {
        target = newTarget;
        agent.speed = 5.5f;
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
