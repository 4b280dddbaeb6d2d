/*
 * A magic projectile that reacts to whatever trigger it enters: it bounces off MagicBounce walls,
 * places or crosses portals, hands telekinesis targets to a player, collects bottles, damages
 * enemies, or otherwise ends. OnTriggerEnter only sets destroy, and Update then disables the
 * light, collider and physics, stops the particles and spawns a shockwave effect. The object is
 * destroyed once its AudioSource has finished playing.
 */
using UnityEngine;

public class Magie : MonoBehaviour {

    [SerializeField]
    private GameObject FXShockwave;
    private int nbBounce;
    /// <summary>
    /// Written as the portal id when this projectile places a portal.
    /// </summary>
    public int side;
    public bool isCharged = false;
    private bool destroy = false; 
    private bool preDestroy = false;
    private AudioSource source;
	// Use this for initialization
	void Start () {
        nbBounce = 0;
        this.source = this.GetComponent<AudioSource>();
    }
	
	// Update is called once per frame
	void Update () {
        if(destroy)
        {
            // The object lives on until its AudioSource stops playing; the block below runs only
            // on the first frame after destroy is set.
            if (!source.isPlaying)
                DestroyMagic();
            if (!preDestroy)
            {
                preDestroy = true;
                this.GetComponent<Light>().enabled = false;
                this.GetComponent<SphereCollider>().enabled = false;
                this.GetComponent<Rigidbody>().isKinematic = true;
                ParticleSystem[] particleSystems = this.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem p in particleSystems)
                {
                    p.Stop();
                }
                GameObject fx = Instantiate(FXShockwave);
                fx.transform.position = this.transform.position;
                fx.AddComponent<DestroyParticule>();
                fx.GetComponent<ParticleSystem>().Play(true);
            }
        }
	}

    void DestroyMagic(bool withfx = true)
    {
        Destroy(this.gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        //Faceplate
        if(other.gameObject.tag == "AntiMagic")
        {
            destroy = true;
        }
        //Bounce sur les murs
        else if (other.gameObject.tag == "MagicBounce")
        {
            // Past ten bounces destroy is set, but this bounce is still applied before the object
            // ends.
            if(nbBounce > 10)
            {
                destroy = true;
            }
            Vector3 magieVelocity = GetComponent<Rigidbody>().velocity;

            BoxCollider mur = other.gameObject.GetComponent<BoxCollider>();

            if (mur)
            {
                // Picks the wall face by comparing the projectile's position with the box's world
                // center plus or minus half its size, with a 0.1 margin. It tests top, bottom,
                // back, front and left in that order and defaults to right. For center y 2 and
                // size y 4, a projectile at y 3.95 is at or above 2 + 2 - 0.1 = 3.9 and reflects
                // about the wall's up axis.
                Vector3 colliderMurPosition = other.gameObject.transform.TransformPoint(mur.center);
                Vector3 colliderMurSize = mur.size / 2;

                Vector3 posMagie = this.transform.position;

                if (posMagie.y >= colliderMurPosition.y + colliderMurSize.y - 0.1f)
                {
                    magieVelocity = Vector3.Reflect(magieVelocity, other.gameObject.transform.up);
                }
                else if (posMagie.y <= colliderMurPosition.y - colliderMurSize.y + 0.1f)
                {
                    magieVelocity = Vector3.Reflect(magieVelocity, -other.gameObject.transform.up);
                }
                else if (posMagie.z <= colliderMurPosition.z - colliderMurSize.z + 0.1f)
                {
                    magieVelocity = Vector3.Reflect(magieVelocity, -other.gameObject.transform.forward);
                }
                else if (posMagie.z > colliderMurPosition.z + colliderMurSize.z - 0.1f)
                {
                    magieVelocity = Vector3.Reflect(magieVelocity, other.gameObject.transform.forward);
                }
                else if (posMagie.x < colliderMurPosition.x - colliderMurSize.x + 0.1f)
                {
                    magieVelocity = Vector3.Reflect(magieVelocity, -other.gameObject.transform.right);
                }
                else
                {
                    magieVelocity = Vector3.Reflect(magieVelocity, other.gameObject.transform.right);
                }

                GetComponent<Rigidbody>().velocity = magieVelocity;
                // Turns the projectile to face its new direction of travel.
                this.transform.LookAt(this.transform.position + magieVelocity);
                nbBounce++;
            }
            else
            {
                destroy = true;
            }
        }
        //Passe les portails
        else if (other.gameObject.tag == "PortalZone")
        {       
            Portal portalzone = other.gameObject.GetComponentInParent<Portal>();
            // A portal zone that is neither of the two active portals nor part of a DualPortal is
            // placed with this projectile's side, which consumes the projectile.
            if (portalzone != Portal.portal1 && portalzone != Portal.portal2 && other.gameObject.GetComponentInParent<DualPortal>() == null)
            {
                portalzone.id = this.side;
                portalzone.SetPortal();
                DestroyMagic(false);
            }
            else if (GetComponent<PortalCooldown>() == null || GetComponent<PortalCooldown>().lastPortal != portalzone)
            {
                // Reached for an active or dual portal that PortalCooldown, if present, does not
                // name as the last portal passed. With both portals set the projectile crosses to
                // the other one; otherwise it ends, as it also does on a cooldown match.
                if (Portal.portal1 != null && Portal.portal2 != null)
                {
                    if (portalzone == Portal.portal1)
                    {
                        portalzone.PassPortal(Portal.portal1, Portal.portal2, this.GetComponent<SphereCollider>());
                    }
                    else if (portalzone == Portal.portal2)
                    {
                        portalzone.PassPortal(Portal.portal2, Portal.portal1, this.GetComponent<SphereCollider>());
                    }
                }
                else
                {
                    destroy = true;
                }
            }
            else
            {
                destroy = true;
            }
        }
        //Interruptor
        else if (other.GetComponent<Interruptor>())
        {
            destroy = true;
        }
        else if (other.GetComponent<Telekinable>())
        {
            PlayerController[] players = FindObjectsOfType<PlayerController>();
            foreach (PlayerController c in players)
            {
                // Every player with id 'M' that can use telekinesis receives the hit object.
                if (c.id == 'M' && c.canTelek)
                {
                    c.SetTelekin(other.gameObject);
                }
            }
            destroy = true;
        }else if(other.tag == "Bouteille")
        {
            Destroy(other.gameObject);
            GameManager.instance.nbBouteilles++;
            destroy = true;
        }
        //Ennemies
        else if (!other.isTrigger){
            if (other.transform.GetComponent<SpectreController>())
            {
                if(!isCharged)
                    other.transform.GetComponent<SpectreController>().TakeDamage(25);
                else
                    other.transform.GetComponent<SpectreController>().TakeDamage(50);
            }
            else if (other.transform.GetComponent<SpectreDistController>())
            {
                if (!isCharged)
                    other.transform.GetComponent<SpectreDistController>().TakeDamage(25);
                else
                    other.transform.GetComponent<SpectreDistController>().TakeDamage(50);
            }
            else if ((other.transform.GetComponent<GobelinController>())){
                if (!isCharged)
                    other.transform.GetComponent<GobelinController>().TakeDamage(25, true);
                else
                    other.transform.GetComponent<GobelinController>().TakeDamage(50, true);
            }
            else if ((other.transform.GetComponent<BossController>()))
            {
                if (!isCharged)
                    other.transform.GetComponent<BossController>().TakeDamage(25, true);
                else
                    other.transform.GetComponent<BossController>().TakeDamage(50, true);
            }

            destroy = true;
        }
        
    }
}
