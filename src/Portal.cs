/*
 * Links portals through two static slots: portal1 shows the blue effect and portal2 the green one.
 * SetPortal puts this portal in a slot chosen by id, or fills both slots from a parent DualPortal.
 * Once both slots are filled, their colliders become triggers. OnTriggerStay then sends each
 * entering object through PassPortal to the other slot's exit and tags it with a PortalCooldown so
 * it is not sent straight back. Clean empties both slots.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
    /// <summary>
    /// The slots are shared by all Portal instances, so only one pair is live at a time.
    /// </summary>
    [HideInInspector] public static Portal portal1 = null, portal2 = null;

    static CameraMaster cameraManager;

    /// <summary>
    /// When true, SetPortal ignores id and takes the pair held by the parent DualPortal.
    /// </summary>
    public bool isDual = false;

    /// <summary>
    /// Exit marker: its forward gives the exit direction, its world position the spawn point, and
    /// its local position places the effect.
    /// </summary>
    [SerializeField] Transform sortie;
    GameObject fxPortalBlue, fxPortalGreen;
    /// <summary>
    /// Upper bound on a rigidbody's speed as it leaves through this portal when it is the entry
    /// portal.
    /// </summary>
    [SerializeField] float limitSpeed = 15f;
    /// <summary>
    /// Used by SetPortal when not dual: 1 selects slot portal1, and any other value selects
    /// portal2.
    /// </summary>
    public int id = 1;

    void Start()
    {
        // Both effects are created under each portal and kept inactive. This needs
        // PrefabManager.instance to be set before this Start runs.
        fxPortalBlue = Instantiate(PrefabManager.instance.fxPortalBlue, gameObject.transform);
        fxPortalBlue.SetActive(false);
        fxPortalGreen = Instantiate(PrefabManager.instance.fxPortalGreen, gameObject.transform);
        fxPortalGreen.SetActive(false);
    }

    public void SetPortal()
    {
        //SET PORTALS
        if (isDual)
        {
            // Dual mode first releases both slots: it turns the effect off and makes the collider
            // solid again, so the old portals stop teleporting.
            if (portal1 != null)
            {
                portal1.fxPortalBlue.SetActive(false);
                portal1.gameObject.GetComponent<BoxCollider>().isTrigger = false;
                portal1 = null;
            }
            if (portal2 != null)
            {
                portal2.fxPortalGreen.SetActive(false);
                portal2.gameObject.GetComponent<BoxCollider>().isTrigger = false;
                portal2 = null;
            }
            // Requires a DualPortal on this object or on a parent; its portal1 and portal2 fill
            // the slots.
            DualPortal dual = gameObject.GetComponentInParent<DualPortal>();

            portal1 = dual.portal1;
            portal1.fxPortalBlue.SetActive(true);
            // Moves the effect to the exit marker's local position.
            portal1.fxPortalBlue.transform.localPosition = portal1.sortie.localPosition;
            portal1.fxPortalBlue.GetComponent<ParticleSystem>().Play();

            portal2 = dual.portal2;
            portal2.fxPortalGreen.SetActive(true);
            portal2.fxPortalGreen.transform.localPosition = portal2.sortie.localPosition;
            portal2.fxPortalGreen.GetComponent<ParticleSystem>().Play();
        }
        else
        {
            //If previously in dual, I clear everything
            if (portal1 != null && portal1.isDual)
            {
                // Leaving dual mode releases both slots together, since the dual branch always
                // fills both.
                portal1.fxPortalBlue.SetActive(false);
                portal1.gameObject.GetComponent<BoxCollider>().isTrigger = false;
                portal1 = null;
                portal2.fxPortalGreen.SetActive(false);
                portal2.gameObject.GetComponent<BoxCollider>().isTrigger = false;
                portal2 = null;
            }
            //Set the portals id
            if (id == 1)
            {
                // A newly placed id-1 portal evicts whatever held slot 1, so only the latest one
                // stays.
                if (portal1 != null)
                {
                    portal1.fxPortalBlue.SetActive(false);
                    portal1.gameObject.GetComponent<BoxCollider>().isTrigger = false;
                    portal1 = null;
                }
                // If this portal currently fills slot 2, it is released there first, so one portal
                // never fills both slots.
                if (portal2 == this)
                {
                    portal2.fxPortalGreen.SetActive(false);
                    portal2.gameObject.GetComponent<BoxCollider>().isTrigger = false;
                    portal2 = null;
                }
                portal1 = this;

                portal1.fxPortalBlue.SetActive(true);
                portal1.fxPortalBlue.transform.localPosition = sortie.localPosition;
                portal1.fxPortalBlue.GetComponent<ParticleSystem>().Play();
            }
            else
            {
                // Mirror of the id-1 branch for slot 2: it evicts the old holder and removes this
                // portal from slot 1.
                if (portal2 != null)
                {
                    portal2.fxPortalGreen.SetActive(false);
                    portal2.gameObject.GetComponent<BoxCollider>().isTrigger = false;
                    portal2 = null;
                }
                if (portal1 == this)
                {
                    portal1.fxPortalBlue.SetActive(false);
                    portal1.gameObject.GetComponent<BoxCollider>().isTrigger = false;
                    portal1 = null;
                }
                portal2 = this;

                portal2.fxPortalGreen.SetActive(true);
                portal2.fxPortalGreen.transform.localPosition = sortie.localPosition;
                portal2.fxPortalGreen.GetComponent<ParticleSystem>().Play();
            }
        }
        // Colliders become triggers only when both slots are filled, so nothing can pass through a
        // lone portal.
        if (portal1 != null && portal2 != null)
        {
            portal1.gameObject.GetComponent<BoxCollider>().isTrigger = true;
            portal2.gameObject.GetComponent<BoxCollider>().isTrigger = true;
        }
    }

    /// <summary>
    /// Teleports other from the entry portal (first argument) to the exit portal (second argument).
    /// These parameters shadow the static slots of the same names.
    /// </summary>
    public void PassPortal(Portal portal1, Portal portal2, Collider other)
    {
        // The cooldown records the exit portal, so that portal's OnTriggerStay ignores the object
        // until the cooldown removes itself, after about 0.1 s.
        other.gameObject.AddComponent<PortalCooldown>();
        other.GetComponent<PortalCooldown>().lastPortal = portal2;
        Vector3 worldPos = portal2.sortie.transform.position;   //Will be the positon of the spawn of the object passing through the portals
        // Rotation that turns the entry's inward direction into the exit's outward direction. For
        // example, portals facing each other (exit forward = -entry forward) give the identity.
        Quaternion worldRot = Quaternion.FromToRotation(-portal1.sortie.forward, portal2.sortie.forward);
        Vector3 colliderLScale = other.transform.lossyScale;

        // Moves the spawn point one unit out along the exit's forward direction.
        worldPos = worldPos + portal2.sortie.forward;

        //Setting portal/parents in the same pos before moving them to match up distances to the objects actual transform positions
        //NOT affecting the player as he can't be the parent since he moves a lot
        portal1.sortie.position = other.transform.position;
        // Copies the entry marker's local offset from its portal to the exit marker, so the
        // object's offset from the entry is repeated at the exit in the exit's own frame.
        portal2.sortie.localPosition = portal1.sortie.localPosition;

        worldPos = worldPos + (portal2.sortie.position - portal2.transform.position);   //Kinda meaningless (usually = (0,0,0))
        // Both markers go back to local zero, which is where later passes and effect placement
        // will read them from.
        portal2.sortie.localPosition = portal1.sortie.localPosition = new Vector3(0, 0, 0);    //Set up back the sortie in the good place


        other.gameObject.transform.position = worldPos;
        // Yaw for the player: its current local yaw, plus 180, plus the signed yaw from the
        // entry's forward to the exit's forward. For example, yaw 0 with entry facing +z and exit
        // facing +x gives 0 + 180 + 90 = 270.
        var sortieAngle = other.transform.localRotation.eulerAngles.y + 180.0f + Vector3.SignedAngle(portal1.sortie.transform.forward, portal2.sortie.transform.forward, Vector3.up);

        if (other.tag == "Player")
        {
            // Every Player-tagged object gets StartSwitchLimitator(1f), not just the one passing
            // through.
            foreach (GameObject player in GameObject.FindGameObjectsWithTag("Player"))
            {
                player.GetComponent<PlayerController>().StartSwitchLimitator(1f);
            }
            // Both players get PortalUsed; the one with id 'M' also has SetTelekin(null) called on
            // it.
            if (other.GetComponent<PlayerController>().id == 'M')
            {
                other.GetComponent<PlayerController>().PortalUsed(sortieAngle);
                other.GetComponent<PlayerController>().SetTelekin(null);
            }
            else
            {
                other.GetComponent<PlayerController>().PortalUsed(sortieAngle);
            }
        } else if(other.GetComponent<Telekinable>())
        {
            // A Telekinable is released from its holder and is not rotated.
            other.GetComponent<Telekinable>().LeaveTelek();
        } else
        {
            // Any other object turns by the same rotation as its velocity does below.
            other.transform.rotation = worldRot * other.transform.rotation;
        }
        
        Rigidbody objectRb = other.GetComponent<Rigidbody>();
        if(objectRb)
        {
            Vector3 dir = objectRb.velocity;
            float speed = dir.magnitude;    //Getting speed of object in higher var
            // Magnitude is never negative, so only the upper bound matters. For example, 20
            // becomes 15 with the default limit.
            speed = Mathf.Clamp(speed, -limitSpeed, limitSpeed);
            dir.Normalize();  //Setting variable to only direction
            // The velocity direction is rotated into the exit's frame, so the object keeps moving
            // out of the exit.
            dir = worldRot * dir;       //Transforming direction
            objectRb.velocity = dir * speed;    //Setting speed with new direction
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Skips trigger colliders, layers 12 and 13, and objects whose cooldown names this portal
        // as the one they just came out of.
        if (other.isTrigger || other.gameObject.layer == 12 || other.gameObject.layer == 13 || other.GetComponent<PortalCooldown>() != null && other.GetComponent<PortalCooldown>().lastPortal == this)     //If inside another collider (like trigger zone) should not work
        {
            return;
        }

        // Whichever slot this portal fills, it acts as the entry and the other slot acts as the
        // exit.
        if (portal1 == this && portal2 != null)
        {
            PassPortal(portal1, portal2, other);
        }

        if (portal2 == this && portal1 != null)
        {
            PassPortal(portal2, portal1, other);
        }
    }

    /// <summary>
    /// Static slots are not reset by scene loads, so this is the way to empty them, turning effects
    /// off and restoring solid colliders.
    /// </summary>
    public static void Clean()
    {
        if (portal1 != null)
        {
            portal1.fxPortalBlue.SetActive(false);
            portal1.gameObject.GetComponent<BoxCollider>().isTrigger = false;
            portal1 = null;
        }
        if (portal2 != null)
        {
            portal2.fxPortalGreen.SetActive(false);
            portal2.gameObject.GetComponent<BoxCollider>().isTrigger = false;
            portal2 = null;
        }
    }
}
