/*
 * An area projectile. On hitting solid geometry it either flips a DualPortal or spawns an
 * explosion sphere at its position, and in both cases destroys itself; trigger contacts only
 * handle AntiMagic and portal passage.
 */
using UnityEngine;

public class Magieaoe : MonoBehaviour
{

    [SerializeField]
    private Material matExplosion;
    [SerializeField]
    private GameObject FXExplosion;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.isTrigger)
        {
            //dualportal zone
            if (other.gameObject.GetComponentInParent<DualPortal>())
            {
                GameObject gameObjet = other.gameObject;
                
                // The portal is set only when the projectile travels at 100 degrees or more from
                // the object's forward axis, that is, roughly against the way it faces.
                if(Vector3.Angle(this.GetComponent<Rigidbody>().velocity, gameObjet.transform.forward) >= 100){
                    gameObjet.GetComponentInParent<Portal>().SetPortal();
                }

                Destroy(this.gameObject);
            }           
            else
            {
                GameObject explosion = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                Destroy(explosion.GetComponent<MeshRenderer>());
                explosion.layer = 10;
                // Explosion.Start reads FXExplosion, and Start runs after AddComponent returns, so
                // assigning the field right after is in time.
                explosion.AddComponent<Explosion>();
                explosion.GetComponent<Explosion>().FXExplosion = FXExplosion;
                explosion.transform.position = this.transform.position;
                explosion.GetComponent<MeshRenderer>().material = matExplosion;
                // A trigger sphere with a kinematic Rigidbody, so Explosion receives
                // OnTriggerEnter without physics moving it.
                explosion.GetComponent<SphereCollider>().isTrigger = true;
                explosion.AddComponent<Rigidbody>().isKinematic = true;

                this.gameObject.GetComponent<Rigidbody>().isKinematic = true;
                this.gameObject.GetComponent<SphereCollider>().enabled = false;
                Destroy(this.gameObject);
            }
            
        }
        else
        {
            if (other.gameObject.tag == "AntiMagic")
            {
                Destroy(this.gameObject);
            }        
            else if (other.gameObject.tag == "PortalZone")
            {
                Portal portalzone = other.gameObject.GetComponentInParent<Portal>();
                // Same portal passage as the plain magic projectile, but here a missing second
                // portal or a cooldown match just leaves the projectile flying.
                if (GetComponent<PortalCooldown>() == null || GetComponent<PortalCooldown>().lastPortal != portalzone)
                {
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
                }
            }
        }
    }
}
