/*
 * Plays as the warrior and drives its sword and shield through animation-event methods called with
 * SendMessage, checking the damage dealt to a goblin, the handling of jars, bottles and crates,
 * and the guard rules. Warrior() starts a level and presses Tab to switch heroes before fetching
 * the hero. Each test then calls the event methods in the order the animator would.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WarriorTests : GameTest
{
    static PlayerController Warrior()
    {
        StartLevel();
        Press(KeyCode.Tab);
        return Hero('G');
    }

    [Fact]
    public void TheSwordStrikesOncePerSwingBetweenItsAnimationEvents()
    {
        PlayerController warrior = Warrior();
        playerWeapon sword = warrior.GetComponentInChildren<playerWeapon>(true);
        Animator anim = Heroes.Anim(warrior);
        GobelinController goblin = Heroes.Goblin(new Vector3(0f, 0f, 1.5f));   // within the blade's reach
        // Layer 1 is set to play War_Attack1 before the attack press.
        Host.SetAnimatorClip(anim, 1, new AnimationClip { name = "War_Attack1" });
        Press(KeyCode.Mouse0);       // Attack left on the keyboard
        Assert.True(anim.GetBool("nextAttack"));

        // Swings 0 and 1 share War_Attack1, so the blade hits once and the goblin stays at 470;
        // swing 2 runs under War_Attack2, a new swing, and takes another 30, down to 440.
        for (int swing = 0; swing < 3; swing++)
        {
            if (swing == 2)                 // the combo's next clip starts a new swing
            {
                Host.SetAnimatorClip(anim, 1, new AnimationClip { name = "War_Attack2" });
                Host.Frame();
                Assert.False(anim.GetBool("nextAttack"));
            }
            // ActivateWeapon shows the blade's first child, and DisableWeapon must turn both that
            // child and the sword collider off.
            warrior.SendMessage("ActivateWeapon");
            Assert.True(sword.transform.GetChild(0).gameObject.activeSelf);
            Host.Frames(2);
            warrior.SendMessage("DisableWeapon");
            Assert.False(sword.GetComponent<Collider>().enabled || sword.transform.GetChild(0).gameObject.activeSelf);
            Assert.Equal(swing < 2 ? 500 - 30 : 500 - 60, goblin.GetHP());
        }
        // ResetAttack sets firstAttack back to true for the next combo.
        warrior.SendMessage("ResetAttack");
        Assert.True(Heroes.Get<bool>(warrior, "firstAttack"));
        NoExceptions();
    }

    [Fact]
    public void TheSwordBreaksCollectsAndPushes()
    {
        PlayerController warrior = Warrior();
        playerWeapon sword = warrior.GetComponentInChildren<playerWeapon>(true);
        GameObject piece = new GameObject("Piece");
        piece.SetActive(false);
        Host.MakePrefab(piece);
        BoxCollider jar = Heroes.Box("Jar", new Vector3(0f, 1f, 1f), Vector3.one, "Breakable");
        SceneTools.Set(jar.gameObject.AddComponent<Breakable>(), "explosion", piece);
        BoxCollider bottle = Heroes.Box("Bottle", new Vector3(0f, 1f, 1f), Vector3.one, "Bouteille");
        Rigidbody crate = Heroes.Crate(new Vector3(0f, 1f, 1f));

        // Each collider is passed straight to the sword's trigger handler, without waiting for
        // physics.
        foreach (Collider c in new Collider[] { jar, bottle, crate.GetComponent<Collider>() })
            sword.SendMessage("OnTriggerEnter", c);
        Host.Frames(2);
        Assert.True(jar == null && bottle == null);   // broken into its five pieces, collected
        Assert.Equal(5, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Piece(Clone)"));
        // Collecting the bottle adds one to GameManager.nbBouteilles.
        Assert.Equal(1f, GameManager.instance.nbBouteilles);
        Assert.Equal(3.58f, crate.velocity.z, 2);   // an impulse of 4 along (0, 0.5, 1) normalised
        Assert.True(crate.velocity.y > 0f);
        NoExceptions();
    }

    [Fact]
    public void TheShieldGuardsByTimingAndStrikesLikeTheSword()
    {
        PlayerController warrior = Warrior();
        playerShield shield = warrior.GetComponentInChildren<playerShield>(true);
        GobelinController goblin = Heroes.Goblin(new Vector3(0f, 0f, 6f));
        Collider blade = goblin.GetComponentInChildren<EnemyWeapon>().GetComponent<Collider>();

        Host.HoldKey(KeyCode.Mouse1);       // Attack right blocks on the keyboard
        Host.Frame();
        Assert.True(Heroes.Anim(warrior).GetBool("isBlocking"));
        // ActivateShield with 1 opens the timed guard, so a blade hitting now gives a full guard
        // and garde becomes 1.
        warrior.SendMessage("ActivateShield", 1);
        Assert.True(shield.GetComponent<Collider>().enabled);
        shield.SendMessage("OnTriggerEnter", blade);        // in time: a full guard
        Assert.Equal(1, Heroes.Get<int>(warrior, "garde"));
        // The full guard absorbs all 50 and health stays at 100.
        warrior.TakeDamage(50);
        Assert.Equal(100, ValueManager.instance.healthWarrior);
        Assert.Equal(0, Heroes.Get<int>(warrior, "garde"));   // its one charge is spent
        // After 0.6 s the timing has passed, so hits give the weaker guard, and two hits set
        // nbGarde to 2.
        Host.Seconds(0.6f);
        shield.SendMessage("OnTriggerEnter", blade);        // late: the weaker guard
        shield.SendMessage("OnTriggerEnter", blade);
        Assert.Equal(2, warrior.nbGarde);
        warrior.TakeDamage(50);
        warrior.TakeDamage(50);             // within the grace time: only the charge goes
        // Two hits of 50 cost only 5 health in all, from 100 to 95.
        Assert.Equal(95, ValueManager.instance.healthWarrior);
        Assert.True(Heroes.Anim(warrior).GetBool("blockAttack"));
        Assert.Equal(0, Heroes.Get<int>(warrior, "garde"));
        Host.ReleaseKey(KeyCode.Mouse1);
        warrior.SendMessage("DisableShield");
        Assert.False(shield.GetComponent<Collider>().enabled);

        // With 0 the shield strikes like the sword: hitting the goblin's body takes 10 of its 500
        // HP.
        warrior.SendMessage("ActivateShield", 0);
        shield.SendMessage("OnTriggerEnter", goblin.GetComponent<CapsuleCollider>());
        Assert.Equal(500 - 10, goblin.GetHP());
        NoExceptions();
    }
}
