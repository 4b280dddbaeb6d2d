/*
 * Drives the mage hero through its abilities in a running level and checks what each one leaves
 * behind: hand orbs that charge and launch, a launched spell meeting each kind of collider, the
 * two-handed area spell and its explosion, that spell against a dual portal, the teleport dash,
 * and telekinesis. Each fact starts a level, fetches the hero by its letter, moves time forward
 * through Host and reads private fields through Heroes.Get. Contacts are mostly made by sending
 * OnTriggerEnter or OnTriggerStay directly instead of waiting for physics, so each assertion
 * follows from one known message. Every fact ends with NoExceptions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MageTests : GameTest
{
    [Fact]
    public void EachHandChargesAnOrbAndLaunchesItTowardTheAim()
    {
        StartLevel();
        PlayerController mage = Hero('M');
        // A little over a second passes before the hand orbs are read, because the test expects
        // them to exist by then.
        Host.Seconds(1.05f);
        GameObject left = Heroes.Get<GameObject>(mage, "goMagieG");
        // The orb read from goMagieG carries side 1 and stays parented to the mage until it is
        // launched.
        Assert.Equal(1, left.GetComponent<Magie>().side);
        Assert.Same(mage.transform, left.transform.parent);

        Host.HoldKey(KeyCode.Mouse0);       // Attack left, held past 2 s
        Host.Seconds(1.05f);
        // After the hold, a charge object is expected under goChargeG.
        Assert.NotNull(Heroes.Get<GameObject>(mage, "goChargeG"));
        Host.ReleaseKey(KeyCode.Mouse0);
        Host.Frame();
        Assert.True(Heroes.Anim(mage).GetBool("AttackLeft"));
        // The test sends LaunchMagicLeft itself once the AttackLeft flag is set, rather than
        // waiting for the attack animation to send it.
        mage.SendMessage("LaunchMagicLeft");
        // The launched spell is told apart as the only Magie with no parent, because the hand orbs
        // stay children of the mage. Single throws if no spell was detached or if two were.
        Magie spell = Object.FindObjectsOfType<Magie>().Single(m => m.transform.parent == null);
        Assert.True(spell.isCharged);
        // A charged launch leaves at 20 units per second, to two decimals, and within 2 degrees of
        // the aim camera's forward.
        Assert.Equal(20f, Heroes.Body(spell).velocity.magnitude, 2);
        Assert.True(Vector3.Angle(Heroes.Body(spell).velocity, Heroes.AimCamera().transform.forward) < 2f);
        Host.Frames(6);
        Assert.True(spell.transform.position.z > 2f);   // on its way, clear of its caster
        NoExceptions();
    }

    /// <summary>A launched spell (away from everything) that touches c.</summary>
    static Magie Hit(Collider c, bool charged = false, Vector3 velocity = default(Vector3), float y = 30f)
    {
        // The spell spawns at (0, y, 30), clear of the level, with zero velocity by default.
        // isCharged is set before the contact so that the trigger handler sees the charged state.
        Magie spell = Heroes.Spell(PrefabManager.instance.projectile, new Vector3(0f, y, 30f), velocity).GetComponent<Magie>();
        spell.isCharged = charged;
        spell.SendMessage("OnTriggerEnter", c);
        return spell;
    }

    [Fact]
    public void ASpellHurtsBouncesDiesCollectsSpendsAndGrabs()
    {
        StartLevel();
        PlayerController mage = Hero('M');
        GobelinController goblin = Heroes.Goblin(new Vector3(0f, 0f, 20f));
        Hit(goblin.GetComponent<CapsuleCollider>());
        // The goblin's hitted flag is cleared between the two hits so that the second hit also
        // counts.
        goblin.hitted = false;
        Hit(goblin.GetComponent<CapsuleCollider>(), true);
        // Worked numbers: 500 HP, minus 25 for the plain hit, minus 50 for the charged one, leaves
        // 425.
        Assert.Equal(500 - 25 - 50, goblin.GetHP());

        // The spell starts at y 6, falling at 20 onto the top of a wall one unit thick centred at
        // y 5. A top face flips the vertical speed, giving straight up at 20.
        Magie bouncing = Hit(Heroes.Box("Wall", new Vector3(0f, 5f, 30f), new Vector3(2f, 1f, 2f), "MagicBounce"), false, Vector3.down * 20f, 6f);
        Assert.Equal(Vector3.up * 20f, Heroes.Body(bouncing).velocity);
        // A side face is told by the wall's half size and bounces the spell back along its normal.
        BoxCollider side = Heroes.Box("Side", new Vector3(0f, 0f, 30f), new Vector3(2f, 4f, 2f), "MagicBounce");
        // Each spell starts 0.95 units back along its own travel from the box centre, inside the
        // half size of 1 on x and z, heading for a side face. Both the forward and the sideways
        // case must come out with velocity exactly reversed.
        foreach (Vector3 v in new[] { Vector3.forward * 20f, Vector3.right * 20f })
        {
            GameObject spell = Heroes.Spell(PrefabManager.instance.projectile, new Vector3(0f, 0f, 30f) - v.normalized * 0.95f, v);
            spell.SendMessage("OnTriggerEnter", side);
            Assert.Equal(-v, Heroes.Body(spell.transform).velocity);
        }

        // Every target is placed at y 50, far from the spells' own spawn point, so that only the
        // sent message links a spell to its target.
        Vector3 far = new Vector3(0f, 50f, 0f);
        BoxCollider bottle = Heroes.Box("Bottle", far, Vector3.one, "Bouteille");
        Rigidbody crate = Heroes.Crate(new Vector3(0f, 1f, 3f), true);
        // One frame passes before the hits so that the new crate and boxes have been through an
        // update.
        Host.Frame();
        // Each of these targets consumes the spell that touches it: an anti-magic trigger, a
        // bottle, a lever with an Interruptor, and the crate.
        Magie[] spent = {
            Hit(Heroes.Box("Shield", far, Vector3.one, "AntiMagic", true)),
            Hit(bottle),
            Hit(Heroes.Box("Lever", far, Vector3.one).gameObject.AddComponent<Interruptor>().GetComponent<Collider>()),
            Hit(crate.GetComponent<Collider>()),
        };
        Host.Frames(2);
        // A destroyed Unity object compares equal to null, so this checks that all four spells and
        // the bottle are gone while the bounced spell survives.
        Assert.True(spent.All(s => s == null) && bottle == null && bouncing != null);
        Assert.Equal(1f, GameManager.instance.nbBouteilles);
        // Hitting the telekinetic crate makes the mage grab it, and it is linked both ways.
        Assert.Same(crate.gameObject, Heroes.Get<GameObject>(mage, "telekin"));
        Assert.Same(mage, crate.GetComponent<Telekinable>().player);
        NoExceptions();
    }

    [Fact]
    public void BothChargedHandsMakeTheAoeWhoseExplosionHurtsAndPushes()
    {
        StartLevel();
        PlayerController mage = Hero('M');
        // The wait lets the hand orbs appear before both buttons are held together. After 1.1 s
        // the animator shows the area charge.
        Host.Seconds(1.05f);
        Host.HoldKey(KeyCode.Mouse0);
        Host.HoldKey(KeyCode.Mouse1);
        Host.Seconds(1.1f);
        Assert.True(Heroes.Anim(mage).GetBool("ChargingAOE"));
        Host.ReleaseAllKeys();
        Host.Frame();
        Assert.True(Heroes.Anim(mage).GetBool("AttackAOE"));
        // The area spell is launched by a sent message, as with the single hand, and must leave at
        // 20 units per second.
        mage.SendMessage("LaunchMagicAOE");
        Magieaoe aoe = Object.FindObjectOfType<Magieaoe>();
        Assert.Equal(20f, Heroes.Body(aoe).velocity.magnitude, 2);

        GobelinController goblin = Heroes.Goblin(new Vector3(0f, 0f, 12f));
        Rigidbody crate = Heroes.Crate(new Vector3(1.5f, 0.5f, 10f));
        // The spell is moved to (0, 1, 10) and then touches a wall half a unit ahead. The goblin 2
        // units further along and the crate 1.5 units to the +x side are both within the blast.
        aoe.transform.position = new Vector3(0f, 1f, 10f);
        aoe.SendMessage("OnTriggerEnter", Heroes.Box("Wall", new Vector3(0f, 1f, 10.5f), Vector3.one));
        Host.Seconds(0.3f);
        Explosion explosion = Object.FindObjectOfType<Explosion>();
        // After 0.3 s the spell is gone and the explosion has grown past a scale of 2. It has
        // taken 75 HP from the goblin and pushed the crate away along +x, since the crate sits on
        // the +x side of the blast centre.
        Assert.True(aoe == null && explosion.transform.localScale.x > 2f);
        Assert.Equal(500 - 75, goblin.GetHP());
        Assert.True(crate.velocity.x > 0f);
        Host.Seconds(0.5f);
        // Another 0.5 s and the explosion has destroyed itself.
        Assert.True(explosion == null);
        NoExceptions();
    }

    [Fact]
    public void TheAoeOpensADualPortalOnlyFromItsFront()
    {
        StartLevel();
        DualPortal dual = PortalTests.Dual(new Vector3(0f, 0f, 10f));   // facing +z
        Host.Frame();
        // The spell's direction decides the outcome. Moving along +z toward a portal that faces
        // +z, it meets the back and Portal.portal1 stays null. Moving along -z, it meets the front
        // and that portal becomes Portal.portal1. The spell is destroyed in both cases.
        foreach (float vz in new[] { 20f, -20f })
        {
            GameObject aoe = Heroes.Spell(PrefabManager.instance.aoe, new Vector3(0f, 1f, 9f), new Vector3(0f, 0f, vz));
            aoe.SendMessage("OnTriggerEnter", dual.portal1.GetComponent<BoxCollider>());
            Host.Frame();
            Assert.True(aoe == null);
            Assert.True(Portal.portal1 == (vz > 0f ? null : dual.portal1));
        }
        // The second portal is registered either way, and the first portal's collider stays a
        // trigger.
        Assert.Same(dual.portal2, Portal.portal2);
        Assert.True(dual.portal1.GetComponent<BoxCollider>().isTrigger);
        NoExceptions();
    }

    [Fact]
    public void TeleportDashesFiveUnitsOncePerSecondShortOfWallsEvenWhenFalling()
    {
        StartLevel();
        PlayerController mage = Hero('M');
        // Both are seeded with Vector3.one so that an event that never fires cannot pass as a dash
        // from the origin.
        Vector3 from = Vector3.one, to = Vector3.one;
        mage.TeleportMage += (a, b) => { from = a; to = b; };
        Press(KeyCode.Space);
        Assert.True(new Vector3(0f, 0f, 5f) == mage.transform.position);   // along the camera's (rounded) forward
        Assert.True(from == Vector3.zero && to == mage.transform.position);
        // The dash cooldown lasts a second, so this press leaves the mage at z 5.
        Press(KeyCode.Space);        // cooling down
        Assert.Equal(5f, mage.transform.position.z);

        // The wall spans z 8.5 to 9.5. A full dash from z 5 would reach 10, so the cast stops one
        // unit before the near face, at 7.5.
        Heroes.Box("Wall", new Vector3(0f, 4f, 9f), new Vector3(4f, 8f, 1f));
        Host.Seconds(1f);
        Press(KeyCode.Space);        // the box cast meets the wall: one unit short of it
        Assert.Equal(7.5f, mage.transform.position.z, 2);
        // From 7.5 the near face is exactly 1 away, inside 1.2, so the dash is refused and the
        // mage stays.
        Host.Seconds(1f);
        Press(KeyCode.Space);        // the wall is within 1.2
        Assert.Equal(7.5f, mage.transform.position.z, 2);

        Host.Seconds(1f);
        // The same position is kept, now 3 units up and falling at 5 per second. The wall still
        // blocks the dash.
        mage.transform.position = new Vector3(0f, 3f, 7.5f);
        Heroes.Body(mage).velocity = new Vector3(0f, -5f, 0f);   // falling straight down
        Press(KeyCode.Space);
        Assert.Equal(7.5f, mage.transform.position.z, 2);
        NoExceptions();
    }

    [Fact]
    public void TelekinesisHoldsDropsAndThrows()
    {
        StartLevel();
        PlayerController mage = Hero('M');
        Rigidbody crate = Heroes.Crate(new Vector3(2f, 0.5f, 2f), true);
        Telekinable telek = crate.GetComponent<Telekinable>();
        Host.Frame();
        // The crate is grabbed by direct call, and a second passes so that it can float to its
        // hold point.
        mage.SetTelekin(crate.gameObject);
        Host.Seconds(1f);
        Assert.True(telek.isUsed && !crate.useGravity);
        Camera cam = Heroes.AimCamera().GetComponent<Camera>();
        Ray aim = cam.ScreenPointToRay(cam.ViewportToScreenPoint(new Vector3(0.5f, 0.5f, 0f)));
        // The hold point lies on the aim ray, 5 units beyond the mage's distance from the camera.
        // The crate must come within 1.01 of it.
        Vector3 hold = aim.GetPoint(5f + Vector3.Distance(aim.origin, mage.transform.position));
        Assert.True(Vector3.Distance(hold, crate.transform.position) <= 1.01f);

        Press(KeyCode.Mouse1);       // drop
        // Dropping frees the crate from the mage, gives it gravity back and stops it dead.
        Assert.True(!telek.isUsed && telek.player == null && crate.useGravity && crate.velocity == Vector3.zero);

        mage.SetTelekin(crate.gameObject);
        Press(KeyCode.Mouse0);       // throw
        Assert.True(!telek.isUsed && Heroes.Get<GameObject>(mage, "telekin") == null);
        // A throw launches the crate at 20 units per second and clears the mage's telekin field.
        Assert.Equal(20f, crate.velocity.magnitude, 2);
        NoExceptions();
    }

    [Fact]
    public void AHeldObjectIsLetGoByAntiMagicZonesSpeedAndTheMageAndHitsOnceThrown()
    {
        StartLevel();
        PlayerController mage = Hero('M');
        Rigidbody crate = Heroes.Crate(new Vector3(0f, 5f, 5f), true);
        Telekinable telek = crate.GetComponent<Telekinable>();
        Host.Frame();
        Vector3 far = new Vector3(0f, 50f, 0f);
        BoxCollider noTelek = Heroes.Box("NoTelek", far, Vector3.one, "Untagged", true);
        noTelek.gameObject.AddComponent<DisableTelek>();
        // Both zones force the grab to end: one through the AntiMagic tag, and one untagged with a
        // DisableTelek component. Each case grabs anew before its OnTriggerStay.
        foreach (Collider zone in new[] { Heroes.Box("AntiMagic", far, Vector3.one, "AntiMagic", true), noTelek })
        {
            mage.SetTelekin(crate.gameObject);
            crate.SendMessage("OnTriggerStay", zone);
            Assert.False(telek.isUsed);
        }
        // Pulled back at 50 units/s or more; then touching the mage.
        foreach (Vector3 at in new[] { new Vector3(0f, 5f, 40f), Vector3.up })
        {
            // Each case grabs afresh and then jumps the crate. Two frames later the mage must hold
            // nothing.
            mage.SetTelekin(crate.gameObject);
            crate.transform.position = at;
            Host.Frames(2);
            Assert.Null(Heroes.Get<GameObject>(mage, "telekin"));
        }

        GobelinController goblin = Heroes.Goblin(new Vector3(0f, 0f, 20f));
        // Thrown straight at the goblin: 10 × (7 - 4) damage.
        crate.transform.position = new Vector3(0f, 1f, 18.8f);
        // The crate moves at 7 along +z from 1.2 units before the goblin's centre, and 0.1 s
        // covers the gap.
        crate.velocity = new Vector3(0f, 0f, 7f);
        Host.Seconds(0.1f);
        Assert.Equal(500 - 30, goblin.GetHP());

        int pulls = 0;
        BoxCollider lever = Heroes.Box("Lever", new Vector3(10f, 1f, 0f), Vector3.one);
        // The lever gets children Part0 to Part2 and a Handle under Part1. Its Interruptor counts
        // each fire of the target event.
        for (int i = 0; i < 3; i++) SceneTools.Child(lever.gameObject, "Part" + i);
        SceneTools.Child(lever.transform.GetChild(1), "Handle");
        lever.gameObject.AddComponent<Interruptor>().targetEvent.AddListener(() => pulls++);
        crate.velocity = Vector3.zero;      // slow: it wears the lever down
        crate.transform.position = new Vector3(10f, 1f, 0.5f);
        Host.Frames(2);
        // A resting crate against the lever pulls it exactly once in two frames.
        Assert.Equal(1, pulls);
        NoExceptions();
    }
}
