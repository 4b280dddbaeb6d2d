/*
 * Runs a goblin enemy. Start scales HP and damage from the difficulty tables, passes the damage to
 * the child EnemyWeapon and picks a target player. Update switches away from an inactive target,
 * chases the current one and counts down the hit cooldown. When HP reaches zero it reports the
 * kill to the spawner and, on the next frame, replaces the goblin with a ragdoll. The trigger
 * callbacks stop the goblin and start attacks near the target. Damage reaches the player either
 * through the weapon hurtbox, via StartAttack and EndAttack, or directly through Attack.
 */
using UnityEngine;
using UnityEngine.AI;

public class GobelinController : MonoBehaviour
{
    int HP;
    int DMGValue;
    /// <summary>
    /// These tables are indexed by the difficulty cast to int. For example, index 2 gives 100 HP
    /// and 25 damage.
    /// </summary>
    int[] HPtable = new int[] { 10, 50, 100, 150, 250, 500, 750 };
    int[] DMGValuetable = new int[] { 5, 10, 25, 50, 100, 200, 200 };
    [SerializeField] GameObject target;
    [SerializeField]private float speed;
    [SerializeField]private GameObject Ragdoll;
    PlayerController targetManager = null;
    NavMeshAgent agent;
    Animator anim;
    bool isDead = false;
    [HideInInspector]
    public GameObject spawner = null;
    float invulTimer = 0;
    EnemyWeapon weapon;
    public bool hitted = false;
    // Use this for initialization
    void Start ()
    {
        GameManager gManager = FindObjectOfType<GameManager>();
        HP = HPtable[(int)gManager.difficulty];
        DMGValue = DMGValuetable[(int)gManager.difficulty];
        gameObject.GetComponentInChildren<EnemyWeapon>().SetDamageValue(DMGValue);

        if (GameObject.FindGameObjectsWithTag ("Player") != null)
        {
            agent = GetComponent<NavMeshAgent>();
            anim = GetComponent<Animator>();
            weapon = GetComponentInChildren<EnemyWeapon>();
            if (GameManager.instance.isMultiplayer)
            {
                GameObject[] targets = GameObject.FindGameObjectsWithTag ("Player");
                // The length check keeps Random.Range(0, 0) from indexing an empty array.
                if (targets.Length > 0)
                    ChangeTarget (targets[Random.Range(0,targets.Length)]);
                if (target != null)
                    targetManager = target.GetComponent<PlayerController> ();
            }else {
                GameObject[] targets = GameObject.FindGameObjectsWithTag("Player");
                foreach (GameObject t in targets)
                {
                    if (t.GetComponent<PlayerController>() != null && t.GetComponent<PlayerController>().IsActif)
                        ChangeTarget(t);
                }
                // If no player is active, target stays null and the goblin stays where it is.
                if (target != null)
                    targetManager = target.GetComponent<PlayerController> ();
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
	
    // Update is called once per frame
    void Update ()
    {
        // Velocity is sent to the animator every frame, even on the frame the goblin dies.
        anim.SetFloat ("Velocity", agent.velocity.magnitude);
        if (!isDead)
        {
            if(target != null)
            {
                if (!target.GetComponent<PlayerController>().IsActif)
                {
                    GameObject[] targets = GameObject.FindGameObjectsWithTag("Player");
                    foreach (GameObject t in targets)
                    {
                        if (t.GetComponent<PlayerController>() != null && t.GetComponent<PlayerController>().IsActif)
                            ChangeTarget(t);
                    }
                }
            }
            if (target != null)
                agent.SetDestination (target.transform.position);
        }else
        {
            // This runs on the frame after isDead is set. It spawns the ragdoll at the goblin's
            // position and destroys the goblin.
            target = null;
            agent.speed = 0f;
            agent.SetDestination (transform.position);
            Instantiate(Ragdoll, transform.position, Quaternion.identity);
            Destroy (gameObject);
        }
        // The !isDead guard makes the spawner counters update only once. spawner must have been
        // assigned by whoever created the goblin.
        if (HP <= 0 && !isDead)
        {
            isDead = true;
            spawner.GetComponent<Spawner>().incrementActiveEnemy(false);
            spawner.GetComponent<Spawner>().incrementEnemyKilled();
        }
        if(hitted)
        {
            invulTimer += Time.deltaTime;
            if(invulTimer > 1.5f)
            {
                invulTimer = 0;
                hitted = false;
            }
        }
    }
    /// <summary>
    /// This path damages the stored target's PlayerController directly, separately from the weapon
    /// hurtbox.
    /// </summary>
    private void Attack()
    {
        targetManager.TakeDamage (DMGValue);
    }

    public void StartAttack()
    {
        weapon.ActivateHurtBox();
    }

    public void EndAttack()
    {
        weapon.DisableHurtBox();
    }

    /// <summary>
    /// Reaching the target stops the goblin and starts an attack. An avoidancePriority of 0 makes
    /// it the most important agent in NavMesh avoidance, so others steer around it.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == target)
        {
            transform.LookAt (target.transform);
            anim.SetTrigger ("Attack");
            agent.speed = 0f;
            agent.avoidancePriority  = 0;
        }

    }
    /// <summary>
    /// The attack trigger is set again on every physics step while the target stays inside.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject == target)
        {
            transform.LookAt(target.transform);
            anim.SetTrigger("Attack");
        }
    }
    /// <summary>
    /// When the target leaves, the goblin resumes the chase at its serialized speed.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject == target)
        {
            agent.speed = speed;
        }
    }
    void UpdateTargetManager(){
        targetManager = target.GetComponent<PlayerController>();
    }
    /// <summary>
    /// This keeps targetManager in step with target, which Attack relies on, and restores the chase
    /// speed.
    /// </summary>
    public void ChangeTarget(GameObject newTarget){
        target = newTarget;
        UpdateTargetManager ();
        agent.speed = speed;
    }

    public int GetHP()
    {
        return HP;
    }
    public void SetHP(int newHP)
    {
      HP = newHP;
    }

    /// <summary>
    /// Unlike the boss, the goblin takes damage at any time. Between cooldowns only one non-magic
    /// hit counts.
    /// </summary>
    public void TakeDamage(int dmg, bool magic = false)
    {
        if(!hitted || magic)
        {
            hitted = true;
            HP -= dmg;
        }
    }

    /// <summary>
    /// HP is reset to the full table value. For example, index 5 sets 500 HP no matter how much
    /// damage was already taken.
    /// </summary>
    public void UpdateDifficulty(int difficultyIndex)
    {
        HP = HPtable[difficultyIndex];
        DMGValue = DMGValuetable[difficultyIndex];
        gameObject.GetComponentInChildren<EnemyWeapon>().SetDamageValue(DMGValue);
    }
}
