/*
 * Builds level pieces from bare GameObjects, writes their private fields with Set and reads them
 * with Get, then lets triggers and physics run through Host frames and seconds before checking the
 * result. Box makes a collider object with an optional Rigidbody. Door builds a door under
 * Host.Build, and Checkpoint pairs a door with a DoorCloser trigger under one parent. Most tests
 * start the level first, since they use its heroes, managers and save file; the plate test only
 * boots.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;
using static SceneTools;

/// <summary>The level's plates, levers, doors, checkpoints, hazards, narration, lights and small scripts.</summary>
public class LevelTests : GameTest
{
    /// <summary>
    /// Unlike Heroes.Box, this returns the GameObject and can add a Rigidbody after the collider.
    /// </summary>
    internal static GameObject Box(string name, Vector3 at, Vector3 size, bool trigger, bool body = false, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.position = at;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        if (body) go.AddComponent<Rigidbody>();
        return go;
    }

    /// <summary>
    /// The door is created inside the builder's callback and handed out through the captured
    /// variable; required is the number of presses it waits for.
    /// </summary>
    static DoorController Door(Transform parent, int required)
    {
        DoorController door = null;
        Host.Build(() =>
        {
            GameObject go = Child(parent, "Door");
            go.AddComponent<Animator>();
            go.AddComponent<AudioSource>().playOnAwake = false;
            door = go.AddComponent<DoorController>();
            door.requiredInterruptors = required;
        });
        return door;
    }


    static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

    [Fact]
    public void PressurePlateOpensItsDoorWhileACrateLiesOnIt()
    {
        Boot();
        // The plate's release at Start counts the door down to -1, so it needs 0 to open when pressed.
        DoorController door = Door(null, 0);
        Material rest = BlankMaterial(), pressed = BlankMaterial();
        GameObject plate = Box("Plate", V(0f, 0f, 5f), V(2f, 0.2f, 2f), true);   // clear of the menu's solid door at the origin
        MeshRenderer look = plate.AddComponent<MeshRenderer>();
        PressurePlate pp = plate.AddComponent<PressurePlate>();
        // Both materials are written into private fields so the swap can be checked by reference.
        Set(pp, "matBase", rest);
        Set(pp, "matPressed", pressed);
        ((UnityEvent)Get(pp, "functionToTrigger")).AddListener(() => door.incrementPressedInterruptor(true));
        ((UnityEvent)Get(pp, "functionToRelease")).AddListener(() => door.incrementPressedInterruptor(false));
        // The floor's top is at -0.1 (centre -0.6, height 1). That is where a unit crate at y 0.4
        // rests and where the plate's bottom sits.
        Box("Floor", V(0f, -0.6f, 5f), V(20f, 1f, 20f), false);
        GameObject crate = Box("Crate", V(5f, 0.4f, 5f), Vector3.one, false, true);
        crate.AddComponent<Pushable>();
        Host.Frames(2);
        Assert.False(door.isOpen);
        // Pushable gives the crate a mass of 1000.
        Assert.Equal(1000f, crate.GetComponent<Rigidbody>().mass);

        // With the crate on the plate, 15 frames later the door animator's isOpen is set, the
        // pressed material shows, and the plate has sunk to -0.1.
        crate.transform.position = V(0f, 0.4f, 5f);
        Host.Frames(15);
        Assert.True(door.GetComponent<Animator>().GetBool("isOpen"));
        Assert.Same(pressed, look.sharedMaterial);
        Assert.Equal(-0.1f, plate.transform.position.y, 1);

        // With the crate off again, the door closes, the rest material returns, and the plate
        // rises back to 0.
        crate.transform.position = V(5f, 0.4f, 5f);
        Host.Frames(15);
        Assert.False(door.isOpen);
        Assert.Same(rest, look.sharedMaterial);
        Assert.Equal(0f, plate.transform.position.y, 1);
        NoExceptions();
    }

    [Fact]
    public void LeverFiresOnceAndResetReopensItsSpawner()
    {
        StartLevel();
        // A lever on a spawner, wired to close it: children 0 base, 1 up (holding the handle), 2 down.
        GameObject spawnerGo = new GameObject("Spawner");
        Spawner spawner = spawnerGo.AddComponent<Spawner>();
        CloseSpawner closer = spawnerGo.AddComponent<CloseSpawner>();
        GameObject[] pikes = new GameObject[5];
        // Five flattened pikes fill CloseSpawner's private array.
        for (int i = 0; i < 5; i++) (pikes[i] = Child(spawnerGo, "Pike")).transform.localScale = V(1f, 0.1f, 1f);
        Set(closer, "pikes", pikes);
        spawner.IsActive = true;
        GameObject leverGo = Box("Lever", V(0f, 1f, 30f), Vector3.one, false);
        // Keeping the world position leaves the lever at (0, 1, 30) under the spawner.
        leverGo.transform.SetParent(spawnerGo.transform, true);
        Child(leverGo, "Base");
        // The handle starts under Up; firing moves it under Down, and a reset moves it back.
        Transform handle = Child(Child(leverGo, "Up"), "Handle").transform;
        Child(leverGo, "Down");
        Interruptor lever = leverGo.AddComponent<Interruptor>();
        int fired = 0;
        lever.targetEvent.AddListener(() => { fired++; closer.Close(); });

        // A spell (a trigger on a kinematic body) reaches it, twice.
        GameObject spell = Box("Spell", V(0f, 1f, 30f), Vector3.one, true, true);
        spell.GetComponent<Rigidbody>().isKinematic = true;
        // On the second entry, after the spell leaves to z = 50 and comes back, the lever must not
        // fire again, so the count stays 1.
        Host.Frames(12);
        spell.transform.position = V(0f, 1f, 50f);
        Host.Frames(2);
        spell.transform.position = V(0f, 1f, 30f);
        Host.Frames(2);
        Assert.Equal(1, fired);
        Assert.Equal("Down", handle.parent.name);
        Assert.False(spawner.IsActive);

        // ResetInterruptor re-arms the lever and reopens the spawner.
        lever.ResetInterruptor();
        Assert.Equal("Up", handle.parent.name);
        Assert.True(spawner.IsActive);

        // A held crate pushed against it wears it down.
        Object.Destroy(spell);
        GameObject crate = Box("Crate", V(0f, 1f, 33f), Vector3.one, false, true);
        crate.AddComponent<MeshFilter>();
        crate.AddComponent<Telekinable>();
        Host.Frames(2);
        // At z = 30.8 the crate's box (30.3 to 31.3) overlaps the lever's (29.5 to 30.5), so the
        // re-armed lever fires a second time.
        crate.transform.position = V(0f, 1f, 30.8f);
        Host.Frames(2);
        Assert.Equal(2, fired);
        NoExceptions();
    }

    [Fact]
    public void DoorOpensAtItsCountAndPlaysItsSounds()
    {
        StartLevel();
        // With a required count of 2, one press neither opens the door nor plays a sound.
        DoorController door = Door(null, 2);
        AudioSource source = door.GetComponent<AudioSource>();
        door.incrementPressedInterruptor(true);
        Assert.False(door.isOpen);
        Assert.False(source.isPlaying);

        // The second press opens it with the DoorOpened clip playing; one release is enough to
        // close it, with DoorClosed.
        door.incrementPressedInterruptor(true);
        Assert.True(door.GetComponent<Animator>().GetBool("isOpen"));
        Assert.Same(AudioManager.instance.GetSomeFX(AudioManager.Type_Sound.DoorOpened), source.clip);
        Assert.True(source.isPlaying);

        door.incrementPressedInterruptor(false);
        Assert.False(door.GetComponent<Animator>().GetBool("isOpen"));
        Assert.Same(AudioManager.instance.GetSomeFX(AudioManager.Type_Sound.DoorClosed), source.clip);
        NoExceptions();
    }

    /// <summary>A checkpoint: its door and the DoorCloser trigger beside it, under one parent.</summary>
    static DoorController Checkpoint(int index, Vector3 at, UnityAction action)
    {
        GameObject root = new GameObject("Checkpoint_" + index);
        root.transform.position = at;
        // The trigger is 4 × 3 × 1, with its centre raised 1.5 so it spans from the checkpoint's
        // floor up to 3.
        GameObject trigger = Box("Closer", at, V(4f, 3f, 1f), true);
        trigger.GetComponent<BoxCollider>().center = V(0f, 1.5f, 0f);
        trigger.transform.SetParent(root.transform, true);
        trigger.AddComponent<CleanPortal>();
        DoorCloser closer = trigger.AddComponent<DoorCloser>();
        Set(closer, "CheckpointIndex", index);
        closer.action.AddListener(action);
        // The door needs one press and sits under the same root as its closer.
        return Door(root.transform, 1);
    }

    [Fact]
    public void CheckpointDoorPlacesHeroesAtStartAndOnceOpenSavesLightsItsZoneAndRegroups()
    {
        StartLevel();
        int actions = 0;
        // ValueManager's checkpoint is set to 2 before both checkpoints are built. On start only
        // one closer acts, the warrior is placed at checkpoint 2, and the lights' active zone is
        // 2.
        ValueManager.instance.checkpoint = 2;
        Checkpoint(2, V(5f, 0f, 40f), () => actions++);
        DoorController door = Checkpoint(1, V(0f, 0f, 20f), () => actions++);
        Host.Frames(2);
        Assert.Equal(1, actions);
        Assert.Equal(V(5f, 0f, 40f), Hero('G').transform.position);
        Assert.Equal(2, Object.FindObjectOfType<LightsManager>().ActiveZoneIndex);

        // Two enemy-tagged objects are created: passing the checkpoint removes Spectre but leaves
        // Cassius.
        new GameObject("Spectre").tag = "Ennemy";
        new GameObject("Cassius").tag = "Ennemy";
        Hero('M').transform.position = V(0f, 0f, 20f); // the door is closed
        Host.Frames(2);
        Hero('M').transform.position = V(0f, 0f, 10f);
        // The mage walks back, the door is opened, and he walks through. The second action then
        // auto-saves checkpoint 1, sets light zone 1, regroups the warrior on the mage at (0, 0,
        // 20), and closes the door behind them.
        door.incrementPressedInterruptor(true);
        Host.Frames(2);
        Hero('M').transform.position = V(0f, 0f, 20f);
        Host.Frames(2);
        Assert.Equal(2, actions);
        string save = StreamHelper.ReadFile(Application.persistentDataPath + "\\Save\\Game_SaveFile_Auto.dat");
        Assert.Equal(1, JsonUtility.FromJson<SaveFile>(save).checkpoint);
        Assert.Equal(1, Object.FindObjectOfType<LightsManager>().ActiveZoneIndex);
        Assert.Null(GameObject.Find("Spectre"));
        Assert.NotNull(GameObject.Find("Cassius"));
        Assert.Equal(V(0f, 0f, 20f), Hero('G').transform.position);
        Assert.False(door.isOpen);
        NoExceptions();
    }

    [Fact]
    public void DeadZoneDestroysWhatFallsAndDefeatsAHero()
    {
        StartLevel();
        GameObject zone = Box("DeadZone", V(0f, -10f, 0f), V(50f, 2f, 50f), true);
        // The zone sits under the GameController-tagged object; a crate falling in is destroyed
        // within two frames without pausing the game.
        zone.transform.SetParent(GameObject.FindGameObjectWithTag("GameController").transform, true);
        zone.AddComponent<DeadZone>();
        Box("Crate", V(0f, -10f, 0f), Vector3.one, false, true);
        Host.Frames(2);
        Assert.Null(GameObject.Find("Crate"));
        Assert.False(GameManager.instance.paused);

        // A hero inside the zone instead pauses the game and shows Screen_Defeat within 30 frames.
        Hero('M').transform.position = V(0f, -10.5f, 0f);
        Host.Frames(30);
        Assert.True(GameManager.instance.paused);
        Assert.NotNull(GameObject.Find("Screen_Defeat"));
        NoExceptions();
    }

    [Fact]
    public void RedZoneHurtsAndSendsBackAndRepopPutsPuzzleObjectsBack()
    {
        StartLevel();
        Transform respawn = new GameObject("RespawnHere").transform;
        respawn.position = V(3f, 0f, 3f);
        respawn.rotation = Quaternion.Euler(0f, 90f, 0f);
        RedZonePlatform red = Box("RedZone", V(0f, 0f, 40f), V(6f, 1f, 6f), true).AddComponent<RedZonePlatform>();
        // The respawn point and a damage of 10 go into private fields; the block is tagged
        // Pushable so the zone handles it too.
        Set(red, "respawnHere", respawn);
        Set(red, "damage", 10);
        GameObject block = Box("Block", V(20f, 0f, 0f), Vector3.one, false, true, "Pushable");
        PlayerController mage = Hero('M');
        Host.Seconds(0.6f); // past the grace window of the hero put in play
        mage.transform.position = V(0f, 0f, 40f);
        block.transform.position = V(1f, 0f, 40f);
        Host.Frames(2);
        // Life drops to 100 − 10 = 90. The hero is put at the respawn point facing 90° yaw, and
        // the Pushable block is sent there too.
        Assert.Equal(90, mage.GetLife());
        Assert.Equal(respawn.position, mage.transform.position);
        Assert.Equal(90f, mage.transform.eulerAngles.y, 2);
        Assert.Equal(respawn.position, block.transform.position);

        // RepopEnigme: only the objects of its list go back, upright and still.
        GameObject puzzle = Box("Puzzle", V(30f, 0f, 0f), Vector3.one, false, true), other = Box("Other", V(32f, 0f, 0f), Vector3.one, false, true);
        ListRepopEnigme list = new GameObject("List").AddComponent<ListRepopEnigme>();
        list.objectList.Add(puzzle);
        // The repop trigger spans x -10 to 10 and z 50 to 70 around y -5, so both crates placed
        // below are inside it.
        RepopEnigme repop = Box("Repop", V(0f, -5f, 60f), V(20f, 2f, 20f), true).AddComponent<RepopEnigme>();
        Transform repopZone = new GameObject("RepopZone").transform;
        repopZone.position = V(-5f, 0.5f, 0f);   // on the floor
        Set(repop, "repopzone", repopZone);
        Set(repop, "list", list);
        Host.Frames(1);
        foreach (GameObject crate in new[] { puzzle, other })
        {
            crate.transform.position = V(crate == puzzle ? 0f : 3f, -5f, 60f);
            crate.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
            crate.GetComponent<Rigidbody>().velocity = Vector3.down;
        }
        Host.Frames(2);
        // Only the listed puzzle is reset to the repop point, upright and with zero velocity; the
        // other keeps falling.
        Assert.Equal(repopZone.position, puzzle.transform.position);
        Assert.Equal(Quaternion.identity, puzzle.transform.rotation);
        Assert.Equal(Vector3.zero, puzzle.GetComponent<Rigidbody>().velocity);
        Assert.True(other.GetComponent<Rigidbody>().velocity.y <= -1f);   // still falling
        NoExceptions();
    }

    [Fact]
    public void NarratorLinesPlayOnceOnAHeroOrAnActionAndEventTriggerFiresOnce()
    {
        StartLevel();
        AudioSource narrator = (AudioSource)Get(AudioManager.instance, "narratorSource");
        // Narrator clips are grouped by language, so line n of language L sits at L ×
        // NarratorLinesPerLanguage + n.
        int lang = (int)Option_Values.GetLanguage() * Scenes.NarratorLinesPerLanguage;
        // Only the hero is tagged Player; the untagged crate entering the zone plays nothing and
        // fires no event.
        GameObject hero = Box("Hero", V(0f, 0f, -10f), Vector3.one, false, true, "Player");
        GameObject crate = Box("Crate", V(0f, 0f, -20f), Vector3.one, false, true);
        Vector3 at = V(20f, 0f, 0f);
        GameObject zone = Box("NarratorZone", at, V(4f, 4f, 4f), true);
        Set(zone.AddComponent<TriggerNarratorVoice>(), "NumVoice", 2);
        int events = 0;
        zone.AddComponent<EventTrigger>().action.AddListener(() => events++);
        Host.Frames(1);
        crate.transform.position = at;
        Host.Frames(2);
        Assert.False(narrator.isPlaying || events > 0);
        for (int i = 0; i < 2; i++)
        {
            hero.transform.position = at;
            Host.Frames(2);
            Assert.Equal(i == 0, narrator.isPlaying);
            narrator.Stop();
            hero.transform.position = V(0f, 0f, -10f);
            Host.Frames(2);
        }
        Assert.Same(AudioManager.instance.tabNarrator[2 + lang], narrator.clip);
        // EventTrigger fires once across the crate's entry and both of the hero's entries.
        Assert.Equal(1, events);

        // TriggerNarratorVoice1: the first to wake gives its line to the later ones, until ChangeValueVoice.
        TriggerNarratorVoice1[] voices = new TriggerNarratorVoice1[3];
        for (int i = 0; i < 3; i++)
        {
            if (i == 2) voices[0].ChangeValueVoice(6);
            Host.Build(() => Set(voices[i] = new GameObject("Voice1").AddComponent<TriggerNarratorVoice1>(), "NumVoice", 3 + i));
            voices[i].ActionCall();
            Assert.Same(AudioManager.instance.tabNarrator[(i < 2 ? 3 : 6) + lang], narrator.clip);
        }
        NoExceptions();
    }

    [Fact]
    public void LightsShowTheActiveZoneAndLightEffectPulses()
    {
        StartLevel();
        Transform lights = Object.FindObjectOfType<LightsManager>().transform;
        // Child 0 of the lights starts on and child 2 off; SetActiveZone(2) swaps them.
        Assert.True(lights.GetChild(0).gameObject.activeSelf);
        Assert.False(lights.GetChild(2).gameObject.activeSelf);
        lights.GetComponent<LightsManager>().SetActiveZone(2);
        Assert.False(lights.GetChild(0).gameObject.activeSelf);
        Assert.True(lights.GetChild(2).gameObject.activeSelf);

        Light lamp = new GameObject("Lamp").AddComponent<Light>();
        lamp.color = new Color(0.5f, 0f, 0.5f);
        // Starting from (0.5, 0, 0.5), ten frames move red down to 0.4 and blue up to 0.6. Red is
        // sampled 45 frames later and is higher again 10 frames after that.
        Set(new GameObject("Effect").AddComponent<LightEffect>(), "lightColor", lamp);
        Host.Frames(10);
        Assert.Equal(0.4f, lamp.color.r, 3);
        Assert.Equal(0.6f, lamp.color.b, 3);
        Host.Frames(45);
        float low = lamp.color.r;
        Host.Frames(10);
        Assert.True(lamp.color.r > low);
        NoExceptions();
    }

    [Fact]
    public void CinematicEndsThenPlayerActivatorStartsTheGameAsTheWarrior()
    {
        StartLevel();
        // The game is set to start as the warrior, paused. The activator, with status true, stays
        // off until director 1 stops.
        GameManager.instance.startAsMage = false;
        GameManager.instance.paused = true;
        GameObject activator = new GameObject("PlayerActivator");
        activator.SetActive(false);
        Set(activator.AddComponent<PlayerActivator>(), "status", true);
        PlayableDirector[] directors = new PlayableDirector[2];
        Host.Build(() =>
        {
            for (int i = 0; i < 2; i++)
            {
                directors[i] = new GameObject("Intro" + i).AddComponent<PlayableDirector>();
                directors[i].playOnAwake = false;
                // Empty timelines fixed at 1 s end within the 1.2 s wait below.
                directors[i].playableAsset = ScriptableObject.CreateInstance<TimelineAsset>();
                ((TimelineAsset)directors[i].playableAsset).fixedDuration = 1.0;
            }
        });
        // The timeline's activation track turns the activator on at its end.
        directors[1].stopped += d => activator.SetActive(true);
        CinematicManager cinematics = new GameObject("Cinematics").AddComponent<CinematicManager>();
        Set(cinematics, "playables", directors);

        // Starting 1, then 0, then stopping 0 leaves 1 playing and 0 paused rather than stopped.
        cinematics.StartCinematic(1);
        cinematics.StartCinematic(0);
        cinematics.StopCinematic(0);
        Assert.Equal(PlayState.Playing, directors[1].state);
        Assert.Equal(PlayState.Paused, directors[0].state);
        // When director 1 ends, the activator wakes: the game unpauses, the warrior takes control,
        // and his camera is on.
        Host.Seconds(1.2f);
        Assert.False(GameManager.instance.paused);
        Assert.True(Hero('G').IsActif);
        Assert.False(Hero('M').IsActif);
        Assert.True(Object.FindObjectOfType<CameraMaster>().CamWarrior.activeSelf);

        // With status false it pauses and resets the heroes, their meshes shown.
        Hero('M').GetComponentInChildren<SkinnedMeshRenderer>().enabled = false;
        new GameObject("PlayerDeactivator").AddComponent<PlayerActivator>();
        Host.Frames(1);
        Assert.True(GameManager.instance.paused);
        Assert.True(Hero('M').GetComponentInChildren<SkinnedMeshRenderer>().enabled);
        NoExceptions();
    }

    [Fact]
    public void SmallScripts()
    {
        // RoomNavigator: its surface's volume is its room's at Start, the next room's after NextIndex.
        Transform room1 = new GameObject("Room1").transform;
        room1.position = V(20f, 0f, 0f);
        NavMeshSurface surface = null;
        Host.Build(() =>
        {
            surface = new GameObject("Navigator").AddComponent<NavMeshSurface>();
            RoomNavigator navigator = surface.gameObject.AddComponent<RoomNavigator>();
            // Each room's position and size share the same index in the navigator's two arrays.
            Set(navigator, "roomPositions", new[] { new GameObject("Room0").transform, room1 });
            Set(navigator, "roomSizes", new[] { V(10f, 4f, 10f), V(8f, 6f, 8f) });
        });
        Host.Frames(1);
        Assert.Equal(V(10f, 4f, 10f), surface.size);
        surface.GetComponent<RoomNavigator>().NextIndex();
        // The centre is the room's position raised by half its height: (20, 0, 0) + (0, 6 / 2, 0)
        // = (20, 3, 0).
        Assert.Equal(V(20f, 3f, 0f), surface.center);
        Assert.Equal(V(8f, 6f, 8f), surface.size);

        // ResetPos, MeshDisabler.
        GameObject crate = Box("Crate", V(1f, 2f, 3f), Vector3.one, false, true);
        crate.AddComponent<MeshRenderer>();
        crate.AddComponent<ResetPos>();
        // After one frame, ResetPos restores (1, 2, 3) and the identity rotation, wherever the
        // crate was moved.
        Host.Frames(1);
        crate.transform.position = V(9f, 9f, 9f);
        crate.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
        crate.GetComponent<ResetPos>().ResetPosition();
        Assert.Equal(V(1f, 2f, 3f), crate.transform.position);
        Assert.Equal(Quaternion.identity, crate.transform.rotation);
        // MeshIsEnabled(false) turns off both the renderer and the collider.
        crate.AddComponent<MeshDisabler>().MeshIsEnabled(false);
        Assert.False(crate.GetComponent<MeshRenderer>().enabled);
        Assert.False(crate.GetComponent<BoxCollider>().enabled);

        // DestroyParticule: a finished effect is removed.
        Host.Build(() =>
        {
            ParticleSystem sparks = new GameObject("Sparks").AddComponent<ParticleSystem>();
            ParticleSystem.MainModule main = sparks.main;
            main.duration = 0.5f;
            main.loop = false;
            sparks.gameObject.AddComponent<DestroyParticule>();
        });
        // A 0.5 s non-looping effect is still there after 10 frames and gone 0.6 s later.
        Host.Frames(10);
        Assert.NotNull(GameObject.Find("Sparks"));
        Host.Seconds(0.6f);
        Assert.Null(GameObject.Find("Sparks"));

        // ExampleWheelController: the up arrow spins the wheel and sets the motion amount.
        Rigidbody wheel = new GameObject("Wheel").AddComponent<Rigidbody>();
        MeshRenderer motion = new GameObject("MotionVectors").AddComponent<MeshRenderer>();
        motion.sharedMaterial = BlankMaterial();
        ExampleWheelController controller = wheel.gameObject.AddComponent<ExampleWheelController>();
        controller.acceleration = 10f;
        controller.motionVectorRenderer = motion;
        // Holding the up arrow for 1 s with an acceleration of 10 drives the x spin below -5.
        Host.HoldKey(KeyCode.UpArrow);
        Host.Seconds(1f);
        Assert.True(wheel.angularVelocity.x < -5f);
        // The motion amount is the negated x spin divided by 100: a spin of -8 gives 0.08.
        Assert.Equal(-wheel.angularVelocity.x / 100f, motion.material.GetFloat("_MotionAmount"), 2);
        NoExceptions();
    }
}
