using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's input: each player (One, Two) has a live InputConfig for a keyboard or a gamepad,
/// read through UnityEngine.Input by axis name ("Horizontal", "Attack left", ...). One instance is
/// kept across scenes; a second one destroys itself. Player n's gamepad is pad n.
/// Layouts are kept in PlayerPrefs, one per player and controller type.
/// </summary>
public class InputManager : MonoBehaviour
{
    public static InputManager Instance { get; private set; }

    private const string ConfigKey = "InputConfig_P{0}_{1}";
    private const string ControllerKey = "InputController_P{0}";

    // Default camera sensitivities: half of the menu sliders' scale (0.4 keyboard, 5 gamepad).
    private const float MouseSensitivity = 0.2f;
    private const float PadCameraSensitivity = 2.5f;
    private const float PadDeadZone = 0.2f;

    private InputConfig playerOneConfig;
    private InputConfig playerTwoConfig;
    private ControllerType playerOneController = ControllerType.Keyboard;
    private ControllerType playerTwoController = ControllerType.Gamepad;

    /// <summary>
    /// Raises the pad connection events (pad number as argument).
    /// </summary>
    public PlugAndPlayHandler PlugAndPlayHandler { get; private set; }

    public InputConfig PlayerOneConfig { get { return playerOneConfig; } }
    public InputConfig PlayerTwoConfig { get { return playerTwoConfig; } }

    // What a layout is saved as (InputConfig keeps its axes in a dictionary).
    [Serializable]
    private class SavedConfig
    {
        public string name;
        public List<AxisConfig> axes = new List<AxisConfig>();
    }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        PlugAndPlayHandler = new PlugAndPlayHandler();
        PlugAndPlayHandler.Init(Input.GetJoystickNames());

        // Each player starts with the controller type and layout last saved.
        LoadInputConfig(PlayerID.One, SavedController(1, ControllerType.Keyboard));
        LoadInputConfig(PlayerID.Two, SavedController(2, ControllerType.Gamepad));
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    private void Update()
    {
        // A second instance waiting for its Destroy does nothing.
        if (Instance != this) return;
        PlugAndPlayHandler.Check(Input.GetJoystickNames());
    }

    private void LateUpdate()
    {
        if (Instance != this) return;
        // Every axis is read once a frame, so button edges of pad axes are seen even when nobody
        // asks for them that frame.
        RefreshAll(playerOneConfig);
        RefreshAll(playerTwoConfig);
    }

    #region Reading
    public static bool GetButton(PlayerID playerID, string axisName)
    {
        AxisConfig axis = GetAxisConfig(playerID, axisName);
        return axis != null && axis.Held();
    }

    public static bool GetButtonDown(PlayerID playerID, string axisName)
    {
        AxisConfig axis = GetAxisConfig(playerID, axisName);
        return axis != null && axis.Down();
    }

    public static bool GetButtonUp(PlayerID playerID, string axisName)
    {
        AxisConfig axis = GetAxisConfig(playerID, axisName);
        return axis != null && axis.Up();
    }

    /// <summary>
    /// Keys: -1 to 1, smoothed. Mouse and pad axes: the value times sensitivity, inverted if set;
    /// pad values inside the dead zone read 0. 0 for an unknown axis or player.
    /// </summary>
    public static float GetAxis(PlayerID playerID, string axisName)
    {
        AxisConfig axis = GetAxisConfig(playerID, axisName);
        return axis != null ? axis.Value() : 0f;
    }

    /// <summary>
    /// The live AxisConfig of that player, or null (no InputManager, PlayerID.Three, no such axis).
    /// </summary>
    public static AxisConfig GetAxisConfig(PlayerID playerID, string axisName)
    {
        if (Instance == null || axisName == null) return null;
        InputConfig config = Instance.ConfigOf(playerID);
        AxisConfig axis;
        if (config == null || !config.Axes.TryGetValue(axisName, out axis)) return null;
        return axis;
    }

    public static bool GetKeyDown(KeyCode key)
    {
        return Input.GetKeyDown(key);
    }
    #endregion

    #region Configs
    public ControllerType GetInputController(PlayerID playerID)
    {
        switch (playerID)
        {
            case PlayerID.One: return playerOneController;
            case PlayerID.Two: return playerTwoController;
            default: return ControllerType.Keyboard;
        }
    }

    /// <summary>
    /// Makes config the player's live layout (the object itself, not a copy).
    /// </summary>
    public void SetInputConfig(PlayerID playerID, InputConfig config)
    {
        if (playerID == PlayerID.One)
        {
            playerOneConfig = config;
        }
        else if (playerID == PlayerID.Two)
        {
            playerTwoConfig = config;
        }
    }

