/*
 * Drives a main menu built from screen objects in screenModes, moving between them with a
 * coroutine that fades one screen's images and texts out and the next one in, while a camera
 * Animator gets a trigger for each move. Public methods move between screens through StateChange
 * and edit shared state: option values through Option_Values and the audio mixer, per-player input
 * configs through InputManager, and save files read as JSON from the persistent data folder.
 * Leaving options with changes, or quitting, opens the EXIT screen; Validation stores the answer
 * in validate and calls the same handler again, which then acts on it. Key rebinding starts in
 * LayoutToChangeKey and finishes when the InputMapper raises KeyPressed or AxisPressed, handled by
 * OnGetKey and OnGetAxis. Update keeps a gamepad selector beside the selected button, lets Pause
 * or Action skip a fade or press a screen's first button, and slides the credit texts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Audio;
using System;
using System.IO;

/// <summary>
/// Every serialized array must be assigned in the Inspector in the order the code indexes it:
/// screenModes by ScreenModesManager values, ChangeableKeys and buttonImages by ButtonNames values.
/// During a fade the EventSystem is disabled, so UI events do not reach these methods, and Update's
/// back press also checks transitioning.
/// </summary>
public class MainMenu_Script : MonoBehaviour {
    /// <summary>
    /// One root object per menu screen, indexed by the ScreenModesManager values cast to int;
    /// TransitionState activates and deactivates these, and the first Button under the active
    /// screen is what the back press invokes.
    /// </summary>
    [SerializeField]
    private GameObject[] screenModes;
    /// <summary>
    /// Element i stands for Option_Values.AudioType i: LoadFromValues casts the loop index to the
    /// audio type, and the volume methods receive the same index as _slider.
    /// </summary>
    [SerializeField]
    private Slider[] slidersOptions;
    /// <summary>
    /// Element 0 shows the language and element 1 the difficulty; LoadFromValues fills them only
    /// when at least two are assigned.
    /// </summary>
    [SerializeField]
    private Dropdown[] dropdownOptions;
    /// <summary>
    /// Rebindable rows indexed by ButtonNames values; each row's second Text child holds the
    /// binding name, which IsInUse compares against and the revert paths restore. buttonImages must
    /// line up index by index with this array.
    /// </summary>
    [SerializeField]
    private GameObject[] ChangeableKeys;
    /// <summary>
    /// While active it blocks the back press in Update; OnGetKey and OnGetAxis switch it off once
    /// input is captured.
    /// </summary>
    [SerializeField]
    private GameObject rayCatcherWhenInputWaiting;
    /// <summary>
    /// Per-row image shown instead of the text when the binding is a gamepad input; whenever it is
    /// shown, the row's text alpha is set to 0 so only one of the two is visible.
    /// </summary>
    [SerializeField]
    private GameObject[] buttonImages;
    /// <summary>
    /// Sprites picked through buttDict in SetKeyImageFromstring; element 0 is the one used for
    /// analog bindings and for the gamepad rows set up in UpdateLayoutButtonsUI, while a buttDict
    /// result of 0 falls back to text.
    /// </summary>
    [SerializeField]
    private Sprite[] buttonSprites;
    /// <summary>
    /// Receives a To... trigger on each screen change; every use is null-checked, so the menu runs
    /// without it.
    /// </summary>
    [SerializeField]
    private Animator cameraState;
    /// <summary>
    /// Its DoorController has its pressed count wound back when leaving the selection screen.
    /// </summary>
    [SerializeField]
    private GameObject selectionDoor;
    /// <summary>
    /// Must expose MasterVolume, MusicVolume, SoundVolume and VoiceVolume; LoadFromValues checks it
    /// for null, and the volume methods require it to be assigned.
    /// </summary>
    [SerializeField]
    private AudioMixer audioMixer;
    /// <summary>
    /// Marker placed left of the selected button, active only when player one uses a gamepad;
    /// Update follows the selection each frame while it is active.
    /// </summary>
    [SerializeField]
    private GameObject selector;
    /// <summary>
    /// Gets SoloPlay or CoopPlay and SelectMage or SelectWarrior triggers on the selection screen.
    /// </summary>
    [SerializeField]
    private Animator selectionAnimation;

    //Buttons color
    [SerializeField]
    private Color buttonColor;

    //Credits
    [SerializeField]
    private GameObject[] creditTexts;

    /// <summary>
    /// Load-screen blocks: indices 0 to Length − 2 show numbered save files and the last one shows
    /// the Auto file. Each block needs a second Text and at least six Images for UpdateSaveBlock.
    /// </summary>
    [SerializeField]
    private GameObject[] saveFiles;
    /// <summary>
    /// Hidden and disabled when going back from selection and switched on once single or
    /// multiplayer is chosen; its Localizer text reads Start for a new game or Choose for loading.
    /// </summary>
    [SerializeField]
    private GameObject startButton;

    //References
    [SerializeField]
    private EventSystem evSys;

    //Variables to map inputs
    private InputMapper IM;

    //Local variable that determos 1 or 2 players
    private int selectedPlay = 0;
    /// <summary>
    /// Holds the last choice of SelectionToSingleOrMulti; GameManager.instance.isMultiplayer gets
    /// the opposite value at the same time.
    /// </summary>
    private bool singlePlayer = true;

    //State Control
    private bool transitioning = false,
    skippingTransition = false;
    /// <summary>
    /// Index of the screen last entered by TransitionState; the back press invokes that screen's
    /// first Button.
    /// </summary>
    private int stateActive;
    /// <summary>
    /// Row of ChangeableKeys waiting for a new binding; set by LayoutToChangeKey and read by the
    /// input callbacks.
    /// </summary>
    private int changingKey = -1;
    /// <summary>
    /// Binding text from before the row was set to "...", so a cancelled or duplicate input can
    /// restore it.
    /// </summary>
    private string oldButton = string.Empty;
    /// <summary>
    /// -1 while no EXIT answer is pending; Validation stores a ValidateButtons value here and the
    /// handlers put it back to -1 after acting on it.
    /// </summary>
    private int validate = -1;
    /// <summary>
    /// Screen that opened EXIT, START or OPTIONS; Validation uses it to pick which handler receives
    /// the answer.
    /// </summary>
    private int valideFrom = -1;
    /// <summary>
    /// Fade progress from 0 to 1; it grows by deltaTime × transitionSpeed, so with speed 3 each
    /// fade lasts about a third of a second, roughly 20 frames at 60 frames per second.
    /// </summary>
    private float transition, transitionSpeed = 3f;

    /// <summary>
    /// Images of the screen being faded and, in transparancy, their alpha at capture time; both are
    /// taken again for the exit and the enter phase so each image fades relative to its own alpha.
    /// </summary>
    private Image[] images;

    //Local variables
    private float[] transparancy;
    /// <summary>
    /// Start and end local positions of the three credit texts, filled in Start, and each text's 0
    /// to 1 progress between them, which also sets its alpha in Update.
    /// </summary>
    private Vector3[] creditPosBeg = new Vector3[3];
    private Vector3[] creditPosEnd = new Vector3[3];
    private float[] creditLerp = new float[3];

    //Values variables
    private bool changedOptions = false;

    //Save and Load values
    private string completePath = string.Empty;
    /// <summary>
    /// Appended to Application.persistentDataPath in Start; string.Format later puts a slot number
    /// or Auto in place of {0}.
    /// </summary>
    private readonly string pathTemplate = "\\Save\\Game_SaveFile_{0}.dat";
    /// <summary>
    /// Controller type and input config of each player as the config screens last read or set them.
    /// </summary>
    private ControllerType contOne, contTwo;
    /// <summary>
    /// changingConfig receives edits on the button layout screen, while unsavedConfig keeps the
    /// copy taken on entry so LayoutToConfig(false) can put it back.
    /// </summary>
    private InputConfig playOne, playTwo, changingConfig = null, unsavedConfig = null;
    /// <summary>
    /// Player whose config UpdateLayoutButtonsUI reads; LayoutToConfig sets it back to
    /// PlayerID.Three when leaving the layout screen.
    /// </summary>
    private PlayerID changingID = PlayerID.Three;

    //Dictionaries
    private Dictionary<string, int> buttDict = new Dictionary<string, int>() {
        {"Axis_APad", 0 },
        {"Axis_DPad", 1 },
        {"Axis_9", 3 },
        {"Axis_10", 2 },
        {"Butt_0", 4 },
        {"Butt_1", 5 },
        {"Butt_2", 6 },
        {"Butt_3", 7 },
        {"Butt_4", 8 },
        {"Butt_5", 9 },
        {"Butt_6", 10 },
        {"Butt_7", 11 },
        {"Butt_8", 0 },
        {"Butt_9", 0 }
    };

    /// <summary>
    /// Flipped by SelectionToSwapCharacter and copied to GameManager.instance.startAsMage when the
    /// game starts.
    /// </summary>
    private bool mageSelected = true;

    /// <summary>
    /// Coroutine that fades screen _exit out, pauses, then fades screen _enter in; an index outside
    /// screenModes skips that half. Without an EventSystem it swaps the two screens at once. While
    /// it runs, transitioning is true and Update sets skippingTransition on Pause or Action, which
    /// ends the fade loops in the current frame and skips the pause between them.
    /// </summary>
    private IEnumerator TransitionState(int _exit, int _enter) {

        if (evSys != null) {
            // Resume time & disable EventSystem for duration of state transition
            Time.timeScale = 1.0f;
            // With the EventSystem off, clicks and navigation cannot start another handler in the
            // middle of a fade; it is switched back on only after both halves finish.
            evSys.enabled = false;

            // Cleared here so a skip requested during an earlier transition does not cut this one
            // short.
            skippingTransition = false;

            // Reset buttons
            evSys.SetSelectedGameObject(null);
            selector.SetActive(false);

            transitioning = true;

            // If screen isn't empty, loose transparancy & then deactivate
            if (_exit >= 0 && _exit < screenModes.Length) {

                // The alphas are captured before fading because they are the values restored
                // afterwards; an image that starts half transparent is half transparent again when
                // the screen next shows.
                images = screenModes[_exit].GetComponentsInChildren<Image>();
                transparancy = new float[images.Length];

                // Store transparancy of each image
                for (int i = 0; i < images.Length; i++) {
                    transparancy[i] = images[i].color.a;
                }

                // Make images transparent
                transition = 0;
                // Each loop pass is one frame: images go to (1 − t) × stored alpha and texts to 1
                // − t. Example: at t = 0.5 an image stored at 0.8 draws at 0.4.
                while (transition < 1 && !skippingTransition) {

                    // Make images transparent
                    transition += Time.deltaTime * transitionSpeed;
                    for (int i = 0; i < images.Length; i++) {
                        if (images[i] != null) {
                            images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, ((1.0f - transition) * transparancy[i]));
                        }
                    }

                    // Make text transparent
                    foreach (Text item in screenModes[_exit].GetComponentsInChildren<Text>()) {
                        item.color = new Color(item.color.r, item.color.g, item.color.b, (1.0f - transition));
                    }

                    // Credits
                    if (_exit == (int)ScreenModesManager.CREDITS) {
                        for (int i = 0; i < 3; i++) {
                            if (creditTexts[i] != null && creditTexts[i].GetComponent<Text>() != null) {
                                creditTexts[i].GetComponent<Text>().color = new Color(0.8f, 0.95f, 0.95f, 0f);
                            }
                        }
                    }

                    // No yield once skipping, so the loop exits and the finishing steps run in the
                    // same frame.
                    if (!skippingTransition) {
                        yield return null;
                    }
                }

                // Return image & text transparancy to normal after transition
                for (int i = 0; i < images.Length; i++) {
                    if (images[i] != null) {
                        images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, transparancy[i]);
                    }
                }

                // Make text opaque
                foreach (Text item in screenModes[_exit].GetComponentsInChildren<Text>()) {
                    item.color = new Color(item.color.r, item.color.g, item.color.b, 1f);
                }

                if (_exit == (int)ScreenModesManager.CREDITS) {
                    for (int i = 0; i < 3; i++) {
                        if (creditTexts[i] != null && creditTexts[i].GetComponent<Text>() != null) {
                            creditTexts[i].GetComponent<Text>().color = new Color(0.8f, 0.95f, 0.95f, 0f);
                        }
                    }
                }

                // Deactivate screen
                screenModes[_exit].SetActive(false);
            }
            // Pause between the fades: 1.5 seconds when START is left or entered, 1 second for
            // LOAD, none for other screens or when skipping.
            if (!skippingTransition) {
                if (_exit == (int)ScreenModesManager.START || _enter == (int)ScreenModesManager.START) {
                    yield return new WaitForSeconds(1.5f);
                } else if (_exit == (int)ScreenModesManager.LOAD || _enter == (int)ScreenModesManager.LOAD) {
                    yield return new WaitForSeconds(1.0f);
                }
            }

            // Verification before going back to start
            if (_enter == (int)ScreenModesManager.EXIT) {
                // The EXIT screen's message depends on where it was opened from: ValSave after
                // options, ValExit otherwise.
                Localizer loc = screenModes[_enter].GetComponentInChildren<Localizer>();
                if (_exit == (int)ScreenModesManager.OPTIONS) {
                    loc.SetNewText("ValSave");
                } else {
                    loc.SetNewText("ValExit");
                }
            }

            // If screen isn't empty, turns on & increase transparancy
            if (_enter >= 0 && _enter < screenModes.Length) {

                // Activate screen
                stateActive = _enter;
                // The screen must be active before GetComponentsInChildren below, because that
                // call skips inactive children.
                screenModes[_enter].SetActive(true);

                images = screenModes[_enter].GetComponentsInChildren<Image>();
                transparancy = new float[images.Length];

                // Store transparancy of each image
                for (int i = 0; i < images.Length; i++) {
                    transparancy[i] = images[i].color.a;
                }

                // Make images visible
                transition = 0;
                // Fade-in mirrors the fade-out: images reach t × stored alpha and texts reach t;
                // at t = 0.25 an image stored at 1 draws at 0.25.
                while (transition < 1 && !skippingTransition) {

                    // Make images visible
                    transition += Time.deltaTime * transitionSpeed;
                    for (int i = 0; i < images.Length; i++) {
                        images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, (transition) * transparancy[i]);
                    }

                    // Make text visible
                    foreach (Text item in screenModes[_enter].GetComponentsInChildren<Text>()) {
                        item.color = new Color(item.color.r, item.color.g, item.color.b, (transition));
                    }

                    // Credits
                    if (_enter == (int)ScreenModesManager.CREDITS) {
                        for (int i = 0; i < 3; i++) {
                            if (creditTexts[i] != null && creditTexts[i].GetComponent<Text>() != null) {
                                creditTexts[i].GetComponent<Text>().color = new Color(0.8f, 0.95f, 0.95f, 0f);
                            }
                        }
                    } else if (_enter == (int)ScreenModesManager.BUTTONS) {
                        // Edit text boxes
                        for (int i = 0; i < ChangeableKeys.Length; i++) {
                            // Rows whose binding text mentions Analog or Joy show an image
                            // instead, so their text stays at alpha 0 instead of following the
                            // fade.
                            string mapText = ChangeableKeys[i].GetComponentsInChildren<Text>()[1].text;
                            if (mapText.Contains("Analog") || mapText.Contains("Joy")) {
                                ChangeableKeys[i].GetComponentsInChildren<Text>()[1].color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, 0.0f);
                            }
                        }
                    }

                    if (!skippingTransition) {
                        yield return null;
                    }
                }

                // Return image & text transparancy to normal after transition
                for (int i = 0; i < images.Length; i++) {
                    images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, transparancy[i]);
                }

                // Make text opaque
                foreach (Text item in screenModes[_enter].GetComponentsInChildren<Text>()) {
                    item.color = new Color(item.color.r, item.color.g, item.color.b, 1);
                }

                if (_enter == (int)ScreenModesManager.CREDITS) {
                    for (int i = 0; i < 3; i++) {
                        if (creditTexts[i] != null && creditTexts[i].GetComponent<Text>() != null) {
                            creditTexts[i].GetComponent<Text>().color = new Color(0.8f, 0.95f, 0.95f, 0f);
                        }
                    }
                } else if (_enter == (int)ScreenModesManager.BUTTONS) {
                    // Edit text boxes
                    for (int i = 0; i < ChangeableKeys.Length; i++) {
                        // Reapplied after the final opaque pass, which set every text to alpha 1.
                        string mapText = ChangeableKeys[i].GetComponentsInChildren<Text>()[1].text;
                        if (mapText.Contains("Analog") || mapText.Contains("Joy")) {
                            ChangeableKeys[i].GetComponentsInChildren<Text>()[1].color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, 0.0f);
                        }
                    }
                }
            }

            // transitioning goes false before the EventSystem returns, so the back press in Update
            // can act again from the next frame.
            transitioning = false;

            // Reneble reactions
            evSys.enabled = true;

            // Adjust selecting box on button (Only for Gamepad)
            if (InputManager.Instance.GetInputController(PlayerID.One) == ControllerType.Gamepad) {
                // For a gamepad, the first Button of the new screen is selected, or the second on
                // SELECTION, and the selector sits left of it by half the button width scaled by
                // Screen.height / 1920, plus the selector's own width. The screen therefore needs
                // at least one Button, two on SELECTION.
                selector.SetActive(true);
                if (_enter == (int)ScreenModesManager.SELECTION) {
                    evSys.SetSelectedGameObject(screenModes[_enter].GetComponentsInChildren<Button>()[1].gameObject);
                } else {
                    evSys.SetSelectedGameObject(screenModes[_enter].GetComponentInChildren<Button>().gameObject);
                }
                RectTransform selectionTransform = evSys.currentSelectedGameObject.GetComponent<RectTransform>();
                float offsetX = selectionTransform.sizeDelta.x / 2;
                offsetX *= (Screen.height / 1920f);
                offsetX += selector.GetComponent<RectTransform>().sizeDelta.x;
                selector.transform.position = selectionTransform.position - new Vector3(offsetX, 0);
            }
        } else {
            // Deactivate exit screen
            screenModes[_exit].SetActive(false);

            // Activate entering screen
            stateActive = _enter;
            // Fallback without an EventSystem: instant swap with no fade or pause, and
            // transitioning is never set here.
            screenModes[_enter].SetActive(true);

            yield break;
        }
    }

    /// <summary>
    /// Resets the level counters, loads stored settings into the option widgets and mixer,
    /// subscribes to the InputMapper, records credit positions, enables the START screen's second
    /// Button when any save file exists, and sets up gamepad or mouse control.
    /// </summary>
    void Start() {
        ValueManager.instance.level = 0;
        ValueManager.instance.levelTime = 0;
        Time.timeScale = 1;

        LoadFromValues();

        // Cleared after LoadFromValues so the settings just loaded do not count as unsaved changes
        // when leaving options.
        changedOptions = false;

        if (cameraState != null) {
            cameraState.SetTrigger("ToMain");
        }

        // Ressource finding
        if (evSys == null) {
            // Used only when no EventSystem was assigned; if none is found, evSys stays null and
            // TransitionState swaps screens instantly.
            GameObject eventObject = GameObject.Find("EventSystem");
            if (eventObject != null) {
                evSys = eventObject.GetComponent<EventSystem>();
            }
        }

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
        IM = FindObjectOfType<InputMapper>();
        if (IM != null) {
            // Subscribed once here and removed in OnDestroy; the mapper raises these after
            // GetKeyOrAxisPressed captures a key or axis.
            IM.KeyPressed += OnGetKey;
            IM.AxisPressed += OnGetAxis;
        }

        // The first two credit texts move toward half their x and to y = -150; the third goes to
        // (0, 100, 0). Example: a text at (400, 0, 0) ends at (200, -150, 0). creditTexts needs
        // three entries.
        for (int i = 0; i < 2; i++) {
            creditPosBeg[i] = creditTexts[i].transform.localPosition;
            creditPosEnd[i] = creditPosBeg[i];
            creditPosEnd[i].x *= 0.5f;
            creditPosEnd[i].y = -150;
        }
        creditPosBeg[2] = creditTexts[2].transform.localPosition;
        creditPosEnd[2] = new Vector3(0, 100, 0);

        // File path modification
        completePath = Application.persistentDataPath + pathTemplate;
        // CreateDirectory does nothing when the folder already exists, so this runs on every
        // start.
        Directory.CreateDirectory(Application.persistentDataPath + "/Save");

        // Check saveFile
        string filePath = string.Format(completePath, "Auto");
        // The last saveFiles block is the Auto slot, so numbered slots run 0 to Length − 2. With
        // four blocks, files 0, 1, 2 and Auto are checked.
        int filesMax = saveFiles.Length - 1;
        // Any existing file enables the START screen's second Button; with none, the button keeps
        // the state it has in the scene.
        if (StreamHelper.FileExist(filePath)) {
            screenModes[(int)ScreenModesManager.START].GetComponentsInChildren<Button>()[1].interactable = true;
        }
        for (int i = 0; i < filesMax; i++) {
            filePath = string.Format(completePath, i);
            if (StreamHelper.FileExist(filePath)) {
                screenModes[(int)ScreenModesManager.START].GetComponentsInChildren<Button>()[1].interactable = true;
            }
        }

        // Adjust selecting box on button (Only for Gamepad)
        if (evSys != null && InputManager.Instance.GetInputController(PlayerID.One) == ControllerType.Gamepad) {
            // A gamepad player one gets the selector on the START screen's first Button and a
            // hidden, locked cursor; otherwise the cursor is freed and the selector hidden.
            selector.SetActive(true);
            evSys.SetSelectedGameObject(screenModes[(int)ScreenModesManager.START].GetComponentInChildren<Button>().gameObject);
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        } else {
            selector.SetActive(false);
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }

    /// <summary>
    /// Makes sure the input mapper doesn't call a destroyed menu
    /// </summary>
    void OnDestroy() {
        if (IM != null) {
            IM.KeyPressed -= OnGetKey;
            IM.AxisPressed -= OnGetAxis;
        }
    }

    // Update is called once per frame
    void Update() {

        // Gamepad Menu 0
        if (selector.activeSelf && evSys != null && evSys.currentSelectedGameObject != null) {
            // Offset is half the selected element's width, or 230 when that width is near 0, plus
            // 110, all scaled by Screen.height / 1920. Example: width 200 at height 1080 gives
            // (100 + 110) × 0.5625 ≈ 118.
            RectTransform selectionTransform = evSys.currentSelectedGameObject.GetComponent<RectTransform>();

            float offsetX = selectionTransform.sizeDelta.x / 2;
            if (offsetX <= 0.1f) {
                offsetX += 230;
            }
            offsetX += 110;
            offsetX *= (Screen.height / 1920f);

            // don't replace if to close to avoid jitter
            float dist = Vector3.Distance(selector.transform.position, selectionTransform.position - new Vector3(offsetX, 0));
            // Moving only when more than 5 units off leaves small differences alone.
            if (dist > 5) {
                selector.transform.position = selectionTransform.position - new Vector3(offsetX, 0);
            }
        }

        // Update UI transitions
        if (transitioning) {
            // During a transition these inputs only request a skip; TransitionState reads the
            // flag.
            if (InputManager.GetButtonDown(PlayerID.One, "Pause") || InputManager.GetButtonDown(PlayerID.One, "Action") ||
            InputManager.GetButtonDown(PlayerID.Two, "Pause") || InputManager.GetButtonDown(PlayerID.Two, "Action")) {
                skippingTransition = true;
            }
        } else {
            // Current Screen Validation
            if (screenModes[(int)ScreenModesManager.EXIT].activeSelf) {
                //Waiting for validation
            } else if (screenModes[(int)ScreenModesManager.START].activeSelf) {
                //No previous validation
            } else if (screenModes[(int)ScreenModesManager.OPTIONS].activeSelf) {
                //No previous validation
            } else if (screenModes[(int)ScreenModesManager.CREDITS].activeSelf) {
                // Each creditLerp value climbs toward 1 while its zone is active and falls toward
                // 0 otherwise, moving by deltaTime and clamped, so a full reveal takes one second.
                // Text 0 reacts to the left third, text 1 to the right third, text 2 to the top
                // quarter; the bottom tenth of the screen or a gamepad reveals all three.
                Vector2 mousePos = Input.mousePosition;
                if (mousePos.x < Screen.width * 1.0f / 3.0f || mousePos.y < Screen.height * 0.1f || InputManager.Instance.GetInputController(PlayerID.One) == ControllerType.Gamepad) {
                    if (creditLerp[0] + Time.deltaTime < 1) {
                        creditLerp[0] += Time.deltaTime;
                    } else {
                        creditLerp[0] = 1;
                    }
                } else {
                    if (creditLerp[0] - Time.deltaTime > 0) {
                        creditLerp[0] -= Time.deltaTime;
                    } else {
                        creditLerp[0] = 0;
                    }
                }

                if (mousePos.x > Screen.width * 2.0f / 3.0f || mousePos.y < Screen.height * 0.1f || InputManager.Instance.GetInputController(PlayerID.One) == ControllerType.Gamepad) {
                    if (creditLerp[1] + Time.deltaTime < 1) {
                        creditLerp[1] += Time.deltaTime;
                    } else {
                        creditLerp[1] = 1;
                    }
                } else {
                    if (creditLerp[1] - Time.deltaTime > 0) {
                        creditLerp[1] -= Time.deltaTime;
                    } else {
                        creditLerp[1] = 0;
                    }
                }

                if (mousePos.y > Screen.height * 3.0f / 4.0f || mousePos.y < Screen.height * 0.1f || InputManager.Instance.GetInputController(PlayerID.One) == ControllerType.Gamepad) {
                    if (creditLerp[2] + Time.deltaTime < 1) {
                        creditLerp[2] += Time.deltaTime;
                    } else {
                        creditLerp[2] = 1;
                    }
                } else {
                    if (creditLerp[2] - Time.deltaTime > 0) {
                        creditLerp[2] -= Time.deltaTime;
                    } else {
                        creditLerp[2] = 0;
                    }
                }

                // Position lerps from start to end by the same value that sets alpha; at 0.5 a
                // text is halfway along and half visible.
                for (int i = 0; i < 3; i++) {
                    if (creditTexts[i] != null) {
                        creditTexts[i].transform.localPosition = Vector3.Lerp(creditPosBeg[i], creditPosEnd[i], creditLerp[i]);
                        if (creditTexts[i].GetComponent<Text>() != null) {
                            creditTexts[i].GetComponent<Text>().color = new Color(0.8f, 0.95f, 0.95f, creditLerp[i]);
                        }
                    }
                }

            } else if (screenModes[(int)ScreenModesManager.SELECTION].activeSelf) {
                //No previous validation
            }
        }

        // Back press: Pause or Action invokes the active screen's first Button. It is ignored
        // while fading, while an EXIT answer is pending, while waiting for a new binding, on
        // START, and when the selected element's width is 0.001 or less; with nothing selected the
        // width defaults to 1 and the press goes through.
        if (InputManager.GetButtonDown(PlayerID.One, "Pause") || InputManager.GetButtonDown(PlayerID.One, "Action") ||
        InputManager.GetButtonDown(PlayerID.Two, "Pause") || InputManager.GetButtonDown(PlayerID.Two, "Action")) {

            // Back press button
            GameObject selection = evSys.currentSelectedGameObject;
            float selectSizeX = 1;
            if (selection != null) {
                RectTransform selectionTransform = selection.GetComponent<RectTransform>();
                selectSizeX = selectionTransform.sizeDelta.x / 2;
            }

            if (!transitioning && validate == -1 && !rayCatcherWhenInputWaiting.activeSelf && stateActive != (int)ScreenModesManager.START && selectSizeX > 0.001f) {
                Button invokeButton = screenModes[stateActive].GetComponentsInChildren<Button>()[0];
                invokeButton.onClick.Invoke();
            }
        }
    }

    #region Adjustments when Changing screen
    /// <summary>
    /// _NewOrLoad 0 means a new game and any other value loading; it is kept in selectedPlay for
    /// SelectionToStart and sets the start button's label. selectedPlay is shared with the button
    /// layout screen, which overwrites it with a player number and resets it to 0.
    /// </summary>
    public void MainToSelection(int _NewOrLoad) {
        if (cameraState != null) {
            cameraState.SetTrigger("ToSelection");
        }
        selectedPlay = _NewOrLoad;
        if (_NewOrLoad == 0) {
            startButton.GetComponentInChildren<Localizer>().SetNewText("Start");
        } else {
            startButton.GetComponentInChildren<Localizer>().SetNewText("Choose");
        }
        StateChange((int)ScreenModesManager.START, (int)ScreenModesManager.SELECTION);
    }

    public void MainToOptions() {
        if (cameraState != null) {
            cameraState.SetTrigger("ToOption");
        }
        StateChange((int)ScreenModesManager.START, (int)ScreenModesManager.OPTIONS);
    }

    public void MainToCredits() {
        if (cameraState != null) {
            cameraState.SetTrigger("ToCredit");
        }
        StateChange((int)ScreenModesManager.START, (int)ScreenModesManager.CREDITS);
    }

    /// <summary>
    /// Called twice per exit: first from START with validate at -1 to open EXIT, then from
    /// Validation with the answer stored. VALIDATE quits the application; any other answer returns
    /// to START and clears validate.
    /// </summary>
    public void MainToExit() {

        // Adjust from back button
        if (validate == -1) {
            if (cameraState != null) {
                cameraState.SetTrigger("ToExit");
            }

            valideFrom = (int)ScreenModesManager.START;
            StateChange((int)ScreenModesManager.START, (int)ScreenModesManager.EXIT);

            // Adjust selecting box on button (Only for Gamepad)
            if (evSys != null && InputManager.Instance.GetInputController(PlayerID.One) == ControllerType.Gamepad) {
                // The inactive-inclusive search is needed because EXIT is still inactive here:
                // StartCoroutine runs TransitionState only up to its first yield in the fade-out
                // of START.
                evSys.SetSelectedGameObject(screenModes[(int)ScreenModesManager.EXIT].GetComponentInChildren<Button>(true).gameObject);
            } else {
                evSys.SetSelectedGameObject(null);
            }
        } else {
            // After validating
            if (validate == (int)ValidateButtons.VALIDATE) {
                // In the editor Application.Quit does nothing, so the steps below still return the
                // menu to START there.
                Application.Quit();
            }
            if (cameraState != null) {
                cameraState.SetTrigger("ToMain");
            }
            StateChange((int)ScreenModesManager.EXIT, (int)ScreenModesManager.START);
            validate = -1;
        }
    }

    /// <summary>
    /// Unpresses the selection door until its pressed count is below the required count, resets the
    /// selection animation to SoloPlay, and hides the start button until a mode is chosen again.
    /// </summary>
    public void SelectionToMain() {
        if (cameraState != null) {
            cameraState.SetTrigger("ToMain");
        }
        if (selectionDoor != null) {
            DoorController doorControl = selectionDoor.GetComponent<DoorController>();
            if (doorControl != null) {
                while (doorControl.pressedInterruptors >= doorControl.requiredInterruptors) {
                    doorControl.incrementPressedInterruptor(false);
                }
            }
        }
        if (selectionAnimation != null) {
            selectionAnimation.SetTrigger("SoloPlay");
        }
        startButton.GetComponent<Button>().interactable = false;
        startButton.SetActive(false);
        StateChange((int)ScreenModesManager.SELECTION, (int)ScreenModesManager.START);
    }

    /// <summary>
    /// Toggles between mage and warrior and plays the matching selection animation; the choice is
    /// applied only in SelectionToStart.
    /// </summary>
    public void SelectionToSwapCharacter() {
        mageSelected = !mageSelected;

        if (selectionAnimation != null) {
            if (mageSelected) {
                selectionAnimation.SetTrigger("SelectMage");
            } else {
                selectionAnimation.SetTrigger("SelectWarrior");
            }
        }
    }

    /// <summary>
    /// Enables the start button and moves the selection to the fourth Button of the selection
    /// screen; SelectionToStart does nothing while that Button is not interactable.
    /// </summary>
    public void SelectionToSingleOrMulti(bool _singlePlayer) {
        startButton.SetActive(true);
        startButton.GetComponent<Button>().interactable = true;
        singlePlayer = _singlePlayer;
        GameManager.instance.isMultiplayer = !_singlePlayer;
        if (selectionAnimation != null) {
            if (singlePlayer) {
                selectionAnimation.SetTrigger("SoloPlay");
            } else {
                selectionAnimation.SetTrigger("CoopPlay");
            }
        }
        if (evSys != null) {
            evSys.SetSelectedGameObject(screenModes[(int)ScreenModesManager.SELECTION].GetComponentsInChildren<Button>()[3].gameObject);
        }
    }

    /// <summary>
    /// selectedPlay 0 starts a new game: level counters and timers reset, the game is paused, and
    /// GameManager's checkpointFile goes through LoadFile. Any other value opens LOAD, where each
    /// save block is shown and filled if its file exists and hidden if not.
    /// </summary>
    public void SelectionToStart() {
        if (screenModes[(int)ScreenModesManager.SELECTION].GetComponentsInChildren<Button>()[3].interactable) {
            if (cameraState != null) {
                cameraState.SetTrigger("ToStarting");
            }

            GameManager.instance.startAsMage = mageSelected;
            // Decide direction to give to state change according to situation
            if (selectedPlay == 0) {
                ValueManager.instance.level = 0;
                ValueManager.instance.levelTime = 0;
                GameManager.instance.ResetTimers();
                GameManager.instance.NextLevel();
                GameManager.instance.paused = true;
                LoadFile(GameManager.instance.checkpointFile);
            } else {
                StateChange((int)ScreenModesManager.SELECTION, (int)ScreenModesManager.LOAD);
                // Check saveFile
                string filePath = string.Format(completePath, "Auto");
                int filesMax = saveFiles.Length - 1;
                if (StreamHelper.FileExist(filePath)) {
                    // Each existing file is read as JSON into a SaveFile and shown in its block; a
                    // missing file hides its block.
                    string filteredInfoSave = StreamHelper.ReadFile(filePath);
                    SaveFile savedValues = JsonUtility.FromJson<SaveFile>(filteredInfoSave);
                    saveFiles[filesMax].SetActive(true);

                    UpdateSaveBlock(savedValues, filesMax);
                } else {
                    saveFiles[filesMax].SetActive(false);
                }
                for (int i = 0; i < filesMax; i++) {

                    filePath = string.Format(completePath, i);

                    if (StreamHelper.FileExist(filePath)) {
                        string filteredInfoSave = StreamHelper.ReadFile(filePath);
                        SaveFile savedValues = JsonUtility.FromJson<SaveFile>(filteredInfoSave);
                        saveFiles[i].SetActive(true);

                        UpdateSaveBlock(savedValues, i);
                    } else {
                        saveFiles[i].SetActive(false);
                    }
                }

                // Adjust selecting box on button (Only for Gamepad)
                if (evSys != null && InputManager.Instance.GetInputController(PlayerID.One) == ControllerType.Gamepad) {
                    evSys.SetSelectedGameObject(screenModes[(int)ScreenModesManager.LOAD].GetComponentInChildren<Button>(true).gameObject);
                }
            }
        }
    }

    public void LoadToMenu() {
        if (cameraState != null) {
            cameraState.SetTrigger("ToSelection");
        }
        StateChange((int)ScreenModesManager.LOAD, (int)ScreenModesManager.SELECTION);
    }

    /// <summary>
    /// _fileNB 4 reads the Auto file; any other number fills the {0} slot, so 2 reads
    /// Game_SaveFile_2.dat. The JSON is parsed into a SaveFile and handed to LoadFile, which starts
    /// the level.
    /// </summary>
    public void LoadFromFile(int _fileNB) {
        string filePath = string.Empty;
        if (_fileNB == 4) {
            filePath = string.Format(completePath, "Auto");
        } else {
            filePath = string.Format(completePath, _fileNB);
        }
        string filteredInfoSave = StreamHelper.ReadFile(filePath);
        SaveFile savedValues = JsonUtility.FromJson<SaveFile>(filteredInfoSave);

        LoadFile(savedValues);
    }
    #endregion

    #region UI Value Modifications
    /// <summary>
    /// Without changes it returns to START. With changes the first call, with validate at -1, opens
    /// EXIT over the options screen with SetActive instead of a fade and records OPTIONS in
    /// valideFrom. Validation then calls again: CANCEL keeps the options screen; VALIDATE saves the
    /// settings; any other answer reloads the stored settings, undoing the edits; both go back to
    /// START. validate is cleared after every answer.
    /// </summary>
    public void OptionsToMain() {
        //If nothing was tampereded with, return back to menu
        if (!changedOptions) {
            if (cameraState != null) {
                cameraState.SetTrigger("ToMain");
            }
            StateChange((int)ScreenModesManager.OPTIONS, (int)ScreenModesManager.START);
        } else {

            // If don't want to go back to validation screen
            if (validate == -1) {
                valideFrom = (int)ScreenModesManager.OPTIONS;

                screenModes[(int)ScreenModesManager.EXIT].SetActive(true);
                screenModes[(int)ScreenModesManager.EXIT].GetComponentInChildren<Localizer>().SetNewText("ValSave");

                // Adjust selecting box on button (Only for Gamepad)
                if (evSys != null && InputManager.Instance.GetInputController(PlayerID.One) == ControllerType.Gamepad) {
                    evSys.SetSelectedGameObject(screenModes[(int)ScreenModesManager.EXIT].GetComponentInChildren<Button>().gameObject);
                } else {
                    evSys.SetSelectedGameObject(null);
                }

            } else {
                // Don't dismiss the values
                if (validate != (int)ValidateButtons.CANCEL) {
                    if (cameraState != null) {
                        cameraState.SetTrigger("ToMain");
                    }

                    // Check what should be done with the values
                    if (validate == (int)ValidateButtons.VALIDATE) {
                        SaveToValues();
                    } else {
                        LoadFromValues();
                    }

                    StateChange((int)ScreenModesManager.OPTIONS, (int)ScreenModesManager.START);
                    // Cleared after the save or reload, since the widgets now match the stored
                    // settings.
                    changedOptions = false;
                }
                validate = -1;
            }
        }
    }

    /// <summary>
    /// Toggles mute for audio type _slider, locks that slider while muted, and sends the new level
    /// to the mixer: -80, the mixer's lowest decibel value, when muted, otherwise the result of
    /// CalculateVolumePercentage. Cases 0 to 3 map to Master, Music, Sound and Voice; other values
    /// still mark options as changed but touch nothing else.
    /// </summary>
    public void OptionsToVolumeMute(int _slider) {
        changedOptions = true;
        if (_slider >= 0 && _slider < Option_Values.GetAudioNumber()) {
            Option_Values.MuteAudioVolume((Option_Values.AudioType)_slider);
            slidersOptions[_slider].interactable = !Option_Values.GetAudioStatus((Option_Values.AudioType)_slider);
        }

        // Activate calculation that determos the output volume from the stored variables
        float masterVol = 0;
        float otherVol = 0;
        switch (_slider) {
            case 0:
                // Apply Mute before unmuute because masterslider affects all others
                if (Option_Values.GetAudioStatus(Option_Values.AudioType.Master)) {
                    audioMixer.SetFloat("MasterVolume", -80f);
                } else {
                    masterVol = Option_Values.GetAudioVolume(Option_Values.AudioType.Master);
                    otherVol = Option_Values.CalculateVolumePercentage(masterVol);
                    audioMixer.SetFloat("MasterVolume", otherVol);
                }
                break;
            case 1:
                if (Option_Values.GetAudioStatus(Option_Values.AudioType.Music)) {
                    audioMixer.SetFloat("MusicVolume", -80f);
                } else {
                    masterVol = Option_Values.GetAudioVolume(Option_Values.AudioType.Music);
                    otherVol = Option_Values.CalculateVolumePercentage(masterVol);
                    audioMixer.SetFloat("MusicVolume", otherVol);
                }
                break;
            case 2:
                if (Option_Values.GetAudioStatus(Option_Values.AudioType.Sound)) {
                    audioMixer.SetFloat("SoundVolume", -80f);
                } else {
                    masterVol = Option_Values.GetAudioVolume(Option_Values.AudioType.Sound);
                    otherVol = Option_Values.CalculateVolumePercentage(masterVol);
                    audioMixer.SetFloat("SoundVolume", otherVol);
                }
                break;
            case 3:
                if (Option_Values.GetAudioStatus(Option_Values.AudioType.Voice)) {
                    audioMixer.SetFloat("VoiceVolume", -80f);
                } else {
                    masterVol = Option_Values.GetAudioVolume(Option_Values.AudioType.Voice);
                    otherVol = Option_Values.CalculateVolumePercentage(masterVol);
                    audioMixer.SetFloat("VoiceVolume", otherVol);
                }
                break;
        }
    }

    /// <summary>
    /// Stores the slider's value as the volume of that audio type, then recomputes only that type's
    /// mixer parameter. Indices 0 to 3 follow the same Master, Music, Sound, Voice order as the
    /// mute method.
    /// </summary>
    public void OptionsToVolumeChange(int _slider) {
        changedOptions = true;
        if (_slider >= 0 && _slider < Option_Values.GetAudioNumber()) {
            Option_Values.SetAudioVolume(_slider, slidersOptions[_slider].value);
        }


        // Activate calculation that determos the output volume from the stored variables
        float masterVol = 0;
        float otherVol = 0;
        switch (_slider) {
            case 0:
                masterVol = Option_Values.GetAudioVolume(Option_Values.AudioType.Master);
                otherVol = Option_Values.CalculateVolumePercentage(masterVol);
                audioMixer.SetFloat("MasterVolume", otherVol);
                break;
            case 1:
                masterVol = Option_Values.GetAudioVolume(Option_Values.AudioType.Music);
                otherVol = Option_Values.CalculateVolumePercentage(masterVol);
                audioMixer.SetFloat("MusicVolume", otherVol);
                break;
            case 2:
                masterVol = Option_Values.GetAudioVolume(Option_Values.AudioType.Sound);
                otherVol = Option_Values.CalculateVolumePercentage(masterVol);
                audioMixer.SetFloat("SoundVolume", otherVol);
                break;
            case 3:
                masterVol = Option_Values.GetAudioVolume(Option_Values.AudioType.Voice);
                otherVol = Option_Values.CalculateVolumePercentage(masterVol);
                audioMixer.SetFloat("VoiceVolume", otherVol);
                break;
        }
    }

    /// <summary>
    /// Adds _increment to the slider, whose value Unity clamps to its range, then applies it
    /// through OptionsToVolumeChange; an out-of-range index only sets the flag.
    /// </summary>
    public void OptionsToVolumeIncrement(int _slider, int _increment) {
        changedOptions = true;
        if (_slider >= 0 && _slider < Option_Values.GetAudioNumber()) {
            slidersOptions[_slider].value += _increment;
            OptionsToVolumeChange(_slider);
        }
    }

    /// <summary>
    /// Marks a change only when the value differs, so picking the current language again does not
    /// bring up the save prompt.
    /// </summary>
    public void OptionsToLanguages(int _value) {
        // if new value is not the same as old value
        if ((int)Option_Values.GetLanguage() != _value) {
            changedOptions = true;
            Option_Values.SetLanguage(_value);
        }
    }

    /// <summary>
    /// Same rule as OptionsToLanguages, applied to difficulty.
    /// </summary>
    public void OptionsToDifficulty(int _value) {
        if ((int)Option_Values.GetDifficulty() != _value) {
            changedOptions = true;
            Option_Values.SetDifficulty(_value);
        }
    }

    public void OptionsToResolutions(int _value) {
        changedOptions = true;
    }

    public void OptionsToFullscreen(bool _toggle) {
        changedOptions = true;
    }

    /// <summary>
    /// Reads both players' configs and controller types into the config widgets, setting the
    /// controller toggles as well, before showing CONFIG.
    /// </summary>
    public void OptionsToControlConfigs() {

        UpdateConfigUI(true);
        StateChange((int)ScreenModesManager.OPTIONS, (int)ScreenModesManager.CONFIG);

    }

    /// <summary>
    /// Saves each player's current config under its current controller type before leaving CONFIG.
    /// </summary>
    public void ConfigToOptions() {

        InputManager.Instance.SaveInputConfig(PlayerID.One, contOne);
        InputManager.Instance.SaveInputConfig(PlayerID.Two, contTwo);

        StateChange((int)ScreenModesManager.CONFIG, (int)ScreenModesManager.OPTIONS);

    }

    /// <summary>
    /// One slider drives both camera axes of a player. Sensitivity is slider × 0.4 for a keyboard
    /// or × 5 for a gamepad, and UpdateConfigUI divides by the same factor. Example: slider 2 gives
    /// 0.8 on keyboard or 10 on gamepad. _player other than 1 or 2 does nothing.
    /// </summary>
    public void ConfigToChangeSensitivity(int _player) {
        Slider[] sliders = screenModes[(int)ScreenModesManager.CONFIG].GetComponentsInChildren<Slider>(true);
        float baseSens = 0.4f;

        if (_player == 1) {
            if (sliders[0] != null) {
                if (contOne == ControllerType.Gamepad) {
                    baseSens = 5.0f;
                }
                playOne.Axes["CamHorizontal"].sensitivity = sliders[0].value * baseSens;
                playOne.Axes["CamVertical"].sensitivity = sliders[0].value * baseSens;
            }
        } else if (_player == 2) {
            if (sliders[1] != null) {
                if (contTwo == ControllerType.Gamepad) {
                    baseSens = 5.0f;
                }
                playTwo.Axes["CamHorizontal"].sensitivity = sliders[1].value * baseSens;
                playTwo.Axes["CamVertical"].sensitivity = sliders[1].value * baseSens;
            }
        }
    }

    /// <summary>
    /// Dropdowns 0 to 3 under CONFIG are player one horizontal, player one vertical, player two
    /// horizontal and player two vertical; Convert.ToBoolean turns option 0 into false and any
    /// other option into true.
    /// </summary>
    public void ConfigToChangeAxis(int _axis) {

        Dropdown[] dropdown = screenModes[(int)ScreenModesManager.CONFIG].GetComponentsInChildren<Dropdown>(true);

        // Apply the inversion chosen in the matching dropdown
        switch (_axis) {
            case 0:
                playOne.Axes["CamHorizontal"].invert = Convert.ToBoolean(dropdown[0].value);
                break;
            case 1:
                playOne.Axes["CamVertical"].invert = Convert.ToBoolean(dropdown[1].value);
                break;
            case 2:
                playTwo.Axes["CamHorizontal"].invert = Convert.ToBoolean(dropdown[2].value);
                break;
            case 3:
                playTwo.Axes["CamVertical"].invert = Convert.ToBoolean(dropdown[3].value);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Saves player one's config under the old controller type, switches the type, then loads the
    /// config stored for the new one. The selector and cursor follow the choice.
    /// UpdateConfigUI(false) refreshes sliders and dropdowns without setting the toggles again.
    /// </summary>
    public void ConfigToUseController1(bool _toggle) {
        InputManager.Instance.SaveInputConfig(PlayerID.One, contOne);
        if (_toggle) {
            selector.SetActive(true);
            contOne = ControllerType.Gamepad;
        } else {
            selector.SetActive(false);
            contOne = ControllerType.Keyboard;
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
        InputManager.Instance.LoadInputConfig(PlayerID.One, contOne);

        UpdateConfigUI(false);
    }

    /// <summary>
    /// Same sequence as ConfigToUseController1 for player two, without the selector or cursor
    /// changes.
    /// </summary>
    public void ConfigToUseController2(bool _toggle) {
        InputManager.Instance.SaveInputConfig(PlayerID.Two, contTwo);
        if (_toggle) {
            contTwo = ControllerType.Gamepad;
        } else {
            contTwo = ControllerType.Keyboard;
        }
        InputManager.Instance.LoadInputConfig(PlayerID.Two, contTwo);

        UpdateConfigUI(false);
    }

    /// <summary>
    /// _player 0 or 1 becomes selectedPlay 1 or 2; any value other than 0 edits player two. Two
    /// copies of the config are taken: changingConfig receives edits and unsavedConfig is the
    /// restore point.
    /// </summary>
    public void ConfigToButtonLayout(int _player) {

        selectedPlay = _player + 1;

        bool inputControllerIsGamepad = false;

        if (selectedPlay == 1) {
            changingID = PlayerID.One;
            changingConfig = InputConfig.Duplicate(playOne);
            unsavedConfig = InputConfig.Duplicate(playOne);
            inputControllerIsGamepad = contOne == ControllerType.Gamepad;
        } else {
            changingID = PlayerID.Two;
            changingConfig = InputConfig.Duplicate(playTwo);
            unsavedConfig = InputConfig.Duplicate(playTwo);
            inputControllerIsGamepad = contTwo == ControllerType.Gamepad;
        }

        // UpdateLayoutButtonsUI reads the bindings from InputManager through changingID, so
        // changingID must be set before this call.
        UpdateLayoutButtonsUI(inputControllerIsGamepad);

        StateChange((int)ScreenModesManager.CONFIG, (int)ScreenModesManager.BUTTONS);

    }

    /// <summary>
    /// _save true keeps the edited copy and writes it to InputManager and storage; false puts the
    /// entry copy back into InputManager. Either way the layout state is reset to selectedPlay 0
    /// and changingID Three.
    /// </summary>
    public void LayoutToConfig(bool _save) {

        bool inputControllerIsGamepad = false;

        if (selectedPlay == 1) {
            inputControllerIsGamepad = contOne == ControllerType.Gamepad;
            if (_save) {
                playOne = changingConfig;
            } else {
                // The assignment inside the call updates playOne and passes the same object to
                // SetInputConfig.
                InputManager.Instance.SetInputConfig(PlayerID.One, playOne = unsavedConfig);
            }
        } else {
            inputControllerIsGamepad = contTwo == ControllerType.Gamepad;
            if (_save) {
                playTwo = changingConfig;
            } else {
                InputManager.Instance.SetInputConfig(PlayerID.Two, playTwo = unsavedConfig);
            }
        }
        if (_save) {
            SaveLayoutOfButtons(inputControllerIsGamepad);
        }

        selectedPlay = 0;
        changingID = PlayerID.Three;

        StateChange((int)ScreenModesManager.BUTTONS, (int)ScreenModesManager.CONFIG);

    }

    /// <summary>
    /// Reinitialises the player's default bindings in InputManager and restarts editing from them;
    /// unsavedConfig is left alone, so leaving with _save false still restores the bindings from
    /// before the layout screen opened.
    /// </summary>
    public void LayoutToReset() {
        bool inputControllerIsGamepad = false;

        if (selectedPlay == 1) {
            InputManager.Instance.InitPlayer(PlayerID.One, contOne);
            playOne = InputManager.Instance.PlayerOneConfig;
            changingConfig = InputConfig.Duplicate(playOne);
            inputControllerIsGamepad = contOne == ControllerType.Gamepad;
        } else {
            InputManager.Instance.InitPlayer(PlayerID.Two, contTwo);
            playTwo = InputManager.Instance.PlayerTwoConfig;
            changingConfig = InputConfig.Duplicate(playTwo);
            inputControllerIsGamepad = contTwo == ControllerType.Gamepad;
        }

        UpdateLayoutButtonsUI(inputControllerIsGamepad);
    }

    /// <summary>
    /// Starts a rebind: stores the row index and its current text, shows "..." in the row colour,
    /// hides its image, stops EventSystem navigation, and asks the InputMapper to listen. The
    /// result comes back through OnGetKey or OnGetAxis.
    /// </summary>
    public void LayoutToChangeKey(int _key) {
        changingKey = _key;
        oldButton = ChangeableKeys[_key].GetComponentsInChildren<Text>()[1].text;

        // Turn visual element off and change text content
        buttonImages[_key].SetActive(false);
        ChangeableKeys[_key].GetComponentsInChildren<Text>()[1].color = buttonColor;
        ChangeableKeys[_key].GetComponentsInChildren<Text>()[1].text = "...";

        StopEventSystemNavigation();

        if (IM != null) {
            IM.GetKeyOrAxisPressed();
        }
    }

    /// <summary>
    /// Finishes a rebind with a keyboard key. KeyCode.None means nothing was captured and restores
    /// the old display; a key whose name already appears as a row's text is turned away the same
    /// way. Otherwise the row's axis is popped from changingConfig, rebuilt with the new key, and
    /// added back under the same name.
    /// </summary>
    private void OnGetKey(KeyCode _newKey) {
        if (evSys != null) {
            evSys.sendNavigationEvents = true;
        }
        rayCatcherWhenInputWaiting.SetActive(false);

        if (_newKey != KeyCode.None) {
            if (!IsInUse(_newKey)) {
                AxisConfig toMap = InputConfig.PopAxis(changingConfig, GetStringFromButtonKey(changingKey));
                AxisConfig newButton = null;
                // Positive direction rows replace the positive key and negative rows the negative
                // key, keeping the other fields, because both rows map to one axis name in
                // GetStringFromButtonKey. Other rows become buttons that keep the old negative and
                // alternate negative keys.
                if (changingKey == (int)ButtonNames.VERTPOS || changingKey == (int)ButtonNames.HORIZPOS) {
                    newButton = InputManager.Instance.ConstructDigitalAxis(toMap.name, _newKey, toMap.negative, toMap.sensitivity,
                            toMap.gravity, toMap.snap, toMap.altPositive, toMap.altNegative, toMap.description);
                } else if (changingKey == (int)ButtonNames.VERTNEG || changingKey == (int)ButtonNames.HORIZNEG) {
                    newButton = InputManager.Instance.ConstructDigitalAxis(toMap.name, toMap.positive, _newKey, toMap.sensitivity,
                            toMap.gravity, toMap.snap, toMap.altPositive, toMap.altNegative, toMap.description);
                } else {
                    newButton = InputManager.Instance.ConstructButton(toMap.name, _newKey, toMap.altPositive, toMap.description);
                    newButton.negative = toMap.negative;
                    newButton.altNegative = toMap.altNegative;
                }
                // Negative rows show the negative key, so the text flag is false for them;
                // SetKeyTextFromAxis also sets the row's image and text colour.
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].text = SetKeyTextFromAxis(newButton, changingKey, !(changingKey == (int)ButtonNames.VERTNEG || changingKey == (int)ButtonNames.HORIZNEG));
                changingConfig.Add(newButton.name, newButton);
            } else if (oldButton.Contains("Joy")) {
                // Activate visual element again and change text content
                buttonImages[changingKey].SetActive(true);
                // A previous gamepad binding gets its image back with the text kept transparent;
                // SetKeyImageFromstring picks the sprite from the old text.
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, 0.0f);
                buttonImages[changingKey].SetActive(true);

                SetKeyImageFromstring(changingKey, oldButton);
            } else {
                // Activate visual element again and change text content

                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].color = buttonColor;
                // A previous keyboard binding gets its text and colour back and no image.
                buttonImages[changingKey].SetActive(false);
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].text = oldButton;
            }
        } else {
            // Revert back to previous name
            if (oldButton.Contains("Joy")) {
                // Activate visual element again and change text content
                buttonImages[changingKey].SetActive(true);
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, 0.0f);
                buttonImages[changingKey].SetActive(true);
                SetKeyImageFromstring(changingKey, oldButton);
            } else {
                // Activate visual element again and change text content
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].color = buttonColor;
                buttonImages[changingKey].SetActive(false);
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].text = oldButton;
            }
        }
    }

    /// <summary>
    /// Same flow as OnGetKey for a joystick axis name; an empty string means nothing was captured.
    /// The new binding is an analog button for the player in selectedPlay, using the axis index
    /// parsed from the name.
    /// </summary>
    private void OnGetAxis(string _newAxis) {
        if (evSys != null) {
            evSys.sendNavigationEvents = true;
        }
        rayCatcherWhenInputWaiting.SetActive(false);

        if (_newAxis != string.Empty) {
            if (!IsInUse(_newAxis)) {
                AxisConfig toMap = InputConfig.PopAxis(changingConfig, GetStringFromButtonKey(changingKey));
                AxisConfig newButton = InputManager.Instance.ConstructAnalogButton(toMap.name, selectedPlay,
                    AxisConfig.GetJoystickAxeIndex(_newAxis), toMap.invert, toMap.description);
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].text = SetKeyTextFromAxis(newButton, changingKey, true);
                changingConfig.Add(newButton.name, newButton);
            } else if (oldButton.Contains("Joy")) {
                // Activate visual element again and change text content
                buttonImages[changingKey].SetActive(true);
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, 0.0f);
                buttonImages[changingKey].SetActive(true);

                SetKeyImageFromstring(changingKey, oldButton);
            } else {
                // Activate visual element again and change text content
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].color = buttonColor;
                buttonImages[changingKey].SetActive(false);
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].text = oldButton;
            }
        } else {
            // Revert back to previous name
            if (oldButton.Contains("Joy")) {
                // Activate visual element again and change text content
                buttonImages[changingKey].SetActive(true);
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, 0.0f);
                buttonImages[changingKey].SetActive(true);
                SetKeyImageFromstring(changingKey, oldButton);
            } else {
                // Activate visual element again and change text content
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].color = buttonColor;
                buttonImages[changingKey].SetActive(false);
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].text = oldButton;
            }
        }
    }

    /// <summary>
    /// Resetting creditLerp makes the credit texts start hidden and at their start positions on the
    /// next visit.
    /// </summary>
    public void CreditsToMain() {
        if (cameraState != null) {
            cameraState.SetTrigger("ToMain");
        }

        for (int i = 0; i < 3; i++) {
            creditLerp[i] = 0;
        }

        StateChange((int)ScreenModesManager.CREDITS, (int)ScreenModesManager.START);
    }
    #endregion

    /// <summary>
    /// Stores validation result temporarely for else appraoch
    /// </summary>
    /// <param name="_value">Value defined by ValidateButtons</param>
    public void Validation(int _value) {
        // _value is a ValidateButtons value from the EXIT buttons. For START, MainToExit acts on
        // it and a cancel moves the selection back to START's first Button. For OPTIONS,
        // OptionsToMain acts on it and EXIT is hidden directly.
        validate = _value;
        switch (valideFrom) {
            case (int)ScreenModesManager.START:
                MainToExit();
                if (_value == (int)ValidateButtons.CANCEL) {
                    if (evSys != null) {
                        evSys.SetSelectedGameObject(screenModes[(int)ScreenModesManager.START].GetComponentInChildren<Button>(true).gameObject);
                    }
                }
                break;
            case (int)ScreenModesManager.OPTIONS:
                OptionsToMain();
                // OptionsToMain opened EXIT with SetActive over the still active options screen,
                // so hiding EXIT is enough to return to options on cancel.
                screenModes[(int)ScreenModesManager.EXIT].SetActive(false);
                if (_value == (int)ValidateButtons.CANCEL) {
                    if (evSys != null) {
                        evSys.SetSelectedGameObject(screenModes[(int)ScreenModesManager.OPTIONS].GetComponentInChildren<Button>().gameObject);
                    }
                }

                break;
            default:
                break;
        }
    }

    #region Value Manager Interactions

    /// <summary>
    /// Persists settings through Option_Values; the option methods above already wrote their values
    /// there as the widgets changed.
    /// </summary>
    private void SaveToValues() {

        Option_Values.SaveSettings();

    }

    /// <summary>
    /// Reloads stored settings and pushes them into the sliders, dropdowns and mixer. Slider value
    /// is volume × 20, so a stored 0.5 shows as 10. Each mixer group gets -80 when muted and the
    /// CalculateVolumePercentage result otherwise, as in OptionsToVolumeMute.
    /// </summary>
    private void LoadFromValues() {

        Option_Values.LoadSettings();

        // Load storedValues into UI
        for (int i = 0; i < slidersOptions.Length; i++) {
            slidersOptions[i].value = Option_Values.GetAudioVolume((Option_Values.AudioType)i) * 20;
            slidersOptions[i].interactable = !Option_Values.GetAudioStatus((Option_Values.AudioType)i);
        }
        if (dropdownOptions.Length > 1) {
            dropdownOptions[0].value = (int)Option_Values.GetLanguage();
            dropdownOptions[1].value = (int)Option_Values.GetDifficulty();
        }

        float masterVol = 0;
        float otherVol = 0;

        // Apply Mute before unmuute because masterslider affects all others
        if (audioMixer != null) {
            if (Option_Values.GetAudioStatus(Option_Values.AudioType.Master)) {
                audioMixer.SetFloat("MasterVolume", -80f);
            } else {
                masterVol = Option_Values.GetAudioVolume(Option_Values.AudioType.Master);
                otherVol = Option_Values.CalculateVolumePercentage(masterVol);
                audioMixer.SetFloat("MasterVolume", otherVol);
            }
            if (Option_Values.GetAudioStatus(Option_Values.AudioType.Music)) {
                audioMixer.SetFloat("MusicVolume", -80f);
            } else {
                masterVol = Option_Values.GetAudioVolume(Option_Values.AudioType.Music);
                otherVol = Option_Values.CalculateVolumePercentage(masterVol);
                audioMixer.SetFloat("MusicVolume", otherVol);
            }
            if (Option_Values.GetAudioStatus(Option_Values.AudioType.Sound)) {
                audioMixer.SetFloat("SoundVolume", -80f);
            } else {
                masterVol = Option_Values.GetAudioVolume(Option_Values.AudioType.Sound);
                otherVol = Option_Values.CalculateVolumePercentage(masterVol);
                audioMixer.SetFloat("SoundVolume", otherVol);
            }
            if (Option_Values.GetAudioStatus(Option_Values.AudioType.Voice)) {
                audioMixer.SetFloat("VoiceVolume", -80f);
            } else {
                masterVol = Option_Values.GetAudioVolume(Option_Values.AudioType.Voice);
                otherVol = Option_Values.CalculateVolumePercentage(masterVol);
                audioMixer.SetFloat("VoiceVolume", otherVol);
            }
        }
    }

    /// <summary>
    /// GameManager.instance takes the whole SaveFile when present; otherwise the fields are copied
    /// one by one into ValueManager. The level check below reads ValueManager.instance in both
    /// cases: a level outside 0 to 4 becomes 0, and SceneLoader loads level + 1, so level 0 loads
    /// 1.
    /// </summary>
    private void LoadFile(SaveFile _loadedFile) {

        // Activate game values
        if (GameManager.instance) {
            GameManager.instance.SetSaveFile(_loadedFile);
        } else if (ValueManager.instance) {
            ValueManager.instance.level = _loadedFile.level;
            ValueManager.instance.checkpoint = _loadedFile.checkpoint;
            ValueManager.instance.timePlayed = _loadedFile.timer;
            ValueManager.instance.levelTime = _loadedFile.levelStartTimer;
            ValueManager.instance.healthMage = _loadedFile.healthMage;
            ValueManager.instance.healthWarrior = _loadedFile.healthWarrior;
        }

        // Max value
        if (ValueManager.instance.level < 0 || ValueManager.instance.level > 4) {
            ValueManager.instance.level = 0;
        }

        SceneLoader.LoadLevelAsync(ValueManager.instance.level + 1);
    }

    /// <summary>
    /// Shows level, checkpoint and play time on three lines, turning the timer in seconds into
    /// hh:mm:ss with zero padding. Example: 3725 gives 01:02:05; hours above 99 print every digit.
    /// Images 2 and 5 of the block fill by health / 100, so 75 fills three quarters.
    /// </summary>
    private void UpdateSaveBlock(SaveFile _file, int _nb) {
        string textToShow = string.Empty;

        textToShow += _file.level.ToString() + "\n";
        textToShow += _file.checkpoint.ToString() + "\n";

        int time = (int)_file.timer / 3600;
        if (time < 10) {
            textToShow += "0";
        }
        textToShow += time.ToString() + ":";
        time = ((int)_file.timer / 60) % 60;
        if (time < 10) {
            textToShow += "0";
        }
        textToShow += time.ToString() + ":";
        time = (int)_file.timer % 60;
        if (time < 10) {
            textToShow += "0";
        }
        textToShow += time.ToString();
        // The text lands on the block's second Text; GetComponentInChildren on it returns that
        // same Text, since a component's own GameObject is searched first.
        saveFiles[_nb].GetComponentsInChildren<Text>()[1].GetComponentInChildren<Text>().text = textToShow;

        saveFiles[_nb].GetComponentsInChildren<Image>()[2].fillAmount = _file.healthMage / 100f;
        saveFiles[_nb].GetComponentsInChildren<Image>()[5].fillAmount = _file.healthWarrior / 100f;
    }
    #endregion

    /// <summary>
    /// StartCoroutine returns at the coroutine's first yield, so code after a StateChange call runs
    /// before the fade-in, usually during the fade-out.
    /// </summary>
    private void StateChange(int _exit, int _enter) {
        StartCoroutine(TransitionState(_exit, _enter));
    }

    /// <summary>
    /// Refreshes the cached configs and controller types from InputManager, then the CONFIG
    /// widgets, inactive ones included: dropdowns read 1 when an axis is inverted, sliders read the
    /// horizontal sensitivity divided by 0.4 for keyboard or 5 for gamepad. _toggled also sets the
    /// controller toggles.
    /// </summary>
    private void UpdateConfigUI(bool _toggled) {

        playOne = InputManager.Instance.PlayerOneConfig;
        contOne = InputManager.Instance.GetInputController(PlayerID.One);
        playTwo = InputManager.Instance.PlayerTwoConfig;
        contTwo = InputManager.Instance.GetInputController(PlayerID.Two);

        Dropdown[] dropdown = screenModes[(int)ScreenModesManager.CONFIG].GetComponentsInChildren<Dropdown>(true);
        if (dropdown.Length > 3) {
            dropdown[0].value = playOne.Axes["CamHorizontal"].invert ? 1 : 0;
            dropdown[1].value = playOne.Axes["CamVertical"].invert ? 1 : 0;
            dropdown[2].value = playTwo.Axes["CamHorizontal"].invert ? 1 : 0;
            dropdown[3].value = playTwo.Axes["CamVertical"].invert ? 1 : 0;
        }


        Slider[] sliders = screenModes[(int)ScreenModesManager.CONFIG].GetComponentsInChildren<Slider>(true);
        if (sliders.Length > 1) {
            if (contOne == ControllerType.Keyboard) {
                // Inverse of ConfigToChangeSensitivity: a stored 0.8 on keyboard shows as 2, a
                // stored 10 on gamepad shows as 2.
                sliders[0].value = playOne.Axes["CamHorizontal"].sensitivity / 0.4f;
            } else {
                sliders[0].value = playOne.Axes["CamHorizontal"].sensitivity / 5.0f;
            }
            if (contTwo == ControllerType.Keyboard) {
                sliders[1].value = playTwo.Axes["CamHorizontal"].sensitivity / 0.4f;
            } else {
                sliders[1].value = playTwo.Axes["CamHorizontal"].sensitivity / 5.0f;
            }
        }

        if (_toggled) {
            Toggle[] toggles = screenModes[(int)ScreenModesManager.CONFIG].GetComponentsInChildren<Toggle>(true);
            if (toggles.Length > 1) {
                toggles[0].isOn = (contOne == ControllerType.Gamepad);
                toggles[1].isOn = (contTwo == ControllerType.Gamepad);
            }
        }
    }

    /// <summary>
    /// The first four rows are locked for gamepad players and show sprite 0 with hidden text;
    /// keyboard players get editable, visible text. Then every row's text is rebuilt from
    /// changingID's config in InputManager, and SetKeyTextFromAxis may switch images back on.
    /// </summary>
    private void UpdateLayoutButtonsUI(bool _gamepad) {

        // Edit Layout
        for (int i = 0; i < 4; i++) {
            // Edit input data
            ChangeableKeys[i].GetComponentInChildren<Button>().interactable = !_gamepad;

            // Toggle showing of buttons or not
            buttonImages[i].SetActive(_gamepad);
            if (_gamepad) {
                // If player uses gamepad, make sure to only show button and not text
                buttonImages[i].GetComponent<Image>().sprite = buttonSprites[0];
                ChangeableKeys[i].GetComponentsInChildren<Text>()[1].color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, 0.0f);
            } else {
                // If player uses keyboard, only make sure to activate text
                ChangeableKeys[i].GetComponentsInChildren<Text>()[1].color = buttonColor;
            }
        }

        string axisText = string.Empty;

        // Adjust buttons' text accroding to what's inside the config
        for (int i = 0; i < ChangeableKeys.Length; i++) {
            // Negative rows show the axis's negative key; all others show the positive one.
            if (i == (int)ButtonNames.VERTNEG || i == (int)ButtonNames.HORIZNEG) {
                axisText = SetKeyTextFromAxis(InputManager.GetAxisConfig(changingID, GetStringFromButtonKey(i)), i, false);
            } else {
                axisText = SetKeyTextFromAxis(InputManager.GetAxisConfig(changingID, GetStringFromButtonKey(i)), i, true);
            }
            ChangeableKeys[i].GetComponentsInChildren<Text>()[1].text = axisText;
        }
    }

    /// <summary>
    /// selectedPlay 1 means player one and any other value player two; the edited config is set as
    /// active and saved under the matching controller type.
    /// </summary>
    private void SaveLayoutOfButtons(bool _gamepad) {
        PlayerID playerToApplyChanges = PlayerID.One;
        if (selectedPlay != 1) {
            playerToApplyChanges = PlayerID.Two;
        }
        ControllerType controllerType = ControllerType.Keyboard;
        if (_gamepad) {
            controllerType = ControllerType.Gamepad;
        }
        InputManager.Instance.SetInputConfig(playerToApplyChanges, changingConfig);
        InputManager.Instance.SaveInputConfig(playerToApplyChanges, controllerType);
    }

    /// <summary>
    /// A key counts as used when its KeyCode name equals any row's displayed text, including the
    /// row being changed, which shows "..." at this point. Only displayed names are compared, not
    /// the configs themselves.
    /// </summary>
    private bool IsInUse(KeyCode _newKey) {

        for (int i = 0; i < ChangeableKeys.Length; i++) {
            if (_newKey.ToString() == ChangeableKeys[i].GetComponentsInChildren<Text>()[1].text) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same comparison for axis names against every row's displayed text.
    /// </summary>
    private bool IsInUse(string _newAxis) {
        for (int i = 0; i < ChangeableKeys.Length; i++) {
            if (_newAxis == ChangeableKeys[i].GetComponentsInChildren<Text>()[1].text) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Turns off EventSystem navigation while a rebind waits; OnGetKey and OnGetAxis turn it back
    /// on.
    /// </summary>
    public void StopEventSystemNavigation() {
        if (evSys != null) {
            evSys.sendNavigationEvents = false;
        }
    }

    /// <summary>
    /// Returns the display name of a binding and also sets the row's visuals: text containing
    /// Analog shows sprite 0, text containing Joy gets a sprite from SetKeyImageFromstring,
    /// anything else shows the text with no image. Buttons and digital axes show the positive or
    /// negative key according to _positive.
    /// </summary>
    private string SetKeyTextFromAxis(AxisConfig _axis, int _changingKey, bool _positive) {
        string text = string.Empty;
        switch (_axis.type) {
            case InputType.None:
                text = "No Axis";
                break;
            case InputType.Button:
                if (_positive) {
                    text = _axis.positive.ToString();
                } else {
                    text = _axis.negative.ToString();
                }
                break;
            case InputType.MouseAxis:
                text = "Mouse Axis: " + _axis.name;
                break;
            case InputType.DigitalAxis:
                if (_positive) {
                    text = _axis.positive.ToString();
                } else {
                    text = _axis.negative.ToString();
                }
                break;
            case InputType.AnalogAxis:
                text = "Analog Axis: " + _axis.name;
                break;
            case InputType.AnalogButton:
                text = _axis.UnityAxisName;
                break;
        }


        if (text.Contains("Analog")) {
            // Activate visual element and add sprite
            buttonImages[_changingKey].SetActive(true);
            ChangeableKeys[_changingKey].GetComponentsInChildren<Text>()[1].color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, 0.0f);
            buttonImages[_changingKey].GetComponent<Image>().sprite = buttonSprites[0];
        } else if (text.Contains("Joy")) {
            // Activate visual element and add sprite
            buttonImages[_changingKey].SetActive(true);
            ChangeableKeys[_changingKey].GetComponentsInChildren<Text>()[1].color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, 0.0f);
            buttonImages[_changingKey].SetActive(true);

            SetKeyImageFromstring(_changingKey, text);
        } else {
            // Activate visual element again and change text content
            ChangeableKeys[_changingKey].GetComponentsInChildren<Text>()[1].color = buttonColor;
            buttonImages[_changingKey].SetActive(false);
        }

        return text;
    }

    /// <summary>
    /// Positive and negative rows of a direction share one axis name, so both edit the same
    /// AxisConfig. Unknown indices return "None".
    /// </summary>
    private string GetStringFromButtonKey(int _changingKey) {
        string buttonName = "None";

        switch (_changingKey) {
            case (int)ButtonNames.VERTPOS:
                buttonName = "Vertical";
                break;
            case (int)ButtonNames.VERTNEG:
                buttonName = "Vertical";
                break;
            case (int)ButtonNames.HORIZPOS:
                buttonName = "Horizontal";
                break;
            case (int)ButtonNames.HORIZNEG:
                buttonName = "Horizontal";
                break;
            case (int)ButtonNames.ATTACKR:
                buttonName = "Attack right";
                break;
            case (int)ButtonNames.ATTACKL:
                buttonName = "Attack left";
                break;
            case (int)ButtonNames.SWITCH:
                buttonName = "Switch";
                break;
            case (int)ButtonNames.ACTION:
                buttonName = "Action";
                break;
            case (int)ButtonNames.DODGE:
                buttonName = "Dodge";
                break;
            case (int)ButtonNames.PAUSE:
                buttonName = "Pause";
                break;
            default:
                break;
        }

        return buttonName;
    }

    /// <summary>
    /// Builds a buttDict key from the binding name: Axis_ plus the joystick axis index when the
    /// name contains Axis, Butt_ plus the button index otherwise. The index must have an entry in
    /// buttDict or the indexer throws KeyNotFoundException. A result of 0, as for Butt_8, or one
    /// beyond buttonSprites falls back to showing text.
    /// </summary>
    private void SetKeyImageFromstring(int _nb, string _keyName) {
        int buttonSprNb = 0;
        string keyName = string.Empty;
        if (_keyName.Contains("Axis")) {
            keyName = "Axis_" + AxisConfig.GetJoystickAxeIndex(_keyName);
            buttonSprNb = buttDict[keyName];
        } else {
            keyName = "Butt_" + AxisConfig.GetJoystickButtonIndex(_keyName);
            buttonSprNb = buttDict[keyName];
        }
        // Index 0 is excluded here, so buttonSprites[0] is set only by the analog path in
        // SetKeyTextFromAxis and by UpdateLayoutButtonsUI.
        if (buttonSprNb > 0 && buttonSprNb < buttonSprites.Length) {
            // Activate visual element again and change text content
            buttonImages[_nb].SetActive(true);
            ChangeableKeys[_nb].GetComponentsInChildren<Text>()[1].color = new Color(buttonColor.r, buttonColor.g, buttonColor.b, 0.0f);
            buttonImages[_nb].GetComponent<Image>().sprite = buttonSprites[buttonSprNb];
        } else {
            // Activate visual element again and change text content
            ChangeableKeys[_nb].GetComponentsInChildren<Text>()[1].color = buttonColor;
            buttonImages[_nb].SetActive(false);
        }
    }
}
