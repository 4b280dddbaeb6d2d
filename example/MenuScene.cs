using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static SceneTools;

/// <summary>
/// Scene 1, MainMenu.unity: the menu camera, the menu canvas with MainMenu_Script and its nine
/// screens (ScreenModesManager order), the selection scenery and the mage of the menu (MageMenu).
/// The managers (EventSystem, InputMapper, LocalizationManager, ...) come from the boot scene.
/// </summary>
public static partial class Scenes
{
    /// <summary>The menu's screens, in the order of MainMenu_Script.screenModes.</summary>
    public static readonly string[] MenuScreenNames =
    {
        "Screen_Start", "Screen_Options", "Screen_Credits", "Screen_Exit", "Screen_Selection",
        "Screen_5", "Screen_Load", "Screen_Config", "Screen_Buttons"
    };

    /// <summary>The remappable keys of the layout screen, in ButtonNames order.</summary>
    static readonly string[] LayoutKeys =
    {
        "VertPos", "VertNeg", "HorizNeg", "HorizPos", "AttackRight", "AttackLeft", "Switch", "Action", "Dodge", "Pause"
    };

    /// <summary>The layout screen's labels (culture keys), in ButtonNames order.</summary>
    static readonly string[] LayoutLabels =
    {
        "Forward", "Backward", "Left", "Right", "AttackRight", "AttackLeft", "Switch", "Action", "Dodge", "Pause"
    };

    static readonly string[] CreditLines = { "Programming", "Art and design", "Music and sound" };

    static void BuildMainMenu()
    {
        // Camera: its Animator moves it between the menu's places (ToMain, ToOption, ToSelection...).
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        Animator cameraState = cam.AddComponent<Animator>();

        // The menu's scenery: the selection (heroes shown and the door), and the mage's hands.
        GameObject selection = new GameObject("SelectionCharacters");
        Animator selectionAnimation = selection.AddComponent<Animator>();
        GameObject door = Child(selection, "SelectionDoor");
        door.AddComponent<Animator>();
        door.AddComponent<AudioSource>().playOnAwake = false;
        door.AddComponent<BoxCollider>();
        door.AddComponent<DoorController>().requiredInterruptors = 1;

        BuildMageMenu();

        // The canvas with the menu's script.
        GameObject canvas = new GameObject("MainMenu_Canvas");
        canvas.AddComponent<RectTransform>();
        canvas.AddComponent<Canvas>();
        MainMenu_Script menu = canvas.AddComponent<MainMenu_Script>();

        var screens = new GameObject[MenuScreenNames.Length];
        for (int i = 0; i < screens.Length; i++)
        {
            screens[i] = UI(canvas, MenuScreenNames[i]);
            // Only the start screen shows when the menu opens.
            if (i != (int)ScreenModesManager.START) screens[i].SetActive(false);
        }

        // The start button of the selection stands apart from the screens (it is shown once solo
        // or co-op is chosen, and hidden again when going back). It is a text button: its label
        // and Localizer are on the button's own object, which MainMenu_Script relabels.
        GameObject startObject = UI(canvas, "Button_Start");
        startObject.AddComponent<Text>().text = "Start";
        Set(startObject.AddComponent<Localizer>(), "nameString", "Start");
        Button start = startObject.AddComponent<Button>();
        start.onClick.AddListener(() => menu.SelectionToStart());
        start.interactable = false;

        BuildStartScreen(screens[(int)ScreenModesManager.START], menu);
        Slider[] volumes;
        Dropdown[] options;
        BuildOptionsScreen(screens[(int)ScreenModesManager.OPTIONS], menu, out volumes, out options);
        GameObject[] credits = BuildCreditsScreen(screens[(int)ScreenModesManager.CREDITS], menu);
        BuildExitScreen(screens[(int)ScreenModesManager.EXIT], menu);
        BuildSelectionScreen(screens[(int)ScreenModesManager.SELECTION], menu);
        LocalizedLabel(screens[5], "Text", "Loading");
        GameObject[] saves = BuildLoadScreen(screens[(int)ScreenModesManager.LOAD], UI(canvas, "SaveFilesPanel"), menu);
        BuildConfigScreen(screens[(int)ScreenModesManager.CONFIG], menu);
        GameObject[] keys, keyImages;
        BuildButtonsScreen(screens[(int)ScreenModesManager.BUTTONS], UI(canvas, "KeysPanel"), menu, out keys, out keyImages);

        // Gamepad selection box, and the blocker shown while a new key is awaited: the key buttons
        // show it, and the script hides it when the InputMapper reports the key.
        GameObject selector = Image(canvas, "Selector").gameObject;
        selector.GetComponent<RectTransform>().sizeDelta = new Vector2(40f, 40f);
        GameObject rayCatcher = Image(canvas, "RayCatcher").gameObject;
        rayCatcher.SetActive(false);
        foreach (GameObject key in keys) key.GetComponentInChildren<Button>().onClick.AddListener(() => rayCatcher.SetActive(true));

        Set(menu, "screenModes", screens);
        Set(menu, "slidersOptions", volumes);
        Set(menu, "dropdownOptions", options);
        Set(menu, "ChangeableKeys", keys);
        Set(menu, "rayCatcherWhenInputWaiting", rayCatcher);
        Set(menu, "buttonImages", keyImages);
        Set(menu, "buttonSprites", BlankSprites("PadButton", 12));
        Set(menu, "cameraState", cameraState);
        Set(menu, "selectionDoor", door);
        Set(menu, "audioMixer", new AudioMixer("MasterVolume", "MusicVolume", "SoundVolume", "VoiceVolume") { name = "MainMixer" });
        Set(menu, "selector", selector);
        Set(menu, "selectionAnimation", selectionAnimation);
        Set(menu, "buttonColor", new Color(0.8f, 0.95f, 0.95f, 1f));
        Set(menu, "creditTexts", credits);
        Set(menu, "saveFiles", saves);
        Set(menu, "startButton", start.gameObject);
        // evSys is left empty: the EventSystem is the boot scene's, found by name in Start.
    }

