using System;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneTools;

/// <summary>
/// Scene 2, the first level ("Level1"), built as Unity would load it from the scene file: the
/// level root tagged GameController (CameraMaster with its two cameras and two camera rigs,
/// LightsManager, AudioManager, the in-game canvas, PrefabManager, RespawnManager), the two heroes, a goblin
/// spawner, the checkpoint 0 door that places the heroes, and the floor they stand on.
/// The level's walls, traps and enigmas are not built: only what the start of the level uses.
/// </summary>
public static partial class Scenes
{
    static void BuildLevel1()
    {
        int layerPlayer = LayerMask.NameToLayer("Player");
        int layerMagic = LayerMask.NameToLayer("Magic");
        int layerEnnemy = LayerMask.NameToLayer("Ennemy");

        // The floor: IsGrounded looks for a solid collider under the feet, and a hero that is not
        // grounded keeps its velocity when the input stops.
        GameObject ground = new GameObject("Ground");
        BoxCollider groundBox = ground.AddComponent<BoxCollider>();
        groundBox.center = new Vector3(0f, -0.5f, 0f);
        groundBox.size = new Vector3(200f, 1f, 200f);

        // ---------------------------------------------------------------- the heroes
        // Built before the level root so that they wake (PlayerController.OnEnable runs its Start
        // when the managers exist) before the scripts that switch them.
        Vector3 spawn = Vector3.zero;
        GameObject mage = BuildHero("Mage", 'M', true, spawn, layerPlayer);
        GameObject warrior = BuildHero("Warrior", 'G', false, spawn, layerPlayer);

        // ---------------------------------------------------------------- level root
        GameObject root = new GameObject("GameController");
        root.tag = "GameController";

        // The canvas comes first: its Start sets which hero is active (and, in split screen, which
        // hero is player one) before CameraMaster's Start hands out the player ids.
        BuildInGameCanvas(root);
        BuildCameras(root.transform);
        BuildLights(root.transform);
        BuildAudioManager(root.transform);
        BuildPrefabManager(root.transform, layerMagic);

        GameObject respawn = Child(root, "RespawnManager");
        RespawnManager respawnManager = respawn.AddComponent<RespawnManager>();
        Set(respawnManager, "mage", mage);
        Set(respawnManager, "warrior", warrior);

        // ---------------------------------------------------------------- goblin spawner
        BuildGoblinSpawner(new Vector3(10f, 0f, 12f), layerEnnemy);

        // ---------------------------------------------------------------- checkpoint 0
        // Its Start (checkpoint 0 is the saved one on a new level) autosaves, lights zone 0 and
        // moves every hero onto it. With no parent it is never an open door, so only the spawn
        // path runs.
        GameObject checkpoint = new GameObject("Checkpoint_0");
        checkpoint.transform.position = spawn;
        DoorCloser door = checkpoint.AddComponent<DoorCloser>();
        Set(door, "CheckpointIndex", 0);
        checkpoint.AddComponent<CleanPortal>();
        BoxCollider doorTrigger = checkpoint.AddComponent<BoxCollider>();
        doorTrigger.isTrigger = true;
        doorTrigger.center = new Vector3(0f, 1.5f, 0f);
        doorTrigger.size = new Vector3(4f, 3f, 1f);
    }

    // ==================================================================== heroes

    /// <summary>
    /// A hero: tag Player, layer Player, PlayerController with its id, Rigidbody, CapsuleCollider,
    /// Animator; children Mesh (SkinnedMeshRenderer, shown or hidden by CameraMaster),
    /// CameraTarget (what its camera rig looks at), MainGauche and MainDroite (the hands the mage's
    /// spells start from); the warrior holds his Shield in the left hand and his Sword in the right.
    /// </summary>
    static GameObject BuildHero(string name, char id, bool active, Vector3 position, int layer)
    {
        GameObject hero = new GameObject(name);
        hero.tag = "Player";
        hero.layer = layer;
        hero.transform.position = position;

        Rigidbody rb = hero.AddComponent<Rigidbody>();
        rb.mass = 70f;
        rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
        CapsuleCollider capsule = hero.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 1f, 0f);
        capsule.radius = 0.4f;
        capsule.height = 2f;
        hero.AddComponent<Animator>();

        // The hero's parts are on its layer.
        GameObject Part(GameObject parent, string partName, Vector3 localPosition = default)
        {
            GameObject part = Child(parent, partName, localPosition);
            part.layer = layer;
            return part;
        }

        Part(hero, "Mesh").AddComponent<SkinnedMeshRenderer>().material = BlankMaterial();
        Part(hero, "CameraTarget", new Vector3(0.4f, 1.6f, 0f));
        // The hands reach out past the body's bounds (the stand-in has no layer collision matrix),
        // so that a launched spell or AOE orb does not strike its own caster.
        GameObject left = Part(hero, "MainGauche", new Vector3(-0.4f, 1.2f, 0.9f));
        GameObject right = Part(hero, "MainDroite", new Vector3(0.4f, 1.2f, 0.9f));

