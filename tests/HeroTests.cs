/*
 * Heroes holds helpers for hero scenes: reading a private field through SceneTools.Get, fetching a
 * component, getting player one's camera, and building boxes, crates, launched spells and goblins.
 * HeroTests starts the level and takes the mage with Hero('M') and the warrior with Hero('G'). It
 * drives them with Host's held keys, axes, frames and seconds to check running, pausing, jumping,
 * switching, damage grace and respawn.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Look-ups and small props shared by the heroes' tests (mage, warrior, portals).</summary>
static class Heroes
{
    public static T Get<T>(object o, string field) { return (T)SceneTools.Get(o, field); }
    public static Animator Anim(Component c) { return c.GetComponent<Animator>(); }
    public static Rigidbody Body(Component c) { return c.GetComponent<Rigidbody>(); }
    public static GameObject AimCamera() { return Object.FindObjectOfType<CameraMaster>().GetCamera(PlayerID.One); }

    /// <summary>A box collider at pos; a crate adds a Rigidbody (and a Telekinable).</summary>
    public static BoxCollider Box(string name, Vector3 pos, Vector3 size, string tag = "Untagged", bool trigger = false)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.position = pos;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    public static Rigidbody Crate(Vector3 pos, bool telekinable = false)
    {
        GameObject go = Box("Crate", pos, Vector3.one).gameObject;
        go.AddComponent<MeshFilter>();
        if (telekinable) go.AddComponent<Telekinable>();
        return go.AddComponent<Rigidbody>();
    }

    /// <summary>A launched copy of a spell prefab (projectile, projectile2, aoe).</summary>
    public static GameObject Spell(GameObject prefab, Vector3 at, Vector3 velocity)
    {
        GameObject spell = Object.Instantiate(prefab, at, Quaternion.identity);
        // Setting a velocity only moves a non-kinematic body, so the copy is made dynamic before
        // it is launched.
        Body(spell.transform).isKinematic = false;
        Body(spell.transform).velocity = velocity;
        return spell;
    }

    /// <summary>A goblin from the level spawner's prefab, awake at pos with 500 HP.</summary>
    public static GobelinController Goblin(Vector3 pos)
    {
        // The goblin prefab is the private enemy field of the level's Spawner, so the level must
        // already be loaded.
        GameObject prefab = Get<GameObject>(Object.FindObjectOfType<Spawner>(), "enemy");
        GobelinController goblin = Object.Instantiate(prefab, pos, Quaternion.identity).GetComponent<GobelinController>();
        Host.Frame();
        goblin.SetHP(500);
        return goblin;
    }
}

public class HeroTests : GameTest
{
    [Fact]
    public void TheActiveHeroRunsTowardItsCameraAndNothingMovesWhilePaused()
    {
        StartLevel();
        PlayerController mage = Hero('M'), warrior = Hero('G');
        Host.SetAxis("Mouse X", 5f);     // the view turns 90° right: 5 × 0.2 × 100 degrees a second
        Host.Seconds(0.9f);
        Host.SetAxis("Mouse X", 0f);
        Host.HoldKey(KeyCode.W);
        float trauma = 0f;
        // Trauma is sampled every frame and its peak is kept, so a shake that fades before the
        // loop ends still counts.
        for (int i = 0; i < 60; i++)
        {
            Host.Frame();
            trauma = Mathf.Max(trauma, mage.cameraManager.GetMageCameraController().Trauma.x);
        }
        // Facing within 2° of +x shows that the run follows the camera's turn rather than world
        // forward.
        Assert.True(Vector3.Angle(mage.transform.forward, Vector3.right) < 2f);
        Assert.Equal(9f, Heroes.Body(mage).velocity.x, 1);   // speed 5 × 1.8
        Assert.True(mage.isRunning && trauma > 0f);
        // The animator gets the normalised speed (1) and the raw one (9).
        Assert.Equal(1f, Heroes.Anim(mage).GetFloat("Velocity"), 2);
        Assert.Equal(9f, Heroes.Anim(mage).GetFloat("VelocityMagnitude"), 1);
        // Only the active hero reads input, so the warrior never leaves the origin.
        Assert.True(!warrior.isRunning && warrior.transform.position == Vector3.zero);

        Host.ReleaseKey(KeyCode.W);
        Host.Seconds(0.5f);
        // The game is paused after the mage has settled; holding D for half a second must then
        // leave his position unchanged.
        GameManager.instance.paused = true;
        Vector3 at = mage.transform.position;
        Host.HoldKey(KeyCode.D);
        Host.Seconds(0.5f);
        Assert.False(mage.isRunning);
        Assert.Equal(at, mage.transform.position);
        NoExceptions();
    }

    [Fact]
    public void TheWarriorJumpsOnlyFromTheGroundAndComesBackDownOntoTheFloor()
    {
        StartLevel();
        Press(KeyCode.Tab);
        PlayerController warrior = Hero('G');
        Animator anim = Heroes.Anim(warrior);
        Host.Frame();
        Assert.True(anim.GetBool("Grounded"));
        // The landing trigger is cleared first, so a true Jump_Recep later can only come from this
        // jump.
        anim.ResetTrigger("Jump_Recep");
        Press(KeyCode.Space);
        Assert.True(anim.GetBool("Jump"));
        // A jump sets the vertical speed to exactly 6.
        Assert.Equal(6f, Heroes.Body(warrior).velocity.y);
        Host.Seconds(0.25f);
        Assert.False(anim.GetBool("Grounded"));
        Assert.True(warrior.transform.position.y > 1f);

        // Jump is cleared so that a second take-off from the air would show up as true.
        anim.ResetTrigger("Jump");
        Press(KeyCode.Space);        // not from the air
        Assert.False(anim.GetBool("Jump"));
        Host.Seconds(1f);            // gravity brings him down; the floor stops him
        Assert.True(anim.GetBool("Grounded") && anim.GetBool("Jump_Recep"));
        // He lands back at y = 0, within three decimals, held by the level floor.
        Assert.Equal(0f, warrior.transform.position.y, 3);
        NoExceptions();
    }

    [Fact]
    public void SwitchSwapsTheHeroesInPlaceOncePerSecondInSinglePlayerOnly()
    {
        StartLevel();
        PlayerController mage = Hero('M'), warrior = Hero('G');
        // Tab puts the warrior where the mage stood, (3, 0, 4); the mage is left kinematic with
        // its capsule off.
        mage.transform.position = new Vector3(3f, 0f, 4f);
        Press(KeyCode.Tab);
        Assert.True(!mage.IsActif && warrior.IsActif);
        Assert.Equal(new Vector3(3f, 0f, 4f), warrior.transform.position);
        Assert.True(Heroes.Body(mage).isKinematic && !mage.GetComponent<CapsuleCollider>().enabled);
        Press(KeyCode.Tab);          // within the 1 s lock
        Assert.True(warrior.IsActif);
        // Once the 1 s lock has passed, Tab switches back.
        Host.Seconds(1f);
        Press(KeyCode.Tab);
        Assert.True(mage.IsActif);

        Host.Seconds(1f);
        // With isMultiplayer set, Tab changes nothing.
        GameManager.instance.isMultiplayer = true;
        Press(KeyCode.Tab);
        Assert.True(mage.IsActif);
        GameManager.instance.isMultiplayer = false;
        warrior.SetLife(0);                 // the other hero goes down
        Host.Frame();
        // With the warrior at 0 life, the mage keeps control.
        Press(KeyCode.Tab);
        Assert.True(mage.IsActif);
        NoExceptions();
    }

    [Fact]
    public void DamageHasAGraceTimeAndADeadHeroHandsOverAndRespawnsBesideTheOther()
    {
        StartLevel();
        PlayerController mage = Hero('M'), warrior = Hero('G');
        // The second hit falls inside the grace time: 100 − 30 leaves 70, not 40.
        mage.TakeDamage(30);
        mage.TakeDamage(30);
        Assert.Equal(70, ValueManager.instance.healthMage);
        Host.Seconds(0.6f);
        // After the 0.6 s wait, 70 damage takes the mage from 70 to 0: he is disabled, one hero is
        // counted alive, and control passes to the warrior.
        mage.TakeDamage(70);
        Host.Frame();
        Assert.False(mage.gameObject.activeSelf);
        Assert.Equal(1, GameManager.instance.PlayerAlive);
        Assert.True(warrior.IsActif);

        GameManager.instance.timeRespawn = 2f;
        // The warrior is moved away from the origin so the mage's respawn point can be seen to
        // follow him; after timeRespawn's 2 s, the mage is back with full health.
        warrior.transform.position = new Vector3(5f, 0f, 5f);
        Host.Seconds(2f);
        Assert.True(mage.gameObject.activeSelf);
        Assert.Equal(warrior.transform.position, mage.transform.position);
        Assert.Equal(100, ValueManager.instance.healthMage);
        Assert.Equal(2, GameManager.instance.PlayerAlive);
        NoExceptions();
    }
}