    // Buttons (in child order): 0 new game, 1 load (enabled when a save exists), options, credits, exit.
    static void BuildStartScreen(GameObject screen, MainMenu_Script menu)
    {
        Button(screen, "Button_NewGame", "NewGame", () => menu.MainToSelection(0));
        Button(screen, "Button_LoadGame", "LoadGame", () => menu.MainToSelection(1)).interactable = false;
        Button(screen, "Button_Options", "Options", () => menu.MainToOptions());
        Button(screen, "Button_Credits", "Credits", () => menu.MainToCredits());
        Button(screen, "Button_Exit", "Exit", () => menu.MainToExit());
    }

    // Button 0 goes back. Sliders: master, music, sound, voice (0..20, as Option_Values stores
    // them x20); dropdowns: language and difficulty (in that order), then resolution.
    static void BuildOptionsScreen(GameObject screen, MainMenu_Script menu, out Slider[] volumes, out Dropdown[] options)
    {
        Button(screen, "Button_OptionsBack", "Back", () => menu.OptionsToMain());

        string[] channels = Enum.GetNames(typeof(Option_Values.AudioType));
        volumes = new Slider[channels.Length];
        for (int i = 0; i < channels.Length; i++)
        {
            int channel = i;
            GameObject row = UI(screen, "Volume_" + channels[i]);
            LocalizedLabel(row, "Label", channels[i] + "Volume");
            volumes[i] = Slider(row, "Slider_" + channels[i], 0f, 20f, true, 20f);
            volumes[i].onValueChanged.AddListener(v => menu.OptionsToVolumeChange(channel));
            Button(row, "Button_Mute" + channels[i], "Mute", () => menu.OptionsToVolumeMute(channel));
        }

        GameObject languageRow = UI(screen, "Language");
        LocalizedLabel(languageRow, "Label", "Language");
        Dropdown language = LocalizedDropdown(languageRow, "Dropdown_Language", new[] { "English", "French", "German" }, true,
            new[] { "English", "Francais", "Deutsch" });
        language.onValueChanged.AddListener(v => menu.OptionsToLanguages(v));

        GameObject difficultyRow = UI(screen, "Difficulty");
        LocalizedLabel(difficultyRow, "Label", "Difficulty");
        // One key per Difficulty value, in its order.
        string[] difficultyKeys = { "DiffVeryEasy", "DiffEasy", "DiffNormal", "DiffHard", "DiffVeryHard", "DiffInsane", "DiffHell" };
        Dropdown difficulty = LocalizedDropdown(difficultyRow, "Dropdown_Difficulty", difficultyKeys);
        difficulty.onValueChanged.AddListener(v => menu.OptionsToDifficulty(v));

        GameObject resolutionRow = UI(screen, "Resolution");
        Label(resolutionRow, "Label", "Resolution");
        Dropdown resolution = Dropdown(resolutionRow, "Dropdown_Resolution", "1920x1080", "1280x720");
        resolution.onValueChanged.AddListener(v => menu.OptionsToResolutions(v));
        Toggle fullscreen = Toggle(resolutionRow, "Toggle_Fullscreen", null, true);
        Label(fullscreen.gameObject, "Label", "Fullscreen");
        fullscreen.onValueChanged.AddListener(on => menu.OptionsToFullscreen(on));

        Button(screen, "Button_Controls", "Controls", () => menu.OptionsToControlConfigs());

        options = new[] { language, difficulty };
    }