        if (id == 'G')
        {
            GameObject shield = Part(left, "Shield", new Vector3(0f, 0f, 0.1f));
            BoxCollider shieldBox = shield.AddComponent<BoxCollider>();
            shieldBox.isTrigger = true;
            shieldBox.size = new Vector3(0.1f, 0.8f, 0.6f);
            playerShield ps = shield.AddComponent<playerShield>();
            Set(ps, "dmg", 10);

            GameObject sword = Part(right, "Sword", new Vector3(0f, 0f, 0.5f));
            BoxCollider swordBox = sword.AddComponent<BoxCollider>();
            swordBox.isTrigger = true;
            swordBox.size = new Vector3(0.1f, 0.1f, 1.1f);
            playerWeapon pw = sword.AddComponent<playerWeapon>();
            Set(pw, "dmg", 30);
            // playerWeapon shows its child 0 (the blade trail) while the hurt box is on.
            Part(sword, "Sword_Trail").SetActive(false);
        }

        PlayerController pc = hero.AddComponent<PlayerController>();
        pc.id = id;
        pc.playerID = PlayerID.One;
        pc.speed = 5f;
        Set(pc, "isActif", active);
        Set(pc, "mainGauche", left);
        Set(pc, "mainDroite", right);
        return hero;
    }

    // ==================================================================== cameras

    /// <summary>
    /// CameraMaster with Camera_One (tag MainCamera, full screen) and Camera_Two (right half,
    /// inactive until split screen), each with a Cinemachine brain, and one orbit rig per hero:
    /// CameraController (with its CameraNoise) over a Cinemachine virtual camera that carries
    /// CameraCollider and its sphere.
    /// Both rigs start active so both wake and find their hero; the first frame keeps only the
    /// active hero's rig.
    /// </summary>
    static void BuildCameras(Transform parent)
    {
        GameObject masterGo = Child(parent, "CameraMaster");
        CameraMaster master = masterGo.AddComponent<CameraMaster>();

        GameObject camOne = Child(masterGo, "Camera_One", new Vector3(0f, 1.6f, -3f));
        camOne.tag = "MainCamera";
        Camera c1 = camOne.AddComponent<Camera>();
        c1.rect = new Rect(0f, 0f, 1f, 1f);
        c1.fieldOfView = 55f;
        camOne.AddComponent<CinemachineBrain>();

        GameObject camTwo = Child(masterGo, "Camera_Two", new Vector3(0f, 1.6f, -3f));
        Camera c2 = camTwo.AddComponent<Camera>();
        c2.rect = new Rect(0.5f, 0f, 0.5f, 1f);
        c2.fieldOfView = 55f;
        camTwo.AddComponent<CinemachineBrain>();
        camTwo.SetActive(false);

        GameObject rigMage = BuildCameraRig("CamRig_Mage", masterGo.transform, master, 'M');
        GameObject rigWarrior = BuildCameraRig("CamRig_Warrior", masterGo.transform, master, 'G');

        master.CamMage = rigMage;
        master.CamWarrior = rigWarrior;
        Set(master, "cameraOne", camOne);
        Set(master, "cameraTwo", camTwo);
        Set(master, "lockCursor", true);
    }

    static GameObject BuildCameraRig(string name, Transform parent, CameraMaster master, char targetId)
    {
        GameObject rig = Child(parent, name);
        // The rig's sphere is the MainCamera collider that fading occluders (IFadable) react to.
        rig.tag = "MainCamera";
        SphereCollider body = rig.AddComponent<SphereCollider>();
        body.radius = 0.2f;
        body.isTrigger = true;

        CameraNoise noise = rig.AddComponent<CameraNoise>();
        Noise.NoiseRotationalPreset preset = ScriptableObject.CreateInstance<Noise.NoiseRotationalPreset>();
        preset.name = name + "_Noise";
        preset.yawProps = new Noise.NoiseProperties(true, 2f, 2, 1f, 1f, 2f, 0.5f);
        preset.pitchProps = new Noise.NoiseProperties(true, 2f, 2, 1f, 1f, 2f, 0.5f);
        preset.rollProps = new Noise.NoiseProperties(false, 0f, 1, 1f, 1f, 2f, 0.5f);
        Set(noise, "properties", preset);

        // CameraController.Awake puts the virtual camera at -orbitalRadius on local z.
        GameObject vcamGo = Child(rig, "VirtualCamera_" + targetId, new Vector3(0f, 0f, -3f));
        // On the layer CameraMaster shows on a Camera for this hero's view (Cam1 mage, Cam2 warrior).
        vcamGo.layer = LayerMask.NameToLayer(targetId == 'M' ? "Cam1" : "Cam2");
        CinemachineVirtualCamera vcam = vcamGo.AddComponent<CinemachineVirtualCamera>();
        vcam.m_Lens.FieldOfView = 55f;
        SphereCollider sphere = vcamGo.AddComponent<SphereCollider>();
        sphere.radius = 0.2f;
        sphere.isTrigger = true;
        CameraCollider collider = vcamGo.AddComponent<CameraCollider>();
        // The layers the camera passes through (CameraCollider casts against all the others).
        LayerMask through = 0;
        foreach (string layer in new[] { "Ennemy", "Player", "Magic", "Tissu", "OnlyMagic", "OnlyPlayer", "Cam1", "Cam2" })
        {
            int index = LayerMask.NameToLayer(layer);
            if (index >= 0) through = through | (1 << index);
        }
        Set(collider, "collisionMask", through);

        CameraController controller = rig.AddComponent<CameraController>();
        Set(controller, "camManager", master);
        Set(controller, "targetID", targetId);
        Set(controller, "noiseGen", noise);
        return rig;
    }

    // ==================================================================== lights

    /// <summary>LightsManager: one child per zone (checkpoint), each a light group.</summary>
    static void BuildLights(Transform parent)
    {
        GameObject lights = Child(parent, "LightsManager");
        for (int i = 0; i < 3; i++)
        {
            GameObject zone = Child(lights, "Lights_Zone_" + i);
            GameObject lamp = Child(zone, "Torch_" + i, new Vector3(0f, 3f, i * 20f));
            Light light = lamp.AddComponent<Light>();
            light.intensity = 1.5f;
            light.range = 15f;
        }
        lights.AddComponent<LightsManager>();
    }

    // ==================================================================== audio

    /// <summary>The narrator lines per language in AudioManager.tabNarrator (3 languages).</summary>
    public const int NarratorLinesPerLanguage = 9;

    /// <summary>
    /// The level's AudioManager (Spawner finds it under the level root): music, ambiance and
    /// narrator sources, and blank clips. Its Awake starts the level's ambiance.
    /// </summary>
    static void BuildAudioManager(Transform parent)
    {
        GameObject am = Child(parent, "AudioManager");
        AudioManager manager = am.AddComponent<AudioManager>();

        AudioSource music = Child<AudioSource>(am, "Music");
        music.loop = true;
        music.playOnAwake = false;
        AudioSource ambiance = Child<AudioSource>(am, "Ambiance");
        ambiance.loop = true;
        ambiance.playOnAwake = false;
        AudioSource narrator = Child<AudioSource>(am, "Narrator");
        narrator.playOnAwake = false;
        am.AddComponent<ListOfAudioSources>().sources = new[] { music, ambiance, narrator };

        // Blank clips in the order of the enums (the arrays are indexed by them).
        string[] musics = System.Enum.GetNames(typeof(AudioManager.Type_Music));
        manager.tabMusic = new AudioClip[musics.Length];
        for (int i = 0; i < musics.Length; i++) manager.tabMusic[i] = BlankClip("Music_" + musics[i], 60f);

        string[] sounds = System.Enum.GetNames(typeof(AudioManager.Type_Sound));
        manager.tabSound = new AudioClip[sounds.Length];
        for (int i = 0; i < sounds.Length; i++) manager.tabSound[i] = BlankClip("Sound_" + sounds[i], 0.5f);

        // Nine narrator lines per language, one language after another (Language order).
        string[] languages = System.Enum.GetNames(typeof(Language));
        manager.tabNarrator = new AudioClip[languages.Length * NarratorLinesPerLanguage];
        for (int l = 0; l < languages.Length; l++)
        {
            for (int n = 0; n < NarratorLinesPerLanguage; n++)
            {
                manager.tabNarrator[l * NarratorLinesPerLanguage + n] = BlankClip("Narrator_" + languages[l] + "_" + n, 3f);
            }
        }

        Set(manager, "musicSource", music);
        Set(manager, "ambianceSource", ambiance);
        Set(manager, "narratorSource", narrator);
    }

    // ==================================================================== prefabs

    /// <summary>
    /// PrefabManager with its prefab assets: the mage's spell orbs (Magie, Magieaoe) with the
    /// components their scripts use, and blank particle effects (non-looping ones vanish when
    /// their particles stop).
    /// </summary>
    static void BuildPrefabManager(Transform parent, int layerMagic)
    {
        GameObject go = Child(parent, "PrefabManager");
        PrefabManager pm = go.AddComponent<PrefabManager>();

        GameObject shockwave = L1Vfx("FX_Shockwave", false, false);
        GameObject explosionFx = L1Vfx("FX_Explosion", false, false);

        pm.magie = L1Spell("Magie", 1, shockwave, layerMagic);
        pm.magie2 = L1Spell("Magie2", 2, shockwave, layerMagic);
        pm.projectile = L1Spell("Projectile", 1, shockwave, layerMagic);
        pm.projectile2 = L1Spell("Projectile2", 2, shockwave, layerMagic);
        pm.aoe = L1Aoe("Magie_AOE", explosionFx, layerMagic);

        // Charge effects follow the hands and are destroyed by the PlayerController.
        pm.chargeMagie = L1Vfx("FX_ChargeMagie", true, false);
        pm.chargeMagie2 = L1Vfx("FX_ChargeMagie2", true, false);
        pm.chargedMagie = L1Vfx("FX_ChargedMagie", true, false);
        pm.chargedMagie2 = L1Vfx("FX_ChargedMagie2", true, false);

        pm.fxTelekinesable = L1Vfx("FX_Telekinesable", true, false);
        pm.fxTelekinised = L1Vfx("FX_Telekinised", true, false);
        pm.postTP = L1Vfx("FX_PostTeleport", false, true);
        pm.fxShield = L1Vfx("FX_Shield", true, false);
        // Its users add DestroyParticule themselves.
        pm.VFX_WarriorChoc = L1Vfx("VFX_WarriorChoc", false, false);
        pm.bossChocVFX = L1Vfx("VFX_BossChoc", false, false);
        pm.bossRuneVFX = L1Vfx("VFX_BossRune", false, false);
        pm.fxFaille = L1Vfx("FX_Faille", true, false);
        pm.fxCharge1 = L1Vfx("FX_Charge1", true, false);
        pm.fxCharge2 = L1Vfx("FX_Charge2", true, false);
        pm.fxCharge3 = L1Vfx("FX_Charge3", true, false);
        pm.fxCharge4 = L1Vfx("FX_Charge4", true, false);
        // The lightning strike: LightningController plays its looping particles after half a
        // second and removes it after its difficulty's lifetime.
        pm.fxLightning = Prefab("FX_Lightning", lightning =>
        {
            lightning.AddComponent<ParticleSystem>();
            lightning.AddComponent<LightningController>();
        });
        pm.fxPortalBlue = L1Vfx("FX_PortalBlue", true, false);
        pm.fxPortalGreen = L1Vfx("FX_PortalGreen", true, false);

        // The super charge keeps the spell's velocity (PermitSuperCharge sets it on its Rigidbody);
        // its tag is the power attack that stuns the boss.
        pm.superCharge = Prefab("SuperCharge", super =>
        {
            super.tag = "PowerAttack";
            super.layer = layerMagic;
            super.AddComponent<Rigidbody>().useGravity = false;
            super.AddComponent<ParticleSystem>();
        });
    }

    /// <summary>
    /// A spell orb (magie, magie2, projectile, projectile2): Magie, a kinematic Rigidbody without
    /// gravity (PlayerController frees it on launch), a trigger SphereCollider (Magie works from
    /// OnTriggerEnter), the Light and AudioSource Magie turns off and waits on, particles.
    /// </summary>
    static GameObject L1Spell(string name, int side, GameObject shockwave, int layer)
    {
        return L1Orb(name, layer, 0.25f, go =>
        {
            Light light = go.AddComponent<Light>();
            light.range = 3f;
            AudioSource source = go.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.clip = BlankClip(name + "_Impact");
            Magie magie = go.AddComponent<Magie>();
            magie.side = side;
            Set(magie, "FXShockwave", shockwave);
        });
    }

    /// <summary>The AOE orb: Magieaoe with its explosion material and effect, Rigidbody, trigger sphere.</summary>
    static GameObject L1Aoe(string name, GameObject explosionFx, int layer)
    {
        return L1Orb(name, layer, 0.4f, go =>
        {
            Magieaoe aoe = go.AddComponent<Magieaoe>();
            Set(aoe, "matExplosion", BlankMaterial());
            Set(aoe, "FXExplosion", explosionFx);
        });
    }

    /// <summary>
    /// An orb prefab on the given layer: a kinematic Rigidbody without gravity, a trigger sphere
    /// and a Particles child; build adds the orb's own components after them.
    /// </summary>
    static GameObject L1Orb(string name, int layer, float radius, Action<GameObject> build)
    {
        return Prefab(name, go =>
        {
            go.layer = layer;
            Rigidbody rb = go.AddComponent<Rigidbody>();
            rb.useGravity = false;
            rb.isKinematic = true;
            SphereCollider sphere = go.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = radius;
            GameObject particles = Child(go, "Particles");
            particles.layer = layer;
            particles.AddComponent<ParticleSystem>();
            build(go);
        });
    }

    /// <summary>A blank particle effect prefab. One-shot effects play one second.</summary>
    static GameObject L1Vfx(string name, bool loop, bool destroyWhenStopped)
    {
        return Prefab(name, go =>
        {
            ParticleSystem.MainModule main = go.AddComponent<ParticleSystem>().main;
            main.loop = loop;
            main.duration = loop ? 5f : 1f;
            main.playOnAwake = true;
            if (destroyWhenStopped) go.AddComponent<DestroyParticule>();
        });
    }

    // ==================================================================== goblins

    /// <summary>
    /// A goblin Spawner (closed until a CloseSpawner.ReOpen, as the level's events do), its five
    /// pikes, and its goblin prefab: GobelinController, NavMeshAgent, Animator, solid capsule,
    /// attack-range trigger, kinematic Rigidbody, AudioSource, EnemyWeapon child, ragdoll prefab.
    /// </summary>
    static void BuildGoblinSpawner(Vector3 position, int layerEnnemy)
    {
        GameObject ragdoll = Prefab("Gobelin_Ragdoll", go =>
        {
            go.layer = layerEnnemy;
            go.AddComponent<Rigidbody>();
            CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0f, 0.5f, 0f);
            capsule.height = 1f;
            capsule.radius = 0.3f;
        });

        GameObject goblin = Prefab("Gobelin", go =>
        {
            go.tag = "Ennemy";
            go.layer = layerEnnemy;
            Rigidbody rb = go.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            CapsuleCollider body = go.AddComponent<CapsuleCollider>();
            body.center = new Vector3(0f, 0.8f, 0f);
            body.height = 1.6f;
            body.radius = 0.4f;
            SphereCollider reach = go.AddComponent<SphereCollider>();
            reach.isTrigger = true;
            reach.center = new Vector3(0f, 1f, 0.6f);
            reach.radius = 1f;
            NavMeshAgent agent = go.AddComponent<NavMeshAgent>();
            agent.speed = 3.5f;
            agent.stoppingDistance = 1f;
            go.AddComponent<Animator>();
            AudioSource voice = go.AddComponent<AudioSource>();
            voice.playOnAwake = false;
            GameObject mesh = Child(go, "Mesh");
            mesh.layer = layerEnnemy;
            mesh.AddComponent<SkinnedMeshRenderer>().material = BlankMaterial();
            GameObject weapon = Child(go, "Weapon", new Vector3(0.3f, 1f, 0.5f));
            weapon.layer = layerEnnemy;
            BoxCollider weaponBox = weapon.AddComponent<BoxCollider>();
            weaponBox.isTrigger = true;
            weaponBox.size = new Vector3(0.1f, 0.1f, 0.7f);
            EnemyWeapon enemyWeapon = weapon.AddComponent<EnemyWeapon>();
            Set(enemyWeapon, "HurtBox", weaponBox);
            Set(enemyWeapon, "dmg", 10);
            GobelinController gc = go.AddComponent<GobelinController>();
            Set(gc, "speed", 3.5f);
            Set(gc, "Ragdoll", ragdoll);
        });

        GameObject spawnerGo = new GameObject("Spawner_Gobelin");
        spawnerGo.transform.position = position;
        GameObject[] pikes = new GameObject[5];
        for (int i = 0; i < pikes.Length; i++)
        {
            float angle = i * Mathf.PI * 2f / pikes.Length;
            pikes[i] = Child(spawnerGo, "Pike_" + i, new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * 1.5f);
            pikes[i].transform.localScale = new Vector3(1f, 0.1f, 1f);
            pikes[i].AddComponent<MeshRenderer>().material = BlankMaterial();
        }
        Spawner spawner = spawnerGo.AddComponent<Spawner>();
        Set(spawner, "enemy", goblin);
        Set(spawner, "spawnInterval", 3f);
        Set(spawner, "infiniteSpawn", false);
        Set(spawner, "hasKillLimit", true);
        Set(spawner, "killLimit", 3);
        Set(spawner, "nbEnemyToSpawn", 3);
        Set(spawner, "nbEnemyMaxSimultaneous", 3);
        Set(spawner, "type", enemyType.GOBELIN);
        Set(spawner, "eventOnClose", new UnityEvent());
        CloseSpawner closer = spawnerGo.AddComponent<CloseSpawner>();
        Set(closer, "pikes", pikes);
    }

    // ==================================================================== in-game canvas

    /// <summary>
    /// InGame_Canvas: PauseCanvas_Script and sceneChangement, its ten screens in the order of its
    /// Screens enum (0 Pause, 1 Options, 2 ControlConfig, 3 KeyConfig, 4 Validation, 5 Save,
    /// 6 unused, 7 EndOfLevel, 8 Defeat, 9 the HUD), the selector and the controller notice.
    /// Only the HUD starts shown. Buttons are named Button_*, and call the script as a click would.
    /// Each sub-screen's first button is its way back (a pad's selection starts on it, and the
    /// script's Action key presses the selected button).
    /// </summary>
    static void BuildInGameCanvas(GameObject parent)
    {
        GameObject canvas = UI(parent, "InGame_Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<sceneChangement>();
        PauseCanvas_Script pause = canvas.AddComponent<PauseCanvas_Script>();

        Sprite blank = BlankSprite("UI_Blank");
        // PauseCanvas_Script fades each image of a screen from its own colour and puts it back:
        // the screens' backgrounds are shaded.
        Color shade = new Color(0f, 0f, 0f, 0.75f);

        // ------------------------------------------------------------ 0 Pause
        GameObject screenPause = Image(canvas, "Screen_Pause").gameObject;
        // Image 1 of the pause screen mirrors the tutorial hint (SetTutorialTextField).
        GameObject tutoReminder = Image(screenPause, "Image_TutoReminder").gameObject;
        LocalizedLabel(tutoReminder, "Text_TutoReminder", "");
        LocalizedLabel(screenPause, "Text_Paused", "Paused", "Pause");
        Button(screenPause, "Button_Resume", "Resume", pause.PauseToResume);
        Button(screenPause, "Button_Restart", "Restart", () => pause.PauseToRestart(true));
        Button(screenPause, "Button_LastCheckpoint", "LastCheckpoint", () => pause.PauseToRestart(false));
        Button(screenPause, "Button_Save", "Save", pause.PauseToSave);
        Button(screenPause, "Button_Options", "Options", pause.PauseToOptions);
        Button(screenPause, "Button_MainMenu", "MainMenu", pause.PauseToMainMenu);
        Button(screenPause, "Button_Exit", "Exit", pause.PauseToExit);

        // ------------------------------------------------------------ 1 Options
        GameObject screenOptions = Image(canvas, "Screen_Options").gameObject;
        LocalizedLabel(screenOptions, "Text_Options", "Options");
        Button(screenOptions, "Button_Back_Options", "Back", pause.OptionsToMain);
        string[] volumes = { "Master", "Music", "Sound", "Voice" };
        Slider[] volumeSliders = new Slider[volumes.Length];
        for (int i = 0; i < volumes.Length; i++)
        {
            int index = i;
            GameObject row = UI(screenOptions, "Row_" + volumes[i] + "Volume");
            LocalizedLabel(row, "Text_" + volumes[i] + "Volume", volumes[i] + "Volume", volumes[i]);
            volumeSliders[i] = Slider(row, "Slider_" + volumes[i] + "Volume", 0f, 20f, true, 20f, "Fill", "Handle");
            volumeSliders[i].onValueChanged.AddListener(v => pause.OptionsToVolumeChange(index));
            Button(row, "Button_Mute_" + volumes[i], "Mute", () => pause.OptionsToVolumeMute(index));
        }
        Dropdown language = LocalizedDropdown(screenOptions, "Dropdown_Language", new[] { "English", "French", "German" }, true);
        language.onValueChanged.AddListener(pause.OptionsToLanguages);
        Dropdown difficulty = LocalizedDropdown(screenOptions, "Dropdown_Difficulty",
            new[] { "DiffVeryEasy", "DiffEasy", "DiffNormal", "DiffHard", "DiffVeryHard", "DiffInsane", "DiffHell" });
        difficulty.onValueChanged.AddListener(pause.OptionsToDifficulty);
        Dropdown resolution = LocalizedDropdown(screenOptions, "Dropdown_Resolution", new[] { "1920 x 1080", "1600 x 900", "1280 x 720" });
        resolution.onValueChanged.AddListener(pause.OptionsToResolutions);
        Toggle fullscreen = Toggle(screenOptions, "Toggle_Fullscreen", "Fullscreen", true, "Checkmark");
        fullscreen.onValueChanged.AddListener(pause.OptionsToFullscreen);
        Button(screenOptions, "Button_Controls", "Controls", pause.OptionsToControlConfigs);

        // ------------------------------------------------------------ 2 ControlConfig
        // In hierarchy order: toggles one then two, sensitivity sliders one then two, and the four
        // axis dropdowns as CamDirection orders them (XOne, YOne, XTwo, YTwo).
        GameObject screenControls = Image(canvas, "Screen_ControlConfig").gameObject;
        LocalizedLabel(screenControls, "Text_Controls", "Controls");
        Button(screenControls, "Button_Back_Controls", "Back", pause.ConfigToOptions);
        GameObject[] columns = new GameObject[2];
        for (int p = 1; p <= 2; p++)
        {
            int player = p;
            GameObject column = columns[p - 1] = UI(screenControls, "Column_Player" + p);
            LocalizedLabel(column, "Text_Player" + p, p == 1 ? "PlayerOne" : "PlayerTwo", "Player " + p);
            Toggle pad = Toggle(column, "Toggle_Gamepad_P" + p, "UseGamepad", false, "Checkmark");
            if (p == 1) pad.onValueChanged.AddListener(pause.ConfigToUseController1);
            else pad.onValueChanged.AddListener(pause.ConfigToUseController2);
            LocalizedLabel(column, "Text_Sensitivity_P" + p, "Sensitivity", "Camera sensitivity");
            Slider sensitivity = Slider(column, "Slider_Sensitivity_P" + p, 0.1f, 10f, false, 2f, "Fill", "Handle");
            sensitivity.onValueChanged.AddListener(v => pause.ConfigToChangeSensitivity(player));
            string[] axisOptions = { "AxisNormal", "AxisInverted" };
            Dropdown camX = LocalizedDropdown(column, "Dropdown_CamHorizontal_P" + p, axisOptions);
            int axisX = p == 1 ? 0 : 2;
            camX.onValueChanged.AddListener(v => pause.ConfigToChangeAxis(axisX));
            Dropdown camY = LocalizedDropdown(column, "Dropdown_CamVertical_P" + p, axisOptions);
            int axisY = p == 1 ? 1 : 3;
            camY.onValueChanged.AddListener(v => pause.ConfigToChangeAxis(axisY));
        }

        // ------------------------------------------------------------ 3 KeyConfig
        GameObject screenKeys = Image(canvas, "Screen_KeyConfig").gameObject;
        // The layout buttons show the key screen before the script fills it (its rows are read
        // with GetComponentsInChildren, which skips inactive objects), then the transition runs.
        for (int p = 1; p <= 2; p++)
        {
            int player = p - 1;
            Button layout = Button(columns[p - 1], "Button_Layout_P" + p, "ButtonLayout", () => screenKeys.SetActive(true));
            layout.onClick.AddListener(() => pause.ConfigToButtonLayout(player));
        }

        LocalizedLabel(screenKeys, "Text_ButtonLayout", "ButtonLayout", "Button layout");
        Button(screenKeys, "Button_Back_Layout", "Cancel", () => pause.LayoutToConfig(false));
        Button(screenKeys, "Button_Save_Layout", "Save", () => pause.LayoutToConfig(true));
        Button(screenKeys, "Button_Reset_Layout", "ResetLayout", pause.LayoutToReset);
        // The ray catcher blocks clicks while a key is awaited: the key buttons show it, and the
        // script hides it when the InputMapper reports the key.
        Image rayCatcherImage = Image(screenKeys, "RayCatcher_InputWaiting");
        rayCatcherImage.color = new Color(0f, 0f, 0f, 0.5f);
        GameObject rayCatcher = rayCatcherImage.gameObject;
        LocalizedLabel(rayCatcher, "Text_PressKey", "PressKey", "Press a key");
        rayCatcher.SetActive(false);
        string[] keys = { "Forward", "Backward", "Left", "Right", "AttackRight", "AttackLeft", "Switch", "Action", "Dodge", "Pause" };
        GameObject[] changeableKeys = new GameObject[keys.Length];
        GameObject[] buttonImages = new GameObject[keys.Length];
        for (int i = 0; i < keys.Length; i++)
        {
            int index = i;
            // Text 0 names the action, text 1 (on the button) shows its key.
            GameObject row = UI(screenKeys, "Key_" + keys[i]);
            LocalizedLabel(row, "Text_" + keys[i], keys[i]);
            Button keyButton = Button(row, "Button_Key_" + keys[i], null, () => rayCatcher.SetActive(true));
            Label(keyButton.gameObject, "Text", "None");
            keyButton.onClick.AddListener(() => pause.LayoutToChangeKey(index));
            buttonImages[i] = Image(row, "Image_PadButton_" + keys[i]).gameObject;
            buttonImages[i].SetActive(false);
            changeableKeys[i] = row;
        }

        // ------------------------------------------------------------ 4 Validation
        // The screen is its question: TransitionState sets the question's Localizer before it
        // shows the screen, so the Text and its Localizer sit on the screen object itself.
        GameObject screenValidation = LocalizedLabel(canvas, "Screen_Validation", "ValExit", "").gameObject;
        Image(screenValidation, "Image_ValidationBackground").color = shade;
        Button(screenValidation, "Button_No", "No", () => pause.Validation(0));
        Button(screenValidation, "Button_Yes", "Yes", () => pause.Validation(1));
        Button cancel = Button(screenValidation, "Button_Cancel", "Cancel", () => pause.Validation(2));
        cancel.gameObject.SetActive(false);

        // ------------------------------------------------------------ 5 Save
        // Each slot's button saves to it. The slots' blocks lie over the save screen, outside it
        // (PauseToSave fills them while the screen is still hidden, and SaveToBack hides them
        // itself): hidden while the slot's file is missing, text 1 gives level, checkpoint and
        // time, images 2 and 5 the two health bars.
        GameObject screenSave = Image(canvas, "Screen_Save").gameObject;
        LocalizedLabel(screenSave, "Text_Save", "Save");
        Button(screenSave, "Button_Back_Save", "Back", pause.SaveToBack);
        GameObject[] saveBlocks = new GameObject[3];
        for (int i = 0; i < saveBlocks.Length; i++)
        {
            int slot = i;
            Button(screenSave, "Button_Slot_" + i, "EmptySlot", () => pause.SaveToFile(slot));
        }
        GameObject saveBlockHolder = UI(canvas, "SaveBlocks");
        for (int i = 0; i < saveBlocks.Length; i++)
        {
            GameObject block = UI(saveBlockHolder, "SaveBlock_" + i);
            block.transform.localPosition = new Vector3(0f, 200f - 200f * i, 0f);
            Label(block, "Text_SaveLabels", "Level\nCheckpoint\nTime");
            Label(block, "Text_SaveInfo");
            foreach (string hero in new[] { "Mage", "Warrior" })
            {
                Image(block, "Image_" + hero + "Portrait", blank);
                Image(block, "Image_" + hero + "HealthBack");
                Image(block, "Image_" + hero + "HealthFill");
            }
            block.SetActive(false);
            saveBlocks[i] = block;
        }

        // ------------------------------------------------------------ 6 (no name in Screens)
        GameObject screen6 = Image(canvas, "Screen_6").gameObject;

        // ------------------------------------------------------------ 7 EndOfLevel
        // Fields: 0 level name, 1 time, 2 score, 3 grade, 4 continue button (its image takes the
        // "classified" stamp of the language).
        GameObject screenEnd = Image(canvas, "Screen_EndOfLevel").gameObject;
        LocalizedLabel(screenEnd, "Text_LevelComplete", "LevelComplete", "Level complete");
        LocalizedLabel(screenEnd, "Text_TimeLabel", "Time");
        LocalizedLabel(screenEnd, "Text_ScoreLabel", "Score");
        LocalizedLabel(screenEnd, "Text_GradeLabel", "Grade");
        GameObject[] eol = new GameObject[5];
        eol[0] = LocalizedLabel(screenEnd, "EOL_LevelName", "Level1", "").gameObject;
        eol[1] = Label(screenEnd, "EOL_Time").gameObject;
        eol[2] = Label(screenEnd, "EOL_Score").gameObject;
        eol[3] = Label(screenEnd, "EOL_Grade").gameObject;
        eol[4] = Button(screenEnd, "Button_Continue", "Continue", pause.StampReport).gameObject;

        // ------------------------------------------------------------ 8 Defeat
        GameObject screenDefeat = Image(canvas, "Screen_Defeat").gameObject;
        LocalizedLabel(screenDefeat, "Text_Defeat", "Defeat");
        Button(screenDefeat, "Button_Lost_LastCheckpoint", "LastCheckpoint", pause.LostToCheckpoint);
        Button(screenDefeat, "Button_Lost_Restart", "TryAgain", pause.LostToRestart);
        Button(screenDefeat, "Button_Lost_MainMenu", "MainMenu", pause.LostToMenu);

        // ------------------------------------------------------------ 9 HUD (Hidden)
        GameObject hud = UI(canvas, "Screen_HUD");
        GameObject timeCounter = Label(hud, "TimeCounter", "00:00:00").gameObject;
        GameObject crosshair = Image(hud, "Crosshair", blank).gameObject;
        GameObject splitBar = Image(hud, "SplitBar").gameObject;
        splitBar.SetActive(false);
        // Player UI: 0 the controlled hero, 1 the other hero (solo), 2 player two (split screen),
        // 3 to 5 their defeat marks. Each portrait's image 2 is its health fill.
        GameObject[] playerUI = new GameObject[6];
        string[] portraits = { "Portrait_Main", "Portrait_Second", "Portrait_PlayerTwo" };
        for (int i = 0; i < portraits.Length; i++)
        {
            GameObject portrait = Image(hud, portraits[i], blank).gameObject;
            Image(Image(portrait, "Image_HealthBack").gameObject, "Image_HealthFill");
            playerUI[i] = portrait;
        }
        string[] marks = { "DefeatMark_Main", "DefeatMark_Second", "DefeatMark_PlayerTwo" };
        for (int i = 0; i < marks.Length; i++)
        {
            playerUI[3 + i] = Image(hud, marks[i]).gameObject;
            playerUI[3 + i].SetActive(false);
        }
        playerUI[2].SetActive(false);
        GameObject tutoSign = Image(hud, "TutoSign").gameObject;
        LocalizedLabel(tutoSign, "Text_TutoSign", "");
        tutoSign.SetActive(false);
        // The sign reader's localizer sits on the text field itself (ExitSign reads it there).
        GameObject signText = LocalizedLabel(hud, "SignTextField", "").gameObject;
        signText.SetActive(false);

        // ------------------------------------------------------------ canvas level
        // The selector stands beside the selected button: the script reads its width and the
        // button's (the Action key only acts on a selected object with a width).
        GameObject selector = Image(canvas, "Selector").gameObject;
        selector.GetComponent<RectTransform>().sizeDelta = new Vector2(60f, 60f);
        selector.SetActive(false);
        foreach (Selectable selectable in canvas.GetComponentsInChildren<Selectable>(true))
        {
            selectable.GetComponent<RectTransform>().sizeDelta = new Vector2(400f, 80f);
        }
        GameObject controllerField = Label(canvas, "ControllerField").gameObject;
        controllerField.SetActive(false);

        GameObject[] screens = { screenPause, screenOptions, screenControls, screenKeys, screenValidation,
            screenSave, screen6, screenEnd, screenDefeat, hud };
        for (int i = 0; i < screens.Length - 1; i++)
        {
            Image background = screens[i].GetComponent<Image>();
            if (background != null) background.color = shade;
            screens[i].SetActive(false);
        }

        AudioMixer mixer = new AudioMixer("MasterVolume", "MusicVolume", "SoundVolume", "VoiceVolume");
        mixer.name = "MainMixer";

        Set(pause, "slidersOptions", volumeSliders);
        Set(pause, "dropdownOptions", new[] { language, difficulty });
        Set(pause, "screenModes", screens);
        Set(pause, "tutoSign", tutoSign);
        Set(pause, "cancelButton", cancel.gameObject);
        Set(pause, "timeCounter", timeCounter);
        Set(pause, "crosshair", crosshair);
        Set(pause, "playerUI", playerUI);
        Set(pause, "ChangeableKeys", changeableKeys);
        Set(pause, "rayCatcherWhenInputWaiting", rayCatcher);
        Set(pause, "buttonImages", buttonImages);
        Set(pause, "buttonSprites", BlankSprites("PadButton", 12));
        Set(pause, "selector", selector);
        Set(pause, "controllerField", controllerField);
        Set(pause, "splitBar", splitBar);
        Set(pause, "signTextField", signText);
        Set(pause, "saveFiles", saveBlocks);
        Set(pause, "protraitSprites", new[] { BlankSprite("Portrait_Mage"), BlankSprite("Portrait_Warrior") });
        Set(pause, "classifiedSprites", BlankSprites("Classified", 3));
        Set(pause, "eol_fields", eol);
        Set(pause, "audioMixer", mixer);
    }
}
