/*
 * Follows a player across screens, scenes and restarts: menus reached before they are shown, the
 * tutorial hint, loading past the last scene, play time on a new game, the living-hero count after
 * restart and checkpoint, co-op heroes after the intro, leaving options, and key capture. Settle,
 * Find, Screen, OpenControls and Live come from the menu test classes through using static. Saves
 * are written as JSON before booting or reloading, so that the menu and checkpoint paths find
 * them.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MenuTests;
using static MenuSettingsTests;

/// <summary>What a player meets across menus and restarts: hidden screens, timers, lives, co-op after the intro, key capture.</summary>
public class MenuAndRestartTests : CanvasTest
{
    [Fact]
    public void MenusAndThePauseHintReachScreensNotShownYet()
    {
        // An autosave must exist so that Load Game is enabled and SaveFile_Auto is listed later.
        StreamHelper.WriteFile(SavePath("Auto"), JsonUtility.ToJson(new SaveFile { level = 1, healthMage = 100, healthWarrior = 100 }));
        Boot();
        InputManager.Instance.InitPlayer(PlayerID.One, ControllerType.Gamepad);
        // Exit is opened and cancelled before Options, so the controls screen is first shown after
        // other screens. Its player-two widgets must still read gamepad on, sensitivity 0.5 and Y
        // inversion 1.
        Click("Button_Exit");
        Settle();
        Click("Button_ValidateCancel");
        Settle();
        Click("Button_Options");
        Settle();
        Click("Button_Controls");
        Settle();
        Assert.True(Find<Toggle>("Toggle_Gamepad_P2").isOn);
        Assert.Equal(0.5f, Find<Slider>("Slider_Sensitivity_P2").value);
        Assert.Equal(1, Find<Dropdown>("Dropdown_InvertY_P2").value);
        Click("Button_ConfigBack");
        Settle();
        Click("Button_OptionsBack");
        Settle();
        Click("Button_LoadGame");
        Settle();
        Click("Button_Solo");
        Click("Button_Start");
        Settle();
        Click("SaveFile_Auto");
        // Four seconds cover the load into the level before the pause hint is set.
        Host.Seconds(4f);
        Pause.SetTutorialTextField(3);
        Assert.Equal("TutoField3", UI("Text_TutoReminder").GetComponent<Localizer>().GetLocalizerText());
        // A room without a hint hides the copy; the next room's hint shows it again.
        Pause.SetTutorialTextField(-1);
        Pause.SetTutorialTextField(4);
        Assert.True(UI("Image_TutoReminder").activeSelf);
        Assert.Equal("TutoField4", UI("Text_TutoReminder").GetComponent<Localizer>().GetLocalizerText());
        NoExceptions();
    }

    [Fact]
    public void ChangeSceneOnePastTheLastFallsBackToTheMenu()
    {
        StartLevel();
        // sceneCountInBuildSettings is one past the last valid build index. It must land on build
        // index 1 and leave the loader idle.
        Object.FindObjectOfType<sceneChangement>().ChangeScene(SceneManager.sceneCountInBuildSettings);
        Host.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(SceneLoader.IsLoading);
        NoExceptions();
    }

    [Fact]
    public void ANewGameFromTheMenuStartsItsTimeAtZero()
    {
        StartLevel();
        Host.Seconds(2f);
        PauseWithEscape();
        // Each confirmation needs its fade to finish before the next click, hence ClickThenFade.
        ClickThenFade("Button_MainMenu");
        ClickThenFade("Button_Yes");
        Host.Seconds(4f);
        Click("Button_NewGame");
        Settle();
        Click("Button_Solo");
        Click("Button_Start");
        // The play timer reads zero as soon as Start is clicked, even though the level ran for two
        // seconds before.
        Assert.Equal(0f, ValueManager.instance.timePlayed);
        NoExceptions();
    }

    [Fact]
    public void RestartAndTheLastCheckpointCountTheHeroesStanding()
    {
        StartLevel();
        Hero('G').SetLife(0);
        Host.Frame();
        PauseWithEscape();
        ClickThenFade("Button_Restart");
        ClickThenFade("Button_Yes");
        Host.Seconds(4f);
        // Restart brings the fallen hero back, so two heroes stand.
        Assert.Equal(2, GameManager.instance.PlayerAlive);

        // The autosave holds the fallen mage: the warrior alone stands.
        File.WriteAllText(SavePath("Auto"), JsonUtility.ToJson(new SaveFile { level = 1, checkpoint = 1, healthMage = 0, healthWarrior = 80 }));
        PauseWithEscape();
        ClickThenFade("Button_LastCheckpoint");
        ClickThenFade("Button_Yes");
        Host.Seconds(4f);
        // The checkpoint restores health from the autosave, so the mage at 0 stays down. One
        // living hero is not a defeat.
        Assert.Equal(1, GameManager.instance.PlayerAlive);
        Assert.False(Shown("Screen_Defeat"));
        NoExceptions();
    }

    [Fact]
    public void CoopAfterTheIntroWithTheMageLeadingGivesEachPlayerAHero()
    {
        Boot();
        GameManager.instance.isMultiplayer = true;
        GameManager.instance.NextLevel();
        // The game is paused before the level loads, as it is during the intro.
        GameManager.instance.paused = true;
        Host.LoadScene(2);
        new GameObject("Intro").AddComponent<CinematicManager>();
        Host.Frames(2);
        // The intro's end turns the activator on.
        SceneTools.Set(new GameObject("PlayerActivator").AddComponent<PlayerActivator>(), "status", true);
        Host.Frame();
        Assert.Equal(PlayerID.One, Hero('M').playerID);
        Assert.Equal(PlayerID.Two, Hero('G').playerID);
        NoExceptions();
    }

    [Fact]
    public void InGameOptionsLeftAsTheyWereGoBackWithoutAsking()
    {
        // A stored music volume exists, and the screen opened and closed unchanged must return
        // straight to the pause screen without the save prompt.
        PlayerPrefs.SetFloat("Vol_Music", 0.5f);
        StartLevel();
        PauseWithEscape();
        ClickThenFade("Button_Options");
        ClickThenFade("Button_Back_Options");
        Assert.True(Shown("Screen_Pause"));
        NoExceptions();
    }

    [Fact]
    public void CancelOnTheMenuKeyLayoutKeepsTheUntouchedLayoutLive()
    {
        OpenControls();
        Slider sensitivity = Find<Slider>("Slider_Sensitivity_P1");
        // Slider 3 maps to 1.2 live, and slider 2 maps to 0.8, which is 0.4 per step for a
        // keyboard. Resetting and then cancelling the layout must leave the value set by the
        // slider.
        sensitivity.value = 3f;
        Click("Button_LayoutP1");
        Settle();
        Click("Button_LayoutReset");
        Click("Button_LayoutCancel");
        Settle();
        Assert.Equal(1.2f, Live(PlayerID.One, "CamHorizontal").sensitivity, 4);
        sensitivity.value = 2f;
        Assert.Equal(0.8f, Live(PlayerID.One, "CamHorizontal").sensitivity, 4);
        NoExceptions();
    }

    [Fact]
    public void AStickPushedWhileAKeyIsAwaitedIsNotTaken()
    {
        OpenControls();
        Click("Button_LayoutP2");
        Settle();
        Click("Button_Key_Action");
        // A pushed stick while the Action key is awaited must be ignored. The later pad button is
        // the one saved.
        Host.SetAxis("Joy2Axis1", 1f);
        Host.Frame();
        Press(KeyCode.Joystick2Button5);
        Click("Button_LayoutSave");
        Settle();
        Assert.Equal(KeyCode.Joystick2Button5, Live(PlayerID.Two, "Action").positive);
        NoExceptions();
    }
}