    /// <summary>
    /// Gives the player the default layout of that controller type and makes the type current.
    /// Nothing is saved.
    /// </summary>
    public void InitPlayer(PlayerID playerID, ControllerType controllerType)
    {
        if (playerID == PlayerID.Three) return;
        SetController(playerID, controllerType);
        SetInputConfig(playerID, DefaultConfig(playerID, controllerType));
    }

    /// <summary>
    /// Saves the player's live layout as its layout for that controller type, and makes the type
    /// current (also for the next start).
    /// </summary>
    public void SaveInputConfig(PlayerID playerID, ControllerType controllerType)
    {
        InputConfig config = ConfigOf(playerID);
        if (config == null) return;

        SavedConfig saved = new SavedConfig();
        saved.name = config.name;
        foreach (KeyValuePair<string, AxisConfig> kvp in config.Axes)
        {
            saved.axes.Add(kvp.Value);
        }

        int player = PlayerNumber(playerID);
        PlayerPrefs.SetString(string.Format(ConfigKey, player, controllerType), JsonUtility.ToJson(saved));
        PlayerPrefs.SetInt(string.Format(ControllerKey, player), (int)controllerType);
        PlayerPrefs.Save();

        SetController(playerID, controllerType);
    }

    /// <summary>
    /// Makes the layout saved for that controller type live (the default one when none was
    /// saved), and makes the type current.
    /// </summary>
    public void LoadInputConfig(PlayerID playerID, ControllerType controllerType)
    {
        if (playerID == PlayerID.Three) return;

        InputConfig defaults = DefaultConfig(playerID, controllerType);
        InputConfig config = null;
        string json = PlayerPrefs.GetString(string.Format(ConfigKey, PlayerNumber(playerID), controllerType), string.Empty);
        if (json != string.Empty)
        {
            try
            {
                SavedConfig saved = JsonUtility.FromJson<SavedConfig>(json);
                if (saved != null && saved.axes != null)
                {
                    config = new InputConfig(saved.name);
                    foreach (AxisConfig axis in saved.axes)
                    {
                        if (axis != null && axis.name != null) config.Add(axis.name, axis);
                    }
                    // An older save may lack an input; it gets the default one.
                    foreach (KeyValuePair<string, AxisConfig> kvp in defaults.Axes)
                    {
                        config.Add(kvp.Key, kvp.Value);
                    }
                }
            }
            catch (ArgumentException e)
            {
                Debug.LogWarning("Saved input layout unreadable, default used: " + e.Message);
                config = null;
            }
        }

        SetController(playerID, controllerType);
        SetInputConfig(playerID, config ?? defaults);
    }
    #endregion

    #region Construction
    public AxisConfig ConstructDigitalAxis(string name, KeyCode positive, KeyCode negative, float sensitivity, float gravity, bool snap, KeyCode altPositive, KeyCode altNegative, string description)
    {
        AxisConfig axis = new AxisConfig(name);
        axis.type = InputType.DigitalAxis;
        axis.positive = positive;
        axis.negative = negative;
        axis.altPositive = altPositive;
        axis.altNegative = altNegative;
        axis.sensitivity = sensitivity;
        axis.gravity = gravity;
        axis.snap = snap;
        axis.description = description;
        return axis;
    }

    public AxisConfig ConstructButton(string name, KeyCode positive, KeyCode altPositive, string description)
    {
        AxisConfig axis = new AxisConfig(name);
        axis.type = InputType.Button;
        axis.positive = positive;
        axis.altPositive = altPositive;
        axis.description = description;
        return axis;
    }

    /// <summary>
    /// A pad axis (a trigger) used as a button: pressed past half way. joystick is the pad
    /// number (1 to 8), axis Unity's axis number ("Joy{joystick}Axis{axis}").
    /// </summary>
    public AxisConfig ConstructAnalogButton(string name, int joystick, int axis, bool invert, string description)
    {
        AxisConfig config = new AxisConfig(name);
        config.type = InputType.AnalogButton;
        config.joystick = joystick;
        config.axis = axis;
        config.invert = invert;
        config.sensitivity = 1f;
        config.deadZone = PadDeadZone;
        config.description = description;
        return config;
    }

    private AxisConfig ConstructMouseAxis(string name, int axis, float sensitivity, bool invert, string description)
    {
        AxisConfig config = new AxisConfig(name);
        config.type = InputType.MouseAxis;
        config.axis = axis;
        config.sensitivity = sensitivity;
        config.invert = invert;
        config.description = description;
        return config;
    }

    private AxisConfig ConstructAnalogAxis(string name, int joystick, int axis, float sensitivity, float deadZone, bool invert, string description)
    {
        AxisConfig config = new AxisConfig(name);
        config.type = InputType.AnalogAxis;
        config.joystick = joystick;
        config.axis = axis;
        config.sensitivity = sensitivity;
        config.deadZone = deadZone;
        config.invert = invert;
        config.description = description;
        return config;
    }

