/*
 * Walks the main menu screen by screen: the fades between screens, the pad selector, quitting,
 * starting a new game, the save list and loading, the animated menu mage, and localization. Screen
 * finds a screen under MainMenu_Canvas by its name in Scenes.MenuScreenNames, indexed by
 * ScreenModesManager. WriteSave puts a JSON save where the menu looks for slots. Settle waits out
 * a full screen change.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The main menu's screens, quitting, new game, loading a save, its mage and localization.</summary>
public class MenuTests : GameTest
{

    /// <summary>Long enough for any screen change, with its wait at screen 0 or 6.</summary>
    internal static void Settle() { Host.Seconds(2.5f); }

    internal static GameObject Screen(ScreenModesManager s)
    {
        // Returns the screen even while it is inactive, because Transform.Find also searches
        // inactive children.
        return GameObject.Find("MainMenu_Canvas").transform.Find(Scenes.MenuScreenNames[(int)s]).gameObject;
    }

    internal static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    static string Culture(string key) { return Object.FindObjectOfType<LocalizationManager>().GetString(key); }

    void WriteSave(string slot, SaveFile save)
    {
        // The file name is Game_SaveFile_ followed by the slot, so "Auto" and "0" give the two
        // slots read by the load screen.
        StreamHelper.WriteFile(dataPath + "\\Save\\Game_SaveFile_" + slot + ".dat", JsonUtility.ToJson(save));
    }

    [Fact]
    public void ScreensFadeIntoEachOtherAndPauseSkipsOrGoesBack()
    {
        WriteSave("Auto", new SaveFile { level = 1 });
        Boot();
        Animator cameraState = Find<Animator>("Main Camera");
        // With an autosave present, Load Game is enabled. Escape on the start screen leaves it
        // there.
        Assert.True(cameraState.GetBool("ToMain"));
        Assert.True(Find<Button>("Button_LoadGame").interactable);
        Press(KeyCode.Escape);
        Assert.True(Screen(ScreenModesManager.START).activeSelf);

        Image newGame = Find<Image>("Button_NewGame");
        Click("Button_Options");
        Host.Frames(10);
        // Ten frames into the change, the buttons are half faded and input is switched off.
        Assert.InRange(newGame.color.a, 0.01f, 0.99f);
        Assert.False(Find<EventSystem>("EventSystem").enabled);
        Host.Seconds(1f);
        // Halfway through, neither screen is shown. By 2.3 s the options screen is up, alpha is
        // back to 1 and input is on.
        Assert.False(Screen(ScreenModesManager.START).activeSelf || Screen(ScreenModesManager.OPTIONS).activeSelf);
        Host.Seconds(1.3f);
        Assert.True(Screen(ScreenModesManager.OPTIONS).activeSelf);
        Assert.Equal(1f, newGame.color.a);
        Assert.True(cameraState.GetBool("ToOption"));
        Assert.True(Find<EventSystem>("EventSystem").enabled);

        // Pause outside a fade clicks the options' first button: back to the start screen.
        Press(KeyCode.Escape);
        Settle();
        Assert.True(Screen(ScreenModesManager.START).activeSelf);
        Assert.False(Screen(ScreenModesManager.OPTIONS).activeSelf);

        // Action during a fade ends it at once.
        Click("Button_Credits");
        Host.Frame();
        // Action pressed during the fade shows the credits screen at once.
        Press(KeyCode.E);
        Assert.True(Screen(ScreenModesManager.CREDITS).activeSelf);
        Assert.False(Screen(ScreenModesManager.START).activeSelf);

        // The credits slide and fade in once the screen is shown (the mouse low on the screen).
        Text credit = Find<Text>("Credit_0");
        Assert.Equal(0f, credit.color.a);
        // The mouse is placed low on the screen before the credits animate.
        Host.SetMousePosition(new Vector3(UnityEngine.Screen.width / 2f, 1f, 0f));
        Host.Seconds(1.2f);
        Assert.Equal(1f, credit.color.a);
        // After 1.2 s the first credit is fully opaque at its resting place.
        Assert.Equal(new Vector3(-200f, -150f, 0f), credit.transform.localPosition);
        NoExceptions();
    }

    [Fact]
    public void APadsSelectorStandsBesideTheFocusedButtonAlsoAtTheScreenCentre()
    {
        Boot();
        InputManager.Instance.InitPlayer(PlayerID.One, ControllerType.Gamepad);
        Click("Button_Options");
        Settle();
        GameObject.Find("Button_OptionsBack").transform.position = new Vector3(960f, 540f, 0f);
        Host.Frame();
        // A button centred at (960, 540) puts the selector 90 units to its left.
        Assert.Equal(new Vector3(870f, 540f, 0f), GameObject.Find("Selector").transform.position);
        NoExceptions();
    }

    [Fact]
    public void ExitAsksFirstAndQuitsOnlyOnYes()
    {
        Boot();
        Click("Button_Exit");
        Settle();
        Assert.True(Screen(ScreenModesManager.EXIT).activeSelf);
        // Exit shows the EXIT screen with the ValExit text.
        Assert.Equal(Culture("ValExit"), Screen(ScreenModesManager.EXIT).GetComponent<Text>().text);

        Click("Button_ValidateNo");
        Settle();
        Assert.True(Screen(ScreenModesManager.START).activeSelf);
        Assert.False(Screen(ScreenModesManager.EXIT).activeSelf);
        // Answering No returns to the start screen and never requests a quit, while Yes requests
        // one.
        Assert.False(Host.QuitRequested);

        Click("Button_Exit");
        Settle();
        Click("Button_ValidateYes");
        Assert.True(Host.QuitRequested);
        NoExceptions();
    }

    [Fact]
    public void NewGameChoosesHeroAndModeThenLoadsLevelOne()
    {
        Boot();
        Click("Button_NewGame");
        Settle();
        Assert.True(Screen(ScreenModesManager.SELECTION).activeSelf);
        Assert.Equal(Culture("Start"), Find<Text>("Button_Start").text);

        // Going back closes the selection door and hides the start button.
        DoorController door = Find<DoorController>("SelectionDoor");
        // The door is opened by one pressed interruptor. Going back must close it and hide Start.
        door.incrementPressedInterruptor(true);
        Assert.True(door.isOpen);
        GameObject start = GameObject.Find("Button_Start");
        Click("Button_SelectionBack");
        Assert.False(door.isOpen);
        Assert.False(start.activeSelf);
        Settle();

        Click("Button_NewGame");
        Settle();
        Click("Button_SwapCharacter");
        // Swapping selects the warrior, and starting afterwards leaves startAsMage false.
        Assert.True(Find<Animator>("SelectionCharacters").GetBool("SelectWarrior"));
        Click("Button_Coop");
        Assert.True(GameManager.instance.isMultiplayer);
        // Start is shown and usable once a mode is chosen.
        Assert.True(start.activeSelf && start.GetComponent<Button>().interactable);
        Click("Button_Solo");
        Assert.False(GameManager.instance.isMultiplayer);

        Click("Button_Start");
        Assert.False(GameManager.instance.startAsMage);
        // A new game begins at level 1, checkpoint 0, with a load under way.
        Assert.Equal(1, ValueManager.instance.level);
        Assert.Equal(0, GameManager.instance.checkpoint);
        Assert.True(SceneLoader.IsLoading);
        NoExceptions();
    }

    [Fact]
    public void LoadScreenListsTheSavesAndLoadsTheChosenOne()
    {
        // Worked numbers: 3725 s is 1 h 2 min 5 s, shown as 01:02:05. Health 50 and 25 become fill
        // amounts of 0.5 and 0.25.
        WriteSave("0", new SaveFile { level = 1, checkpoint = 2, timer = 3725f, healthMage = 50, healthWarrior = 25 });
        WriteSave("Auto", new SaveFile { level = 1, checkpoint = 3, timer = 59f, levelStartTimer = 12f, healthMage = 100, healthWarrior = 80 });
        Boot();
        Click("Button_LoadGame");
        Settle();
        Assert.Equal(Culture("Choose"), Find<Text>("Button_Start").text);
        Click("Button_Solo");
        Click("Button_Start");
        Settle();
        Assert.True(Screen(ScreenModesManager.LOAD).activeSelf);

        GameObject slot = GameObject.Find("SaveFile_0");
        // A slot's second Text shows the level, the checkpoint and the time, one per line.
        Assert.Equal("1\n2\n01:02:05", slot.GetComponentsInChildren<Text>()[1].text);
        Assert.Equal(0.5f, slot.GetComponentsInChildren<Image>()[2].fillAmount);
        Assert.Equal(0.25f, slot.GetComponentsInChildren<Image>()[5].fillAmount);
        // A slot appears only when its save file exists.
        Assert.Null(GameObject.Find("SaveFile_1"));
        Assert.Equal("1\n3\n00:00:59", GameObject.Find("SaveFile_Auto").GetComponentsInChildren<Text>()[1].text);

        Click("SaveFile_Auto");
        // Choosing a slot applies its checkpoint, its levelStartTimer and the heroes' health
        // before the scene loads. Four seconds later, build index 2 is active.
        Assert.Equal(3, GameManager.instance.checkpoint);
        Assert.Equal(12f, GameManager.instance.levelStartTime);
        Assert.Equal(80, ValueManager.instance.healthWarrior);
        Host.Seconds(4f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        NoExceptions();
    }

    [Fact]
    public void MageMenuGrowsAChargeInEachHandThenAFireThatFollowsIt()
    {
        Boot();
        Transform mage = GameObject.Find("MageMenu").transform;
        Transform left = mage.Find("LeftHand");
        Transform charge = mage.Find("ChargeGreen(Clone)");
        float scale = charge.localScale.x;
        Host.Seconds(0.3f);
        // The green charge grows and sits on LeftHand, next to a purple one.
        Assert.True(charge.localScale.x > scale);
        Assert.Equal(left.position, charge.position);
        Assert.NotNull(mage.Find("ChargePurple(Clone)"));

        Host.Seconds(1f);
        // After another second the charge is destroyed and replaced by fires, green on side 1 and
        // purple on side 2. The fire's collider is off so that it hits nothing.
        Assert.True(charge == null);
        Magie green = mage.Find("GreenFire(Clone)").GetComponent<Magie>();
        Magie purple = mage.Find("PurpleFire(Clone)").GetComponent<Magie>();
        Assert.Equal(1, green.side);
        Assert.Equal(2, purple.side);
        Assert.False(green.GetComponent<SphereCollider>().enabled);

        left.position += new Vector3(0f, 1f, 0f);
        Host.Frame();
        // The fire follows the hand each frame.
        Assert.Equal(left.position, green.transform.position);
        NoExceptions();
    }

    [Fact]
    public void CulturesServeTheirTextsAndEveryLocalizerFollows()
    {
        Boot();
        LocalizationManager localization = Object.FindObjectOfType<LocalizationManager>();
        int changes = 0;
        localization.ActiveCultureChanged += () => changes++;
        Text newGame = GameObject.Find("Button_NewGame").GetComponentInChildren<Text>();
        Assert.Equal("New game", newGame.text);
        // An unknown key returns null.
        Assert.Null(localization.GetString("NoSuchKey"));

        // A culture can be chosen by index, by name or by Language. Only the switches to index 1,
        // "de-DE" and English raise ActiveCultureChanged. Index 3 and "xx-XX" raise nothing and
        // leave English.
        localization.ChangeCulture(1);
        Assert.Equal("fr-FR", localization.Culture);
        Assert.Equal(localization.GetString("NewGame"), newGame.text);
        Assert.NotEqual("New game", newGame.text);
        localization.ChangeCulture("de-DE");
        Assert.Equal(2, localization.CultureIndex);
        localization.ChangeCulture(Language.English);
        localization.ChangeCulture(3);
        localization.ChangeCulture("xx-XX");
        Assert.Equal(3, changes);
        Assert.Equal("New game", newGame.text);

        // SetNewText moves the localizer to another key and shows its text.
        newGame.GetComponent<Localizer>().SetNewText("Credits");
        Assert.Equal("Credits", newGame.text);

        // A dropdown localizes its caption and options; the difficulty one leaves the culture alone.
        Click("Button_Options");
        Settle();
        Dropdown difficulty = Find<Dropdown>("Dropdown_Difficulty");
        localization.ChangeCulture(Language.French);
        Assert.Equal(localization.GetString("DiffNormal"), difficulty.captionText.text);
        // Both the caption and the options follow the culture. Choosing a difficulty must leave
        // French in place.
        Assert.Equal(localization.GetString("DiffHell"), difficulty.options[6].text);
        difficulty.value = 5;
        Assert.Equal(Language.French, (Language)localization.CultureIndex);
        NoExceptions();
    }
}
