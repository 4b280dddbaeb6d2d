/*
 * Hitbox that works as an attack or as a guard: ActivateHurtBox(false) makes it damage goblins and
 * the boss, break Breakable objects and collect bottles, while ActivateHurtBox(true) makes it a
 * block that reports guard timing to the parent PlayerController. DisableHurtBox ends either mode
 * and resets the guard. A shield effect created in Start follows the hitbox each frame and is
 * shown during attacks.
 */
using UnityEngine;

public class playerShield : MonoBehaviour
{

    /// <summary>
    /// Collider on this object, enabled only between ActivateHurtBox and DisableHurtBox.
    /// </summary>
    private Collider HurtBox;
    private bool isBlocking;
    [SerializeField]
    private int dmg;
    /// <summary>
    /// Seconds since the block started; Update stops adding once it reaches 0.5.
    /// </summary>
    private float gardeTimer;
    private GameObject fxShield;
    /// <summary>
    /// This class only ever sets it to true, after the first hit; while true, an enemy whose hitted
    /// flag is set is not hit again.
    /// </summary>
    public bool sameAttack;

    private GameObject tempFx;

    void Start()
    {
        HurtBox = GetComponent<Collider>();
        // Runs before fxShield exists, which is why DisableHurtBox checks it for null.
        DisableHurtBox();
        fxShield = Instantiate(PrefabManager.instance.fxShield);
        fxShield.SetActive(false);
    }

    public void ActivateHurtBox(bool block)
    {
        // The collider is fetched here too in case this is called before Start has run.
        if (HurtBox == null)
        {
            HurtBox = GetComponent<Collider>();
        }
        isBlocking = block;

        HurtBox.enabled = true;
        if (isBlocking)
        {
            gardeTimer = 0;
        }
        else
        {
            // Places the effect at the hitbox, facing the root's direction turned 90 degrees about
            // the up axis.
            fxShield.transform.position = transform.position;
            fxShield.transform.rotation = transform.root.rotation;
            fxShield.transform.Rotate(Vector3.up, 90);
            fxShield.SetActive(true);
        }
    }

    public void DisableHurtBox()
    {
        if (HurtBox == null)
        {
            HurtBox = GetComponent<Collider>();
        }
        HurtBox.enabled = false;
        // Each disable resets the parent controller's guard state to 0.
        GetComponentInParent<PlayerController>().SetGarde(0);
        gardeTimer = 0;

        if (fxShield != null)
        {
            fxShield.SetActive(false);
        }
    }

    private void Update()
    {
        // The 0.5 cap matches the block check below: a blocked hit in the first 0.5 s reports
        // SetGarde(1), a later one SetGarde(2).
        if (isBlocking && gardeTimer < 0.5)
        {
            gardeTimer += Time.deltaTime;
        }

        fxShield.transform.position = transform.position;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!isBlocking)
        {
            if (other.gameObject.GetComponent<GobelinController>())
            {
                // On the first hit of an attack (sameAttack false) the enemy's hitted flag is
                // cleared, so the impact effect and damage always apply; on later hits they apply
                // only while hitted is false.
                if (!sameAttack || !other.gameObject.GetComponent<GobelinController>().hitted)
                {
                    if (!sameAttack)
                        other.gameObject.GetComponent<GobelinController>().hitted = false;

                    if (!other.gameObject.GetComponent<GobelinController>().hitted)
                    {
                        tempFx = Instantiate(PrefabManager.instance.VFX_WarriorChoc,
                            other.ClosestPoint(transform.position) + Vector3.up * 0.3f, Quaternion.identity);

                        tempFx.AddComponent<DestroyParticule>();
                    }

                    // Damage is applied even when the effect is skipped above.
                    other.gameObject.GetComponent<GobelinController>().TakeDamage(dmg, false);
                    sameAttack = true;
                }
            }
            else if (other.gameObject.GetComponent<BossController>())
            {
                // Same hit rule as for goblins, applied to the boss.
                if (!sameAttack || !other.gameObject.GetComponent<BossController>().hitted)
                {
                    if (!sameAttack)
                        other.gameObject.GetComponent<BossController>().hitted = false;

                    if (!other.gameObject.GetComponent<BossController>().hitted)
                    {
                        tempFx = Instantiate(PrefabManager.instance.VFX_WarriorChoc,
                            other.ClosestPoint(transform.position) + Vector3.up * 0.3f, Quaternion.identity);

                        tempFx.AddComponent<DestroyParticule>();
                    }

                    other.gameObject.GetComponent<BossController>().TakeDamage(dmg, false);
                    sameAttack = true;
                }
            }
            else if(other.tag == "Breakable")
            {
                // A Breakable-tagged collider must carry a Breakable component.
                other.GetComponent<Breakable>().Break();
            }
            else if (other.tag == "Bouteille")
            {
                Destroy(other.gameObject);
                // Each bottle touched is destroyed and counted in GameManager.
                GameManager.instance.nbBouteilles++;
            }
        }
        else
        {
            // While blocking, only EnemyWeapon colliders count; nbGarde rises on every blocked hit
            // whatever the timing.
            if (other.gameObject.GetComponent<EnemyWeapon>())
            {
                if (gardeTimer < 0.5)
                {
                    GetComponentInParent<PlayerController>().SetGarde(1);
                }
                else
                {
                    GetComponentInParent<PlayerController>().SetGarde(2);
                }
                GetComponentInParent<PlayerController>().nbGarde++;
            }
        }
    }
}
