/*
 * Plays a level's pause canvas the way a player would, by pressing keys, clicking buttons and
 * letting frames or seconds pass, and then checks what the screens, mixer, save files, timer and
 * scene loads show. CanvasTest finds canvas objects through the live PauseCanvas_Script, so each
 * helper needs a level to be loaded first, usually through StartLevel or Boot. ClickThenFade and
 * PauseWithEscape wait one second after each input so the screen fades can finish before the next
 * assertion. SavePath gives the file that each save slot reads and writes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

/// <summary>The in-game canvas's helpers: its objects by name, clicks and key presses as a player gives them.</summary>
public abstract class CanvasTest : GameTest
{
    /// <summary>
    /// FindObjectOfType only finds active objects, so this is null until a level scene holding the
    /// canvas is running, and every helper below depends on it.
    /// </summary>
    protected static PauseCanvas_Script Pause { get { return Object.FindObjectOfType<PauseCanvas_Script>(); } }

    /// <summary>An object of the in-game canvas by name, shown or not.</summary>
    protected static GameObject UI(string name)
    {
        // The true argument also searches inactive children, so hidden screens can be found. First
        // throws if no child has the name, so a misspelt name fails the test straight away.
        return Pause.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
    }

    /// <summary>
    /// activeInHierarchy is false if the object or any of its parents is inactive, so a button on a
    /// hidden screen counts as not shown.
    /// </summary>
    protected static bool Shown(string name) { return UI(name).activeInHierarchy; }

    /// <summary>
    /// Reads a parameter exposed on the canvas's audioMixer member. value stays 0 if the mixer has
    /// no parameter with that name, because GetFloat's result is ignored.
    /// </summary>
    protected static float Mixer(string name)
    {
        float value;
        ((AudioMixer)SceneTools.Get(Pause, "audioMixer")).GetFloat(name, out value);
        return value;
    }

    /// <summary>
    /// Searches inactive children too, so it reads the first Text under the object even while that
    /// Text is hidden.
    /// </summary>
    protected static string TextOf(string name) { return UI(name).GetComponentInChildren<Text>(true).text; }

    /// <summary>Clicks a shown button, then lets the screens' fade end.</summary>
    protected static void ClickThenFade(string name)
    {
        // GameObject.Find skips inactive objects, so a button on a hidden screen is null here and
        // the assert fails with the button's name.
        GameObject button = GameObject.Find(name);
        Assert.True(button != null, name + " is not shown");
        // Invoke runs the listeners directly, whether or not the button is interactable.
        button.GetComponent<Button>().onClick.Invoke();
        Host.Seconds(1);
    }

    protected static void PauseWithEscape()
    {
        // Escape toggles the pause: the first call pauses and the next one resumes, and the tests
        // depend on this pairing.
        Press(KeyCode.Escape);
        Host.Seconds(1);
    }

    protected string SavePath(object slot)
    {
        // slot is concatenated as text, so SavePath(1) gives Game_SaveFile_1.dat and
        // SavePath("Auto") gives Game_SaveFile_Auto.dat.
        return Path.Combine(dataPath, "Save", "Game_SaveFile_" + slot + ".dat");
    }
}

public class CanvasTests : CanvasTest
{
    [Fact]
    public void LevelStartLoadsOptionsCheckpointHealthStartingHeroAndCinematic()
    {
        // The preferences are written after Boot but before the level scene loads, so the canvas
        // reads them when it starts.
        Boot();
        PlayerPrefs.SetFloat("Vol_Music", 0.5f);
        PlayerPrefs.SetString("Muted_Sound", "True");
        PlayerPrefs.SetInt("Language", 1);
        PlayerPrefs.SetInt("Difficulty", 4);
        // As the menu's new game: level 1, checkpoint 0 (here with a checkpoint file of wounded heroes).
        GameManager.instance.NextLevel();
        GameManager.instance.checkpointFile.healthMage = 40;
        GameManager.instance.checkpointFile.healthWarrior = 70;
        GameManager.instance.startAsMage = false;
        SceneManager.LoadScene(2);
        Host.Frames(3);

        // A stored music volume of 0.5 shows as 10 on the slider, which fits a 0 to 20 slider
        // scale.
        Assert.Equal(10f, UI("Slider_MusicVolume").GetComponent<Slider>().value);
        Assert.False(UI("Slider_SoundVolume").GetComponent<Slider>().interactable);
        Assert.Equal(1, UI("Dropdown_Language").GetComponent<Dropdown>().value);
        Assert.Equal(4, UI("Dropdown_Difficulty").GetComponent<Dropdown>().value);
        // A linear volume of 0.5 becomes 20·log10(0.5) ≈ −6.02 dB on the mixer.
        Assert.Equal(-6.02f, Mixer("MusicVolume"), 2);
        // With sound muted, its mixer level sits at −80 and its slider cannot be used.
        Assert.Equal(-80f, Mixer("SoundVolume"));
        Assert.Equal(40, ValueManager.instance.healthMage);
        Assert.Equal(70, ValueManager.instance.healthWarrior);
        // startAsMage = false makes the warrior the active hero and leaves the mage idle.
        Assert.True(GameObject.Find("Warrior").GetComponent<PlayerController>().IsActif);
        Assert.False(GameObject.Find("Mage").GetComponent<PlayerController>().IsActif);
        Assert.False(GameManager.instance.paused);

        // With the level's cinematic in the scene, level 1 checkpoint 0 plays it (1: as the warrior).
        Host.LoadScene(2);
        // Two empty directors, each with a 20-second timeline, stand in for the level's
        // cinematics. playOnAwake is off so only the CinematicManager can start them.
        PlayableDirector[] directors = new PlayableDirector[2];
        for (int i = 0; i < 2; i++)
        {
            directors[i] = new GameObject("Cinematic_" + i).AddComponent<PlayableDirector>();
            directors[i].playOnAwake = false;
            directors[i].playableAsset = new TimelineAsset { fixedDuration = 20 };
        }
        // The manager goes on director 0's object and gets both directors as its playables.
        SceneTools.Set(directors[0].gameObject.AddComponent<CinematicManager>(), "playables", directors);
        Host.Frames(3);

        // Only the warrior's director plays, and the mage's stays paused.
        Assert.Equal(PlayState.Playing, directors[1].state);
        Assert.Equal(PlayState.Paused, directors[0].state);
        // While the cinematic runs the game counts as paused and the HUD is hidden.
        Assert.True(GameManager.instance.paused);
        Assert.False(Shown("Screen_HUD"));
        NoExceptions();
    }

    [Fact]
    public void EitherPlayersPauseStopsTimeAndResumeOrPauseAgainRestoresIt()
    {
        StartLevel();
        PauseWithEscape();
        // Pausing stops time completely, swaps the HUD for the pause screen and frees the cursor.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shown("Screen_Pause"));
        Assert.False(Shown("Screen_HUD"));
        Assert.True(GameManager.instance.paused);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);

        // A second Escape undoes every one of those changes: time scale back to 1, and the cursor
        // hidden and locked again.
        PauseWithEscape();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("Screen_Pause"));
        Assert.True(Shown("Screen_HUD"));
        Assert.False(GameManager.instance.paused);
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // Player two's pad (Start), then Resume.
        Press(KeyCode.Joystick2Button7);
        // Player two's Start button pauses the game too.
        Assert.True(GameManager.instance.paused);
        ClickThenFade("Button_Resume");
        Assert.False(GameManager.instance.paused);

        // With a gamepad, the pause selects its first button and Action clicks it (Resume).
        InputManager.Instance.InitPlayer(PlayerID.One, ControllerType.Gamepad);
        // Once player one is set to a gamepad, Joystick1Button7 (Start) pauses and
        // Joystick1Button0 (Action) clicks the selected button, which at first is Resume.
        Press(KeyCode.Joystick1Button7);
        Assert.True(Shown("Screen_Pause"));
        Press(KeyCode.Joystick1Button0);
        Assert.False(GameManager.instance.paused);
        Assert.False(Shown("Screen_Pause"));

        // Action clicks the button the pad has selected.
        Press(KeyCode.Joystick1Button7);
        // Selection is moved by hand so the next Action press clicks Options rather than Resume.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(GameObject.Find("Button_Options"));
        Press(KeyCode.Joystick1Button0);
        Host.Seconds(1);
        Assert.True(Shown("Screen_Options"));

        // The selector goes beside the selected button, one at the screen's centre too.
        GameObject.Find("Button_Back_Options").transform.position = new Vector3(960f, 540f, 0f);
        Host.Frame();
        // With the back button at screen centre (960, 540), the selector lands at the same height
        // and 174.375 units to its left.
        Assert.Equal(new Vector3(785.625f, 540f, 0f), UI("Selector").transform.position);
        NoExceptions();
    }

    [Fact]
    public void RestartFromTheCheckpointReadsTheAutosaveAfterYes()
    {
        StartLevel();
        // The autosave is written before pausing, so LastCheckpoint reads this file: checkpoint 2
        // with the warrior at 80.
        File.WriteAllText(SavePath("Auto"), JsonUtility.ToJson(new SaveFile { level = 1, checkpoint = 2, healthMage = 0, healthWarrior = 80, timer = 30 }));
        PauseWithEscape();
        ClickThenFade("Button_LastCheckpoint");
        Assert.True(Shown("Screen_Validation"));
        // The confirmation screen hides Cancel here, leaving only Yes and No.
        Assert.False(Shown("Button_Cancel"));
        ClickThenFade("Button_Yes");

        // After Yes, the autosave's checkpoint and health are loaded into the managers before the
        // scene reload ends.
        Assert.Equal(2, GameManager.instance.checkpointFile.checkpoint);
        Assert.Equal(80, ValueManager.instance.healthWarrior);
        Assert.Equal(1f, Time.timeScale);
        // Time scale is back to 1 while the loader runs. Host.Seconds(4) then lets the level
        // scene, build index 2, finish loading.
        Assert.True(SceneLoader.IsLoading);
        Host.Seconds(4);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        NoExceptions();
    }

    [Fact]
    public void MainMenuLoadsTheMenuAndExitQuitsAfterYes()
    {
        StartLevel();
        PauseWithEscape();
        ClickThenFade("Button_Exit");
        ClickThenFade("Button_No");
        // No leaves the game running and goes back to the pause screen. Only Yes after Exit asks
        // to quit.
        Assert.False(Host.QuitRequested);
        Assert.True(Shown("Screen_Pause"));
        ClickThenFade("Button_Exit");
        ClickThenFade("Button_Yes");
        Assert.True(Host.QuitRequested);

        // The quit request does not close the test host, so the game is paused again (two toggles)
        // before trying the main menu.
        PauseWithEscape();
        PauseWithEscape();
        ClickThenFade("Button_MainMenu");
        ClickThenFade("Button_Yes");
        Host.Seconds(4);
        // Build index 1 is the scene that MainMenu and Yes load.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        NoExceptions();
    }

    [Fact]
    public void SaveWritesTheSlotFillsItsBlockAndAsksBeforeOverwriting()
    {
        StartLevel();
        // 3725 s is 1 h 2 min 5 s, which the save block shows as 01:02:05.
        ValueManager.instance.timePlayed = 3725;
        ValueManager.instance.healthMage = 50;
        PauseWithEscape();
        ClickThenFade("Button_Save");
        // The slot block stays hidden while the slot has no file.
        Assert.False(Shown("SaveBlock_1"));
        ClickThenFade("Button_Slot_1");

        // A slot with no file saves at once, with no confirmation screen.
        SaveFile saved = JsonUtility.FromJson<SaveFile>(File.ReadAllText(SavePath(1)));
        Assert.Equal(1, saved.level);
        Assert.Equal(50, saved.healthMage);
        // The timer may run up to a second past 3725 during the fades, hence the range check.
        Assert.InRange(saved.timer, 3725f, 3726f);
        Assert.True(Shown("SaveBlock_1"));
        Transform block = UI("SaveBlock_1").transform;
        // The block's text lines are the level (1), the checkpoint (0) and the time played.
        Assert.Equal("1\n0\n01:02:05", block.Find("Text_SaveInfo").GetComponent<Text>().text);
        // A mage health of 50 fills half the bar, so the fill is health / 100.
        Assert.Equal(0.5f, block.Find("Image_MageHealthFill").GetComponent<Image>().fillAmount);

        // The slot now holds a file: saving again asks first, No keeps it, Yes overwrites it.
        ValueManager.instance.healthMage = 20;
        // Now that the slot has a file, clicking it opens the confirmation screen instead of
        // saving.
        ClickThenFade("Button_Slot_1");
        Assert.True(Shown("Screen_Validation"));
        ClickThenFade("Button_No");
        // No leaves the earlier save in place, with healthMage still 50.
        Assert.Equal(50, JsonUtility.FromJson<SaveFile>(File.ReadAllText(SavePath(1))).healthMage);
        ClickThenFade("Button_Slot_1");
        ClickThenFade("Button_Yes");
        Assert.Equal(20, JsonUtility.FromJson<SaveFile>(File.ReadAllText(SavePath(1))).healthMage);

        ClickThenFade("Button_Back_Save");
        Assert.True(Shown("Screen_Pause"));
        NoExceptions();
    }

    [Fact]
    public void HudShowsTheTimerHealthAndPortraitsAndTheCoopLayout()
    {
        StartLevel();
        ValueManager.instance.timePlayed = 3720;
        ValueManager.instance.healthMage = 50;
        Host.Seconds(5.5f);
        // 3720 s plus the 5.5 s waited is 3725.5 s, shown as 01:02:05 with the fraction dropped.
        Assert.Equal("01:02:05", TextOf("TimeCounter"));
        Sprite[] portraits = (Sprite[])SceneTools.Get(Pause, "protraitSprites");
        Assert.Same(portraits[0], UI("Portrait_Main").GetComponent<Image>().sprite);
        // The third Image under each portrait is its health fill.
        Assert.Equal(0.4f, UI("Portrait_Main").GetComponentsInChildren<Image>()[2].fillAmount, 3);
        Assert.Equal(0.8f, UI("Portrait_Second").GetComponentsInChildren<Image>()[2].fillAmount, 3);
        Assert.False(Shown("SplitBar"));

        // Paused, the timer stands still.
        PauseWithEscape();
        // With time scale at 0, waiting two seconds must not add to timePlayed.
        float played = ValueManager.instance.timePlayed;
        Host.Seconds(2);
        Assert.Equal(played, ValueManager.instance.timePlayed);
        PauseWithEscape();

        // A level played in coop: split bar, player two's portrait, the crosshair in the mage's half.
        GameManager.instance.isMultiplayer = true;
        Host.LoadScene(2);
        Host.Frames(3);
        Assert.True(Shown("SplitBar"));
        Assert.True(Shown("Portrait_PlayerTwo"));
        Assert.False(Shown("Portrait_Second"));
        // The crosshair moves 480 units left of centre, into the mage's half of the split screen.
        Assert.Equal(-480f, UI("Crosshair").transform.localPosition.x);
        NoExceptions();
    }

    [Fact]
    public void BothHeroesDownShowsTheDefeatScreenAndLostToMenuLoadsTheMenu()
    {
        StartLevel();
        // Each IAmDead call counts one hero down, so two calls bring on the defeat.
        GameManager.instance.IAmDead();
        GameManager.instance.IAmDead();
        // Defeat pauses the game and shows the cursor for the defeat screen's buttons.
        Host.Seconds(1);
        Assert.True(Shown("Screen_Defeat"));
        Assert.True(GameManager.instance.paused);
        Assert.True(Cursor.visible);

        // No keeps the defeat screen up, and Yes loads the menu scene.
        ClickThenFade("Button_Lost_MainMenu");
        ClickThenFade("Button_No");
        Assert.True(Shown("Screen_Defeat"));
        ClickThenFade("Button_Lost_MainMenu");
        ClickThenFade("Button_Yes");
        Host.Seconds(4);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        NoExceptions();
    }

    [Fact]
    public void AHeroInADeadZoneLosesAndTheDefeatScreenRestartsTheLevel()
    {
        StartLevel();
        // The zone is parented under the GameController-tagged object, as a level's dead zones
        // are.
        GameObject zone = new GameObject("DeadZone");
        zone.transform.SetParent(GameObject.FindWithTag("GameController").transform);
        zone.AddComponent<BoxCollider>().isTrigger = true;
        zone.AddComponent<DeadZone>();
        GameObject rock = new GameObject("Rock");
        // Anything that is not a hero is destroyed when it enters, and the game goes on unpaused.
        zone.SendMessage("OnTriggerEnter", rock.AddComponent<BoxCollider>());
        Host.Frame();
        // Unity's overloaded == returns true for a destroyed object, so this checks the rock is
        // gone.
        Assert.True(rock == null);
        Assert.False(GameManager.instance.paused);

        ValueManager.instance.healthMage = 30;
        // A hero entering the zone brings on the defeat screen after a second, whatever that
        // hero's health.
        zone.SendMessage("OnTriggerEnter", GameObject.Find("Mage").GetComponent<Collider>());
        Host.Seconds(1);
        Assert.True(Shown("Screen_Defeat"));
        ClickThenFade("Button_Lost_LastCheckpoint");
        ClickThenFade("Button_No");
        Assert.True(Shown("Screen_Defeat"));
        ClickThenFade("Button_Lost_Restart");
        ClickThenFade("Button_Yes");
        // Restart resets the mage to full health and the checkpoint to 0, and then reloads the
        // level scene.
        Assert.Equal(100, ValueManager.instance.healthMage);
        Assert.Equal(0, GameManager.instance.checkpointFile.checkpoint);
        Host.Seconds(4);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.False(GameManager.instance.paused);
        NoExceptions();
    }

    [Fact]
    public void WinningStopsTimeShowsTheCountedReportAndContinueLoadsTheNextLevel()
    {
        StartLevel();
        ValueManager.instance.timePlayed = 75;
        GameManager.instance.score = 40;
        // WinCondition delays the report. Time still runs at 1.9 s and has stopped by 2.1 s.
        Pause.WinCondition();
        // The check at 1.9 s and the one 0.2 s later bracket the moment time stops.
        Host.Seconds(1.9f);
        Assert.Equal(1f, Time.timeScale);
        Host.Seconds(0.2f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shown("Screen_EndOfLevel"));
        // Continue cannot be clicked until the report has finished counting.
        Assert.False(UI("Button_Continue").GetComponent<Button>().interactable);

        // Pause skips the count: 75 s, 40 + 37.5 points for the time, grade A (50 to 80).
        Press(KeyCode.Escape);
        Host.Seconds(0.5f);
        Assert.Equal("00:01:15", TextOf("EOL_Time"));
        Assert.Equal("77", TextOf("EOL_Score"));
        Assert.Equal("A", TextOf("EOL_Grade"));
        // Continue advances ValueManager's level to 2 and loads build index 3.
        ClickThenFade("Button_Continue");
        Host.Seconds(4);
        Assert.Equal(2, ValueManager.instance.level);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        NoExceptions();
    }

    [Fact]
    public void APadConnectedLostOrBackShowsItsNoticeAndPausesThePlay()
    {
        StartLevel();
        // Host.SetJoysticks makes the named pad appear connected, and the canvas reacts on the
        // next frame.
        Host.SetJoysticks("Controller (Xbox One For Windows)");
        Host.Frame();
        Assert.True(Shown("ControllerField"));
        Assert.Equal("Controller 1 has been connected for the first time!", TextOf("ControllerField"));
        Assert.True(GameManager.instance.paused);
        Assert.False(Shown("Screen_HUD"));

        // An empty name counts as the pad unplugged, and putting the name back counts as a
        // reconnection, each with its own message.
        Host.SetJoysticks("");
        Host.Frame();
        Assert.Equal("Controller 1 has been disconnected!", TextOf("ControllerField"));
        Host.SetJoysticks("Controller (Xbox One For Windows)");
        Host.Frame();
        Assert.Equal("Controller 1 has been reconnected!", TextOf("ControllerField"));

        // The control settings show; the notice stays while paused and leaves about a second
        // after play resumes.
        Host.Seconds(2);
        // After two seconds the control settings screen opens under the notice.
        Assert.True(Shown("Screen_ControlConfig"));
        Assert.True(Shown("ControllerField"));
        // Escape here resumes play, because the notice had already paused the game.
        PauseWithEscape();
        Assert.False(GameManager.instance.paused);
        // Half a second after resuming, the notice has gone.
        Host.Seconds(0.5f);
        Assert.False(Shown("ControllerField"));
        NoExceptions();
    }

    [Fact]
    public void ASignGrowsAndIsReadWhileAHeroStandsInItAndTheHintShowsThreeSeconds()
    {
        StartLevel();
        // A hand-built sign: a trigger with a child canvas whose Text is localised. room 2 and
        // sign 1 select the key TutoField2_S1.
        GameObject sign = new GameObject("Sign");
        sign.AddComponent<BoxCollider>().isTrigger = true;
        GameObject board = new GameObject("SignCanvas");
        board.transform.SetParent(sign.transform);
        board.AddComponent<Canvas>();
        board.AddComponent<Text>();
        board.AddComponent<Localizer>();
        NormalSign normal = sign.AddComponent<NormalSign>();
        SceneTools.Set(normal, "room", 2);
        SceneTools.Set(normal, "sign", 1);
        Host.Frame();

        // The mage walks into the sign (its trigger around her), then away.
        sign.transform.position = GameObject.Find("Mage").transform.position;
        // Standing in the sign shows its text in the canvas field and grows the board to full
        // scale.
        Host.Seconds(1.1f);
        Assert.Equal("TutoField2_S1", UI("SignTextField").GetComponent<Localizer>().GetLocalizerText());
        Assert.True(Shown("SignTextField"));
        Assert.Equal(1f, board.transform.localScale.x);
        sign.transform.position += new Vector3(50f, 0f, 0f);
        // After the hero leaves, the text field stays up for between 1.8 and 2.1 s.
        Host.Seconds(1.8f);
        Assert.True(Shown("SignTextField"));
        Host.Seconds(0.3f);
        Assert.False(Shown("SignTextField"));
        // Once left, the board shrinks back to about 0.35 scale.
        Assert.Equal(0.35f, board.transform.localScale.x, 2);

        // SetTutorialTextField(3) shows the hint keyed TutoField3 for between 2.9 and 3.1 s.
        Pause.SetTutorialTextField(3);
        Assert.True(Shown("TutoSign"));
        Assert.Equal("TutoField3", UI("Text_TutoSign").GetComponent<Localizer>().GetLocalizerText());
        Host.Seconds(2.9f);
        Assert.True(Shown("TutoSign"));
        Host.Seconds(0.2f);
        Assert.False(Shown("TutoSign"));
        NoExceptions();
    }

    [Fact]
    public void AudioManagerPlaysAmbianceNarratesInTheLanguageAndFollowsTheVolumes()
    {
        StartLevel();
        AudioManager audio = AudioManager.instance;
        // Sources 0, 1 and 2 are the music, ambiance and narrator channels, and the level starts
        // with the first two playing.
        AudioSource[] sources = audio.GetComponent<ListOfAudioSources>().sources;
        AudioSource music = sources[0], ambiance = sources[1], narrator = sources[2];
        Assert.Same(audio.tabMusic[(int)AudioManager.Type_Music.Ambiance1], music.clip);
        Assert.Same(audio.tabMusic[(int)AudioManager.Type_Music.AmbianceTorch], ambiance.clip);
        Assert.True(music.isPlaying && ambiance.isPlaying);
        // A second AudioManager is destroyed by the next frame and the first stays the instance.
        GameObject second = new GameObject("AudioManager2");
        second.AddComponent<AudioManager>();
        Host.Frame();
        Assert.True(second == null);
        Assert.Same(audio, AudioManager.instance);

        Option_Values.SetLanguage(1);
        audio.PlayNarrator(2);
        // With language 1, narration 2 uses clip 11 of tabNarrator.
        Assert.Same(audio.tabNarrator[11], narrator.clip);
        Assert.True(narrator.isPlaying);
        // PlayNarrator(9) does not change the clip that is loaded.
        audio.PlayNarrator(9);
        Assert.Same(audio.tabNarrator[11], narrator.clip);

        Assert.Same(audio.tabSound[(int)AudioManager.Type_Sound.DoorOpened], audio.GetSomeFX(AudioManager.Type_Sound.DoorOpened));
        // GetGoblinSound returns one of the seven goblin voices in tabSound.
        int goblin = System.Array.IndexOf(audio.tabSound, audio.GetGoblinSound());
        Assert.InRange(goblin, (int)AudioManager.Type_Sound.GoblinVoice1, (int)AudioManager.Type_Sound.GoblinVoice7);

        // Volumes are on a 0 to 20 scale: music at 10 gives 0.5, and sound at 4 gives 0.2 on both
        // the ambiance and narrator sources.
        Option_Values.SetAudioVolume((int)Option_Values.AudioType.Music, 10);
        Option_Values.SetAudioVolume((int)Option_Values.AudioType.Sound, 4);
        Assert.Equal(0.5f, music.volume, 3);
        Assert.Equal(0.2f, ambiance.volume, 3);
        Assert.Equal(0.2f, narrator.volume, 3);
        // Muting music mutes only the music source. Muting master mutes the other sources as well.
        Option_Values.MuteAudioVolume(Option_Values.AudioType.Music);
        Assert.True(music.mute);
        Assert.False(ambiance.mute);
        Option_Values.MuteAudioVolume(Option_Values.AudioType.Master);
        Assert.True(ambiance.mute && narrator.mute);

        // ChangeMusic swaps in the requested clip and starts it playing.
        audio.ChangeMusic(AudioManager.Type_Music.Victory);
        Assert.Same(audio.tabMusic[(int)AudioManager.Type_Music.Victory], music.clip);
        Assert.True(music.isPlaying);
        NoExceptions();
    }
}
