/*
 * An object a player can move by telekinesis. While isUsed is set, Update drives the rigidbody
 * toward the point given by SetTarget. The object lets go of its holder when it gets too fast, or
 * sits in an AntiMagic or disabled DisableTelek zone. A fast impact while free damages enemies.
 * ActivateFX switches a particle effect shaped like the object's mesh.
 */
using UnityEngine;

public class Telekinable : MonoBehaviour
{
    /// <summary>
    /// World point the object is pulled toward; reset to its own position on every release.
    /// </summary>
    Vector3 target;
    public bool isUsed = false;

    /// <summary>
    /// Holder. Every release path sets it back to null after calling SetTelekin(null) on it.
    /// </summary>
    public PlayerController player = null;
    Rigidbody rb;

    float dist;

    GameObject fxTelekinable;
    /// <summary>
    /// Whether the particle shape has been bound to this object's mesh; this happens only once.
    /// </summary>
    bool initialised = false;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();

        // Continuous dynamic detection keeps a fast-pulled object from passing through colliders
        // between physics steps.
        rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;

        fxTelekinable = Instantiate(PrefabManager.instance.fxTelekinesable, transform);
        fxTelekinable.transform.localPosition = Vector3.zero;

        // The argument is inverted: false shows the particles and true hides them.
        ActivateFX(false);
    }

    public void LeaveTelek()
    {
        // Does nothing when no player holds the object.
        if (player != null)
        {
            player.SetTelekin(null);
            player = null;
            isUsed = false;
            dist = 0;
            target = transform.position;
        }
    }

    public void ActivateFX(bool active)
    {
        // Binding the shape mesh needs a MeshFilter on this object. It runs on the first call
        // where the effect has a ParticleSystem.
        if (!initialised && fxTelekinable.GetComponent<ParticleSystem>() != null)
        {
            ParticleSystem ps = fxTelekinable.GetComponent<ParticleSystem>();
            var shape = ps.shape;
            shape.mesh = GetComponent<MeshFilter>().mesh;
            initialised = true;
        }

        if (active)
        {
            fxTelekinable.GetComponent<ParticleSystem>().Stop(true);
            fxTelekinable.SetActive(false);
        }else
        {
            fxTelekinable.SetActive(true);
            fxTelekinable.GetComponent<ParticleSystem>().Play(true);
            
        }
    }

    private void Update()
    {
        if (isUsed)
        {
            dist = Vector3.Distance(transform.position, target);
            if (dist > 1)
            {
                // Speed is proportional to distance at 2 units/s per unit. For example, 10 units
                // away moves at 20. Within 1 unit the object stops.
                rb.velocity = (target - transform.position).normalized * dist * 2;
            }
            else
            {
                rb.velocity = Vector3.zero;
            }

            // At 50 or more, meaning the target is at least 25 units away, the hold breaks.
            if (rb.velocity.magnitude >= 50) //Limite vitesse cap
            {
                // Same release as LeaveTelek but with no null check, so player must be set
                // whenever isUsed is true.
                player.SetTelekin(null);
                player = null;
                isUsed = false;
                dist = 0;
                target = transform.position;
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Touching the Player-tagged object with id 'M' calls SetTelekin(null) on it; every
        // Player-tagged object must carry a PlayerController.
        if (collision.gameObject.tag == "Player" && collision.gameObject.GetComponent<PlayerController>().id == 'M')
        {
            collision.gameObject.GetComponent<PlayerController>().SetTelekin(null);
        }

        // Damage applies only while free and at impact speed 5 or more: dmg = 10 × (speed − 4).
        // For example, speed 5 gives 10 and speed 7.5 gives 35.
        if (!isUsed && collision.relativeVelocity.magnitude >= 5)
        {
            if (collision.gameObject.layer == 8) //8 => Ennemy //Ennemi hit
            {
                int dmg = (int)(10 * (collision.relativeVelocity.magnitude - 4));

                // Every listed controller type present on the target takes the damage, not just
                // the first one found.
                if (collision.gameObject.GetComponent<GobelinController>())
                {
                    collision.gameObject.GetComponent<GobelinController>().TakeDamage(dmg, false);
                }
                if (collision.gameObject.GetComponent<GobelinDistController>())
                {
                    collision.gameObject.GetComponent<GobelinDistController>().TakeDamage(dmg);
                }
                if (collision.gameObject.GetComponent<SpectreController>())
                {
                    collision.gameObject.GetComponent<SpectreController>().TakeDamage(dmg);
                }
                if (collision.gameObject.GetComponent<SpectreDistController>())
                {
                    collision.gameObject.GetComponent<SpectreDistController>().TakeDamage(dmg);
                }
            }
        }
        else
        {
            // Reached when the object is held or the impact is slower than 5, so only such hits
            // call DecreaseHP on an Interruptor.
            if (collision.gameObject.GetComponent<Interruptor>()) //Si c'est un interrupteur
            {
                collision.gameObject.GetComponent<Interruptor>().DecreaseHP();
            }
        }

    }

    /// <summary>
    /// While held, staying in an AntiMagic-tagged collider, or in a DisableTelek whose enable is
    /// false, releases the object.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (isUsed)
        {
            if (other.gameObject.tag == "AntiMagic")
            {
                player.SetTelekin(null);
                player = null;
                isUsed = false;
                dist = 0;
                target = transform.position;
            }
            else if (other.GetComponent<DisableTelek>())
            {
                if (!other.GetComponent<DisableTelek>().enable)
                {
                    player.SetTelekin(null);
                    player = null;
                    isUsed = false;
                    dist = 0;
                    target = transform.position;
                }
            }
        }
    }

    /// <summary>
    /// Only stored here; Update reads it while isUsed is true.
    /// </summary>
    public void SetTarget(Vector3 _newTarget)
    {
        target = _newTarget;
    }

}
