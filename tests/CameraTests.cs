using Cinemachine;
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    static CameraMaster Master { get { return Object.FindObjectOfType<CameraMaster>(); } }
    static Transform Target(char id) { return Hero(id).transform.Find("CameraTarget"); }
    static CinemachineVirtualCamera Lens(CameraController rig) { return rig.GetComponentInChildren<CinemachineVirtualCamera>(); }

    // The rig follows the hero's CameraTarget, turns with the mouse, and the lens narrows
    // while the hero runs and eases back when it stops.
    [Fact]
    public void OrbitRigFollowsItsHeroTurnsWithTheMouseAndEasesTheLensWhileRunning()
    {
        StartLevel();
        CameraController rig = Master.GetMageCameraController();
        Assert.Equal(55f, Lens(rig).m_Lens.FieldOfView, 2);

        Host.HoldKey(KeyCode.W);
        Host.Seconds(1f);
        Assert.True(Hero('M').isRunning);
        Assert.True(Target('M').position.z > 3f);
        Assert.True(Vector3.Distance(rig.transform.position, Target('M').position) < 0.2f);
        float runningFov = Lens(rig).m_Lens.FieldOfView;
        Assert.InRange(runningFov, 47f, 54.8f);
        Host.ReleaseKey(KeyCode.W);
        Host.Seconds(3f);
        Assert.Equal(55f, Lens(rig).m_Lens.FieldOfView, 1);
        Assert.True(Vector3.Distance(rig.transform.position, Target('M').position) < 0.01f);

        // Mouse X 1 reads 0.2 (sensitivity), turning 0.2 * 100 degrees a second.
        float yaw = rig.LocalEulerAngles.y;
        Host.SetAxis("Mouse X", 1f);
        Host.Seconds(0.5f);
        Host.SetAxis("Mouse X", 0f);
        Assert.Equal(yaw + 10f, rig.LocalEulerAngles.y, 1);
        Assert.Equal(Quaternion.Euler(rig.LocalEulerAngles), rig.transform.rotation);
        NoExceptions();
    }

    // Rules under the turn: a pad's stick inside the dead zone does nothing; past it, the input
    // loses 90% of the dead zone, is divided by the sensitivity, ramps up, goes through Profil3 and
    // is scaled back; pitch stays within -35..60; nothing turns while the game is paused.
    [Fact]
    public void PadInputGoesThroughDeadZoneAndProfileAndPitchIsClampedAndPausedHolds()
    {
        StartLevel();
        CameraController rig = Master.GetMageCameraController();
        InputManager.Instance.InitPlayer(PlayerID.One, ControllerType.Gamepad);
        Host.SetAxis("Joy1Axis4", 0.15f);
        Host.Seconds(0.5f);
        Assert.Equal(0f, rig.LocalEulerAngles.y, 4);

        Host.SetAxis("Joy1Axis4", 1f);
        Host.Seconds(0.5f);
        float yaw = rig.LocalEulerAngles.y;
        Host.Frame();
        float expected = GamepadProfil.Profil3((2.5f - 0.2f * 0.9f) / 2.5f) * 2.5f * 100f / 60f;
        Assert.Equal(expected, rig.LocalEulerAngles.y - yaw, 3);

        // Stick up (axis 5 inverted) raises the pitch until its upper limit, then down to the lower one.
        Host.SetAxis("Joy1Axis4", 0f);
        Host.SetAxis("Joy1Axis5", -1f);
        Host.Seconds(3f);
        Assert.Equal(-35f, rig.LocalEulerAngles.x, 3);
        Host.SetAxis("Joy1Axis5", 1f);
        Host.Seconds(3f);
        Assert.Equal(60f, rig.LocalEulerAngles.x, 3);

        GameManager.instance.paused = true;
        yaw = rig.LocalEulerAngles.y;
        Host.SetAxis("Joy1Axis4", 1f);
        Host.SetAxis("Joy1Axis5", -1f);
        Host.Seconds(0.5f);
        Assert.Equal(new Vector3(60f, yaw, 0f), rig.LocalEulerAngles);
        NoExceptions();
    }

    // AddTrauma spreads its amount over ten frames, each axis is kept within 0..1 and decays
    // with time; the rig's rotation gets the camera noise scaled by the squared trauma.
    [Fact]
    public void TraumaRisesOverTenFramesIsClampedDecaysAndShakesTheRig()
    {
        StartLevel();
        CameraController rig = Master.GetMageCameraController();
        CameraNoise noise = rig.GetComponent<CameraNoise>();
        Assert.Equal(Quaternion.Euler(rig.LocalEulerAngles), rig.transform.localRotation);

        rig.AddTrauma(0.5f);
        Host.Frame();
        Assert.InRange(rig.Trauma.x, 0.09f, 0.1f);
        Host.Frames(9);
        Assert.InRange(rig.Trauma.x, 0.43f, 0.44f);
        Assert.Equal(rig.Trauma.x, rig.Trauma.z);
        Vector3 t = rig.Trauma;
        Vector3 shake = Vector3.Scale(noise.RotationNoise, Vector3.Scale(t, t));
        Assert.True(shake.x != 0f && shake.y != 0f && shake.z == 0f);
        Assert.True(Quaternion.Angle(Quaternion.Euler(rig.LocalEulerAngles + shake), rig.transform.localRotation) < 0.01f);

        rig.AddTrauma(new Vector3(3f, 0f, 0f));
        Host.Frames(10);
        Assert.Equal(1f, rig.Trauma.x);
        Assert.True(rig.Trauma.y < 0.4f);
        Host.Seconds(3f);
        Assert.Equal(Vector3.zero, rig.Trauma);
        Assert.Equal(Quaternion.Euler(rig.LocalEulerAngles), rig.transform.localRotation);
        NoExceptions();
    }

    // The mage's forward teleport makes the rig trail behind for a while; a backward one
    // snaps it onto the hero and holds the lens's look; a portal puts the rig on the hero's yaw and
    // position at the next LateUpdate.
    [Fact]
    public void TeleportForwardLagsBackwardSnapsAndPortalAlignsTheRig()
    {
        StartLevel();
        CameraController rig = Master.GetMageCameraController();
        Press(KeyCode.Space);
        Assert.Equal(5f, Target('M').position.z, 2);
        // A plain 5-unit move is caught up within six frames; after a teleport the rig still trails.
        Host.Frames(8);
        Assert.True(Vector3.Distance(rig.transform.position, Target('M').position) > 2.5f);
        Host.Seconds(2f);
        Assert.True(Vector3.Distance(rig.transform.position, Target('M').position) < 0.01f);

        // Walking backward, then Dodge: a backward teleport.
        Host.HoldKey(KeyCode.S);
        Host.Seconds(0.5f);
        Transform lens = Lens(rig).transform;
        Quaternion held = Quaternion.Euler(0f, 30f, 0f);
        Host.HoldKey(KeyCode.Space);
        Host.Frame();
        lens.localRotation = held;
        Host.Frame();
        Assert.True(Target('M').position.z < -2f);
        Assert.True(Vector3.Distance(rig.transform.position, Target('M').position) < 0.05f);
        Host.ReleaseKey(KeyCode.Space);
        Host.ReleaseKey(KeyCode.S);
        Host.Seconds(0.3f);
        Assert.Equal(held, lens.localRotation);
        Host.Seconds(0.5f);
        Assert.NotEqual(held, lens.localRotation);

        Host.SetAxis("Mouse X", 1f);
        Hero('M').PortalUsed(90f);
        Host.Frame();
        Assert.Equal(90f, rig.LocalEulerAngles.y, 3);
        Assert.Equal(Hero('M').transform.position, rig.transform.position);
        Host.Frame();
        Assert.True(rig.LocalEulerAngles.y > 90.2f);
        NoExceptions();
    }

    // Scenery behind the rig pulls the lens in front of it, never nearer than the minimum
    // radius (then the near plane moves out); once clear the lens goes back to its base distance.
    [Fact]
    public void SceneryBehindTheRigPullsTheCameraInAndSetsTheNearPlane()
    {
        StartLevel();
        CameraController rig = Master.GetMageCameraController();
        CinemachineVirtualCamera lens = Lens(rig);
        Assert.Equal(-3f, lens.transform.localPosition.z, 3);

        GameObject wall = new GameObject("Wall");
        wall.AddComponent<BoxCollider>().size = new Vector3(6f, 6f, 0.2f);
        wall.transform.position = rig.transform.position + new Vector3(0f, 0f, -0.45f);
        Host.Seconds(1f);
        Assert.Equal(-0.4f, lens.transform.localPosition.z, 2);
        Assert.Equal(0.3f, lens.m_Lens.NearClipPlane, 4);

        wall.transform.position = rig.transform.position + new Vector3(0f, 0f, -2f);
        Host.Seconds(1f);
        Assert.InRange(lens.transform.localPosition.z, -1.9f, -1f);
        Assert.Equal(0.1f, lens.m_Lens.NearClipPlane, 4);

        Object.Destroy(wall);
        Host.Seconds(2f);
        Assert.Equal(-3f, lens.transform.localPosition.z, 2);
        NoExceptions();
    }

    // In single player only the active hero's rig runs and the other hero is hidden; a swap
    // hands the rig's angles over; player two's Switch toggles split screen, at most every 2 s.
    [Fact]
    public void SingleScreenFollowsTheActiveHeroAndPlayerTwoTogglesSplitScreen()
    {
        StartLevel();
        CameraMaster master = Master;
        Camera one = master.GetCamera(PlayerID.One).GetComponent<Camera>();
        GameObject two = master.GetCamera(PlayerID.Two);
        Assert.Null(master.GetCamera(PlayerID.Three));
        Assert.True(master.CamMage.activeSelf && !master.CamWarrior.activeSelf);
        Assert.False(Hero('G').GetComponentInChildren<SkinnedMeshRenderer>().enabled);
        Assert.True(Hero('M').GetComponentInChildren<SkinnedMeshRenderer>().enabled);
        int cam1 = 1 << 14, cam2 = 1 << 15;
        Assert.True((one.cullingMask & cam1) != 0 && (one.cullingMask & cam2) == 0);

        Host.SetAxis("Mouse X", 1f);
        Host.Seconds(0.5f);
        Host.SetAxis("Mouse X", 0f);
        Press(KeyCode.Tab);
        Assert.True(Hero('G').IsActif && !Hero('M').IsActif);
        Assert.True(master.CamWarrior.activeSelf && !master.CamMage.activeSelf);
        Assert.Equal(master.GetMageCameraController().LocalEulerAngles, master.GetWarriorCameraController().LocalEulerAngles);
        Assert.True(Hero('G').GetComponentInChildren<SkinnedMeshRenderer>().enabled);
        Assert.False(Hero('M').GetComponentInChildren<SkinnedMeshRenderer>().enabled);
        Assert.True((one.cullingMask & cam2) != 0 && (one.cullingMask & cam1) == 0);

        Host.Seconds(2f);
        Press(KeyCode.Joystick2Button3);
        Assert.True(GameManager.instance.isMultiplayer);
        Assert.Equal(new Rect(0f, 0f, 0.5f, 1f), one.rect);
        Assert.True(two.activeSelf && master.CamMage.activeSelf && master.CamWarrior.activeSelf);
        Assert.True(Hero('G').IsActif && Hero('M').IsActif);
        Assert.Equal(PlayerID.One, Hero('G').playerID);
        Assert.Equal(PlayerID.Two, Hero('M').playerID);
        Assert.True(Hero('M').GetComponentInChildren<SkinnedMeshRenderer>().enabled);
        Camera second = two.GetComponent<Camera>();
        Assert.True((second.cullingMask & cam1) != 0 && (second.cullingMask & cam2) == 0);

        Press(KeyCode.Joystick2Button3);
        Assert.True(GameManager.instance.isMultiplayer);
        Host.Seconds(2f);
        Press(KeyCode.Joystick2Button3);
        Assert.False(GameManager.instance.isMultiplayer);
        Assert.Equal(new Rect(0f, 0f, 1f, 1f), one.rect);
        Assert.False(two.activeSelf);
        Assert.Equal(PlayerID.One, Hero('M').playerID);
        Assert.True(Hero('G').IsActif && !Hero('M').IsActif);
        Assert.True(master.CamWarrior.activeSelf && !master.CamMage.activeSelf);
        NoExceptions();
    }

    // Rules of the switch: StartAfterCinematic opens split screen at once when the game is set to
    // multiplayer, with the 2 s limiter; the switch is refused while paused, with a hero down, or
    // within a limiter (a portal's 0.5 s).
    [Fact]
    public void SplitScreenStartsAfterTheCinematicAndIsRefusedWhenPausedDownOrLimited()
    {
        StartLevel();
        GameManager.instance.isMultiplayer = true;
        Master.StartAfterCinematic();
        Assert.True(Master.GetCamera(PlayerID.Two).activeSelf && Master.CamWarrior.activeSelf);
        Assert.True(Hero('G').IsActif && Hero('G').playerID == PlayerID.Two);
        Host.Seconds(1.5f);
        Press(KeyCode.Joystick2Button3);
        Assert.True(GameManager.instance.isMultiplayer);
        Host.Seconds(0.5f);
        Press(KeyCode.Joystick2Button3);
        Assert.False(GameManager.instance.isMultiplayer);
        Host.Seconds(2f);

        GameManager.instance.paused = true;
        Press(KeyCode.Joystick2Button3);
        GameManager.instance.paused = false;
        GameManager.instance.PlayerAlive = 1;
        Press(KeyCode.Joystick2Button3);
        GameManager.instance.PlayerAlive = 2;
        Master.StartMultiplayerLimitator(0.5f);
        Press(KeyCode.Joystick2Button3);
        Assert.False(GameManager.instance.isMultiplayer);
        Host.Seconds(0.5f);
        Press(KeyCode.Joystick2Button3);
        Assert.True(GameManager.instance.isMultiplayer);
        NoExceptions();
    }

    // When the camera's lens (the MainCamera collider) enters an occluder, its materials turn
    // transparent and fade to 0.2 over a second; when it leaves they fade back over two and turn opaque.
    [Fact]
    public void OccluderFadesWhileTheCameraIsInsideAndTurnsOpaqueAfter()
    {
        StartLevel();
        CameraController rig = Master.GetMageCameraController();
        GameObject pillar = new GameObject("Pillar");
        pillar.transform.position = new Vector3(30f, 1f, 30f);
        MeshRenderer renderer = pillar.AddComponent<MeshRenderer>();
        renderer.sharedMaterials = new[] { new Material(Shader.Find("Standard")) { color = Color.red }, new Material(Shader.Find("Standard")) };
        pillar.AddComponent<BoxCollider>().isTrigger = true;
        pillar.AddComponent<Rigidbody>().isKinematic = true;
        pillar.AddComponent<IFadable>();
        Host.Frame();

        pillar.transform.position = rig.transform.position;
        Host.Seconds(0.5f);
        Material[] mats = renderer.materials;
        Assert.True(rig.transparenceOn);
        Assert.Equal(3000, mats[1].renderQueue);
        Assert.Equal(0, mats[1].GetInt("_ZWrite"));
        Assert.True(mats[0].IsKeywordEnabled("_ALPHAPREMULTIPLY_ON"));
        Assert.InRange(mats[0].color.a, 0.5f, 0.7f);
        Host.Seconds(0.6f);
        Assert.Equal(new Color(1f, 0f, 0f, 0.2f), mats[0].color);

        pillar.transform.position = new Vector3(30f, 1f, 30f);
        Host.Seconds(1f);
        Assert.False(rig.transparenceOn);
        Assert.InRange(mats[1].color.a, 0.5f, 0.7f);
        Assert.Equal(3000, mats[1].renderQueue);
        Host.Seconds(1.1f);
        Assert.True(mats[0].color.a >= 0.99f && mats[0].color.r == 1f);
        Assert.Equal(2000, mats[0].renderQueue);
        Assert.Equal(1, mats[1].GetInt("_ZWrite"));
        Assert.False(mats[1].IsKeywordEnabled("_ALPHAPREMULTIPLY_ON"));
        NoExceptions();
    }
}
