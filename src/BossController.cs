/*
 * Drives the boss: it chases one player across the NavMesh, swings a hammer at them and can only
 * be hurt while it is vulnerable. Start sets the speed and the weapon damage from the GameManager
 * difficulty and picks a target. Update then handles jump animations on off-mesh links, switching
 * targets when the current one goes inactive, chasing, the hit cooldown, the end of vulnerability
 * and the death countdown. The trigger and collision callbacks start attacks and make the boss
 * vulnerable when it meets a PowerAttack object. isAttacking is cleared only by EndAttack, so
 * every attack must be followed by EndAttack before another can start.
 */
using UnityEngine;
using UnityEngine.AI;

public class BossController : MonoBehaviour
{
    /// <summary>
    /// TakeDamage lowers this value. Update checks it for zero or less only at the end of the
    /// frame, so the death branch runs from the next frame.
    /// </summary>
    int HP = 150;
    int DMGValue = 35;
    /// <summary>
    /// Index 0 is used for difficulties below NO_MERCY_VERY_HARD and index 1 for that difficulty
    /// and above.
    /// </summary>
    int[] DMGTable = new int[2] {35, 1000};
    GameObject target = null;
    NavMeshAgent agent;
    Animator anim;
    bool isDead = false;
    [SerializeField] private Collider hammerCollider = null;
    [SerializeField] private Collider attackRange = null;
    bool isVulnerable = false;
    float deathTimer = 0;
    float timer = 0;
    [SerializeField] private float vulnerableTime;
    /// <summary>
    /// This table is indexed by the difficulty cast to int, so seven entries cover difficulty
    /// values 0 to 6. For example, index 4 gives a speed of 7.5.
    /// </summary>
    float[] speedTable = {5.5f, 5.5f, 5.5f, 6.5f, 7.5f, 8.5f, 10};
    float speed = 5.5f;
    [SerializeField] private Transform IKTarget = null;
    /// <summary>
    /// TakeDamage sets this flag, and Update clears it once invulTimer passes 1.5 seconds. While it
    /// is set, non-magic hits are ignored.
    /// </summary>
    public bool hitted = false;
    float invulTimer = 0;
    bool isAttacking;
    bool jumping;


    // Use this for initialization
    void Start ()
    {
        speed = speedTable[(int) GameManager.instance.difficulty];
        // This uses enum ordering, so every difficulty at or above NO_MERCY_VERY_HARD gets the
        // higher damage entry.
        if(GameManager.instance.difficulty >= Difficulty.NO_MERCY_VERY_HARD)
        {
            DMGValue = DMGTable[1];
            gameObject.GetComponentInChildren<BossWeapon>().DMGValue = DMGValue;
        }
        else
        {
            DMGValue = DMGTable[0];
            gameObject.GetComponentInChildren<BossWeapon>().DMGValue = DMGValue;
        }
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        if (GameManager.instance.isMultiplayer)
        {
            GameObject[] targets = GameObject.FindGameObjectsWithTag ("Player");
            ChangeTarget (targets[Random.Range(0,targets.Length)]);
            
        }else
        {
            GameObject[] targets = GameObject.FindGameObjectsWithTag ("Player");
            // ChangeTarget overwrites the target on each match, so the last active player in the
            // returned array becomes the target.
            foreach(GameObject t in targets)
            {
                if(t.GetComponent<PlayerController>() != null && t.GetComponent<PlayerController>().IsActif)
                    ChangeTarget(t);
            }
        }

    }
	
