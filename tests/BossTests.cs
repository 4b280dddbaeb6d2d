/*
 * Builds the boss as its prefab would be and drives it through whole scenes. Each test starts a
 * level, advances time with Host and asserts on animator flags, agent settings, health and spawned
 * objects. Animation events are sent by hand with SendMessage, so the tests fix the order of those
 * events, not the clips' timing.
 */
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using static SceneTools;

/// <summary>The boss's jobs: chase, hammer attack and its effects, off-mesh jumps, vulnerability, death and the win.</summary>
public class BossTests : GameTest
{
    /// <summary>The boss as its prefab would be: attack range trigger, NavMeshAgent, and its hammer (BossWeapon, off until Attack).</summary>
    internal static BossController Boss(Vector3 position)
    {
        // Set names the boss's members as strings, so renaming hammerCollider, attackRange or
        // vulnerableTime breaks these tests only when they run.
        return EnemyTests.Enemy<BossController>("Boss", position, 2.5f, true, boss =>
        {
            GameObject hammer = Child(boss.gameObject, "Hammer");
            hammer.transform.localPosition = new Vector3(0f, 1f, 2f);
            BoxCollider box = hammer.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.enabled = false;
            hammer.AddComponent<MeshRenderer>().material = BlankMaterial();
            hammer.AddComponent<BossWeapon>();
            Set(boss, "hammerCollider", box);
            Set(boss, "attackRange", boss.GetComponent<SphereCollider>());
            // The second test finds the boss still vulnerable 1.6 s after the shock, and no longer
            // vulnerable 1.5 s later, 3.1 s in all.
            Set(boss, "vulnerableTime", 3f);
        });
    }

    static int Count(string name)
    {
        int n = 0;
        foreach (Transform t in Object.FindObjectsOfType<Transform>()) if (t.name == name) n++;
        return n;
    }

    [Fact]
    public void BossChasesSwingsItsHammerAndJumpsOffMeshLinks()
    {
        StartLevel();
        PlayerController mage = Hero('M');
        BossController boss = Boss(new Vector3(8f, 0f, 0f));
        NavMeshAgent agent = boss.GetComponent<NavMeshAgent>();
        // From x = 8 the boss must close more than 2 units in half a second. Within 2 s in all it
        // must stop (speed 0) and raise Attack.
        Host.Seconds(0.5f);
        Assert.True(boss.transform.position.x < 6f);
        Host.Seconds(1.5f);
        Assert.Equal(0f, agent.speed);
        Assert.True(boss.GetComponent<Animator>().GetBool("Attack"));

        Collider hammer = boss.GetComponentInChildren<BossWeapon>().GetComponent<Collider>();
        boss.SendMessage("Attack");
        Assert.True(hammer.enabled);
        Assert.Equal(Color.red, hammer.GetComponent<MeshRenderer>().material.color);
        hammer.SendMessage("OnTriggerEnter", mage.GetComponent<CapsuleCollider>());
        Assert.Equal(65, mage.GetLife());

        boss.SendMessage("EndAttack");
        Assert.False(hammer.enabled);
        Assert.Equal(Color.white, hammer.GetComponent<MeshRenderer>().material.color);
        // EndAttack must restore the chase speed of 5.5 and spawn exactly one of each effect.
        Assert.Equal(5.5f, agent.speed);
        Assert.Equal(1, Count("VFX_BossChoc(Clone)"));
        Assert.Equal(1, Count("VFX_BossRune(Clone)"));
        Assert.Equal(1, Count("FX_Lightning(Clone)"));

        boss.SendMessage("DisableAttack");
        Assert.False(boss.GetComponent<SphereCollider>().enabled);
        boss.SendMessage("EnableAttack");
        Assert.True(boss.GetComponent<SphereCollider>().enabled);

        // On an off-mesh link the boss stops auto-traverse and jumps; its clip's events carry it over.
        Host.SetOnOffMeshLink(agent, true);
        // One frame on the link must stop the agent's own traversal, start the jump and zero the
        // velocity.
        Host.Frame();
        Assert.False(agent.autoTraverseOffMeshLink);
        Assert.True(boss.GetComponent<Animator>().GetBool("Jump_Impulse"));
        Assert.Equal(Vector3.zero, agent.velocity);
        boss.SendMessage("ActivateOffMesh");
        Assert.True(agent.autoTraverseOffMeshLink);
        Host.SetOnOffMeshLink(agent, false);
        Host.Frame();
        Assert.True(boss.GetComponent<Animator>().GetBool("Boss_Recep"));
        NoExceptions();
    }