    // Button 0 goes back; three credit texts revealed by MainMenu_Script.Update.
    static GameObject[] BuildCreditsScreen(GameObject screen, MainMenu_Script menu)
    {
        Button(screen, "Button_CreditsBack", "Back", () => menu.CreditsToMain());
        var credits = new GameObject[3];
        Vector3[] places = { new Vector3(-400f, 0f, 0f), new Vector3(400f, 0f, 0f), new Vector3(0f, 300f, 0f) };
        for (int i = 0; i < 3; i++)
        {
            Text t = Label(screen, "Credit_" + i, CreditLines[i]);
            t.transform.localPosition = places[i];
            t.color = new Color(0.8f, 0.95f, 0.95f, 0f);
            credits[i] = t.gameObject;
        }
        return credits;
    }

    // The confirm box. Its question (ValExit or ValSave) is the screen's own Localizer, set by
    // MainMenu_Script before the screen shows. Button 0 (the back press) cancels.
    static void BuildExitScreen(GameObject screen, MainMenu_Script menu)
    {
        screen.AddComponent<Text>();
        Set(screen.AddComponent<Localizer>(), "nameString", "ValExit");
        Button(screen, "Button_ValidateCancel", "Cancel", () => menu.Validation((int)ValidateButtons.CANCEL));
        Button(screen, "Button_ValidateNo", "No", () => menu.Validation(0));
        Button(screen, "Button_ValidateYes", "Yes", () => menu.Validation((int)ValidateButtons.VALIDATE));
    }

    // Button 0 goes back, 1 swaps the hero, 2 solo, 3 co-op. (The start button is Button_Start.)
    static void BuildSelectionScreen(GameObject screen, MainMenu_Script menu)
    {
        Button(screen, "Button_SelectionBack", "Back", () => menu.SelectionToMain());
        Button(screen, "Button_SwapCharacter", "Switch", () => menu.SelectionToSwapCharacter());
        Button(screen, "Button_Solo", "SinglePlayer", () => menu.SelectionToSingleOrMulti(true));
        Button(screen, "Button_Coop", "MultiPlayer", () => menu.SelectionToSingleOrMulti(false));
    }

    // Button 0 goes back. The four numbered save slots and the autosave last (LoadFromFile(4))
    // stand in their own panel, as MainMenu_Script fills them before the load screen shows:
    // each is shown only when its file exists.
    // A slot: its button image, title text, info text (Text 1), then six images where the
    // third and sixth are the mage's and the warrior's health bars.
    static GameObject[] BuildLoadScreen(GameObject screen, GameObject panel, MainMenu_Script menu)
    {
        Button(screen, "Button_LoadBack", "Back", () => menu.LoadToMenu());
        var saves = new GameObject[5];
        for (int i = 0; i < saves.Length; i++)
        {
            int slot = i;
            string name = i == 4 ? "SaveFile_Auto" : "SaveFile_" + i;
            Button block = Button(panel, name, null, () => menu.LoadFromFile(slot));
            LocalizedLabel(block.gameObject, "Title", i == 4 ? "AutoSave" : "Save");
            Label(block.gameObject, "Info");
            Image(block.gameObject, "MageIcon");
            Image mageBar = Image(block.gameObject, "MageHealth");
            Image(block.gameObject, "WarriorIcon");
            Image(block.gameObject, "WarriorFrame");
            Image warriorBar = Image(block.gameObject, "WarriorHealth");
            mageBar.fillAmount = 1f;
            warriorBar.fillAmount = 1f;
            block.gameObject.SetActive(false);
            saves[i] = block.gameObject;
        }
        return saves;
    }

