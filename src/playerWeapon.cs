/*
 * Melee hitbox on a player's weapon. ActivateHurtBox and DisableHurtBox switch its collider and
 * first child on and off. While the collider is on, OnTriggerEnter damages goblins and the boss,
 * breaks Breakable objects, collects Bouteille bottles and pushes every rigidbody it touches.
 * sameAttack together with each enemy's hitted flag decides whether a hit lands.
 */
using UnityEngine;

public class playerWeapon : MonoBehaviour
{
    /// <summary>
    /// Fetched again lazily, because Activate or Disable may be called before Start.
    /// </summary>
    private Collider HurtBox;

    /// <summary>
    /// Damage dealt per hit to goblins and the boss.
    /// </summary>
    [SerializeField]
    private int dmg;

    GameObject tempFx;

    /// <summary>
    /// Becomes true after any enemy hit; this class never sets it back to false.
    /// </summary>
    public bool sameAttack = false;
    // Start is called before the first frame update
    void Start()
    {
        HurtBox = GetComponent<Collider>();
        DisableHurtBox();
    }

    public void ActivateHurtBox()
    {
        if (HurtBox == null)
        {
            HurtBox = GetComponent<Collider>();
        }

        HurtBox.enabled = true;
        // Requires at least one child, or GetChild throws.
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void DisableHurtBox()
    {
        if (HurtBox == null)
        {
            HurtBox = GetComponent<Collider>();
        }

        HurtBox.enabled = false;
        transform.GetChild(0).gameObject.SetActive(false);

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<GobelinController>())
        {
            // On a hit with sameAttack false, hitted is reset, the effect spawns and damage
            // applies. While sameAttack is true, an enemy whose hitted is true is skipped.
            if (!sameAttack || !other.gameObject.GetComponent<GobelinController>().hitted)
            {
                if(!sameAttack)
                {
                    other.gameObject.GetComponent<GobelinController>().hitted = false;
                }

                if(!other.gameObject.GetComponent<GobelinController>().hitted)
                {
                    // The effect spawns at the point on the enemy's collider nearest the weapon,
                    // raised 0.3 units.
                    tempFx = Instantiate(PrefabManager.instance.VFX_WarriorChoc, other.ClosestPoint(transform.position) + Vector3.up * .3f, Quaternion.identity);
                    tempFx.AddComponent<DestroyParticule>();
                }
                other.gameObject.GetComponent<GobelinController>().TakeDamage(dmg, false);
                sameAttack = true;

            }

        }
        else if (other.gameObject.GetComponent<BossController>())
        {
            if (!sameAttack || !other.gameObject.GetComponent<BossController>().hitted)
            {
                if(!sameAttack)
                {
                    other.gameObject.GetComponent<BossController>().hitted = false;
                }

                if(!other.gameObject.GetComponent<BossController>().hitted)
                {
                    tempFx = Instantiate(PrefabManager.instance.VFX_WarriorChoc, other.ClosestPoint(transform.position) + Vector3.up * .3f, Quaternion.identity);
                    tempFx.AddComponent<DestroyParticule>();
                }
                other.gameObject.GetComponent<BossController>().TakeDamage(dmg, false);
                sameAttack = true;
            }
        }
        else if (other.tag == "Breakable")
        {
            // Anything tagged Breakable must carry a Breakable component.
            other.GetComponent<Breakable>().Break();
        }
        else if (other.tag == "Bouteille")
        {
            // Destroy is deferred to the end of the frame, so ClosestPoint below can still read
            // the bottle's collider.
            Destroy(other.gameObject);
            GameManager.instance.nbBouteilles++;
            tempFx = Instantiate(PrefabManager.instance.VFX_WarriorChoc, other.ClosestPoint(transform.position), Quaternion.identity);
            tempFx.AddComponent<DestroyParticule>();
        }

        // Runs for every collider entered, including enemies and bottles, and needs a
        // PlayerController in a parent. The push is an impulse of 4 along the player's forward
        // tilted up. For example, forward (0,0,1) becomes (0,0.5,1), normalized to about
        // (0,0.45,0.89), then scaled to about (0,1.79,3.58).
        foreach (Rigidbody rb in other.GetComponentsInChildren<Rigidbody>()) {
            Vector3 forceDir = GetComponentInParent<PlayerController>().gameObject.transform.forward;
            forceDir.y += .5f;
            rb.AddForce(forceDir.normalized*4, ForceMode.Impulse);
        }
    }
}
