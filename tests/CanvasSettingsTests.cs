/*
 * Exercises the options and control screens reached from the in-game pause, clicking through UI
 * helpers. It checks what lands in the audio mixer, Option_Values, InputManager and PlayerPrefs.
 * Changes act at once but are stored only when the validation dialog answers Yes or a layout is
 * saved; No rolls them back. Each test starts a level and pauses first, so the menus run in their
 * in-play form.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

/// <summary>The options and control settings opened from the in-game pause.</summary>
public class CanvasSettingsTests : CanvasTest
{
    /// <summary>
    /// Index 1 is the second Text under the key button, the one that shows the bound key.
    /// </summary>
    static string KeyLabel(string key) { return UI("Key_" + key).GetComponentsInChildren<Text>()[1].text; }

    static void OpenOptions()
    {
        StartLevel();
        PauseWithEscape();
        ClickThenFade("Button_Options");
    }

    [Fact]
    public void OptionsChangedInPlayAreStoredOnYesAndTheDifficultyReachesTheGoblins()
    {
        OpenOptions();
        // A goblin from the Spawner's own prefab and a hand-built boss, whose hammer child exists
        // before BossController is added, are there to receive the new difficulty on Yes.
        GameObject goblin = (GameObject)Object.Instantiate((GameObject)SceneTools.Get(Object.FindObjectOfType<Spawner>(), "enemy"));
        GameObject boss = new GameObject("Boss", typeof(NavMeshAgent), typeof(Animator));
        BossWeapon hammer = SceneTools.Child<BossWeapon>(boss, "Hammer");
        boss.AddComponent<BossController>();
        // Slider 10 must give linear volume 0.5, and 20·log10(0.5) ≈ −6.02 dB in the mixer.
        UI("Slider_MusicVolume").GetComponent<Slider>().value = 10;
        Assert.Equal(-6.02f, Mixer("MusicVolume"), 2);
        Assert.Equal(0.5f, AudioManager.instance.GetComponent<ListOfAudioSources>().sources[0].volume, 3);
        // Muting sets the mixer to −80 dB and locks the sound slider.
        ClickThenFade("Button_Mute_Sound");
        Assert.Equal(-80f, Mixer("SoundVolume"));
        Assert.False(UI("Slider_SoundVolume").GetComponent<Slider>().interactable);
        UI("Dropdown_Language").GetComponent<Dropdown>().value = 2;
        UI("Dropdown_Difficulty").GetComponent<Dropdown>().value = 5;
        // The language takes effect before Yes: dropdown index 2 is German.
        Assert.Equal(Language.German, Option_Values.GetLanguage());

        // A changed setting makes Back ask first. Yes stores volume 0.5, the mute flag as the
        // string "True", language 2 and difficulty 5. It also pushes difficulty 5 to the goblin
        // (HP 500), the hammer (1000) and the boss (speed 8.5).
        ClickThenFade("Button_Back_Options");
        Assert.True(Shown("Screen_Validation"));
        Assert.True(Shown("Button_Cancel"));
        ClickThenFade("Button_Yes");
        Assert.True(Shown("Screen_Pause"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("Vol_Music"));
        Assert.Equal("True", PlayerPrefs.GetString("Muted_Sound"));
        Assert.Equal(2, PlayerPrefs.GetInt("Language"));
        Assert.Equal(5, PlayerPrefs.GetInt("Difficulty"));
        Assert.Equal(500, SceneTools.Get(goblin.GetComponent<GobelinController>(), "HP"));
        Assert.Equal(1000, hammer.DMGValue);
        Assert.Equal(8.5f, SceneTools.Get(boss.GetComponent<BossController>(), "speed"));
        NoExceptions();
    }

    [Fact]
    public void ControlSettingsInPlaySetThePadSensitivityAndInversionAndAreSavedOnBack()
    {
        OpenOptions();
        ClickThenFade("Button_Controls");
        // Ticking the gamepad toggle switches player one's controller at once.
        UI("Toggle_Gamepad_P1").GetComponent<Toggle>().isOn = true;
        Assert.Equal(ControllerType.Gamepad, InputManager.Instance.GetInputController(PlayerID.One));
        // Slider 3 must give sensitivity 15, and dropdown entry 1 inverts the horizontal camera
        // axis.
        UI("Slider_Sensitivity_P1").GetComponent<Slider>().value = 3;
        UI("Dropdown_CamHorizontal_P1").GetComponent<Dropdown>().value = 1;
        AxisConfig cam = InputManager.GetAxisConfig(PlayerID.One, "CamHorizontal");
        Assert.Equal(15f, cam.sensitivity);
        Assert.True(cam.invert);

        ClickThenFade("Button_Back_Controls");
        Assert.True(Shown("Screen_Options"));
        // Back stores the controller choice. Reinitialising as keyboard and then reloading the
        // gamepad config proves the sensitivity was saved too.
        Assert.Equal((int)ControllerType.Gamepad, PlayerPrefs.GetInt("InputController_P1"));
        InputManager.Instance.InitPlayer(PlayerID.One, ControllerType.Keyboard);
        InputManager.Instance.LoadInputConfig(PlayerID.One, ControllerType.Gamepad);
        Assert.Equal(15f, InputManager.GetAxisConfig(PlayerID.One, "CamHorizontal").sensitivity);
        NoExceptions();
    }

    [Fact]
    public void AKeyChangedInTheLayoutIsSavedAndAResetLayoutSavesTheDefaults()
    {
        OpenOptions();
        ClickThenFade("Button_Controls");
        ClickThenFade("Button_Layout_P1");
        Assert.Equal("E", KeyLabel("Action"));

        // A key already in the layout (Tab, Switch) is refused; F is taken.
        ClickThenFade("Button_Key_Action");
        Assert.Equal("...", KeyLabel("Action"));
        Press(KeyCode.Tab);
        Assert.Equal("E", KeyLabel("Action"));
        ClickThenFade("Button_Key_Action");
        Press(KeyCode.F);
        Assert.Equal("F", KeyLabel("Action"));
        // Saving the layout stays on the control screen and binds F at once.
        ClickThenFade("Button_Save_Layout");
        Assert.True(Shown("Screen_ControlConfig"));
        Assert.Equal(KeyCode.F, InputManager.GetAxisConfig(PlayerID.One, "Action").positive);

        // A reset then cancelled keeps the saved layout, also once the control settings close.
        ClickThenFade("Button_Layout_P1");
        ClickThenFade("Button_Reset_Layout");
        ClickThenFade("Button_Back_Layout");
        ClickThenFade("Button_Back_Controls");
        // Reloading from storage after the cancelled reset must still give F.
        InputManager.Instance.LoadInputConfig(PlayerID.One, ControllerType.Keyboard);
        Assert.Equal(KeyCode.F, InputManager.GetAxisConfig(PlayerID.One, "Action").positive);

        ClickThenFade("Button_Controls");
        ClickThenFade("Button_Layout_P1");
        ClickThenFade("Button_Reset_Layout");
        Assert.Equal("E", KeyLabel("Action"));
        // A reset that is saved stores E, and it survives a reload.
        ClickThenFade("Button_Save_Layout");
        Assert.Equal(KeyCode.E, InputManager.GetAxisConfig(PlayerID.One, "Action").positive);
        InputManager.Instance.LoadInputConfig(PlayerID.One, ControllerType.Keyboard);
        Assert.Equal(KeyCode.E, InputManager.GetAxisConfig(PlayerID.One, "Action").positive);
        NoExceptions();
    }

    [Fact]
    public void LeavingOptionsAsksOnlyAfterAChangeAndNoOrCancelKeepTheStoredSettings()
    {
        OpenOptions();
        // Without a change Back returns at once.
        ClickThenFade("Button_Back_Options");
        Assert.True(Shown("Screen_Pause"));

        ClickThenFade("Button_Options");
        UI("Dropdown_Difficulty").GetComponent<Dropdown>().value = 0;
        ClickThenFade("Button_Back_Options");
        // Difficulty index 0 is applied live, so Cancel keeps it while staying on the options
        // screen. No then restores both the dropdown (index 2) and the stored NORMAL difficulty.
        ClickThenFade("Button_Cancel");
        Assert.True(Shown("Screen_Options"));
        Assert.Equal(Difficulty.BABY_STEPS_VERY_EASY, Option_Values.GetDifficulty());
        ClickThenFade("Button_Back_Options");
        ClickThenFade("Button_No");
        Assert.True(Shown("Screen_Pause"));
        Assert.Equal(2, UI("Dropdown_Difficulty").GetComponent<Dropdown>().value);
        Assert.Equal(Difficulty.BRING_IT_ON_NORMAL, Option_Values.GetDifficulty());
        NoExceptions();
    }
}
