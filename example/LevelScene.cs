using System;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static SceneTools;

/// <summary>
/// Scene 2, the first level ("Level1"), built as Unity would load it from the scene file: the
/// level root tagged GameController (CameraMaster with its two cameras and two camera rigs,
/// LightsManager, the in-game canvas, PrefabManager, RespawnManager), the two heroes, a goblin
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

        // The EventSystem normally comes from the boot scene (kept by DDOL); a level loaded on its
        // own gets one, so that the pause canvas (which finds it by name) can change screens.
        if (GameObject.Find("EventSystem") == null)
        {
            GameObject evs = new GameObject("EventSystem");
            evs.AddComponent<EventSystem>();
            evs.AddComponent<StandaloneInputModule>();
        }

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
        BuildInGameCanvas(root.transform);
        BuildCameras(root.transform);
        BuildLights(root.transform);
        BuildPrefabManager(root.transform, layerMagic);

        GameObject respawn = L1Child("RespawnManager", root.transform);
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

        GameObject mesh = L1Child("Mesh", hero.transform);
        mesh.layer = layer;
        mesh.AddComponent<SkinnedMeshRenderer>().material = BlankMaterial();

        GameObject target = L1Child("CameraTarget", hero.transform, new Vector3(0.4f, 1.6f, 0f));
        target.layer = layer;
        // The hands reach out past the body's bounds (the stand-in has no layer collision matrix),
        // so that a launched spell or AOE orb does not strike its own caster.
        GameObject left = L1Child("MainGauche", hero.transform, new Vector3(-0.4f, 1.2f, 0.9f));
        left.layer = layer;
        GameObject right = L1Child("MainDroite", hero.transform, new Vector3(0.4f, 1.2f, 0.9f));
        right.layer = layer;

        if (id == 'G')
        {
            GameObject shield = L1Child("Shield", left.transform, new Vector3(0f, 0f, 0.1f));
            shield.layer = layer;
            BoxCollider shieldBox = shield.AddComponent<BoxCollider>();
            shieldBox.isTrigger = true;
            shieldBox.size = new Vector3(0.1f, 0.8f, 0.6f);
            playerShield ps = shield.AddComponent<playerShield>();
            Set(ps, "dmg", 10);

            GameObject sword = L1Child("Sword", right.transform, new Vector3(0f, 0f, 0.5f));
            sword.layer = layer;
            BoxCollider swordBox = sword.AddComponent<BoxCollider>();
            swordBox.isTrigger = true;
            swordBox.size = new Vector3(0.1f, 0.1f, 1.1f);
            playerWeapon pw = sword.AddComponent<playerWeapon>();
            Set(pw, "dmg", 30);
            // playerWeapon shows its child 0 (the blade trail) while the hurt box is on.
            GameObject trail = L1Child("Sword_Trail", sword.transform);
            trail.layer = layer;
            trail.SetActive(false);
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
    /// inactive until split screen), and one orbit rig per hero: CameraController (with its
    /// CameraNoise) over a Cinemachine virtual camera that carries CameraCollider and its sphere.
    /// Both rigs start active so both wake and find their hero; the first frame keeps only the
    /// active hero's rig.
    /// </summary>
    static void BuildCameras(Transform parent)
    {
        GameObject masterGo = L1Child("CameraMaster", parent);
        CameraMaster master = masterGo.AddComponent<CameraMaster>();

        GameObject camOne = L1Child("Camera_One", masterGo.transform, new Vector3(0f, 1.6f, -3f));
        camOne.tag = "MainCamera";
        Camera c1 = camOne.AddComponent<Camera>();
        c1.rect = new Rect(0f, 0f, 1f, 1f);
        c1.fieldOfView = 55f;

        GameObject camTwo = L1Child("Camera_Two", masterGo.transform, new Vector3(0f, 1.6f, -3f));
        Camera c2 = camTwo.AddComponent<Camera>();
        c2.rect = new Rect(0.5f, 0f, 0.5f, 1f);
        c2.fieldOfView = 55f;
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
        GameObject rig = L1Child(name, parent);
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
        GameObject vcamGo = L1Child("VirtualCamera_" + targetId, rig.transform, new Vector3(0f, 0f, -3f));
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
        GameObject lights = L1Child("LightsManager", parent);
        for (int i = 0; i < 3; i++)
        {
            GameObject zone = L1Child("Lights_Zone_" + i, lights.transform);
            GameObject lamp = L1Child("Torch_" + i, zone.transform, new Vector3(0f, 3f, i * 20f));
            Light light = lamp.AddComponent<Light>();
            light.intensity = 1.5f;
            light.range = 15f;
        }
        lights.AddComponent<LightsManager>();
    }

    // ==================================================================== prefabs

    /// <summary>
    /// PrefabManager with its prefab assets: the mage's spell orbs (Magie, Magieaoe) with the
    /// components their scripts use, and blank particle effects (non-looping ones vanish when
    /// their particles stop).
    /// </summary>
    static void BuildPrefabManager(Transform parent, int layerMagic)
    {
        GameObject go = L1Child("PrefabManager", parent);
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
        GameObject lightning = new GameObject("FX_Lightning");
        lightning.SetActive(false);
        lightning.AddComponent<ParticleSystem>();
        lightning.AddComponent<LightningController>();
        pm.fxLightning = Host.MakePrefab(lightning);
        pm.fxPortalBlue = L1Vfx("FX_PortalBlue", true, false);
        pm.fxPortalGreen = L1Vfx("FX_PortalGreen", true, false);

        // The super charge keeps the spell's velocity (PermitSuperCharge sets it on its Rigidbody).
        GameObject super = new GameObject("SuperCharge");
        super.SetActive(false);
        super.layer = layerMagic;
        Rigidbody superRb = super.AddComponent<Rigidbody>();
        superRb.useGravity = false;
        ParticleSystem superPs = super.AddComponent<ParticleSystem>();
        Host.MakePrefab(super);
        pm.superCharge = super;
    }

    /// <summary>
    /// A spell orb (magie, magie2, projectile, projectile2): Magie, a kinematic Rigidbody without
    /// gravity (PlayerController frees it on launch), a trigger SphereCollider (Magie works from
    /// OnTriggerEnter), the Light and AudioSource Magie turns off and waits on, particles.
    /// </summary>
    static GameObject L1Spell(string name, int side, GameObject shockwave, int layer)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.layer = layer;
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.isKinematic = true;
        SphereCollider sphere = go.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = 0.25f;
        Light light = go.AddComponent<Light>();
        light.range = 3f;
        AudioSource source = go.AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = BlankClip(name + "_Impact");
        GameObject particles = L1Child("Particles", go.transform);
        particles.layer = layer;
        particles.AddComponent<ParticleSystem>();
        Magie magie = go.AddComponent<Magie>();
        magie.side = side;
        Set(magie, "FXShockwave", shockwave);
        return Host.MakePrefab(go);
    }

    /// <summary>The AOE orb: Magieaoe with its explosion material and effect, Rigidbody, trigger sphere.</summary>
    static GameObject L1Aoe(string name, GameObject explosionFx, int layer)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.layer = layer;
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        rb.isKinematic = true;
        SphereCollider sphere = go.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = 0.4f;
        GameObject particles = L1Child("Particles", go.transform);
        particles.layer = layer;
        particles.AddComponent<ParticleSystem>();
        Magieaoe aoe = go.AddComponent<Magieaoe>();
        Set(aoe, "matExplosion", BlankMaterial());
        Set(aoe, "FXExplosion", explosionFx);
        return Host.MakePrefab(go);
    }

    /// <summary>A blank particle effect prefab. One-shot effects play one second.</summary>
    static GameObject L1Vfx(string name, bool loop, bool destroyWhenStopped)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        ParticleSystem ps = go.AddComponent<ParticleSystem>();
        ParticleSystem.MainModule main = ps.main;
        main.loop = loop;
        main.duration = loop ? 5f : 1f;
        main.playOnAwake = true;
        if (destroyWhenStopped)
        {
            go.AddComponent<DestroyParticule>();
        }
        return Host.MakePrefab(go);
    }

    // ==================================================================== goblins

    /// <summary>
    /// A goblin Spawner (closed until a CloseSpawner.ReOpen, as the level's events do), its five
    /// pikes, and its goblin prefab: GobelinController, NavMeshAgent, Animator, solid capsule,
    /// attack-range trigger, kinematic Rigidbody, AudioSource, EnemyWeapon child, ragdoll prefab.
    /// </summary>
    static void BuildGoblinSpawner(Vector3 position, int layerEnnemy)
    {
        GameObject ragdoll = new GameObject("Gobelin_Ragdoll");
        ragdoll.SetActive(false);
        ragdoll.layer = layerEnnemy;
        ragdoll.AddComponent<Rigidbody>();
        CapsuleCollider ragCapsule = ragdoll.AddComponent<CapsuleCollider>();
        ragCapsule.center = new Vector3(0f, 0.5f, 0f);
        ragCapsule.height = 1f;
        ragCapsule.radius = 0.3f;
        Host.MakePrefab(ragdoll);

        GameObject goblin = new GameObject("Gobelin");
        goblin.SetActive(false);
        goblin.tag = "Ennemy";
        goblin.layer = layerEnnemy;
        Rigidbody rb = goblin.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        CapsuleCollider body = goblin.AddComponent<CapsuleCollider>();
        body.center = new Vector3(0f, 0.8f, 0f);
        body.height = 1.6f;
        body.radius = 0.4f;
        SphereCollider reach = goblin.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        reach.center = new Vector3(0f, 1f, 0.6f);
        reach.radius = 1f;
        NavMeshAgent agent = goblin.AddComponent<NavMeshAgent>();
        agent.speed = 3.5f;
        agent.stoppingDistance = 1f;
        goblin.AddComponent<Animator>();
        AudioSource voice = goblin.AddComponent<AudioSource>();
        voice.playOnAwake = false;
        GameObject mesh = L1Child("Mesh", goblin.transform);
        mesh.layer = layerEnnemy;
        mesh.AddComponent<SkinnedMeshRenderer>().material = BlankMaterial();
        GameObject weapon = L1Child("Weapon", goblin.transform, new Vector3(0.3f, 1f, 0.5f));
        weapon.layer = layerEnnemy;
        BoxCollider weaponBox = weapon.AddComponent<BoxCollider>();
        weaponBox.isTrigger = true;
        weaponBox.size = new Vector3(0.1f, 0.1f, 0.7f);
        EnemyWeapon enemyWeapon = weapon.AddComponent<EnemyWeapon>();
        Set(enemyWeapon, "HurtBox", weaponBox);
        Set(enemyWeapon, "dmg", 10);
        GobelinController gc = goblin.AddComponent<GobelinController>();
        Set(gc, "speed", 3.5f);
        Set(gc, "Ragdoll", ragdoll);
        Host.MakePrefab(goblin);

        GameObject spawnerGo = new GameObject("Spawner_Gobelin");
        spawnerGo.transform.position = position;
        GameObject[] pikes = new GameObject[5];
        for (int i = 0; i < pikes.Length; i++)
        {
            float angle = i * Mathf.PI * 2f / pikes.Length;
            pikes[i] = L1Child("Pike_" + i, spawnerGo.transform, new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * 1.5f);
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
    /// Each sub-screen's first button is its way back (the script's Action key presses the first
    /// button of the shown screen).
    /// </summary>
    static void BuildInGameCanvas(Transform parent)
    {
        GameObject canvasGo = L1Ui("InGame_Canvas", parent, new Vector2(1920f, 1080f));
        canvasGo.AddComponent<Canvas>();
        canvasGo.AddComponent<sceneChangement>();
        PauseCanvas_Script pause = canvasGo.AddComponent<PauseCanvas_Script>();
        Transform canvas = canvasGo.transform;

        Sprite blank = BlankSprite("UI_Blank");

        // ------------------------------------------------------------ 0 Pause
        GameObject screenPause = L1Screen("Screen_Pause", canvas);
        // Image 1 of the pause screen mirrors the tutorial hint (SetTutorialTextField).
        GameObject tutoReminder = L1Image("Image_TutoReminder", screenPause.transform, new Vector2(600f, 200f));
        L1Text("Text_TutoReminder", tutoReminder.transform, "", "");
        L1Text("Text_Paused", screenPause.transform, "Pause", "Paused");
        L1Button("Button_Resume", screenPause.transform, "Resume", pause.PauseToResume);
        L1Button("Button_Restart", screenPause.transform, "Restart", () => pause.PauseToRestart(true));
        L1Button("Button_LastCheckpoint", screenPause.transform, "LastCheckpoint", () => pause.PauseToRestart(false));
        L1Button("Button_Save", screenPause.transform, "Save", pause.PauseToSave);
        L1Button("Button_Options", screenPause.transform, "Options", pause.PauseToOptions);
        L1Button("Button_MainMenu", screenPause.transform, "MainMenu", pause.PauseToMainMenu);
        L1Button("Button_Exit", screenPause.transform, "Exit", pause.PauseToExit);

        // ------------------------------------------------------------ 1 Options
        GameObject screenOptions = L1Screen("Screen_Options", canvas);
        L1Text("Text_Options", screenOptions.transform, "Options", "Options");
        L1Button("Button_Back_Options", screenOptions.transform, "Back", pause.OptionsToMain);
        string[] volumes = { "Master", "Music", "Sound", "Voice" };
        Slider[] volumeSliders = new Slider[volumes.Length];
        for (int i = 0; i < volumes.Length; i++)
        {
            int index = i;
            GameObject row = L1Ui("Row_" + volumes[i] + "Volume", screenOptions.transform, new Vector2(800f, 60f));
            L1Text("Text_" + volumes[i] + "Volume", row.transform, volumes[i], volumes[i] + "Volume");
            volumeSliders[i] = L1Slider("Slider_" + volumes[i] + "Volume", row.transform, 0f, 20f, true, 20f);
            volumeSliders[i].onValueChanged.AddListener(v => pause.OptionsToVolumeChange(index));
            L1Button("Button_Mute_" + volumes[i], row.transform, "Mute", () => pause.OptionsToVolumeMute(index));
        }
        Dropdown language = L1Dropdown("Dropdown_Language", screenOptions.transform,
            new[] { "English", "French", "German" }, true);
        language.onValueChanged.AddListener(pause.OptionsToLanguages);
        Dropdown difficulty = L1Dropdown("Dropdown_Difficulty", screenOptions.transform,
            new[] { "DiffVeryEasy", "DiffEasy", "DiffNormal", "DiffHard", "DiffVeryHard", "DiffInsane", "DiffHell" }, false);
        difficulty.onValueChanged.AddListener(pause.OptionsToDifficulty);
        Dropdown resolution = L1Dropdown("Dropdown_Resolution", screenOptions.transform,
            new[] { "1920 x 1080", "1600 x 900", "1280 x 720" }, false);
        resolution.onValueChanged.AddListener(pause.OptionsToResolutions);
        Toggle fullscreen = L1Toggle("Toggle_Fullscreen", screenOptions.transform, "Fullscreen", true);
        fullscreen.onValueChanged.AddListener(pause.OptionsToFullscreen);
        L1Button("Button_Controls", screenOptions.transform, "Controls", pause.OptionsToControlConfigs);

        // ------------------------------------------------------------ 2 ControlConfig
        // In hierarchy order: toggles one then two, sensitivity sliders one then two, and the four
        // axis dropdowns as CamDirection orders them (XOne, YOne, XTwo, YTwo).
        GameObject screenControls = L1Screen("Screen_ControlConfig", canvas);
        L1Text("Text_Controls", screenControls.transform, "Controls", "Controls");
        L1Button("Button_Back_Controls", screenControls.transform, "Back", pause.ConfigToOptions);
        for (int p = 1; p <= 2; p++)
        {
            int player = p;
            GameObject column = L1Ui("Column_Player" + p, screenControls.transform, new Vector2(800f, 700f));
            L1Text("Text_Player" + p, column.transform, "Player " + p, p == 1 ? "PlayerOne" : "PlayerTwo");
            Toggle pad = L1Toggle("Toggle_Gamepad_P" + p, column.transform, "UseGamepad", false);
            if (p == 1) pad.onValueChanged.AddListener(pause.ConfigToUseController1);
            else pad.onValueChanged.AddListener(pause.ConfigToUseController2);
            L1Text("Text_Sensitivity_P" + p, column.transform, "Camera sensitivity", "Sensitivity");
            Slider sensitivity = L1Slider("Slider_Sensitivity_P" + p, column.transform, 0.1f, 10f, false, 2f);
            sensitivity.onValueChanged.AddListener(v => pause.ConfigToChangeSensitivity(player));
            string[] axisOptions = { "AxisNormal", "AxisInverted" };
            Dropdown camX = L1Dropdown("Dropdown_CamHorizontal_P" + p, column.transform, axisOptions, false);
            int axisX = p == 1 ? 0 : 2;
            camX.onValueChanged.AddListener(v => pause.ConfigToChangeAxis(axisX));
            Dropdown camY = L1Dropdown("Dropdown_CamVertical_P" + p, column.transform, axisOptions, false);
            int axisY = p == 1 ? 1 : 3;
            camY.onValueChanged.AddListener(v => pause.ConfigToChangeAxis(axisY));
        }

        // ------------------------------------------------------------ 3 KeyConfig
        GameObject screenKeys = L1Screen("Screen_KeyConfig", canvas);
        // The layout buttons show the key screen before the script fills it (its rows are read
        // with GetComponentsInChildren, which skips inactive objects), then the transition runs.
        for (int p = 1; p <= 2; p++)
        {
            int player = p - 1;
            Transform column = screenControls.transform.Find("Column_Player" + p);
            Button layout = L1Button("Button_Layout_P" + p, column, "ButtonLayout", () => screenKeys.SetActive(true));
            layout.onClick.AddListener(() => pause.ConfigToButtonLayout(player));
        }

        L1Text("Text_ButtonLayout", screenKeys.transform, "Button layout", "ButtonLayout");
        L1Button("Button_Back_Layout", screenKeys.transform, "Cancel", () => pause.LayoutToConfig(false));
        L1Button("Button_Save_Layout", screenKeys.transform, "Save", () => pause.LayoutToConfig(true));
        L1Button("Button_Reset_Layout", screenKeys.transform, "ResetLayout", pause.LayoutToReset);
        // The ray catcher blocks clicks while a key is awaited: the key buttons show it, and the
        // script hides it when the InputMapper reports the key.
        GameObject rayCatcher = L1Image("RayCatcher_InputWaiting", screenKeys.transform, new Vector2(1920f, 1080f));
        rayCatcher.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.5f);
        L1Text("Text_PressKey", rayCatcher.transform, "Press a key", "PressKey");
        rayCatcher.SetActive(false);
        string[] keys = { "Forward", "Backward", "Left", "Right", "AttackRight", "AttackLeft", "Switch", "Action", "Dodge", "Pause" };
        GameObject[] changeableKeys = new GameObject[keys.Length];
        GameObject[] buttonImages = new GameObject[keys.Length];
        for (int i = 0; i < keys.Length; i++)
        {
            int index = i;
            // Text 0 names the action, text 1 (on the button) shows its key.
            GameObject row = L1Ui("Key_" + keys[i], screenKeys.transform, new Vector2(800f, 60f));
            L1Text("Text_" + keys[i], row.transform, keys[i], keys[i]);
            Button keyButton = L1Button("Button_Key_" + keys[i], row.transform, null, () => rayCatcher.SetActive(true));
            keyButton.GetComponentInChildren<Text>(true).text = "None";
            keyButton.onClick.AddListener(() => pause.LayoutToChangeKey(index));
            buttonImages[i] = L1Image("Image_PadButton_" + keys[i], row.transform, new Vector2(60f, 60f));
            buttonImages[i].SetActive(false);
            changeableKeys[i] = row;
        }

        // ------------------------------------------------------------ 4 Validation
        // The screen is its question: TransitionState sets the question's Localizer before it
        // shows the screen, so the Text and its Localizer sit on the screen object itself.
        GameObject screenValidation = L1Ui("Screen_Validation", canvas, new Vector2(1920f, 1080f));
        screenValidation.AddComponent<Text>().text = "";
        Set(screenValidation.AddComponent<Localizer>(), "nameString", "ValExit");
        L1Image("Image_ValidationBackground", screenValidation.transform, new Vector2(900f, 400f))
            .GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.75f);
        L1Button("Button_No", screenValidation.transform, "No", () => pause.Validation(0));
        L1Button("Button_Yes", screenValidation.transform, "Yes", () => pause.Validation(1));
        Button cancel = L1Button("Button_Cancel", screenValidation.transform, "Cancel", () => pause.Validation(2));
        cancel.gameObject.SetActive(false);

        // ------------------------------------------------------------ 5 Save
        // Each slot's button saves to it. The slots' blocks lie over the save screen, outside it
        // (PauseToSave fills them while the screen is still hidden, and SaveToBack hides them
        // itself): hidden while the slot's file is missing, text 1 gives level, checkpoint and
        // time, images 2 and 5 the two health bars.
        GameObject screenSave = L1Screen("Screen_Save", canvas);
        L1Text("Text_Save", screenSave.transform, "Save", "Save");
        L1Button("Button_Back_Save", screenSave.transform, "Back", pause.SaveToBack);
        GameObject[] saveBlocks = new GameObject[3];
        for (int i = 0; i < saveBlocks.Length; i++)
        {
            int slot = i;
            L1Button("Button_Slot_" + i, screenSave.transform, "EmptySlot", () => pause.SaveToFile(slot));
        }
        GameObject saveBlockHolder = L1Ui("SaveBlocks", canvas, new Vector2(1920f, 1080f));
        for (int i = 0; i < saveBlocks.Length; i++)
        {
            GameObject block = L1Ui("SaveBlock_" + i, saveBlockHolder.transform, new Vector2(600f, 150f));
            block.transform.localPosition = new Vector3(0f, 200f - 200f * i, 0f);
            L1Text("Text_SaveLabels", block.transform, "Level\nCheckpoint\nTime", null);
            L1Text("Text_SaveInfo", block.transform, "", null);
            L1Image("Image_MagePortrait", block.transform, new Vector2(80f, 80f)).GetComponent<Image>().sprite = blank;
            L1Image("Image_MageHealthBack", block.transform, new Vector2(200f, 20f));
            L1Image("Image_MageHealthFill", block.transform, new Vector2(200f, 20f));
            L1Image("Image_WarriorPortrait", block.transform, new Vector2(80f, 80f)).GetComponent<Image>().sprite = blank;
            L1Image("Image_WarriorHealthBack", block.transform, new Vector2(200f, 20f));
            L1Image("Image_WarriorHealthFill", block.transform, new Vector2(200f, 20f));
            block.SetActive(false);
            saveBlocks[i] = block;
        }

        // ------------------------------------------------------------ 6 (no name in Screens)
        L1Screen("Screen_6", canvas);

        // ------------------------------------------------------------ 7 EndOfLevel
        // Fields: 0 level name, 1 time, 2 score, 3 grade, 4 continue button (its image takes the
        // "classified" stamp of the language).
        GameObject screenEnd = L1Screen("Screen_EndOfLevel", canvas);
        L1Text("Text_LevelComplete", screenEnd.transform, "Level complete", "LevelComplete");
        L1Text("Text_TimeLabel", screenEnd.transform, "Time", "Time");
        L1Text("Text_ScoreLabel", screenEnd.transform, "Score", "Score");
        L1Text("Text_GradeLabel", screenEnd.transform, "Grade", "Grade");
        GameObject[] eol = new GameObject[5];
        eol[0] = L1Text("EOL_LevelName", screenEnd.transform, "", "Level1").gameObject;
        eol[1] = L1Text("EOL_Time", screenEnd.transform, "", null).gameObject;
        eol[2] = L1Text("EOL_Score", screenEnd.transform, "", null).gameObject;
        eol[3] = L1Text("EOL_Grade", screenEnd.transform, "", null).gameObject;
        eol[4] = L1Button("Button_Continue", screenEnd.transform, "Continue", pause.StampReport).gameObject;

        // ------------------------------------------------------------ 8 Defeat
        GameObject screenDefeat = L1Screen("Screen_Defeat", canvas);
        L1Text("Text_Defeat", screenDefeat.transform, "Defeat", "Defeat");
        L1Button("Button_Lost_LastCheckpoint", screenDefeat.transform, "LastCheckpoint", pause.LostToCheckpoint);
        L1Button("Button_Lost_Restart", screenDefeat.transform, "TryAgain", pause.LostToRestart);
        L1Button("Button_Lost_MainMenu", screenDefeat.transform, "MainMenu", pause.LostToMenu);

        // ------------------------------------------------------------ 9 HUD (Hidden)
        GameObject hud = L1Ui("Screen_HUD", canvas, new Vector2(1920f, 1080f));
        GameObject timeCounter = L1Text("TimeCounter", hud.transform, "00:00:00", null).gameObject;
        GameObject crosshair = L1Image("Crosshair", hud.transform, new Vector2(40f, 40f));
        crosshair.GetComponent<Image>().sprite = blank;
        GameObject splitBar = L1Image("SplitBar", hud.transform, new Vector2(8f, 1080f));
        splitBar.SetActive(false);
        // Player UI: 0 the controlled hero, 1 the other hero (solo), 2 player two (split screen),
        // 3 to 5 their defeat marks. Each portrait's image 2 is its health fill.
        GameObject[] playerUI = new GameObject[6];
        string[] portraits = { "Portrait_Main", "Portrait_Second", "Portrait_PlayerTwo" };
        for (int i = 0; i < portraits.Length; i++)
        {
            GameObject portrait = L1Image(portraits[i], hud.transform, new Vector2(120f, 120f));
            portrait.GetComponent<Image>().sprite = blank;
            GameObject back = L1Image("Image_HealthBack", portrait.transform, new Vector2(300f, 24f));
            L1Image("Image_HealthFill", back.transform, new Vector2(300f, 24f));
            playerUI[i] = portrait;
        }
        string[] marks = { "DefeatMark_Main", "DefeatMark_Second", "DefeatMark_PlayerTwo" };
        for (int i = 0; i < marks.Length; i++)
        {
            playerUI[3 + i] = L1Image(marks[i], hud.transform, new Vector2(120f, 120f));
            playerUI[3 + i].SetActive(false);
        }
        playerUI[2].SetActive(false);
        GameObject tutoSign = L1Image("TutoSign", hud.transform, new Vector2(600f, 200f));
        L1Text("Text_TutoSign", tutoSign.transform, "", "");
        tutoSign.SetActive(false);
        // The sign reader's localizer sits on the text field itself (ExitSign reads it there).
        GameObject signText = L1Text("SignTextField", hud.transform, "", "").gameObject;
        signText.SetActive(false);

        // ------------------------------------------------------------ canvas level
        GameObject selector = L1Image("Selector", canvas, new Vector2(60f, 60f));
        selector.SetActive(false);
        GameObject controllerField = L1Text("ControllerField", canvas, "", null).gameObject;
        controllerField.SetActive(false);

        GameObject[] screens = { screenPause, screenOptions, screenControls, screenKeys, screenValidation,
            screenSave, canvas.Find("Screen_6").gameObject, screenEnd, screenDefeat, hud };
        for (int i = 0; i < screens.Length - 1; i++)
        {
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
        Set(pause, "buttonSprites", L1Sprites("PadButton", 12));
        Set(pause, "selector", selector);
        Set(pause, "controllerField", controllerField);
        Set(pause, "splitBar", splitBar);
        Set(pause, "signTextField", signText);
        Set(pause, "saveFiles", saveBlocks);
        Set(pause, "protraitSprites", new[] { BlankSprite("Portrait_Mage"), BlankSprite("Portrait_Warrior") });
        Set(pause, "classifiedSprites", L1Sprites("Classified", 3));
        Set(pause, "eol_fields", eol);
        Set(pause, "audioMixer", mixer);
    }

    // ==================================================================== UI pieces

    static GameObject L1Ui(string name, Transform parent, Vector2 size)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        go.GetComponent<RectTransform>().sizeDelta = size;
        return go;
    }

    /// <summary>A screen: full-canvas panel with its background image.</summary>
    static GameObject L1Screen(string name, Transform parent)
    {
        GameObject go = L1Image(name, parent, new Vector2(1920f, 1080f));
        go.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.75f);
        return go;
    }

    static GameObject L1Image(string name, Transform parent, Vector2 size)
    {
        GameObject go = L1Ui(name, parent, size);
        go.AddComponent<Image>();
        return go;
    }

    /// <summary>A Text, localized through a Localizer when a key is given ("" for a localizer set later).</summary>
    static Text L1Text(string name, Transform parent, string text, string key)
    {
        GameObject go = L1Ui(name, parent, new Vector2(400f, 60f));
        Text t = go.AddComponent<Text>();
        t.text = text;
        if (key != null)
        {
            Localizer loc = go.AddComponent<Localizer>();
            Set(loc, "nameString", key);
        }
        return t;
    }

    /// <summary>A Button with its image and label, its click calling the given method.</summary>
    static Button L1Button(string name, Transform parent, string key, UnityAction onClick)
    {
        GameObject go = L1Image(name, parent, new Vector2(400f, 80f));
        Button b = go.AddComponent<Button>();
        L1Text("Text", go.transform, key ?? "", key);
        if (onClick != null)
        {
            b.onClick.AddListener(onClick);
        }
        return b;
    }

    static Slider L1Slider(string name, Transform parent, float min, float max, bool whole, float value)
    {
        GameObject go = L1Ui(name, parent, new Vector2(400f, 40f));
        Slider s = go.AddComponent<Slider>();
        s.minValue = min;
        s.maxValue = max;
        s.wholeNumbers = whole;
        s.value = value;
        GameObject fill = L1Image("Fill", go.transform, new Vector2(400f, 40f));
        GameObject handle = L1Image("Handle", go.transform, new Vector2(0f, 40f));
        return s;
    }

    /// <summary>A Dropdown whose options are the given localization keys, with a LocalizeDropdown.</summary>
    static Dropdown L1Dropdown(string name, Transform parent, string[] keys, bool changesCulture)
    {
        // The caption is the dropdown object's own Text: LocalizeDropdown relabels it through
        // GetComponentInChildren<Text>(), also while its screen is hidden (a culture change made by
        // Option_Values.LoadSettings), when a child's Text would not be found.
        GameObject go = L1Ui(name, parent, new Vector2(400f, 60f));
        Dropdown d = go.AddComponent<Dropdown>();
        d.captionText = go.AddComponent<Text>();
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        foreach (string key in keys) options.Add(new Dropdown.OptionData(key));
        d.options = options;
        LocalizeDropdown localize = go.AddComponent<LocalizeDropdown>();
        Set(localize, "nameStrings", keys);
        Set(localize, "isChangingCulture", changesCulture);
        return d;
    }

    static Toggle L1Toggle(string name, Transform parent, string key, bool isOn)
    {
        GameObject go = L1Ui(name, parent, new Vector2(400f, 60f));
        Toggle t = go.AddComponent<Toggle>();
        t.isOn = isOn;
        L1Image("Checkmark", go.transform, new Vector2(40f, 40f));
        L1Text("Label", go.transform, key, key);
        return t;
    }

    // ==================================================================== blanks and helpers

    static GameObject L1Child(string name, Transform parent)
    {
        return L1Child(name, parent, Vector3.zero);
    }

    static GameObject L1Child(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static Sprite[] L1Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = BlankSprite(name + "_" + i);
        return sprites;
    }
}
