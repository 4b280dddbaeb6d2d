using UnityEngine;
using Xunit;

public class PortalTests : GameTest
{
    /// <summary>A portal facing yaw: its frame (a trigger once paired), exit "Sortie" and "PortalZone" trigger.</summary>
    public static Portal Make(string name, Vector3 pos, float yaw, Transform parent = null)
    {
        GameObject go = SceneTools.Child(parent, name);
        go.transform.position = pos;
        go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        BoxCollider frame = go.AddComponent<BoxCollider>();
        frame.center = new Vector3(0f, 1.5f, 0f);
        frame.size = new Vector3(2f, 3f, 0.2f);
        GameObject zone = SceneTools.Child(go, "Zone");
        zone.tag = "PortalZone";
        BoxCollider zoneBox = zone.AddComponent<BoxCollider>();
        zoneBox.isTrigger = true;
        zoneBox.center = frame.center;
        zoneBox.size = new Vector3(2f, 3f, 0.6f);
        Portal portal = go.AddComponent<Portal>();
        SceneTools.Set(portal, "sortie", SceneTools.Child(go, "Sortie").transform);
        return portal;
    }

    /// <summary>A dual portal: two linked portals facing +z, 4 units apart.</summary>
    public static DualPortal Dual(Vector3 pos)
    {
        DualPortal dual = new GameObject("DualPortal").AddComponent<DualPortal>();
        dual.portal1 = Make("Portal1", pos, 0f, dual.transform);
        dual.portal2 = Make("Portal2", pos + new Vector3(4f, 0f, 0f), 0f, dual.transform);
        dual.portal1.isDual = dual.portal2.isDual = true;
        return dual;
    }

    static Collider Zone(Portal p) { return p.transform.Find("Zone").GetComponent<Collider>(); }

    [Fact]
    public void SpellsPlaceThePortalsThatSendThingsAcrossUntilCleaned()
    {
        StartLevel();
        Portal a = Make("A", new Vector3(0f, 0f, 10f), 180f);   // its exit faces the hero
        Portal b = Make("B", new Vector3(20f, 0f, 0f), 90f);
        Host.Frame();
        Heroes.Spell(PrefabManager.instance.projectile, new Vector3(0f, 1f, 9f), Vector3.forward).SendMessage("OnTriggerEnter", Zone(a));
        Assert.Same(a, Portal.portal1);
        Assert.False(a.GetComponent<BoxCollider>().isTrigger);
        Heroes.Spell(PrefabManager.instance.projectile2, new Vector3(20f, 1f, 1f), Vector3.left).SendMessage("OnTriggerEnter", Zone(b));
        Assert.Same(b, Portal.portal2);
        Assert.True(a.GetComponent<BoxCollider>().isTrigger && b.GetComponent<BoxCollider>().isTrigger);
        Host.Frame();                       // the spells are spent

        // A crate moving into A comes out one unit past B's exit, its velocity turned with it.
        Rigidbody crate = Heroes.Crate(new Vector3(0f, 1.5f, 9f), true);
        crate.velocity = new Vector3(0f, 0f, 10f);
        Host.Seconds(0.1f);
        Assert.InRange(crate.transform.position.x, 21f, 22f);
        Assert.Equal(0f, crate.transform.position.z, 3);
        Assert.Equal(10f, crate.velocity.x, 2);
        Assert.Same(b, crate.GetComponent<PortalCooldown>().lastPortal);
        Vector3 after = crate.transform.position;
        b.SendMessage("OnTriggerStay", crate.GetComponent<Collider>());
        Assert.Equal(after, crate.transform.position);
        PlayerController mage = Hero('M');
        mage.SetTelekin(crate.gameObject);  // a held object is let go on its way through
        a.SendMessage("OnTriggerStay", crate.GetComponent<Collider>());
        Assert.False(crate.GetComponent<Telekinable>().isUsed);
        Assert.Null(Heroes.Get<GameObject>(mage, "telekin"));

        // Spells pass too, and are not sent back by the portal they came out of.
        foreach (GameObject prefab in new[] { PrefabManager.instance.projectile, PrefabManager.instance.aoe })
        {
            GameObject spell = Heroes.Spell(prefab, new Vector3(0f, 1f, 9f), new Vector3(0f, 0f, 20f));
            spell.SendMessage("OnTriggerEnter", Zone(a));
            Vector3 arrived = spell.transform.position;
            Assert.InRange(arrived.x, 21f, 22f);
            spell.SendMessage("OnTriggerEnter", Zone(b));
            Assert.Equal(arrived, spell.transform.position);
        }

        // A hero is turned to the exit and its camera told.
        a.SendMessage("OnTriggerStay", mage.GetComponent<Collider>());
        Host.Frame();
        Assert.True(Vector3.Angle(mage.transform.forward, Vector3.right) < 1f);
        CameraController rig = mage.cameraManager.GetMageCameraController();
        Assert.Equal(mage.transform.eulerAngles.y, rig.transform.eulerAngles.y, 1);
        Assert.False(Heroes.Get<bool>(mage, "canSwitch"));

        Object.FindObjectOfType<CleanPortal>().CleanPortalz();
        Assert.True(Portal.portal1 == null && Portal.portal2 == null);
        Assert.False(a.GetComponent<BoxCollider>().isTrigger || b.GetComponent<BoxCollider>().isTrigger);
        NoExceptions();
    }
}
