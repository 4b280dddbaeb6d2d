/*
 * Checks the main menu's audio, language and difficulty options, each player's controller
 * settings, and the key layout editor. The helpers reach into MainMenu_Script by reflection for
 * its mixer and button sprites, read a key row's shown text, and read the live axis configuration
 * from InputManager. Each fact boots the menu, opens screens with Click and Settle, and checks
 * both what the screen shows and what is live or saved.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;
using static MenuTests;

/// <summary>The main menu's options, control settings and key layout.</summary>
public class MenuSettingsTests : GameTest
{
    /// <summary>
    /// Looked up on every use, so it always finds the menu of the current boot.
    /// </summary>
    static MainMenu_Script Menu { get { return Object.FindObjectOfType<MainMenu_Script>(); } }

    static float Mixer(string name)
    {
        float value;
        ((AudioMixer)SceneTools.Get(Menu, "audioMixer")).GetFloat(name, out value);
        return value;
    }

    /// <summary>
    /// The second Text under a Key_ row holds the key's shown name.
    /// </summary>
    static string Key(string row) { return GameObject.Find("Key_" + row).GetComponentsInChildren<Text>()[1].text; }

    internal static AxisConfig Live(PlayerID player, string axis) { return InputManager.GetAxisConfig(player, axis); }

    internal static void OpenControls()
    {
        Boot();
        Click("Button_Options");
        Settle();
        Click("Button_Controls");
        Settle();
    }

    [Fact]
    public void OptionsSetVolumesLanguageAndDifficultyAndAskBeforeLeaving()
    {
        Boot();
        Click("Button_Options");
        Settle();
        Find<Slider>("Slider_Music").value = 10f;
        // Slider values map linearly onto gain by value / 20, then onto decibels by 20·log10.
        // Slider 10 gives 0.5.
        Assert.Equal(20f * Mathf.Log10(0.5f), Mixer("MusicVolume"), 3);
        Click("Button_MuteMaster");
        // Muting sets -80 dB and locks the master slider.
        Assert.Equal(-80f, Mixer("MasterVolume"));
        Assert.False(Find<Slider>("Slider_Master").interactable);
        Menu.OptionsToVolumeIncrement((int)Option_Values.AudioType.Voice, -5);
        // Voice steps down from 20 by 5 to 15, which is a gain of 0.75.
        Assert.Equal(15f, Find<Slider>("Slider_Voice").value);
        Assert.Equal(20f * Mathf.Log10(0.75f), Mixer("VoiceVolume"), 3);

        LocalizationManager localization = Object.FindObjectOfType<LocalizationManager>();
        Find<Dropdown>("Dropdown_Language").value = (int)Language.French;
        Assert.Equal(localization.GetString("Back"), GameObject.Find("Button_OptionsBack").GetComponentInChildren<Text>().text);
        Assert.Equal(Language.French, (Language)localization.CultureIndex);
        Find<Dropdown>("Dropdown_Difficulty").value = 4;
        // The language and the difficulty apply at once, before anything is saved.
        Assert.Equal((Difficulty)4, GameManager.instance.difficulty);

        // Leaving asks first; CANCEL stays.
        GameObject confirm = Screen(ScreenModesManager.EXIT);
        Click("Button_OptionsBack");
        Host.Frame();
        Assert.True(confirm.activeSelf);
        Assert.Equal(localization.GetString("ValSave"), confirm.GetComponent<Text>().text);
        Click("Button_ValidateCancel");
        Assert.False(confirm.activeSelf);
        Settle();
        Assert.True(Screen(ScreenModesManager.OPTIONS).activeSelf);

        // Another answer reloads the saved settings.
        Click("Button_OptionsBack");
        // Answering No reloads the stored settings: English, master at 0 dB and normal difficulty.
        Click("Button_ValidateNo");
        Settle();
        Assert.True(Screen(ScreenModesManager.START).activeSelf);
        Assert.Equal(Language.English, (Language)localization.CultureIndex);
        Assert.Equal(0f, Mixer("MasterVolume"));
        Assert.Equal(Difficulty.BRING_IT_ON_NORMAL, GameManager.instance.difficulty);

        // VALIDATE saves them.
        Click("Button_Options");
        Settle();
        Find<Dropdown>("Dropdown_Difficulty").value = 5;
        Click("Button_OptionsBack");
        Click("Button_ValidateYes");
        // Answering Yes writes the difficulty to PlayerPrefs.
        Assert.Equal(5, PlayerPrefs.GetInt("Difficulty"));
        NoExceptions();
    }

    [Fact]
    public void ControlSettingsChooseEachPlayersControllerSensitivityAndInversion()
    {
        OpenControls();
        Slider sensitivity = Find<Slider>("Slider_Sensitivity_P1");
        // On a keyboard, slider 2 gives 0.8 live sensitivity.
        sensitivity.value = 2f;
        Assert.Equal(0.8f, Live(PlayerID.One, "CamHorizontal").sensitivity, 4);
        Find<Toggle>("Toggle_Gamepad_P1").isOn = true;
        Assert.Equal(ControllerType.Gamepad, InputManager.Instance.GetInputController(PlayerID.One));
        // After switching to a gamepad, the same slider value gives 10 on both camera axes, 5 per
        // step.
        sensitivity.value = 2f;
        Find<Dropdown>("Dropdown_InvertX_P1").value = 1;
        Assert.Equal(10f, Live(PlayerID.One, "CamHorizontal").sensitivity);
        Assert.Equal(10f, Live(PlayerID.One, "CamVertical").sensitivity);
        Assert.True(Live(PlayerID.One, "CamHorizontal").invert);

        Toggle padTwo = Find<Toggle>("Toggle_Gamepad_P2");
        padTwo.isOn = true;
        // Turning player two's gamepad on and off again leaves it on the keyboard.
        padTwo.isOn = false;
        Assert.Equal(ControllerType.Keyboard, InputManager.Instance.GetInputController(PlayerID.Two));

        // Leaving keeps the settings under each controller type.
        Click("Button_ConfigBack");
        // Sensitivity and inversion are kept separately per controller type, so reloading each
        // type brings back its own values.
        InputManager.Instance.LoadInputConfig(PlayerID.One, ControllerType.Keyboard);
        Assert.Equal(0.8f, Live(PlayerID.One, "CamHorizontal").sensitivity, 4);
        InputManager.Instance.LoadInputConfig(PlayerID.One, ControllerType.Gamepad);
        Assert.Equal(10f, Live(PlayerID.One, "CamHorizontal").sensitivity);
        Assert.True(Live(PlayerID.One, "CamHorizontal").invert);
        Assert.Equal((int)ControllerType.Keyboard, PlayerPrefs.GetInt("InputController_P2"));
        NoExceptions();
    }

    [Fact]
    public void KeyLayoutTakesNewKeysAndAppliesThemOnlyWhenSaved()
    {
        OpenControls();
        Click("Button_LayoutP1");
        Settle();
        // Player one's default keyboard layout starts with these movement and action keys.
        Assert.Equal(new[] { "W", "S", "A", "D", "E" }, new[] { Key("VertPos"), Key("VertNeg"), Key("HorizNeg"), Key("HorizPos"), Key("Action") });

        Click("Button_Key_Action");
        // "..." marks a row that is waiting for a key.
        Assert.Equal("...", Key("Action"));
        Press(KeyCode.F);
        Assert.Equal("F", Key("Action"));
        Click("Button_Key_Dodge");
        // Escape cancels the capture and the old key stays.
        Press(KeyCode.Escape);
        Assert.Equal("Space", Key("Dodge"));
        Click("Button_Key_Switch");
        // Waiting 5.2 s with no input ends the capture, leaving Tab.
        Host.Seconds(5.2f);
        Assert.Equal("Tab", Key("Switch"));
        // Captured keys stay on screen only. The live configuration keeps E until the layout is
        // saved.
        Assert.Equal(KeyCode.E, Live(PlayerID.One, "Action").positive);

        Click("Button_LayoutSave");
        Settle();
        Assert.Equal(KeyCode.F, Live(PlayerID.One, "Action").positive);
        // After saving, F is live and survives a fresh init and reload.
        InputManager.Instance.InitPlayer(PlayerID.One, ControllerType.Keyboard);
        InputManager.Instance.LoadInputConfig(PlayerID.One, ControllerType.Keyboard);
        Assert.Equal(KeyCode.F, Live(PlayerID.One, "Action").positive);

        // Cancelling leaves the layout as it was.
        Click("Button_LayoutP1");
        Settle();
        Click("Button_Key_Dodge");
        Press(KeyCode.G);
        Assert.Equal("G", Key("Dodge"));
        Click("Button_LayoutCancel");
        Settle();
        // Cancelling drops the captured G, both live and in the stored configuration.
        Assert.Equal(KeyCode.Space, Live(PlayerID.One, "Dodge").positive);
        InputManager.Instance.LoadInputConfig(PlayerID.One, ControllerType.Keyboard);
        Assert.Equal(KeyCode.Space, Live(PlayerID.One, "Dodge").positive);

        // Reset goes back to the default layout.
        Click("Button_LayoutP1");
        Settle();
        Click("Button_LayoutReset");
        Assert.Equal("E", Key("Action"));
        // Reset applies at once, both on screen and live.
        Assert.Equal(KeyCode.E, Live(PlayerID.One, "Action").positive);
        NoExceptions();
    }

    [Fact]
    public void PadLayoutShowsIconsAndTakesPadButtonsAndTriggers()
    {
        OpenControls();
        Click("Button_LayoutP2");
        Settle();
        Sprite[] sprites = (Sprite[])SceneTools.Get(Menu, "buttonSprites");
        // Each pad row shows an icon from buttonSprites chosen by the bound input.
        Image Icon(string row) { return GameObject.Find("Button_Key_" + row).transform.Find("PadIcon").GetComponent<Image>(); }
        Assert.Equal("Joy2Axis10", Key("AttackRight"));
        Assert.Same(sprites[2], Icon("AttackRight").sprite);
        Assert.Same(sprites[7], Icon("Switch").sprite);
        // Vertical movement cannot be rebound on the pad layout.
        Assert.False(Find<Button>("Button_Key_VertPos").interactable);

        Click("Button_Key_AttackLeft");
        Press(KeyCode.Joystick2Button5);
        Assert.Equal("Joystick2Button5", Key("AttackLeft"));
        Assert.Same(sprites[9], Icon("AttackLeft").sprite);

        Click("Button_Key_AttackRight");
        // The trigger is captured by pushing its axis for a frame and releasing it.
        Host.SetAxis("Joy2Axis9", 1f);
        Host.Frame();
        Host.SetAxis("Joy2Axis9", 0f);
        Assert.Equal("Joy2Axis9", Key("AttackRight"));
        Assert.Same(sprites[3], Icon("AttackRight").sprite);

        Click("Button_LayoutSave");
        Settle();
        // The saved binding lands under the axis names "Attack right" and "Attack left", which
        // differ from the row names.
        Assert.Equal(9, Live(PlayerID.Two, "Attack right").axis);
        Assert.Equal(KeyCode.Joystick2Button5, Live(PlayerID.Two, "Attack left").positive);
        NoExceptions();
    }
}