    // Update is called once per frame
    void Update ()
    {
        // On the first frame on a link, automatic traversal is turned off and the jump trigger
        // fires. The jumping flag keeps the trigger from firing again on that link.
        // ActivateOffMesh turns traversal back on. The landing trigger fires once the agent has
        // left the link.
        if (agent.isOnOffMeshLink)
        {
            if (!jumping)
            {
                agent.autoTraverseOffMeshLink = false;
                anim.SetTrigger("Jump_Impulse");
                KillVelocity();
                jumping = true;
            }
        } else if (jumping)
        {
            anim.SetTrigger("Boss_Recep");
            jumping = false;
        }
        if (!isDead)
        {
            if(target != null)
            {
                // The boss switches to the last active player found. If none is active, it keeps
                // its current target.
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
            // While the boss is vulnerable its destination is not refreshed. The branch further
            // down also holds agent.speed at 0 during that time.
            if (!isVulnerable)
            {
                agent.SetDestination (target.transform.position);
                anim.SetFloat ("Velocity", agent.velocity.magnitude);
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

        // A dead boss keeps speed 0. After more than 2 seconds it reports the win to the
        // PauseCanvas_Script under the GameController object and destroys itself.
        if(isDead)
        {
            target = null;
            agent.speed = 0f;
            deathTimer += Time.deltaTime;
            if (deathTimer > 2) {
				GameObject.FindGameObjectWithTag ("GameController").GetComponentInChildren<PauseCanvas_Script> ().WinCondition();
                Destroy (gameObject);
            }
        }

        // Vulnerability lasts vulnerableTime seconds. After that the timer resets, the chase
        // resumes at the difficulty speed and the animator's Vulnerable flag goes back to false.
        if (!isDead && isVulnerable)
        {
            agent.speed = 0f;
            timer += Time.deltaTime;
            if (timer >= vulnerableTime)
            {
                timer = 0;
                isVulnerable = false;
                agent.SetDestination (target.transform.position);
                agent.speed = speed;
                anim.SetBool ("Vulnerable", isVulnerable);
            }
        }

        if (HP <= 0)
        {
            isDead = true;
        }
    }
    /// <summary>
    /// This turns the hammer red and enables its collider. The BossWeapon on the child applies the
    /// damage when the hammer's trigger touches a player.
    /// </summary>
    void Attack()
    {
        hammerCollider.enabled = true;
        hammerCollider.gameObject.GetComponent<MeshRenderer>().material.color = Color.red;
    }
    /// <summary>
    /// This clears isAttacking so OnTriggerStay can start the next attack. It spawns three effects
    /// at the hammer's horizontal position: an impact, a rune 0.05 above the boss's feet and
    /// lightning 10 units up. It also restores the chase speed and disarms the hammer.
    /// </summary>
    void EndAttack()
    {
        isAttacking = false;
        Instantiate(PrefabManager.instance.bossChocVFX, hammerCollider.transform.position, Quaternion.identity).AddComponent<DestroyParticule>();
        Instantiate(PrefabManager.instance.bossRuneVFX, new Vector3(hammerCollider.transform.position.x, transform.position.y+0.05f, hammerCollider.transform.position.z), Quaternion.identity).AddComponent<DestroyParticule>();
        Instantiate(PrefabManager.instance.fxLightning, new Vector3(hammerCollider.transform.position.x, transform.position.y+10, hammerCollider.transform.position.z), Quaternion.identity);
        agent.speed = speed;
        hammerCollider.enabled = false;
        hammerCollider.gameObject.GetComponent<MeshRenderer>().material.color = Color.white;

    }
    public void setVurnerable(bool state)
    {
        isVulnerable = state;
    }

    /// <summary>
    /// When the target enters, the boss stops and faces it. A PowerAttack within 4 units makes the
    /// boss vulnerable, but only if it is not vulnerable already.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == target)
        {
            transform.LookAt (target.transform);
            agent.speed = 0f;
        }
        if(other.gameObject.CompareTag("PowerAttack") && Vector3.Magnitude(other.transform.position - transform.position) < 4 && !isVulnerable)
        {
            isVulnerable = true;
            anim.SetBool("Vulnerable", isVulnerable);
            anim.SetTrigger("BecomeVulnerable");
        }
    }
    /// <summary>
    /// Only one attack starts per isAttacking cycle, which EndAttack ends.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject == target && !isAttacking)
        {
            transform.LookAt (target.transform);
            anim.SetTrigger ("Attack");
            isAttacking = true;
        }

    }

    private void OnTriggerExit(Collider other)
    {
    }
    /// <summary>
    /// Unlike the trigger path, this one has no distance check, so any collision with a PowerAttack
    /// counts.
    /// </summary>
    private void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.CompareTag("PowerAttack") && !isVulnerable)
        {
            isVulnerable = true;
            anim.SetBool("Vulnerable", isVulnerable);
            anim.SetTrigger("BecomeVulnerable");
        }
    }
    /// <summary>
    /// This also restores agent.speed, which undoes the stop set in OnTriggerEnter.
    /// </summary>
    public void ChangeTarget(GameObject newTarget){
        target = newTarget;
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
    /// Damage only lands while the boss is vulnerable. For example, a non-magic hit of 20 takes HP
    /// from 150 to 130, and further non-magic hits are dropped until Update clears hitted 1.5
    /// seconds later. Magic hits always land but leave invulTimer unchanged.
    /// </summary>
    public void TakeDamage(int dmg, bool magic = false)
    {
        if (isVulnerable)
        {
            if(!hitted || magic){
                hitted = true;
                HP -= dmg;
            }
        }
    }

    /// <summary>
    /// This changes only the stored speed and the damage. The agent picks up the new speed at the
    /// next ChangeTarget, EndAttack or end of vulnerability. HP is left as it is.
    /// </summary>
    public void UpdateDifficulty(int difficultyIndex)
    {
        speed = speedTable[difficultyIndex];
        if (difficultyIndex >= (int)Difficulty.NO_MERCY_VERY_HARD)
        {
            DMGValue = DMGTable[1];
            gameObject.GetComponentInChildren<BossWeapon>().DMGValue = DMGValue;
        }
        else
        {
            DMGValue = DMGTable[0];
            gameObject.GetComponentInChildren<BossWeapon>().DMGValue = DMGValue;
        }
    }

    public void KillVelocity()
    {
        agent.velocity = Vector3.zero;
    }

    /// <summary>
    /// With this set, the agent finishes the off-mesh link that Update stopped it on.
    /// </summary>
    void ActivateOffMesh()
    {
        agent.autoTraverseOffMeshLink = true;
    }

    /// <summary>
    /// attackRange is toggled here and in EnableAttack without any other logic.
    /// </summary>
    void DisableAttack()
    {
        attackRange.enabled = false;
    }

    void EnableAttack()
    {
        attackRange.enabled = true;
    }
}