    /// <summary>
    /// The default layouts. Keyboard: WASD (or arrows), mouse camera, mouse buttons attack,
    /// Tab switch, E action, Space dodge, Escape pause. Gamepad (pad n, Xbox layout as Unity
    /// numbers it): left stick moves, right stick turns the camera (Unity's stick Y axes point
    /// down, so they are inverted), triggers attack, Y switch, A action, B dodge, Start pause.
    /// </summary>
    private InputConfig DefaultConfig(PlayerID playerID, ControllerType controllerType)
    {
        int player = PlayerNumber(playerID);
        InputConfig config = new InputConfig("Player " + player + " " + controllerType);

        if (controllerType == ControllerType.Keyboard)
        {
            config.Add("Horizontal", ConstructDigitalAxis("Horizontal", KeyCode.D, KeyCode.A, 3f, 3f, true, KeyCode.RightArrow, KeyCode.LeftArrow, "Move right / left"));
            config.Add("Vertical", ConstructDigitalAxis("Vertical", KeyCode.W, KeyCode.S, 3f, 3f, true, KeyCode.UpArrow, KeyCode.DownArrow, "Move forward / backward"));
            config.Add("CamHorizontal", ConstructMouseAxis("CamHorizontal", 0, MouseSensitivity, false, "Turn the camera"));
            config.Add("CamVertical", ConstructMouseAxis("CamVertical", 1, MouseSensitivity, false, "Tilt the camera"));
            config.Add("Attack right", ConstructButton("Attack right", KeyCode.Mouse1, KeyCode.None, "Attack with the right hand"));
            config.Add("Attack left", ConstructButton("Attack left", KeyCode.Mouse0, KeyCode.None, "Attack with the left hand"));
            config.Add("Switch", ConstructButton("Switch", KeyCode.Tab, KeyCode.None, "Switch heroes"));
            config.Add("Action", ConstructButton("Action", KeyCode.E, KeyCode.None, "Action"));
            config.Add("Dodge", ConstructButton("Dodge", KeyCode.Space, KeyCode.LeftShift, "Dodge"));
            config.Add("Pause", ConstructButton("Pause", KeyCode.Escape, KeyCode.P, "Pause"));
        }
        else
        {
            config.Add("Horizontal", ConstructAnalogAxis("Horizontal", player, 1, 1f, PadDeadZone, false, "Move right / left"));
            config.Add("Vertical", ConstructAnalogAxis("Vertical", player, 2, 1f, PadDeadZone, true, "Move forward / backward"));
            config.Add("CamHorizontal", ConstructAnalogAxis("CamHorizontal", player, 4, PadCameraSensitivity, PadDeadZone, false, "Turn the camera"));
            config.Add("CamVertical", ConstructAnalogAxis("CamVertical", player, 5, PadCameraSensitivity, PadDeadZone, true, "Tilt the camera"));
            config.Add("Attack right", ConstructAnalogButton("Attack right", player, 10, false, "Attack with the right hand"));
            config.Add("Attack left", ConstructAnalogButton("Attack left", player, 9, false, "Attack with the left hand"));
            config.Add("Switch", ConstructButton("Switch", PadButton(player, 3), KeyCode.None, "Switch heroes"));
            config.Add("Action", ConstructButton("Action", PadButton(player, 0), KeyCode.None, "Action"));
            config.Add("Dodge", ConstructButton("Dodge", PadButton(player, 1), KeyCode.None, "Dodge"));
            config.Add("Pause", ConstructButton("Pause", PadButton(player, 7), KeyCode.None, "Pause"));
        }
        return config;
    }
    #endregion

    private InputConfig ConfigOf(PlayerID playerID)
    {
        switch (playerID)
        {
            case PlayerID.One: return playerOneConfig;
            case PlayerID.Two: return playerTwoConfig;
            default: return null;
        }
    }

    private void SetController(PlayerID playerID, ControllerType controllerType)
    {
        if (playerID == PlayerID.One)
        {
            playerOneController = controllerType;
        }
        else if (playerID == PlayerID.Two)
        {
            playerTwoController = controllerType;
        }
    }

    private static ControllerType SavedController(int player, ControllerType defaultType)
    {
        int saved = PlayerPrefs.GetInt(string.Format(ControllerKey, player), (int)defaultType);
        return saved == (int)ControllerType.Gamepad ? ControllerType.Gamepad : ControllerType.Keyboard;
    }

    private static int PlayerNumber(PlayerID playerID)
    {
        return playerID == PlayerID.Two ? 2 : 1;
    }

    // Unity's JoystickNButtonB.
    private static KeyCode PadButton(int pad, int button)
    {
        return (KeyCode)((int)KeyCode.Joystick1Button0 + 20 * (pad - 1) + button);
    }

    private static void RefreshAll(InputConfig config)
    {
        if (config == null) return;
        foreach (AxisConfig axis in config.Axes.Values)
        {
            axis.Refresh();
        }
    }
}
