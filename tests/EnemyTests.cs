/*
 * Drives each kind of enemy through a running level: goblins from the level's spawner, and
 * hand-built ranged goblins, spectres, a boss-arena charging zone and lightning strikes. Enemy and
 * Missile build objects laid out like the game's prefabs and pass the new controller to a
 * callback, which sets its private fields through SceneTools before the test runs on. Each test
 * then advances frames or seconds and checks health, positions, animator flags, spawner counters
 * and destroyed objects, so the timings in the asserts are part of what is tested.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;
using static SceneTools;

/// <summary>The enemies' jobs: goblins, ranged goblin, spectres, spawner, boss arena, lightning (the boss is in BossTests).</summary>
public class EnemyTests : GameTest
{
    /// <summary>
    /// Gets the level's goblin spawner by object name, so it is null-safe only while a level
    /// holding Spawner_Gobelin is loaded.
    /// </summary>
    internal static Spawner GoblinSpawner()
    {
        return GameObject.Find("Spawner_Gobelin").GetComponent<Spawner>();
    }

    /// <summary>The level's spawner opened (as the level's events do) until its first goblin comes out.</summary>
    static GobelinController SpawnGoblin()
    {
        // The level's spawner starts closed. ReOpen releases goblins, and three seconds is enough
        // for the first one to appear.
        GoblinSpawner().GetComponent<CloseSpawner>().ReOpen();
        Host.Seconds(3f);
        // The first goblin found is returned, so this must run before any other goblin exists.
        return UnityEngine.Object.FindObjectOfType<GobelinController>();
    }

    /// <summary>An enemy as its prefab would be: layer Ennemy, kinematic body, solid capsule, attack-range trigger, Animator.</summary>
    internal static T Enemy<T>(string name, Vector3 position, float reach, bool agent, Action<T> inspector) where T : MonoBehaviour
    {
        // The controller is created and configured inside one Host.Build callback and then
        // returned to the caller.
        T controller = null;
        Host.Build(() =>
        {
            GameObject go = new GameObject(name);
            go.tag = "Ennemy";
            go.layer = LayerMask.NameToLayer("Ennemy");
            go.transform.position = position;
            // A kinematic body with a solid capsule (centre 0.8, height 1.6, radius 0.4) gives
            // weapons and projectiles a collider to hit without physics moving the enemy.
            go.AddComponent<Rigidbody>().isKinematic = true;
            CapsuleCollider body = go.AddComponent<CapsuleCollider>();
            body.center = new Vector3(0f, 0.8f, 0f);
            body.height = 1.6f;
            body.radius = 0.4f;
            // The trigger sphere's radius is the reach, the distance at which the enemy can
            // attack.
            SphereCollider range = go.AddComponent<SphereCollider>();
            range.isTrigger = true;
            range.center = new Vector3(0f, 1f, 0f);
            range.radius = reach;
            // Only walking enemies get a NavMeshAgent. Spectres fly and are built without one.
            if (agent) go.AddComponent<NavMeshAgent>();
            go.AddComponent<Animator>();
            controller = go.AddComponent<T>();
            // The callback sets the controller's fields in the same build step that adds it.
            inspector(controller);
        });
        return controller;
    }

    /// <summary>A projectile prefab: body, trigger sphere, DamagingProjectile.</summary>
    static GameObject Missile(string name)
    {
        // Built through SceneTools.Prefab so that controllers can be given it as the object they
        // fire.
        return Prefab(name, go =>
        {
            // Gravity is off so a shot keeps the straight line given by the force it is fired
            // with.
            go.AddComponent<Rigidbody>().useGravity = false;
            SphereCollider s = go.AddComponent<SphereCollider>();
            s.isTrigger = true;
            s.radius = 0.2f;
            go.AddComponent<DamagingProjectile>();
        });
    }

    /// <summary>
    /// Straight-line distance between the two objects' origins.
    /// </summary>
    static float Distance(Component a, Component b) { return Vector3.Distance(a.transform.position, b.transform.position); }

    [Fact]
    public void GoblinChasesTheActiveHeroStopsToAttackAndHurtsHim()
    {
        StartLevel();
        // M picks the mage and G the warrior, with the mage active at the start.
        PlayerController mage = Hero('M'), warrior = Hero('G');
        GobelinController goblin = SpawnGoblin();
        NavMeshAgent agent = goblin.GetComponent<NavMeshAgent>();
        // After one second the goblin must be more than two units closer to the mage.
        float before = Distance(goblin, mage);
        Host.Seconds(1f);
        Assert.True(Distance(goblin, mage) < before - 2f);

        // Tab swaps the heroes: the goblin turns on the warrior.
        Host.HoldKey(KeyCode.Tab);
        Host.Frame();
        Host.ReleaseKey(KeyCode.Tab);
        Host.Frame();
        Assert.True(warrior.IsActif);
        // Its private target follows the swap on the next frame.
        Assert.Same(warrior.gameObject, Get(goblin, "target"));

        Host.Seconds(5f);
        // Once in reach, the goblin stops (agent speed 0) and sets its Attack animator flag.
        Assert.Equal(0f, agent.speed);
        Assert.True(goblin.GetComponent<Animator>().GetBool("Attack"));

        // The Attack animation event takes 25 life, from 100 to 75.
        goblin.SendMessage("Attack");
        Assert.Equal(75, warrior.GetLife());

        // The weapon's hurt box is enabled only between the StartAttack and EndAttack animation
        // events.
        Collider hurtBox = goblin.GetComponentInChildren<EnemyWeapon>().GetComponent<Collider>();
        Assert.False(hurtBox.enabled);
        goblin.SendMessage("StartAttack");
        Assert.True(hurtBox.enabled);
        Host.Seconds(0.6f);
        hurtBox.SendMessage("OnTriggerEnter", warrior.GetComponent<CapsuleCollider>());
        // A touch from the hurt box takes another 25, so 75 becomes 50.
        Assert.Equal(50, warrior.GetLife());
        goblin.SendMessage("EndAttack");
        Assert.False(hurtBox.enabled);
        NoExceptions();
    }

    [Fact]
    public void GoblinHitBySwordAndAoeLeavesItsRagdollAndTellsItsSpawner()
    {
        StartLevel();
        Spawner spawner = GoblinSpawner();
        GobelinController goblin = SpawnGoblin();
        // A spawned goblin keeps a reference to its spawner, which it reports to when it dies.
        Assert.Same(spawner.gameObject, goblin.spawner);
        Assert.Equal(100, goblin.GetHP());

        GameObject sword = Hero('G').GetComponentInChildren<playerWeapon>(true).gameObject;
        sword.SendMessage("OnTriggerEnter", goblin.GetComponent<CapsuleCollider>());
        // One sword hit takes 30 of the goblin's 100 HP.
        Assert.Equal(70, goblin.GetHP());

        // The mage's AOE bursts on the goblin: its explosion (75, magic) ends it.
        Vector3 at = goblin.transform.position;
        UnityEngine.Object.Instantiate(PrefabManager.instance.aoe, at + Vector3.up, Quaternion.identity);
        // Ten frames let the AOE fall, burst and apply its explosion.
        Host.Frames(10);
        Assert.True(goblin == null);
        // The ragdoll appears where the goblin stood, within half a unit.
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Rigidbody>(), b => b.name == "Gobelin_Ragdoll(Clone)" && Vector3.Distance(b.transform.position, at) < 0.5f);
        // The spawner counts the kill although the AOE, not a spawner event, caused it.
        Assert.Equal(1, Get(spawner, "ennemiesKilled"));
        NoExceptions();
    }

    [Fact]
    public void RangedGoblinThrowsAProjectileThatHurtsTheHeroAndDiesHeldByAThrownCrate()
    {
        StartLevel();
        PlayerController mage = Hero('M');
        GameObject arrow = Missile("Arrow");
        // The archer starts 8 units along x with a reach of 1. The callback gives it speed, the
        // arrow it fires, a firing force and the level's spawner.
        GobelinDistController archer = Enemy<GobelinDistController>("GobelinDist", new Vector3(8f, 0f, 0f), 1f, true, c =>
        {
            Set(c, "speed", 5.5f);
            Set(c, "projectile", arrow);
            Set(c, "projectileForce", 50f);
            c.spawner = GoblinSpawner().gameObject;
        });
        Host.Seconds(0.5f);
        // After half a second it has walked more than two units toward the mage.
        Assert.True(archer.transform.position.x < 6f);

        archer.SendMessage("Attack");
        DamagingProjectile shot = UnityEngine.Object.FindObjectOfType<DamagingProjectile>();
        Host.Seconds(1.5f);
        // The arrow reaches the mage within 1.5 s and takes 15 life.
        Assert.Equal(85, mage.GetLife());
        Host.Seconds(1.6f);
        // By 3.1 s after the shot the arrow has been destroyed.
        Assert.True(shot == null);

        // A crate thrown straight at it at 14 u/s hits it for 10 × (14 − 4) = 100.
        GameObject crate = new GameObject("Crate");
        crate.transform.position = archer.transform.position + new Vector3(2f, 0.8f, 0f);
        crate.AddComponent<Rigidbody>().velocity = new Vector3(-14f, 0f, 0f);
        crate.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        crate.AddComponent<MeshFilter>();
        crate.AddComponent<Telekinable>();
        Host.Seconds(0.3f);
        // The crate's hit of 100 takes the archer to 0 HP or below.
        Assert.True(archer.GetHP() <= 0);
        // The archer was not released by the spawner, so its death report takes nbEnemyActives
        // from 0 to −1.
        Assert.Equal(-1, GoblinSpawner().nbEnemyActives);
        Vector3 held = archer.transform.position;
        Host.Seconds(2.5f);
        // The dead archer stays in place for 2.5 s and has been removed by 3.1 s.
        Assert.Equal(held, archer.transform.position);
        Host.Seconds(0.6f);
        Assert.True(archer == null);
        NoExceptions();
    }

    [Fact]
    public void SpectresFlyToTheHeroAttackInRangeAndStopWhenDead()
    {
        StartLevel();
        PlayerController mage = Hero('M');
        GameObject orb = Missile("SpectreOrb");
        // The melee spectre starts 10 units in front of the mage and the caster 20 behind, both 3
        // units up, and both fly without an agent.
        SpectreController spectre = Enemy<SpectreController>("Spectre", new Vector3(0f, 3f, 10f), 1f, false, c =>
        {
            Set(c, "moveSpeed", 0.1f);
            c.spawner = GoblinSpawner().gameObject;
        });
        SpectreDistController caster = Enemy<SpectreDistController>("SpectreDist", new Vector3(0f, 3f, -20f), 1f, false, c =>
        {
            Set(c, "moveSpeed", 0.1f);
            Set(c, "projectile", orb);
            Set(c, "projectileForce", 50f);
            c.spawner = GoblinSpawner().gameObject;
        });
        // 120 frames bring the spectre into reach, where it stops and attacks, and bring the
        // caster within 10 units.
        Host.Frames(120);
        Assert.Equal(0f, (float)Get(spectre, "speed"));
        Assert.True(spectre.GetComponent<Animator>().GetBool("Attack"));
        Assert.True(Distance(caster, mage) < 10f);

        // The spectre's Attack event takes 25 from the mage.
        spectre.SendMessage("Attack");
        Assert.Equal(75, mage.GetLife());
        caster.SendMessage("Attack");
        Host.Frames(2);
        // The caster is at negative z, so a shot flying toward the mage has a positive z velocity.
        Rigidbody shot = UnityEngine.Object.FindObjectOfType<DamagingProjectile>().GetComponent<Rigidbody>();
        Assert.True(shot.velocity.z > 1f);

        // An explosion takes 100 from each spectre: the caster stops where it is.
        spectre.TakeDamage(100);
        caster.TakeDamage(100);
        // One frame lets the deaths take effect. The caster then stays put for the next ten
        // frames.
        Host.Frame();
        Vector3 stopped = caster.transform.position;
        Host.Frames(10);
        Assert.Equal(stopped, caster.transform.position);
        // Two hand-built spectres report their deaths, so the counter ends at −2.
        Assert.Equal(-2, GoblinSpawner().nbEnemyActives);
        NoExceptions();
    }

    [Fact]
    public void SpawnerReleasesItsGoblinsClosesAtTheKillLimitAndReopens()
    {
        StartLevel();
        Spawner spawner = GoblinSpawner();
        CloseSpawner closer = spawner.GetComponent<CloseSpawner>();
        // Counts how many times the spawner raises eventOnClose.
        int closed = 0;
        ((UnityEngine.Events.UnityEvent)Get(spawner, "eventOnClose")).AddListener(() => closed++);
        // Before ReOpen the spawner releases nothing, even after four seconds.
        Host.Seconds(4f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<GobelinController>());

        // One frame after ReOpen the first goblin is out, tied to this spawner.
        closer.ReOpen();
        Host.Frame();
        GobelinController first = Assert.Single(UnityEngine.Object.FindObjectsOfType<GobelinController>());
        Assert.Same(spawner.gameObject, first.spawner);
        AudioSource voice = first.GetComponent<AudioSource>();
        // Each goblin is given a random goblin voice, which is playing by 0.6 s.
        Assert.StartsWith("Sound_GoblinVoice", voice.clip.name);
        Host.Seconds(0.6f);
        Assert.True(voice.isPlaying);

        // Nine more seconds bring the number out to three.
        Host.Seconds(9f);
        GobelinController[] goblins = UnityEngine.Object.FindObjectsOfType<GobelinController>();
        Assert.Equal(3, goblins.Length);
        // Passing true with 1000 damage kills all three at once.
        foreach (GobelinController g in goblins) g.TakeDamage(1000, true);
        Host.Frames(12);
        // Reaching the kill limit closes the spawner, raises eventOnClose once and raises its
        // first child (the pike) to at least full height.
        Assert.False(spawner.IsActive);
        Assert.Equal(1, closed);
        Transform pike = spawner.transform.GetChild(0);
        Assert.True(pike.localScale.y >= 1f);
        // By 3.1 s the dead goblins have been removed.
        Host.Seconds(3.1f);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<GobelinController>());

        closer.ReOpen();        // past its kill limit the spawner closes again at once: the pikes stay up
        Host.Frames(12);
        Assert.False(spawner.IsActive);
        Assert.True(pike.localScale.y >= 1f);
        NoExceptions();
    }

    [Fact]
    public void BossArenaRiftsChargeTheZoneAndAnAoeSuperChargeResetsTheEventAndStunsTheBoss()
    {
        StartLevel();
        StateChargingMagic scm = null;
        // Four levers, each opening the rift with the same index and turning off its own effect.
        // ReinitializeLever is given the effects, rifts, crate parent and zone so it can undo all
        // of them.
        Interruptor[] levers = new Interruptor[4];
        GameObject[] rifts = new GameObject[4], fx = new GameObject[4];
        GameObject crate = null;
        // Everything is built in one step, then a frame passes so the components start before the
        // levers are used.
        Host.Build(() =>
        {
            GameObject zone = new GameObject("ChargingMagic");
            scm = zone.AddComponent<StateChargingMagic>();
            scm.TempRadiusCollider = 3f;
            GameObject activators = new GameObject("Activators");
            GameObject crates = new GameObject("Caisses");
            // The crate's first position, (3, 0, 3), is where the reset must put it back.
            crate = Child(crates, "Caisse");
            crate.transform.position = new Vector3(3f, 0f, 3f);
            crate.AddComponent<BoxCollider>();
            crate.AddComponent<ResetPos>();
            for (int i = 0; i < 4; i++)
            {
                OpeningRift rift = Child<OpeningRift>(zone, "Rift_" + i);
                rifts[i] = rift.gameObject;
                // The lever: 0 its effect, 1 the raised handle's holder, 2 the lowered one's.
                levers[i] = Child<Interruptor>(activators, "Activator_" + i);
                fx[i] = Child(levers[i].gameObject, "FX_Activator");
                Child(Child(levers[i].gameObject, "Up"), "Handle");
                Child(levers[i].gameObject, "Down");
                GameObject leverFx = fx[i];
                // Each lever's event opens its rift and hides its own effect object.
                levers[i].targetEvent.AddListener(rift.OpenRift);
                levers[i].targetEvent.AddListener(() => leverFx.SetActive(false));
            }
            GameObject eventBoss = new GameObject("EventBoss");
            eventBoss.tag = "EventBoss";
            // Tagged EventBoss, presumably so that other arena components can find the reset
            // component by tag.
            ReinitializeLever reinit = eventBoss.AddComponent<ReinitializeLever>();
            Set(reinit, "fxActivator", fx);
            Set(reinit, "RiftZone", rifts);
            Set(reinit, "caisses", new[] { crates });
            Set(reinit, "scm", scm);
        });
        // The crate is moved away from its start so the reset can be seen to return it.
        Host.Frame();

        // A crate pushed onto each lever opens its rift and raises the charge by one stage.
        crate.transform.position = new Vector3(9f, 0f, 9f);
        for (int i = 0; i < 4; i++)
        {
            // Each lever press adds one child to its rift and exactly one FX_Charge clone for the
            // stage it reaches (1 to 4).
            levers[i].SendMessage("OnTriggerEnter", crate.GetComponent<BoxCollider>());
            Host.Frame();
            Assert.Equal(1, rifts[i].transform.childCount);
            Assert.False(fx[i].activeSelf);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "FX_Charge" + (i + 1) + "(Clone)");
        }
        GameObject charged = GameObject.Find("FX_Charge4(Clone)");
        Assert.True(charged.GetComponent<SphereCollider>().isTrigger);
        // The fourth stage's trigger radius comes from TempRadiusCollider (3).
        Assert.Equal(3f, charged.GetComponent<SphereCollider>().radius);
        // The boss is placed 2 units below and 2 units ahead of the charged zone.
        BossController boss = BossTests.Boss(charged.transform.position + new Vector3(0f, -2f, 2f));

        // An AOE fired at 4 units/s along z through the charged zone.
        GameObject aoe = UnityEngine.Object.Instantiate(PrefabManager.instance.aoe, charged.transform.position, Quaternion.identity);
        aoe.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 4f);
        Host.Frames(2);
        // The AOE and the charged zone are both destroyed within two frames.
        Assert.True(aoe == null && charged == null);
        // The SuperCharge they leave keeps the AOE's velocity.
        Assert.Equal(new Vector3(0f, 0f, 4f), GameObject.Find("SuperCharge(Clone)").GetComponent<Rigidbody>().velocity);
        Assert.All(rifts, r => Assert.Equal(0, r.transform.childCount));
        Assert.All(fx, f => Assert.True(f.activeSelf));
        // Every lever's handle is back under child 1, the raised holder, and the effects and rifts
        // are reset.
        Assert.All(levers, l => Assert.Equal(1, l.transform.GetChild(1).childCount));
        // The crate is back at (3, 0, 3), and the charging stage count is back to 0.
        Assert.Equal(new Vector3(3f, 0f, 3f), crate.transform.position);
        Assert.Equal(0, Get(scm, "numStateCharging"));

        // The super charge reaches the boss beside the zone: stunned, it is hurt by the sword.
        Host.Frames(3);
        // Three frames later the super charge has reached the boss and set it Vulnerable.
        Assert.True(boss.GetComponent<Animator>().GetBool("Vulnerable"));
        Hero('G').GetComponentInChildren<playerWeapon>(true).SendMessage("OnTriggerEnter", boss.GetComponent<CapsuleCollider>());
        // Only while vulnerable does the sword's hit bring the boss to 120 HP.
        Assert.Equal(120, boss.GetHP());
        NoExceptions();
    }

    [Fact]
    public void LightningPlaysAfterHalfASecondLivesItsDifficultysTimeAndIsDroppedAtRandom()
    {
        StartLevel();
        // A lightning prefab waits half a second before its particles play.
        GameObject bolt = UnityEngine.Object.Instantiate(PrefabManager.instance.fxLightning, Vector3.zero, Quaternion.identity);
        ParticleSystem particles = bolt.GetComponent<ParticleSystem>();
        Host.Frame();
        Assert.False(particles.isPlaying);
        Host.Seconds(0.5f);
        Assert.True(particles.isPlaying);
        // It is still present at 2.9 s and destroyed by 3.1 s.
        Host.Seconds(2.4f);
        Assert.True(bolt != null);
        Host.Seconds(0.2f);
        Assert.True(bolt == null);

        // This storm drops 3 strikes, one every 0.25 s, at y 10 with x in [−5, 5] and z in [20,
        // 30].
        SpawnLightning storm = new GameObject("Storm").AddComponent<SpawnLightning>();
        Set(storm, "nbToSpawn", 3f);
        Set(storm, "delay", 0.25f);
        Set(storm, "xMin", -5f);
        Set(storm, "xMax", 5f);
        Set(storm, "yPos", 10f);
        Set(storm, "zMin", 20f);
        Set(storm, "zMax", 30f);
        // The unlimited storm keeps dropping one strike every 0.25 s at y 20. Its x and z range
        // fields are not set.
        SpawnLightning endless = new GameObject("EndlessStorm").AddComponent<SpawnLightning>();
        Set(endless, "nbToSpawn", 1f);
        Set(endless, "delay", 0.25f);
        Set(endless, "unlimited", true);
        Set(endless, "yPos", 20f);
        // 1.5 s lets the limited storm finish its three strikes.
        Host.Seconds(1.5f);
        LightningController[] strikes = UnityEngine.Object.FindObjectsOfType<LightningController>();
        // Exactly three strikes at y 10 shows the limited storm stopped at nbToSpawn.
        Assert.Equal(3, strikes.Count(s => s.transform.position.y == 10f));
        Assert.All(strikes.Where(s => s.transform.position.y == 10f), s =>
            Assert.True(Mathf.Abs(s.transform.position.x) <= 5f && s.transform.position.z >= 20f && s.transform.position.z <= 30f));
        // Strikes still alive at y 20 number at least five, which shows the endless storm keeps
        // spawning.
        Assert.True(strikes.Count(s => s.transform.position.y == 20f) >= 5);
        NoExceptions();
    }

    [Fact]
    public void GoblinHitGapAndDifficultyTables()
    {
        StartLevel();
        GobelinController goblin = SpawnGoblin();
        // A second hit of 10 straight after the first is ignored, so HP drops only to 90.
        goblin.TakeDamage(10);
        goblin.TakeDamage(10);
        Assert.Equal(90, goblin.GetHP());
        // With the extra argument true, the 25 is taken even inside the gap: 90 becomes 65.
        goblin.TakeDamage(25, true);
        Assert.Equal(65, goblin.GetHP());
        Host.Seconds(1.6f);
        // 1.6 s later the gap has passed and the next 10 counts: 65 becomes 55.
        goblin.TakeDamage(10);
        Assert.Equal(55, goblin.GetHP());

        // ONE_HIT_HELL sets the goblin's HP to 750 and its weapon damage to 200.
        goblin.UpdateDifficulty((int)Difficulty.ONE_HIT_HELL);
        Assert.Equal(750, goblin.GetHP());
        Assert.Equal(200, Get(goblin.GetComponentInChildren<EnemyWeapon>(), "dmg"));
        NoExceptions();
    }
}
