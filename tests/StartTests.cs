/*
 * Boots the game through registered scenes and checks the managers that outlive a scene change,
 * the asynchronous loader with its loading screen and transition, the TestTransition keys, cutting
 * a texture from a sprite, level advance through sceneChangement, and the remap of input-module
 * axes. Most tests start with Boot or StartLevel. Loading() reaches the loader's child named
 * Scenes.LoadingName, and its active state shows whether the loading screen is up.
 */
using ExtensionMethods;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    static GameObject Loading() { return SceneLoader.instance.transform.Find(Scenes.LoadingName).gameObject; }

    [Fact]
    public void BootLoadsTheMenuAndTheManagersSurvive()
    {
        Scenes.Register();
        // Loading scene 0 has to end in scene 1 with the main menu, so index 0 boots and then
        // hands over to the menu.
        Host.LoadScene(0);
        GameManager game = GameManager.instance;
        Host.Frames(2);

        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(Object.FindObjectOfType<MainMenu_Script>());
        // The GameManager taken right after loading is still the current instance after the change
        // to the menu.
        Assert.True(game != null && game == GameManager.instance);
        Assert.True(ValueManager.instance != null && InputManager.Instance != null);
        Assert.NotNull(Object.FindObjectOfType<LocalizationManager>());
        Assert.NotNull(EventSystem.current);
        Assert.Null(GameObject.Find("Loader"));
        NoExceptions();
    }

    [Fact]
    public void LoadLevelAsyncCoversTheScreenLoadsThenUncovers()
    {
        Boot();
        ScreenTransition transition = SceneLoader.instance.GetComponent<ScreenTransition>();
        // Two requests in a row: scene 2 is the one that arrives, so the second request is ignored
        // while the first is loading.
        SceneLoader.LoadLevelAsync(2);
        SceneLoader.LoadLevelAsync(1);
        Host.Frame();
        Assert.True(SceneLoader.IsLoading);
        Assert.True(Loading().activeSelf);
        Assert.True(transition.IsRunning);
        // One frame in, the old scene is still active under the covering transition.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        // By 1.2 s the new scene is active but still covered; by 3.7 s loading has ended and the
        // screen is hidden.
        Host.Seconds(1.2f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Loading().activeSelf);

        Host.Seconds(2.5f);
        Assert.False(SceneLoader.IsLoading);
        Assert.False(Loading().activeSelf);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);

        // Loading by name also works: MainMenu is build index 1.
        SceneLoader.LoadLevelAsync("MainMenu");
        Host.Seconds(4f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        // A name not in the build loads nothing and leaves the loader free.
        SceneLoader.LoadLevelAsync("NoSuchScene");
        Host.Frame();
        Assert.False(SceneLoader.IsLoading);
        Assert.False(Loading().activeSelf);
        NoExceptions();
    }

    [Fact]
    public void TestTransitionKeysRunReverseAndResetThePreset()
    {
        Boot();
        // A standalone fader with its own material, so the shader's _Threshold can be read.
        var fader = new GameObject("Fader").AddComponent<ScreenTransition>();
        Material material = new Material(Shader.Find("Transition"));
        SceneTools.Set(fader, "placeHolderMat", material);
        var test = fader.gameObject.AddComponent<TestTransition>();
        test._fader = fader;
        // Uses the loader's first transition preset, read from its private presets field.
        test._preset = ((TransitionPreset[])SceneTools.Get(SceneLoader.instance, "presets"))[0];
        Host.Frame();

        // Holding S for 30 frames starts the transition and leaves it partway, with the threshold
        // between 0.3 and 0.6.
        Host.HoldKey(KeyCode.S);
        Host.Frames(30);
        Host.ReleaseKey(KeyCode.S);
        Assert.True(fader.IsRunning);
        float halfWay = material.GetFloat("_Threshold");
        Assert.InRange(halfWay, 0.3f, 0.6f);

        // R reverses it, so 20 frames later the threshold is lower.
        Host.HoldKey(KeyCode.R);
        Host.Frames(20);
        Host.ReleaseKey(KeyCode.R);
        Assert.True(material.GetFloat("_Threshold") < halfWay);

        // E resets it to neither running nor over.
        Host.HoldKey(KeyCode.E);
        Host.Frame();
        Host.ReleaseKey(KeyCode.E);
        Assert.False(fader.IsRunning);
        Assert.False(fader.IsOver);
        NoExceptions();
    }

    [Fact]
    public void ASpriteCutFromAVerticalSheetGivesItsOwnRegionAsTexture()
    {
        // A 4x8 texture with a 4x4 rect cut at y 4; AsTexture must return only that region, 4 high
        // rather than the sheet's 8.
        Sprite runner = Sprite.Create(new Texture2D(4, 8), new Rect(0f, 4f, 4f, 4f), new Vector2(0.5f, 0.5f));
        Assert.Equal(4, runner.AsTexture().height);
    }

    [Fact]
    public void SceneChangementLoadsScenesAndTheNextLevel()
    {
        StartLevel();
        sceneChangement changer = Object.FindObjectOfType<sceneChangement>();
        // An index outside the build leaves scene 1 active.
        changer.ChangeScene(99);
        Host.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        SceneManager.LoadScene(2);
        Host.Frames(2);
        // From level 1 with 50 s played, LoadNextLevel raises the level to 2 and clears the time
        // at once, and 4 s later build index 3 is active.
        ValueManager.instance.level = 1;
        ValueManager.instance.timePlayed = 50f;
        Object.FindObjectOfType<sceneChangement>().LoadNextLevel();
        Assert.Equal(2, ValueManager.instance.level);
        Assert.Equal(0f, ValueManager.instance.timePlayed);
        Host.Seconds(4f);
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);

        // From level 4 the next level goes back to the menu at index 1.
        ValueManager.instance.level = 4;
        Object.FindObjectOfType<sceneChangement>().LoadNextLevel();
        Host.Seconds(4f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        NoExceptions();
    }

    [Fact]
    public void EventInputHelperGivesTheModulePlayerOnesAxes()
    {
        Boot();
        var module = EventSystem.current.GetComponent<StandaloneInputModule>();
        Assert.Equal("Horizontal", module.horizontalAxis);
        // Once player one is set up with a gamepad, within 3.1 s the module's axes change from the
        // default Horizontal to the first joystick's axes.
        InputManager.Instance.InitPlayer(PlayerID.One, ControllerType.Gamepad);
        Host.Seconds(3.1f);
        Assert.Equal("Joy1Axis1", module.horizontalAxis);
        Assert.Equal("Joy1Axis2", module.verticalAxis);
    }
}