    [Fact]
    public void BossIsHurtOnlyWhileVulnerableAndItsDeathWinsTheLevel()
    {
        StartLevel();
        BossController boss = Boss(new Vector3(30f, 0f, 0f));
        Host.Frame();
        Collider body = boss.GetComponent<CapsuleCollider>();
        GameObject sword = Hero('G').GetComponentInChildren<playerWeapon>(true).gameObject;
        // Before any power attack a sword hit does nothing: HP stays at the full 150.
        sword.SendMessage("OnTriggerEnter", body);
        Assert.Equal(150, boss.GetHP());

        GameObject power = new GameObject("WarriorChoc");
        power.tag = "PowerAttack";
        Collider shock = power.AddComponent<SphereCollider>();
        // The shock 6 units away must not make the boss vulnerable; 3 units away it must.
        power.transform.position = boss.transform.position + new Vector3(6f, 0f, 0f);
        boss.SendMessage("OnTriggerEnter", shock);
        Assert.False(boss.GetComponent<Animator>().GetBool("Vulnerable"));
        power.transform.position = boss.transform.position + new Vector3(3f, 0f, 0f);
        boss.SendMessage("OnTriggerEnter", shock);
        Assert.True(boss.GetComponent<Animator>().GetBool("Vulnerable"));

        // One sword swing counts once; 1.5 s later it counts again; magic ignores the gap.
        sword.SendMessage("OnTriggerEnter", body);
        sword.SendMessage("OnTriggerEnter", body);
        // Worked: the doubled trigger costs 30 once (150 to 120), 25 magic gives 95, and a new
        // swing after 1.6 s gives 65.
        Assert.Equal(120, boss.GetHP());
        boss.TakeDamage(25, true);
        Assert.Equal(95, boss.GetHP());
        Host.Seconds(1.6f);
        sword.SendMessage("OnTriggerEnter", body);
        Assert.Equal(65, boss.GetHP());

        Host.Seconds(1.5f);
        Assert.False(boss.GetComponent<Animator>().GetBool("Vulnerable"));
        // With the window closed, even 75 magic damage must leave HP at 65.
        boss.TakeDamage(75, true);
        Assert.Equal(65, boss.GetHP());

        // The shock hits it again: vulnerable, an explosion (75, magic) ends it.
        power.AddComponent<Rigidbody>();
        // The Rigidbody lets the host's physics raise the trigger itself, as Unity only sends
        // trigger events when one side has one.
        power.transform.position = boss.transform.position + Vector3.up;
        Host.Frames(2);
        Assert.True(boss.GetComponent<Animator>().GetBool("Vulnerable"));
        boss.TakeDamage(75, true);
        // 75 damage from 65 HP kills it. The boss must still exist at 1.9 s, be gone by 2.1 s, and
        // the end screen must appear within another second. The null checks rely on Unity's ==
        // treating a destroyed object as null.
        Host.Seconds(1.9f);
        Assert.True(boss != null);
        Assert.Null(GameObject.Find("Screen_EndOfLevel"));
        Host.Seconds(0.2f);
        Assert.True(boss == null);
        Host.Seconds(1f);
        Assert.NotNull(GameObject.Find("Screen_EndOfLevel"));
        NoExceptions();
    }

    [Fact]
    public void BossDamageAndSpeedFollowTheDifficulty()
    {
        StartLevel();
        GameManager.instance.difficulty = Difficulty.NO_MERCY_VERY_HARD;
        BossController boss = Boss(new Vector3(30f, 0f, 0f));
        Host.Frame();
        BossWeapon weapon = boss.GetComponentInChildren<BossWeapon>();
        // NO_MERCY_VERY_HARD must give a 1000-damage hammer and agent speed 7.5. TAKE_IT_EASY_EASY
        // gives 35 and 5.5, the speed read from the controller's own member.
        Assert.Equal(1000, weapon.DMGValue);
        Assert.Equal(7.5f, boss.GetComponent<NavMeshAgent>().speed);
        boss.UpdateDifficulty((int)Difficulty.TAKE_IT_EASY_EASY);
        Assert.Equal(35, weapon.DMGValue);
        Assert.Equal(5.5f, (float)Get(boss, "speed"));
        NoExceptions();
    }
}