    // Button 0 goes back; dropdowns 0-3 invert player one's and two's camera axes; sliders 0-1
    // are the players' camera sensitivities; toggles 0-1 choose a gamepad.
    static void BuildConfigScreen(GameObject screen, MainMenu_Script menu)
    {
        Button(screen, "Button_ConfigBack", "Back", () => menu.ConfigToOptions());
        Button(screen, "Button_LayoutP1", "ButtonLayout", () => menu.ConfigToButtonLayout(0));
        Button(screen, "Button_LayoutP2", "ButtonLayout", () => menu.ConfigToButtonLayout(1));
        LocalizedLabel(screen, "Label_PlayerOne", "PlayerOne");
        LocalizedLabel(screen, "Label_PlayerTwo", "PlayerTwo");
        string[] axes = { "InvertX_P1", "InvertY_P1", "InvertX_P2", "InvertY_P2" };
        for (int i = 0; i < axes.Length; i++)
        {
            int axis = i;
            Dropdown d = Dropdown(screen, "Dropdown_" + axes[i], "Normal", "Inverted");
            LocalizedLabel(d.gameObject, "Title", i % 2 == 0 ? "CamHorizontal" : "CamVertical");
            d.onValueChanged.AddListener(v => menu.ConfigToChangeAxis(axis));
        }
        for (int p = 1; p <= 2; p++)
        {
            int player = p;
            Slider s = Slider(screen, "Slider_Sensitivity_P" + p, 0.1f, 10f, false, 1f);
            LocalizedLabel(s.gameObject, "Label", "Sensitivity");
            s.onValueChanged.AddListener(v => menu.ConfigToChangeSensitivity(player));
        }
        Toggle t1 = Toggle(screen, "Toggle_Gamepad_P1", "UseGamepad", false);
        t1.onValueChanged.AddListener(on => menu.ConfigToUseController1(on));
        Toggle t2 = Toggle(screen, "Toggle_Gamepad_P2", "UseGamepad", false);
        t2.onValueChanged.AddListener(on => menu.ConfigToUseController2(on));
    }

    // Button 0 cancels, then save and reset. A row per remappable key (ButtonNames order): its
    // label (Text 0), its key button whose text is Text 1, and the pad icon (buttonImages). The
    // rows stand in their own panel, as MainMenu_Script fills them before the screen shows.
    static void BuildButtonsScreen(GameObject screen, GameObject panel, MainMenu_Script menu, out GameObject[] keys, out GameObject[] images)
    {
        Button(screen, "Button_LayoutCancel", "Cancel", () => menu.LayoutToConfig(false));
        Button(screen, "Button_LayoutSave", "Save", () => menu.LayoutToConfig(true));
        Button(screen, "Button_LayoutReset", "ResetLayout", () => menu.LayoutToReset());
        keys = new GameObject[LayoutKeys.Length];
        images = new GameObject[LayoutKeys.Length];
        for (int i = 0; i < LayoutKeys.Length; i++)
        {
            int key = i;
            GameObject row = UI(panel, "Key_" + LayoutKeys[i]);
            LocalizedLabel(row, "Label", LayoutLabels[i]);
            Button b = Button(row, "Button_Key_" + LayoutKeys[i], null, () => menu.LayoutToChangeKey(key));
            Label(b.gameObject, "KeyText");
            GameObject icon = Image(b.gameObject, "PadIcon").gameObject;
            icon.SetActive(false);
            keys[i] = row;
            images[i] = icon;
        }
    }

    // The mage of the menu: fire grows in each hand (MageMenu), from blank prefabs.
    static void BuildMageMenu()
    {
        GameObject mage = new GameObject("MageMenu");
        mage.transform.position = new Vector3(2f, 0f, 5f);
        GameObject left = Child(mage, "LeftHand", new Vector3(-0.5f, 1.2f, 0.3f));
        GameObject right = Child(mage, "RightHand", new Vector3(0.5f, 1.2f, 0.3f));

        MageMenu hands = mage.AddComponent<MageMenu>();
        Set(hands, "leftHand", left);
        Set(hands, "rightHand", right);
        Set(hands, "chargeGreen", ChargePrefab("ChargeGreen"));
        Set(hands, "chargePurple", ChargePrefab("ChargePurple"));
        Set(hands, "greenFire", FirePrefab("GreenFire"));
        Set(hands, "purpleFire", FirePrefab("PurpleFire"));
    }

    static GameObject ChargePrefab(string name)
    {
        return Prefab(name, go =>
        {
            go.AddComponent<ParticleSystem>();
            go.AddComponent<Light>();
        });
    }

    // A spell as MageMenu spawns it: Magie with its collider, body, light and sound.
    static GameObject FirePrefab(string name)
    {
        return Prefab(name, go =>
        {
            go.AddComponent<SphereCollider>().isTrigger = true;
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            go.AddComponent<Light>();
            go.AddComponent<AudioSource>().playOnAwake = false;
            go.AddComponent<ParticleSystem>();
            Magie magie = go.AddComponent<Magie>();
            Set(magie, "FXShockwave", Prefab(name + "_Shockwave", fx => fx.AddComponent<ParticleSystem>()));
        });
    }
}
