/*
 * Runs the in-game menu layer: the pause menu with its options, controls, key-binding, save and
 * confirmation screens, plus the Hidden screen shown during play, and the end-of-level and defeat
 * screens, all held in screenModes and indexed by Screens. Screen changes go through StateChange,
 * which starts the TransitionState coroutine to fade one screen out and the next in while
 * EventSystem navigation is off, and drops any request made while a fade is running. Update reads
 * both players' Pause and Action buttons, refreshes the player UI and play time while unpaused,
 * and clicks the selected Button for gamepad users. Actions that need confirmation take two calls
 * sharing validate and valideFrom: the first opens the Validation screen, and Validation(int)
 * stores the answer and calls the same method again. Key rebinding edits a duplicate InputConfig
 * and receives captured keys or axes through InputMapper events.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;
using TMPro;
using System;
using System.Collections.Generic;

/*
 * Code permettant de lire les inputs à travers le menu pause
 */
public class PauseCanvas_Script : MonoBehaviour
{
    /*
     * Les index des ecrans dans screenModes
     */
    private enum Screens
    {
        /// <summary>
        /// Each value is the index of that screen's GameObject in screenModes, and the code indexes
        /// the array with these casts, so the inspector order must match; index 6 has no name here.
        /// </summary>
        Pause = 0,
        Options = 1,
        ControlConfig = 2,
        KeyConfig = 3,
        Validation = 4,
        Save = 5,
        EndOfLevel = 7,
        Defeat = 8,
        Hidden = 9
    }

    //Les origines possibles d'une demande de validation
    private enum ValidationFrom
    {
        /// <summary>
        /// Stored in valideFrom when a confirmation box opens, so Validation(int) knows which
        /// method to call back with the player's answer.
        /// </summary>
        Exit = 0,
        Restart = 1,
        Options = 2,
        MainMenu = 3,
        Save = 4,
        Checkpoint = 5,
        LostRestart = 6,
        LostMenu = 7
    }

    //Les reponses possibles de la boite de validation
    private enum ValidationAnswer
    {
        /// <summary>
        /// Values passed to Validation(int) and kept in validate; Cancel is the third answer,
        /// offered through cancelButton.
        /// </summary>
        No = 0,
        Yes = 1,
        Cancel = 2
    }

    //Les axes de camera modifiables pour chaque joueur
    private enum CamDirection
    {
        /// <summary>
        /// Indexes the four invert dropdowns of the ControlConfig screen in the order
        /// ConfigToChangeAxis and UpdateConfigUI read them: player one X and Y, then player two X
        /// and Y.
        /// </summary>
        XOne = 0,
        YOne = 1,
        XTwo = 2,
        YTwo = 3
    }

    //Les etats de connexion d'une manette
    private enum GamepadStates
    {
        /// <summary>
        /// Passed as an int to ShowController to pick the message shown for a plug-and-play event.
        /// </summary>
        Disconnect = 0,
        FirstConnect = 1,
        Reconnect = 2
    }

    //Les touches modifiables dans la fenetre de controles
    private enum MainLayoutKeys
    {
        /// <summary>
        /// Index of a row in ChangeableKeys and buttonImages; GetStringFromButtonKey maps it to an
        /// axis name, with Forward and Backward sharing Vertical and Left and Right sharing
        /// Horizontal.
        /// </summary>
        Forward = 0,
        Backward = 1,
        Left = 2,
        Right = 3,
        AttackRight = 4,
        AttackLeft = 5,
        Switch = 6,
        Action = 7,
        Dodge = 8,
        Pause = 9
    }

    /*
     * Variables gérant l'envoie d'informations
     */
    [SerializeField] Slider[] slidersOptions = null;
    /// <summary>
    /// The sliders are indexed by Option_Values.AudioType, and the dropdowns hold language at 0 and
    /// difficulty at 1, as LoadFromValues fills them.
    /// </summary>
    [SerializeField] Dropdown[] dropdownOptions = null;

    //Les écrans disponibles dans la zone de pause
    [SerializeField] GameObject[] screenModes;

    /*
     * Variables gérant l'UI
     */
    [SerializeField] GameObject tutoSign = null;
    /// <summary>
    /// Turned on for the options confirmation, where Cancel exists; the confirmations from Restart,
    /// MainMenu, Exit and the defeat screen turn it off.
    /// </summary>
    [SerializeField] GameObject cancelButton = null;
    [SerializeField] GameObject timeCounter = null;
    [SerializeField] GameObject crosshair = null;
    /// <summary>
    /// Indices used by UpdateUI: 0 to 2 are portrait panels whose third child Image is the health
    /// fill, 1 being the solo second portrait and 2 the multiplayer one; markers for a knocked-out
    /// hero sit 3 above their portrait, so solo uses 3 and 4 and multiplayer 3 and 5.
    /// </summary>
    [SerializeField] GameObject[] playerUI = null;

    //Le champs UI pour la fenetre de controles
    [SerializeField] GameObject[] ChangeableKeys;
    /// <summary>
    /// While this is active a key capture is under way: Update ignores Pause and Action, and
    /// OnGetKey and OnGetAxis turn it off when the capture ends.
    /// </summary>
    [SerializeField] GameObject rayCatcherWhenInputWaiting = null;
    /// <summary>
    /// One image per ChangeableKeys row, showing a gamepad button sprite next to or instead of the
    /// text label.
    /// </summary>
    [SerializeField] GameObject[] buttonImages;
    /// <summary>
    /// Sprites picked by buttDict values; index 0 is the one UpdateLayoutButtonsUI sets on movement
    /// rows, and SetKeyImageFromstring treats 0 as no image.
    /// </summary>
    [SerializeField] Sprite[] buttonSprites;
    /// <summary>
    /// Arrow placed to the left of the selected button; shown only while player one uses a gamepad.
    /// </summary>
    [SerializeField] GameObject selector = null;
    [SerializeField] GameObject controllerField = null;
    [SerializeField] GameObject splitBar = null;
    [SerializeField] GameObject signTextField = null;

    //Les fichiers sauvegardes
    [SerializeField] GameObject[] saveFiles;

    /*
     * Varaibles gérant crosshair et UI
     */
    PlayerController playConMage;
    /// <summary>
    /// Both are found in Start by PlayerController.id, 'M' and 'G'; UpdateUI leaves health and
    /// portraits alone until both are set.
    /// </summary>
    PlayerController playConWarrior;
    [SerializeField] Sprite[] protraitSprites = null;

    /*
     * Variables du PostGame (partie de fin de niveau)
     */
    [SerializeField] Sprite[] classifiedSprites = null;
    /// <summary>
    /// Five entries for the end-of-level screen: 0 level name, 1 time, 2 score, 3 grade, 4 the
    /// continue button whose child Image carries the language sprite.
    /// </summary>
    [SerializeField] GameObject[] eol_fields;

    /*
     * Variables gérant la navigation menu pour la manette
     */
    [SerializeField] EventSystem evSys = null;
    [SerializeField] AudioMixer audioMixer = null;

    //Variables gérant la creation des touches avec AxisConfig
    InputMapper IM = null;

    /// <summary>
    /// -1 means no answer is pending; otherwise it holds a ValidationAnswer set by Validation(int)
    /// just before the origin method is called again, and each such method resets it to -1.
    /// </summary>
    int validate = -1;
    /// <summary>
    /// A ValidationFrom value naming the method that opened the current confirmation box.
    /// </summary>
    int valideFrom = -1;
    /// <summary>
    /// Shared by two flows: the save slot waiting for overwrite confirmation, and the player being
    /// rebound (1 or 2) on the KeyConfig screen; -1 when neither is running.
    /// </summary>
    int savingTo = -1;
    /// <summary>
    /// Time.timeScale saved when the game pauses and put back by PauseToResume.
    /// </summary>
    float timeSpeed = 1;
    /// <summary>
    /// Seconds left before the tutorial sign hides; counts down only while unpaused.
    /// </summary>
    float timeTuto = 0;

    /// <summary>
    /// Countdown after ExitSign before the sign field hides; its start value of 0.001 makes a field
    /// left active without ReadSign hide on the next frame.
    /// </summary>
    float sign_lerpTimer = 0.001f;
    bool sign_Reader = false;

    /// <summary>
    /// Set by any option change; while true, leaving Options asks whether to keep the changes.
    /// </summary>
    bool changedOptions = false;

    /// <summary>
    /// Local copy of GameManager.instance.paused, synced at the top of Update and written back
    /// whenever this script pauses or resumes.
    /// </summary>
    bool paused = false;

    /// <summary>
    /// True once the defeat or win screen is up; Update then stops pause handling and the player
    /// UI, and StampReport acts only while it is set.
    /// </summary>
    bool specialCondition = false;
    /// <summary>
    /// Choice carried to RestartLevel: true restarts the level from its beginning, false reloads
    /// the auto save.
    /// </summary>
    bool restarting = false;

    /// <summary>
    /// Set in Update when Pause or Action is pressed on the end-of-level screen; makes
    /// EndOfLevelSceen stop waiting and counting and write the final values at once.
    /// </summary>
    bool skipStamp = false;

    /// <summary>
    /// Scale of end-of-level fields 0 to 3, grown to 1 by AnimatingEndOfLevel.
    /// </summary>
    float eol_lerpTimer = 0.001f;
    bool eol_finished = false;

    //Transition d'ouverture de zone, dépend d'un valeur de transition (au lieu d'un IEnumerator)
    bool transitioning = false;
    /// <summary>
    /// Set when the scene is about to be left or the win screen opens; Update then skips everything
    /// except the end-of-level skip check.
    /// </summary>
    bool transitionOut = false;
    /// <summary>
    /// Fade progress from 0 to 1 in TransitionState; transitionSpeed is how much it gains per
    /// second of fixed step.
    /// </summary>
    float transition;
    float transitionSpeed = 3;

    /// <summary>
    /// Index of the screen last faded in; Validation uses it to put the gamepad selection back.
    /// </summary>
    int stateActive = 0; //Le nom de la zone active

    /// <summary>
    /// Original alpha of each Image in the screen being faded, read before the fade and written
    /// back after, so a faded screen keeps its authored transparency the next time it opens.
    /// </summary>
    float[] transparancy = null;
    Image[] images = null;//Les images (trouvé) du menu pause

    /// <summary>
    /// Time since the controller message was shown; Update hides controllerField once this reaches
    /// 1, and ShowController restarts it.
    /// </summary>
    float connected_lerpTimer = 1;

    /*
     * Variables pour bouger sur le menu pause
     */
    int changingKey = -1;
    /// <summary>
    /// changingKey is the MainLayoutKeys row being captured and oldButton its label before it was
    /// replaced with "...", put back when a capture is refused or empty.
    /// </summary>
    string oldButton = string.Empty;

    string completePath = string.Empty;
    /// <summary>
    /// The {0} is filled by string.Format with a slot index in PauseToSave and SaveToFile, or with
    /// "Auto" in RestartLevel, after Start prefixes Application.persistentDataPath.
    /// </summary>
    readonly string pathTemplate = "\\Save\\Game_SaveFile_{0}.dat";

    /*
     * Les differents attributs de configuration pour les commandes manettes et clavier
     */
    ControllerType contOne;
    ControllerType contTwo;

    /// <summary>
    /// Player configs and controller types read from InputManager by UpdateConfigUI and edited by
    /// the ControlConfig screen.
    /// </summary>
    InputConfig playOne;
    InputConfig playTwo;

    /// <summary>
    /// A duplicate of the rebound player's config, so key edits stay apart from playOne or playTwo
    /// until LayoutToConfig saves them.
    /// </summary>
    InputConfig changingConfig;
    /// <summary>
    /// Player whose layout is being edited; PlayerID.Three means no layout screen is open.
    /// </summary>
    PlayerID changingID = PlayerID.Three;

    //Le dictionnaire des boutons pour la manette
    readonly Dictionary<string, int> buttDict = new Dictionary<string, int>()
    {
        {"Axis_APad", 0},
        {"Axis_DPad", 1},
        {"Axis_9", 3},
        {"Axis_10", 2},
        {"Butt_0", 4},
        {"Butt_1", 5},
        {"Butt_2", 6},
        {"Butt_3", 7},
        {"Butt_4", 8},
        {"Butt_5", 9},
        {"Butt_6", 10},
        {"Butt_7", 11},
        {"Butt_8", 0},
        {"Butt_9", 0},
    };

    /*
     * L'animation du changement d'ouverture
     */
    private IEnumerator TransitionState(int _exit, int _enter)
    {
        // Runs only when no other transition is in progress; a second StateChange during a fade
        // falls to the yield break below.
        if (evSys != null && !transitioning)
        {
            transitioning = true;

            //On desactive la navigation de bouton (TRES IMPORTANT)*****************
            evSys.enabled = false;
            // Navigation and selection are cleared so a held input cannot click a button on a
            // screen that is fading.
            evSys.SetSelectedGameObject(null);
            selector.SetActive(false);
            //**********************************************************************

            //Code permettant de degenerer les canvas precedents avec une transition d'1 tiers de seconde
            if (_exit >= 0 && _exit < screenModes.Length)
            {
                // An exit index outside screenModes, such as -1, skips the fade-out and only the
                // entry part runs.
                images = screenModes[_exit].GetComponentsInChildren<Image>();

                transparancy = new float[images.Length];
                for (int i = 0; i < images.Length; i++)
                {
                    transparancy[i] = images[i].color.a;
                }

                transition = 0;
                while (transition < 1)
                {
                    // The step uses the fixed step rather than the frame time, once per rendered
                    // frame: with a fixed step of 0.02 s, transition gains 0.06 a frame and the
                    // fade takes 17 frames.
                    transition += Time.fixedUnscaledDeltaTime * transitionSpeed;
                    for (int i = 0; i < images.Length; i++)
                    {
                        if (images[i] != null)
                        {
                            images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, (1 - transition) * transparancy[i]);
                        }
                    }
                    // Texts are looked up again each frame and faded to full transparency, while
                    // images fade relative to their own saved alpha.
                    Text[] resTextGar = screenModes[_exit].GetComponentsInChildren<Text>();
                    foreach (Text item in resTextGar)
                    {
                        item.color = new Color(item.color.r, item.color.g, item.color.b, 1 - transition);
                    }

                    yield return null;
                }

                // After the fade, images get their saved alpha back and texts alpha 1 before the
                // screen is turned off, so it is whole when shown again.
                for (int i = 0; i < images.Length; i++)
                {
                    if (images[i] != null)
                    {
                        images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, transparancy[i]);
                    }
                }
                Text[] resText = screenModes[_exit].GetComponentsInChildren<Text>();
                foreach (Text item in resText)
                {
                    item.color = new Color(item.color.r, item.color.g, item.color.b, 1);
                }

                screenModes[_exit].SetActive(false);
            }

            //On fait un petit temps d'arret pour ne pas confondre le input du facile/difficile
            //avec le bouton de validation
            yield return new WaitForSecondsRealtime(0.1f);

            //Code spécialle pour ajuster le texte de validation à la moindre ouverture de l'UI
            if (_enter == (int)Screens.Validation)
            {
                // The prompt depends on where the box came from: ValSave when leaving Options,
                // ValExit for every other origin.
                Localizer loc = screenModes[_enter].GetComponentInChildren<Localizer>();
                if (_exit == (int)Screens.Options)
                {
                    loc.SetNewText("ValSave");
                }
                else
                {
                    loc.SetNewText("ValExit");
                }
            }

            if (_enter >= 0 && _enter < screenModes.Length)
            {
                // stateActive changes only here, after the exit fade and the short pause, so
                // during that time it still names the old screen.
                stateActive = _enter;
                screenModes[_enter].SetActive(true);
                images = screenModes[_enter].GetComponentsInChildren<Image>();

                transparancy = new float[images.Length];
                for (int i = 0; i < images.Length; i++)
                {
                    transparancy[i] = images[i].color.a;
                }

                // Same fade as above in reverse: each image rises from 0 to its saved alpha and
                // texts from 0 to 1.
                transition = 0;
                while (transition < 1)
                {
                    transition += Time.fixedUnscaledDeltaTime * transitionSpeed;
                    for (int i = 0; i < images.Length; i++)
                    {
                        if (images[i] != null)
                        {
                            images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, transition * transparancy[i]);
                        }
                    }

                    Text[] resText = screenModes[_enter].GetComponentsInChildren<Text>();
                    foreach (Text item in resText)
                    {
                        item.color = new Color(item.color.r, item.color.g, item.color.b, transition);
                    }
                    yield return null;
                }

                for (int i = 0; i < images.Length; i++)
                {
                    if (images[i] != null)
                    {
                        images[i].color = new Color(images[i].color.r, images[i].color.g, images[i].color.b, transparancy[i]);
                    }
                }

                Text[] resText2 = screenModes[_enter].GetComponentsInChildren<Text>();
                foreach (Text item in resText2)
                {
                    item.color = new Color(item.color.r, item.color.g, item.color.b, 1);
                }
            }

            // Cleared before the selection is set so the next StateChange can start.
            transitioning = false;

            //On reactive la navigation de bouton (TRES IMPORTANT)*****************
            evSys.enabled = true;

            // With a gamepad, the first Button of the new screen is selected so navigation has a
            // start point; keyboard play gets no selection.
            if (InputManager.Instance.GetInputController(PlayerID.One) == ControllerType.Gamepad)
            {
                selector.SetActive(true);
                evSys.SetSelectedGameObject(screenModes[_enter].GetComponentInChildren<Button>().gameObject);

                RectTransform rectTrans = evSys.currentSelectedGameObject.GetComponent<RectTransform>();
                // Example: a button 400 wide at screen height 1080 with a selector 50 wide gives
                // 200 × 0.5625 + 50 = 162.5 units left of the button's position.
                float posSelector = rectTrans.sizeDelta.x / 2;
                posSelector *= (float)Screen.height / 1920;
                posSelector += selector.GetComponent<RectTransform>().sizeDelta.x;
                selector.transform.position = rectTrans.position - new Vector3(posSelector, 0, 0);
            }
            //**********************************************************************
        }
        else
        {
            yield break;
        }
    }

    /*
     * Le fonctionnement du menu post Niveau
     */
    private IEnumerator EndOfLevelSceen()
    {
        // Needs at least five fields; with fewer, the coroutine ends without showing anything.
        if (eol_fields.Length > 4)
        {
            skipStamp = false;
            /*
             * Quelques stamps d'attente après les points
             */
            for (int i = 1; i < 4; i++)
            {
                eol_fields[i].SetActive(true);
                eol_fields[i].GetComponent<Text>().text = string.Empty;
            }

            // The continue button stays disabled until the grade is written, and its sprite
            // follows the language index, falling back to sprite 0 when no sprite exists for that
            // language.
            eol_fields[4].GetComponent<Button>().interactable = false;
            int nbLanguage = (int)Option_Values.GetLanguage();
            if (nbLanguage < classifiedSprites.Length)
            {
                eol_fields[4].GetComponentInChildren<Image>().sprite = classifiedSprites[nbLanguage];
            }
            else
            {
                eol_fields[4].GetComponentInChildren<Image>().sprite = classifiedSprites[0];
            }

            // skipStamp was reset above with no yield since, so this first 2-second wait always
            // runs.
            if (!skipStamp)
            {
                yield return new WaitForSecondsRealtime(2);
            }

            // Game time is stopped only after the 2-second wait, so the world keeps moving during
            // it; every later wait is real-time.
            Time.timeScale = 0;

            //On charge le message disant le niveau que l'on a fini
            eol_fields[0].SetActive(true);
            // The active scene's name is used as the Localizer key for the level title.
            eol_fields[0].GetComponent<Localizer>().SetNewText(SceneManager.GetActiveScene().name);
            if (!skipStamp)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }

            //On charge le timer obtenu dans ce niveau
            GameManager.instance.time = ValueManager.instance.timePlayed;

            if (!skipStamp)
            {
                //On démare le calcul des timers faisant l'addition entre
                //le temps obtenu dans ce niveau + le temps des autres niveaux précedents
                int timeTaken = (int)ValueManager.instance.timePlayed;
                // Counts one second per frame from 0 up to the level time, shown next to the
                // previous levels' time: 90 s takes 91 frames. Once skip is pressed the yields
                // stop, so the loop finishes within that frame.
                int timeText = 0;
                while (timeText <= timeTaken)
                {
                    eol_fields[1].GetComponent<Text>().text = CalculateTimeIntoHMS(timeText) + " + " + CalculateTimeIntoHMS(GameManager.instance.levelStartTime);
                    timeText++;
                    if(!skipStamp)
                    {
                        yield return null;
                    }
                }
            }
            // Written in every case so a skipped count still ends on the exact time.
            eol_fields[1].GetComponent<Text>().text = CalculateTimeIntoHMS(ValueManager.instance.timePlayed) + " + " + CalculateTimeIntoHMS(GameManager.instance.levelStartTime);
            //***************************************************

            //On enregistre le score obenu dans le niveau
            float totalScore = GameManager.instance.score + GameManager.instance.ComputeScoreTime();

            //On ajoute le temps du niveau au temps du niveau précédent et l'enregistre 
            GameManager.instance.levelStartTime += ValueManager.instance.timePlayed;
            // Adds this level's time into the running total and copies it to
            // ValueManager.levelTime, the value SaveToFile stores as levelStartTimer.
            ValueManager.instance.levelTime = GameManager.instance.levelStartTime;

            //On fait un petit temps d'arret pour voir le "TimeTaken" + "levelStartTime"
            if (!skipStamp)
            {
                yield return new WaitForSecondsRealtime(1);
            }
            // After a one-second pause the field switches to the new running total alone.
            eol_fields[1].GetComponent<Text>().text = CalculateTimeIntoHMS(GameManager.instance.levelStartTime);
            if (!skipStamp)
            {
                yield return new WaitForSecondsRealtime(0.5f);
            }

            if (!skipStamp)
            {
                //On démare le calcul des score faisant l'addition entre
                //le score obtenu dans ce niveau + le score des niveaux précedents
                int scoreMax = (int)totalScore;
                // Same frame-by-frame count for the score, one point per frame up to the integer
                // part of totalScore.
                int scoreLerp = 0;
                while (scoreLerp <= scoreMax)
                {
                    eol_fields[2].GetComponent<Text>().text = scoreLerp.ToString();
                    scoreLerp++;
                    if(!skipStamp)
                    {
                        yield return null;
                    }
                }
            }
            eol_fields[2].GetComponent<Text>().text = Mathf.FloorToInt(totalScore).ToString();
            //***************************************************
            //On fait un petit temps d'arret pour voir le "scoreTaken" + "score"
            if (!skipStamp)
            {
                yield return new WaitForSecondsRealtime(0.3f);
            }

            //On enregistre le score obenu dans le niveau ET les anciens niveaux
            Grade grade = GameManager.instance.ComputeGrade(totalScore);
            // The grade comes from GameManager.ComputeGrade with the same total; only then does
            // the continue button become usable.
            eol_fields[3].GetComponent<Text>().text = grade.ToString();

            //On enregistre la note obenu dans le niveau ET les anciens niveaux
            eol_fields[4].GetComponent<Button>().interactable = true;

            //Et les boutons du permetant de quitter le niveau sont disponible
        }

        yield return null;
    }

    private void OnEnable()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        // Options are loaded first so sliders, dropdowns and mixer volumes match the saved
        // settings, then changedOptions is cleared so the scene starts with no pending option
        // change.
        LoadFromValues();
        changedOptions = false;

        eol_finished = false;
        transitionOut = false;

        // Time runs at normal speed at scene start, whatever the previous scene left.
        Time.timeScale = 1;

        //Si on a la chance qu'il y ai pas un System pour la manette d'attribué, on le retrouve dans la scène
        if (evSys == null)
        {
            // Falls back to a scene object named EventSystem when none was assigned; evSys may
            // still be null after this.
            GameObject resAdd = GameObject.Find("EventSystem");
            if (resAdd != null)
            {
                evSys = resAdd.GetComponent<EventSystem>();
            }
        }

        // Captured keys and axes arrive through these events after LayoutToChangeKey asks
        // InputMapper for one; OnDestroy removes the handlers.
        IM = GameObject.FindObjectOfType<InputMapper>();
        if (IM != null)
        {
            IM.KeyPressed += OnGetKey;
            IM.AxisPressed += OnGetAxis;
        }

        /*
         * Pour tous les scripts dépendant des InputManager, on implémente les events de Disconnect, Reconnect et FirstConnect
         */
        InputManager.Instance.PlugAndPlayHandler.GamepadDisconnected += OnDisconnectGamepad;
        InputManager.Instance.PlugAndPlayHandler.GamepadReConnected += OnReconnectGamepad;
        InputManager.Instance.PlugAndPlayHandler.GamepadFirstConnected += OnFirstConnectionOfGamepad;

        
        // With exactly five fields, the four result lines are hidden and the continue button
        // disabled until the end-of-level screen runs.
        if(eol_fields.Length == 5)
        {
            for (int i = 0; i < 4; i++)
            {
                eol_fields[i].SetActive(false);
            }
            eol_fields[4].GetComponent<Button>().interactable = false;
        }


        // Keeps the first controller with id 'M' and the first with id 'G'; later matches are
        // ignored.
        PlayerController[] playCon = GameObject.FindObjectsOfType<PlayerController>();
        foreach (PlayerController item in playCon)
        {
            if(playConMage == null)
            {
                if (item.id == 'M')
                {
                    playConMage = item;
                }
            }
            
            if (playConWarrior == null)
            {
                if (item.id == 'G')
                {
                    playConWarrior = item;
                }
            }
        }
        // Health from a checkpoint file is applied only when both heroes were found.
        if (playConMage && playConWarrior && GameManager.instance.checkpointFile != null)
        {
            playConMage.SetLife(GameManager.instance.checkpointFile.healthMage);
            playConWarrior.SetLife(GameManager.instance.checkpointFile.healthWarrior);
        }
        
        // Level 1 at checkpoint 0 plays the cinematic when one is present and enabled, keeping the
        // game paused for it; the index passed is 0 when starting as mage, else 1.
        if(ValueManager.instance.level == 1 && ValueManager.instance.checkpoint == 0)
        {
            CinematicManager camSequence = GameObject.FindObjectOfType<CinematicManager>();
            if (camSequence != null && camSequence.enabled == true)
            {
                GameManager.instance.paused = true;
                paused = GameManager.instance.paused;

                camSequence.StartCinematic(GameManager.instance.startAsMage ? 0 : 1);
            }
            else
            {
                // Without a cinematic, the starting hero is set up: in multiplayer by setting
                // IsActif directly, in solo by calling Switch on both heroes when not starting as
                // mage; a mage start in solo changes nothing.
                if(!GameManager.instance.startAsMage)
                {
                    if(GameManager.instance.isMultiplayer)
                    {
                        playConWarrior.IsActif = true;
                        playConMage.IsActif = false;
                    }
                    else
                    {
                        playConMage.Switch();
                        playConWarrior.Switch();
                    }
                    
                }
                else
                {
                    if(GameManager.instance.isMultiplayer)
                    {
                        playConMage.IsActif = true;
                        playConWarrior.IsActif = false;
                    }
                }

                GameManager.instance.paused = false;
                paused = GameManager.instance.paused;
            }
        }
        else
        {
            // Every other level or checkpoint sets up the starting hero the same way and starts
            // unpaused.
            if (!GameManager.instance.startAsMage)
            {
                if (GameManager.instance.isMultiplayer)
                {
                    playConWarrior.IsActif = true;
                    playConMage.IsActif = false;
                }
                else
                {
                    playConMage.Switch();
                    playConWarrior.Switch();
                }
            }
            else
            {
                if (GameManager.instance.isMultiplayer)
                {
                    playConMage.IsActif = true;
                    playConWarrior.IsActif = false;
                }
            }
            GameManager.instance.paused = false;
            paused = GameManager.instance.paused;
        }

        // Only the cinematic path reaches here paused, and the Hidden screen stays off while it
        // plays.
        if(paused)
        {
            screenModes[(int)Screens.Hidden].SetActive(false);
        }

        completePath = Application.persistentDataPath + pathTemplate;
    }

    private void OnDestroy()
    {
        // Removes every handler Start added, so a destroyed menu no longer receives captured keys
        // or gamepad events.
        if (IM != null)
        {
            IM.KeyPressed -= OnGetKey;
            IM.AxisPressed -= OnGetAxis;
        }

        if (InputManager.Instance != null)
        {
            InputManager.Instance.PlugAndPlayHandler.GamepadDisconnected -= OnDisconnectGamepad;
            InputManager.Instance.PlugAndPlayHandler.GamepadReConnected -= OnReconnectGamepad;
            InputManager.Instance.PlugAndPlayHandler.GamepadFirstConnected -= OnFirstConnectionOfGamepad;
        }
    }

    /*
     * Fonction Update, se produisant en continue
     */
    private void Update()
    {
        // While transitionOut is set, only the skip check at the end of Update still runs.
        if(!transitionOut)
        {
            // Pulls the pause state from GameManager each frame, so a pause set elsewhere is
            // followed here.
            if (paused != GameManager.instance.paused)
            {
                paused = GameManager.instance.paused;
            }

            //On gere l'affichage de l'UI du sign
            if (!sign_Reader && signTextField != null && signTextField.activeSelf)
            {
                // Counts down only while no sign is being read; ExitSign starts it at 2, so the
                // field hides about two seconds later.
                sign_lerpTimer -= Time.deltaTime;
                if (sign_lerpTimer <= 0.001f)
                {
                    signTextField.SetActive(false);
                }
            }

            //On fait suivre le selecteur en fonction du bouton selectionné
            if (selector.activeSelf && evSys != null && evSys.currentSelectedGameObject != null)
            {
                // The selector sits half the button's width plus 110 to its left, scaled by
                // Screen.height / 1920, and objects with no width get 230 more. Example: width 400
                // at height 1080 gives (200 + 110) × 0.5625 = 174.4.
                RectTransform rectTransOne = evSys.currentSelectedGameObject.GetComponent<RectTransform>();
                float posSelectorOne = rectTransOne.sizeDelta.x / 2;
                if (posSelectorOne <= 0.1f)
                {
                    posSelectorOne += 230;
                }
                posSelectorOne += 110;
                posSelectorOne *= (float)Screen.height / 1920;

                float distPosSelector = Vector3.Distance(selector.transform.position, rectTransOne.position - new Vector3(posSelectorOne, 0, 0));
                // The selector is not moved while it sits within 5 pixels of its place beside the
                // selected object.
                if (distPosSelector > 5)
                {
                    selector.transform.position = rectTransOne.position - new Vector3(posSelectorOne, 0, 0);
                }
            }

            //On gere l'effet du "controller connected" car on ne la lit pas quand on est pause
            if (!specialCondition)
            {
                // The controller message hides after one second of Time.deltaTime; while timeScale
                // is 0, deltaTime is 0 and this timer stands still.
                if (connected_lerpTimer < 1)
                {
                    connected_lerpTimer += Time.deltaTime;
                }
                else
                {
                    if (controllerField != null && controllerField.activeSelf)
                    {
                        controllerField.SetActive(false);
                    }
                }

                // Player UI refresh, play time and the tutorial countdown run only outside pause,
                // and timePlayed grows with scaled time.
                if (!paused)
                {
                    //Si on est en mode multijoueur, on active les images victoires/défaites des joueurs
                    UpdateUI();

                    //On update le time pendant qu'on est hors pause
                    if (ValueManager.instance != null)
                    {
                        ValueManager.instance.timePlayed += Time.deltaTime;
                    }

                    //On gere le timer du tuto text
                    if (tutoSign.activeSelf)
                    {
                        if (timeTuto > 0)
                        {
                            timeTuto -= Time.deltaTime;
                        }
                        else
                        {
                            tutoSign.SetActive(false);
                        }
                    }
                }

                /*
                 * Code pour sortir du menu pause à partir du jeu (n'existait pas avant)
                 */
                if (!rayCatcherWhenInputWaiting.activeSelf)
                {
                    // Either player's Pause button toggles pause through PauseGame(false), but not
                    // while a key capture waits for input.
                    if (InputManager.GetButtonDown(PlayerID.One, "Pause") ||
                        InputManager.GetButtonDown(PlayerID.Two, "Pause"))
                    {
                        PauseGame(false);
                    }
                }

                if (paused)
                {
                    // Action from either player clicks the selected button, acting as submit for
                    // gamepad navigation.
                    if (!rayCatcherWhenInputWaiting.activeSelf && (InputManager.GetButtonDown(PlayerID.One, "Action")
                        || InputManager.GetButtonDown(PlayerID.Two, "Action")))
                    {
                        GameObject subBut = evSys.currentSelectedGameObject;
                        if (subBut != null)
                        {
                            RectTransform subrectTransOne = subBut.GetComponent<RectTransform>();
                            float subposSelectorOne = subrectTransOne.sizeDelta.x / 2;

                            // The click is refused during a fade, while a confirmation answer is
                            // being processed, during a key capture, or when the selected object
                            // has no width.
                            if (!transitioning && validate == -1 && !rayCatcherWhenInputWaiting.activeSelf && subposSelectorOne > 0.001f)
                            {
                                Button resBut = subBut.GetComponent<Button>();

                                if (resBut != null)
                                {
                                    resBut.onClick.Invoke();
                                }
                            }
                        }

                    }
                }
            }
            //On attend juste l'input de continue du postGame... si il est active
            else
            {
                // After a win or defeat, only the end-of-level animation is driven here.
                if (screenModes[(int)Screens.EndOfLevel].activeSelf)
                {
                    AnimatingEndOfLevel();
                }
                else if (screenModes[(int)Screens.Defeat].activeSelf)
                {
                }
            }
        }

        // This check sits outside the transitionOut guard, so the results screen can still be
        // skipped after WinCondition has set transitionOut.
        if (screenModes[(int)Screens.EndOfLevel].activeSelf && !skipStamp)
        {
            if (InputManager.GetButtonDown(PlayerID.One, "Pause") || 
                InputManager.GetButtonDown(PlayerID.One, "Action") || 
                InputManager.GetButtonDown(PlayerID.Two, "Pause") || 
                InputManager.GetButtonDown(PlayerID.Two, "Action"))
            {
                skipStamp = true;
            }
        }
    }

    /*
     * Fonction SetActive pour la pause
     */
    public void PauseToResume()
    {
        // Leaves pause: restores the time scale saved by PauseGame, hides and locks the cursor,
        // clears the selection and swaps the Pause screen for the Hidden one.
        paused = false;
        Time.timeScale = timeSpeed;
        Cursor.visible = paused;
        Cursor.lockState = CursorLockMode.Locked;

        if (evSys != null)
        {
            evSys.SetSelectedGameObject(null);
        }

        GameManager.instance.paused = paused;
        selector.SetActive(false);

        screenModes[(int)Screens.Pause].SetActive(paused);
        screenModes[(int)Screens.Hidden].SetActive(!paused);
    }

    public void PauseToRestart(bool _fromBeginning)
    {
        // Two-step: the first call, with validate at -1, opens the confirmation box;
        // Validation(int) then calls again with restarting itself, so the choice made on the first
        // call is kept.
        restarting = _fromBeginning;

        //Par defaut
        if (validate == -1)
        {
            valideFrom = (int)ValidationFrom.Restart;
            StateChange((int)Screens.Pause, (int)Screens.Validation);

            cancelButton.SetActive(false);
        }
        //On recupere la reponse du joueur
        else
        {
            StateChange((int)Screens.Options, (int)Screens.Pause);

            // On Yes the menu is closed first, then RestartLevel loads the scene; any other answer
            // only resets validate.
            if (validate == (int)ValidationAnswer.Yes)
            {
                specialCondition = false;

                //On fait correspondre le menu pause sur l'etat "Sans pause"
                PauseToResume();

                RestartLevel();
            }

            validate = -1;
        }
    }

    /*
     * Fonction SetActive pour la sauvegarde de fichier
     */
    public void PauseToSave()
    {
        // Opens the Save screen and shows only slots whose file exists, filled from that file's
        // JSON; a missing file hides its slot.
        StateChange((int)Screens.Pause, (int)Screens.Save);

        for (int i = 0; i < saveFiles.Length; i++)
        {
            // Example: slot 2 formats the path with 2 in place of {0}.
            string resPart = string.Format(completePath, i);

            if (StreamHelper.FileExist(resPart))
            {
                string resRead = StreamHelper.ReadFile(resPart);
                SaveFile resSave = JsonUtility.FromJson<SaveFile>(resRead);

                saveFiles[i].SetActive(true);
                UpdateSaveBlock(resSave, i);
            }
            else
            {
                saveFiles[i].SetActive(false);
            }
        }
    }

    /*
     * Fonction SetActive pour les options
     */
    public void PauseToOptions()
    {
        StateChange((int)Screens.Pause, (int)Screens.Options);
    }

    /*
     * Fonction SetActive pour le menu principal
     */
    public void PauseToMainMenu()
    {
        //Par defaut
        if (validate == -1)
        {
            // Two-step like PauseToRestart; Yes unpauses, frees the cursor and loads scene index
            // 1, any other answer goes back to the Pause screen.
            valideFrom = (int)ValidationFrom.MainMenu;
            StateChange((int)Screens.Pause, (int)Screens.Validation);

            cancelButton.SetActive(false);
        }
        //On recupere la reponse du joueur
        else
        {
            if (validate == (int)ValidationAnswer.Yes)
            {
                paused = false;
                specialCondition = false;

                Cursor.lockState = CursorLockMode.None;
                Time.timeScale = timeSpeed;
                Cursor.visible = paused;
                GameManager.instance.paused = paused;

                // Set before loading so Update stops handling input while the scene loads.
                transitionOut = true;

                SceneLoader.LoadLevelAsync(1);
            }
            else
            {
                StateChange(-1, (int)Screens.Pause);
            }

            validate = -1;
        }
    }

    /*
     * Fonction SetActive pour quitter le jeu
     */
    public void PauseToExit()
    {
        //Par defaut
        if (validate == -1)
        {
            // Two-step; Yes calls Application.Quit, which has no effect inside the editor, and any
            // other answer returns to Pause.
            valideFrom = (int)ValidationFrom.Exit;
            StateChange((int)Screens.Pause, (int)Screens.Validation);

            cancelButton.SetActive(false);
        }
        //On recupere la reponse du joueur
        else
        {
            if (validate == (int)ValidationAnswer.Yes)
            {
                Application.Quit();
            }
            else
            {
                StateChange(-1, (int)Screens.Pause);
            }

            validate = -1;
        }
    }

    /*
     * Fonction SetActive pour retourn en pause
     */
    public void SaveToBack()
    {
        //En soit, on a plus besoin du "validate" ici
        for (int i = 0; i < saveFiles.Length; i++)
        {
            // Hides all slot blocks so PauseToSave rebuilds them from the files next time.
            saveFiles[i].SetActive(false);
        }

        StateChange((int)Screens.Save, (int)Screens.Pause);
    }

    /*
     * Fonction SetActive pour sauvegarder dans un fichier,
     * mais avec une validation de la part du joueur, le fichier ecrase définitivement celui déjà existant
     */
    public void SaveToFile(int _nbFile)
    {
        //Mesure de sécurité pour pas depasser le nombre de fichier disponible
        if (_nbFile >= 0 && _nbFile < saveFiles.Length)
        {
            //Par defaut
            if (validate == (int)ValidationAnswer.Yes || !saveFiles[_nbFile].activeSelf)
            {
                // Writes when the answer is Yes or the slot is empty; an empty slot is shown first
                // so UpdateSaveBlock fills a visible block.
                if (!saveFiles[_nbFile].activeSelf)
                {
                    saveFiles[_nbFile].SetActive(true);
                }
                // The file holds level, checkpoint, play time, the total time of earlier levels
                // and both heroes' health, all taken from ValueManager.
                SaveFile saveToFile = new SaveFile()
                {
                    level = ValueManager.instance.level,
                    checkpoint = ValueManager.instance.checkpoint,

                    timer = ValueManager.instance.timePlayed,
                    levelStartTimer = ValueManager.instance.levelTime,

                    healthMage = ValueManager.instance.healthMage,
                    healthWarrior = ValueManager.instance.healthWarrior
                };

                UpdateSaveBlock(saveToFile, _nbFile);

                // JsonUtility with pretty print on; PauseToSave reads it back with
                // JsonUtility.FromJson.
                string savingSomething = JsonUtility.ToJson(saveToFile, true);
                string fileName = string.Format(completePath, _nbFile);

                StreamHelper.WriteFile(fileName, savingSomething);
            }
            /*
             * Le fichier existe deja, on demande une validation avant de l'ecraser
             */
            else if (validate == -1 && saveFiles[_nbFile].activeSelf)
            {
                // An occupied slot asks first: the slot goes into savingTo and the Validation
                // screen is turned on directly, without a transition, so the Save screen stays
                // visible behind it.
                valideFrom = (int)ValidationFrom.Save;
                savingTo = _nbFile;
                screenModes[(int)Screens.Validation].SetActive(true);
            }
            //On recupere la validation qui envoie vers la fonction
            if (validate != -1)
            {
                // Any processed answer, Yes or No, clears the pending state; a No leaves the file
                // untouched.
                validate = -1;
                savingTo = -1;
            }
        }
    }

    /*
     * Fonction SetActive pour retourn en pause
     * mais avec une validation de la part du joueur, les options ne sont pas sauvegarder
     * Aux anciennes options
     */
    public void OptionsToMain()
    {
        //Par defaut, où on a pas fait de changement
        if (!changedOptions)
        {
            // Three cases: with no change, straight back to Pause; with a change and no answer
            // yet, the box opens with Cancel; with an answer, it is applied below.
            StateChange((int)Screens.Options, (int)Screens.Pause);
        }
        //En validanti un CANCEL, on retire le bouton et on demande si il veut vraiment faire ça
        else if (validate == -1)
        {
            valideFrom = (int)ValidationFrom.Options;
            StateChange((int)Screens.Options, (int)Screens.Validation);

            cancelButton.SetActive(true);
        }
        //On recupere la validation qui envoie vers la fonction
        else
        {
            if (validate != (int)ValidationAnswer.Cancel)
            {
                if (validate == (int)ValidationAnswer.Yes)
                {
                    // Yes keeps the current settings by saving them; No reloads the saved ones,
                    // undoing slider, dropdown and mixer changes.
                    SaveToValues();
                }
                else
                {
                    LoadFromValues();
                }
                StateChange((int)Screens.Options, (int)Screens.Pause);
                changedOptions = false;
            }
            else
            {
                // Cancel turns the Options screen back on, since opening the box faded it out, and
                // keeps changedOptions set.
                screenModes[(int)Screens.Options].SetActive(true);
            }

            validate = -1;
        }
    }

    /*
     * Fonction de changement de volume en fonction des input
     */
    public void OptionsToVolumeMute(int _slider)
    {
        //On actualise le fait qu'on a un changement dans les options
        changedOptions = true;

        //!!!Securité, car j'enregistre les sliders dans un tableau!!!
        if (_slider >= 0 && _slider < Option_Values.GetAudioNumber())
        {
            // Toggles mute for this channel; its slider is disabled while muted.
            Option_Values.MuteAudioVolume((Option_Values.AudioType)_slider);

            slidersOptions[_slider].interactable = !Option_Values.GetAudioStatus((Option_Values.AudioType)_slider);
        }
        /*
         * Faire correspondre les sliders de volumes avec les compteurs de l'AudioMix
         * On transforme le volume de base 0-20 en -80:logarythmique-20
         */
        float resValue = 0;
        float resVol = 0;
        // A muted channel is set to -80 dB on the mixer; otherwise the stored volume goes through
        // CalculateVolumePercentage. An index outside the four types matches no case.
        switch (_slider)
        {
            //Master
            case (int)Option_Values.AudioType.Master:
                if (Option_Values.GetAudioStatus(Option_Values.AudioType.Master))
                {
                    audioMixer.SetFloat("MasterVolume", -80);
                }
                else
                {
                    resValue = Option_Values.GetAudioVolume(Option_Values.AudioType.Master);
                    resVol = Option_Values.CalculateVolumePercentage(resValue);
                    audioMixer.SetFloat("MasterVolume", resVol);
                }
                break;
            //Music
            case (int)Option_Values.AudioType.Music:
                if (Option_Values.GetAudioStatus(Option_Values.AudioType.Music))
                {
                    audioMixer.SetFloat("MusicVolume", -80);
                }
                else
                {
                    resValue = Option_Values.GetAudioVolume(Option_Values.AudioType.Music);
                    resVol = Option_Values.CalculateVolumePercentage(resValue);
                    audioMixer.SetFloat("MusicVolume", resVol);
                }
                break;
            //Sound
            case (int)Option_Values.AudioType.Sound:
                if (Option_Values.GetAudioStatus(Option_Values.AudioType.Sound))
                {
                    audioMixer.SetFloat("SoundVolume", -80);
                }
                else
                {
                    resValue = Option_Values.GetAudioVolume(Option_Values.AudioType.Sound);
                    resVol = Option_Values.CalculateVolumePercentage(resValue);
                    audioMixer.SetFloat("SoundVolume", resVol);
                }
                break;
            //Voice
            case (int)Option_Values.AudioType.Voice:
                if (Option_Values.GetAudioStatus(Option_Values.AudioType.Voice))
                {
                    audioMixer.SetFloat("VoiceVolume", -80);
                }
                else
                {
                    resValue = Option_Values.GetAudioVolume(Option_Values.AudioType.Voice);
                    resVol = Option_Values.CalculateVolumePercentage(resValue);
                    audioMixer.SetFloat("VoiceVolume", resVol);
                }
                break;
            default:
                break;
        }
    }

    /*
     * Fonction de changement de volume en fonction du slider
     * correspondant dans le menu option
     */
    public void OptionsToVolumeChange(int _slider)
    {
        //On actualise le fait qu'on a un changement dans les options
        changedOptions = true;

        //!!!Securité, car j'enregistre les sliders dans un tableau!!!
        if (_slider >= 0 && _slider < Option_Values.GetAudioNumber())
        {
            // The slider value is passed to Option_Values as is, and the mixer then reads the
            // stored volume back.
            Option_Values.SetAudioVolume(_slider, slidersOptions[_slider].value);
        }

        /*
         * Faire correspondre les sliders de volumes avec les compteurs de l'AudioMix
         * On transforme le volume de base 0-20 en -80:logarythmique-20
         */
        float resValue = 0;
        float resVol = 0;
        switch (_slider)
        {
            //Master
            case (int)Option_Values.AudioType.Master:
                resValue = Option_Values.GetAudioVolume(Option_Values.AudioType.Master);
                resVol = Option_Values.CalculateVolumePercentage(resValue);
                audioMixer.SetFloat("MasterVolume", resVol);
                break;
            //Music
            case (int)Option_Values.AudioType.Music:
                resValue = Option_Values.GetAudioVolume(Option_Values.AudioType.Music);
                resVol = Option_Values.CalculateVolumePercentage(resValue);
                audioMixer.SetFloat("MusicVolume", resVol);
                break;
            //Sound
            case (int)Option_Values.AudioType.Sound:
                resValue = Option_Values.GetAudioVolume(Option_Values.AudioType.Sound);
                resVol = Option_Values.CalculateVolumePercentage(resValue);
                audioMixer.SetFloat("SoundVolume", resVol);
                break;
            //Voice
            case (int)Option_Values.AudioType.Voice:
                resValue = Option_Values.GetAudioVolume(Option_Values.AudioType.Voice);
                resVol = Option_Values.CalculateVolumePercentage(resValue);
                audioMixer.SetFloat("VoiceVolume", resVol);
                break;
            default:
                break;
        }
    }

    /*
     * Fonction de changement de volume en fonction de l'input
     * correspondant dans le menu option
     */
    public void OptionsToVolumeIncrement(int _slider, int _increment)
    {
        //On actualise le fait qu'on a un changement dans les options
        changedOptions = true;

        //!!!Securité, car j'enregistre les sliders dans un tableau!!!
        if (_slider >= 0 && _slider < Option_Values.GetAudioNumber())
        {
            // Slider.value is clamped to the slider's range, so stepping past an end stays at that
            // end.
            slidersOptions[_slider].value += _increment;

            OptionsToVolumeChange(_slider);
        }
    }
    public void OptionsToLanguages(int _value)
    {
        // Only a different value counts as a change, so reselecting the current language does not
        // bring up the confirmation.
        if ((int)Option_Values.GetLanguage() != _value)
        {
            changedOptions = true;
            Option_Values.SetLanguage(_value);
        }
    }
    public void OptionsToDifficulty(int _value)
    {
        // Same rule as for language: reselecting the current difficulty is not a change.
        if ((int)Option_Values.GetDifficulty() != _value)
        {
            changedOptions = true;
            Option_Values.SetDifficulty(_value);
        }
    }

    /*
     * Pour le moment disponible pour les "windows"
     */
    public void OptionsToResolutions(int _value)
    {
        // Only marks the options as changed.
        changedOptions = true;
    }

    public void OptionsToFullscreen(bool _toggle)
    {
        changedOptions = true;
    }

    /*
     * Fonction SetActive pour changer de controls
     * Ici, c'est la fenetre de custom du replay
     */
    public void OptionsToControlConfigs()
    {
        // Reads the live configs into the screen, including the controller toggles, before it
        // fades in.
        UpdateConfigUI(true);

        StateChange((int)Screens.Options, (int)Screens.ControlConfig);
    }

    public void ConfigToOptions()
    {
        // Both players' configs are saved under their current controller type on the way out.
        InputManager.Instance.SaveInputConfig(PlayerID.One, contOne);
        InputManager.Instance.SaveInputConfig(PlayerID.Two, contTwo);

        StateChange((int)Screens.ControlConfig, (int)Screens.Options);
    }

    /*
     * Fonction pour Slider pour changer la sensité des axes
     */
    public void ConfigToChangeSensitivity(int _player)
    {
        Slider[] sliders = screenModes[(int)Screens.ControlConfig].GetComponentsInChildren<Slider>();

        // Slider value becomes sensitivity times 0.4 on keyboard and times 5 on gamepad, for both
        // camera axes. Example: slider 2 gives 0.8 or 10; UpdateConfigUI divides by the same
        // factor.
        float valueMultiplier = 0.4f;

        if (_player == 1 && sliders[0] != null)
        {
            if (contOne == ControllerType.Gamepad)
            {
                valueMultiplier = 5;
            }

            playOne.Axes["CamHorizontal"].sensitivity = sliders[0].value * valueMultiplier;
            playOne.Axes["CamVertical"].sensitivity = sliders[0].value * valueMultiplier;
        }
        else if (_player == 2 && sliders[1] != null)
        {
            if (contTwo == ControllerType.Gamepad)
            {
                valueMultiplier = 5;
            }

            playTwo.Axes["CamHorizontal"].sensitivity = sliders[1].value * valueMultiplier;
            playTwo.Axes["CamVertical"].sensitivity = sliders[1].value * valueMultiplier;
        }
    }

    /*
     * Fonction pour Dropdown pour changer la camera
     */
    public void ConfigToChangeAxis(int _axis)
    {
        // Dropdowns and sliders are found in hierarchy order, which must match the index order
        // used here.
        Dropdown[] dropdowns = screenModes[(int)Screens.ControlConfig].GetComponentsInChildren<Dropdown>();

        switch ((CamDirection)_axis)
        {
            case CamDirection.XOne:
                // Dropdown index 0 means not inverted, any other index inverted.
                playOne.Axes["CamHorizontal"].invert = Convert.ToBoolean(dropdowns[0].value);
                break;
            case CamDirection.YOne:
                playOne.Axes["CamVertical"].invert = Convert.ToBoolean(dropdowns[1].value);
                break;
            case CamDirection.XTwo:
                playTwo.Axes["CamHorizontal"].invert = Convert.ToBoolean(dropdowns[2].value);
                break;
            case CamDirection.YTwo:
                playTwo.Axes["CamVertical"].invert = Convert.ToBoolean(dropdowns[3].value);
                break;
            default:
                break;
        }
    }

    /*
     * Toggle pour changer de manette ou passer sur le clavier
     */
    public void ConfigToUseController1(bool _toggle)
    {
        // The config is saved under the old controller type first, then the other type's config is
        // loaded, so each device keeps its own layout.
        InputManager.Instance.SaveInputConfig(PlayerID.One, contOne);

        if (_toggle)
        {
            // Player one's controller also decides whether the menu selector is shown.
            selector.SetActive(true);
            contOne = ControllerType.Gamepad;
        }
        else
        {
            selector.SetActive(false);
            contOne = ControllerType.Keyboard;
        }

        InputManager.Instance.LoadInputConfig(PlayerID.One, contOne);

        // Refreshes sliders and dropdowns for the loaded config but leaves the toggles as they
        // are.
        UpdateConfigUI(false);
    }

    /*
     * Toggle pour changer de manette ou passer sur le clavier
     */
    public void ConfigToUseController2(bool _toggle)
    {
        // Same as ConfigToUseController1 for player two, without touching the selector.
        InputManager.Instance.SaveInputConfig(PlayerID.Two, contTwo);

        if (_toggle)
        {
            contTwo = ControllerType.Gamepad;
        }
        else
        {
            contTwo = ControllerType.Keyboard;
        }

        InputManager.Instance.LoadInputConfig(PlayerID.Two, contTwo);

        UpdateConfigUI(false);
    }

    /*
     * Fonction SetActive pour changer de controls
     * Ici, c'est la fenetre de custom du replay
     */
    public void ConfigToButtonLayout(int _player)
    {
        // _player is 0-based here: 0 edits player one (savingTo 1), any other value player two
        // (savingTo 2).
        savingTo = _player + 1;

        bool gamepad = false;

        if (savingTo == 1)
        {
            changingID = PlayerID.One;
            // Work is done on a duplicate, so leaving without saving leaves playOne as it was.
            changingConfig = InputConfig.Duplicate(playOne);

            gamepad = contOne == ControllerType.Gamepad;
        }
        else
        {
            changingID = PlayerID.Two;
            changingConfig = InputConfig.Duplicate(playTwo);

            gamepad = contTwo == ControllerType.Gamepad;
        }

        // Labels are read from InputManager's current config for changingID, not from the
        // duplicate.
        UpdateLayoutButtonsUI(gamepad);

        StateChange((int)Screens.ControlConfig, (int)Screens.KeyConfig);
    }

    public void LayoutToConfig(bool _save)
    {
        // Saving adopts the edited duplicate as the player's config and stores it under that
        // player's controller type.
        if (_save)
        {
            bool gamepad = false;

            if (savingTo == 1)
            {
                gamepad = contOne == ControllerType.Gamepad;

                playOne = changingConfig;
            }
            else
            {
                gamepad = contTwo == ControllerType.Gamepad;

                playTwo = changingConfig;
            }

            SaveLayoutOfButtons(gamepad);
        }
        else
        {
            // Cancel puts back the layout the screen opened with, which a reset replaced.
            InputManager.Instance.SetInputConfig(changingID, savingTo == 1 ? playOne : playTwo);
        }

        // Clears the shared editing state so savingTo and changingID do not carry into the
        // save-slot flow.
        savingTo = -1;
        changingID = PlayerID.Three;

        StateChange((int)Screens.KeyConfig, (int)Screens.ControlConfig);
    }
    public void LayoutToReset()
    {
        InputConfig resetConfig;

        bool gamepad = false;

        // InitPlayer is called before the labels refresh, so UpdateLayoutButtonsUI reads the
        // config InputManager then holds; a copy of it becomes the new edit, saved only by
        // LayoutToConfig(true).
        if (savingTo == 1)
        {
            gamepad = contOne == ControllerType.Gamepad;

            InputManager.Instance.InitPlayer(PlayerID.One, contOne);
            resetConfig = InputConfig.Duplicate(InputManager.Instance.PlayerOneConfig);
        }
        else
        {
            gamepad = contTwo == ControllerType.Gamepad;

            InputManager.Instance.InitPlayer(PlayerID.Two, contTwo);
            resetConfig = InputConfig.Duplicate(InputManager.Instance.PlayerTwoConfig);
        }

        UpdateLayoutButtonsUI(gamepad);
        changingConfig = resetConfig;
    }

    public void LayoutToChangeKey(int _key)
    {
        // Starts a capture: remembers the row and its label, shows "...", stops navigation so the
        // pressed input does not move the selection, and asks InputMapper for the next key or
        // axis, which arrives in OnGetKey or OnGetAxis.
        changingKey = _key;
        // Child Text 1 of a row is its key label; the first Text is left as is.
        oldButton = ChangeableKeys[_key].GetComponentsInChildren<Text>()[1].text;
        ChangeableKeys[_key].GetComponentsInChildren<Text>()[1].text = "...";

        //On desactive la navigation de bouton (TRES IMPORTANT)*****************
        StopEventSystemNavigation();
        //**********************************************************************

        if (IM != null)
        {
            IM.GetKeyOrAxisPressed();
        }
    }

    /*
     * Fonction SetActive pour la game over
     */
    public void LostToCheckpoint()
    {
        // Same two-step pattern from the defeat screen: No returns to Defeat, any other answer
        // reloads the auto save with restarting false.
        if (validate == -1)
        {
            valideFrom = (int)ValidationFrom.Checkpoint;
            StateChange((int)Screens.Defeat, (int)Screens.Validation);

            cancelButton.SetActive(false);
        }
        //On recupere la reponse du joueur
        else
        {
            if (validate == (int)ValidationAnswer.No)
            {
                StateChange((int)Screens.Validation, (int)Screens.Defeat);
            }
            else
            {
                restarting = false;
                RestartLevel();
            }

            validate = -1;
        }
    }

    public void LostToRestart()
    {
        // As LostToCheckpoint, but any answer other than No restarts the level from its start.
        if (validate == -1)
        {
            valideFrom = (int)ValidationFrom.LostRestart;
            StateChange((int)Screens.Defeat, (int)Screens.Validation);

            cancelButton.SetActive(false);
        }
        //On recupere la reponse du joueur
        else
        {
            if (validate == (int)ValidationAnswer.No)
            {
                StateChange((int)Screens.Validation, (int)Screens.Defeat);
            }
            else
            {
                restarting = true;
                RestartLevel();
            }

            validate = -1;
        }
    }

    public void LostToMenu()
    {
        // Any answer other than No leaves for scene index 1 with the cursor visible and the time
        // scale restored from timeSpeed.
        if (validate == -1)
        {
            valideFrom = (int)ValidationFrom.LostMenu;
            StateChange((int)Screens.Defeat, (int)Screens.Validation);

            cancelButton.SetActive(false);
        }
        //On recupere la reponse du joueur
        else
        {
            if (validate == (int)ValidationAnswer.No)
            {
                StateChange((int)Screens.Validation, (int)Screens.Defeat);
            }
            else
            {
                paused = false;
                specialCondition = false;

                Cursor.lockState = CursorLockMode.None;
                Time.timeScale = timeSpeed;
                Cursor.visible = true;
                GameManager.instance.paused = paused;

                transitionOut = true;
                SceneLoader.LoadLevelAsync(1);
            }
            validate = -1;
        }
    }

    /*
     * Fonction pour les boutons où il faut passer par la boite de validation
     */
    public void Validation(int _value)
    {
        // The answer is stored before the origin method runs, since each of them branches on
        // validate being -1 or not.
        validate = _value;

        switch ((ValidationFrom)valideFrom)
        {
            case ValidationFrom.Exit:
                PauseToExit();
                break;
            case ValidationFrom.Restart:
                PauseToRestart(restarting);
                break;
            case ValidationFrom.Options:
                OptionsToMain();
                break;
            case ValidationFrom.MainMenu:
                PauseToMainMenu();
                break;
            case ValidationFrom.Save:
                SaveToFile(savingTo);
                break;
            case ValidationFrom.Checkpoint:
                LostToCheckpoint();
                break;
            case ValidationFrom.LostRestart:
                LostToRestart();
                break;
            case ValidationFrom.LostMenu:
                LostToMenu();
                break;
            default:
                break;
        }

        //Si le joueur annule, on remet la selection sur le premier bouton de l'ecran actif
        if (_value == (int)ValidationAnswer.No && stateActive != (int)Screens.Options ||
            _value == (int)ValidationAnswer.Cancel && stateActive == (int)Screens.Options)
        {
            //On ne  fait ça que si on est en manette
            if (evSys != null && InputManager.Instance.GetInputController(PlayerID.One) == ControllerType.Gamepad)
            {
                // Puts a gamepad selection on the first Button of stateActive after No, or after
                // Cancel in Options.
                evSys.SetSelectedGameObject(screenModes[stateActive].GetComponentInChildren<Button>().gameObject);
            }
        }

        // The box closes in every case, whatever the called method did.
        screenModes[(int)Screens.Validation].SetActive(false);
    }

    /*
     * Fonction permettant d'enregistrer les settings des options dans un fichier
     */
    private void SaveToValues()
    {
        // Saves the settings, then pushes the difficulty to every GobelinController in the scene
        // and to the first BossController found.
        Option_Values.SaveSettings();

        GobelinController[] resGob = GameObject.FindObjectsOfType<GobelinController>();
        foreach (GobelinController item in resGob)
        {
            item.UpdateDifficulty((int)Option_Values.GetDifficulty());
        }
        BossController resBoss = GameObject.FindObjectOfType<BossController>();
        if (resBoss != null)
        {
            resBoss.UpdateDifficulty((int)Option_Values.GetDifficulty());
        }
    }

    /*
     * Fonction permettant de charger les valeurs des options
     */
    private void LoadFromValues()
    {
        // Reloads saved settings into the widgets and the mixer; used at start and to discard
        // option changes.
        Option_Values.LoadSettings();

        for (int i = 0; i < slidersOptions.Length; i++)
        {
            // Stored volume is scaled by 20 for the slider: 0.5 shows as 10.
            slidersOptions[i].value = Option_Values.GetAudioVolume((Option_Values.AudioType)i) * 20;
            slidersOptions[i].interactable = !Option_Values.GetAudioStatus((Option_Values.AudioType)i);
        }
        // Dropdowns are set only when both exist.
        if (dropdownOptions.Length > 1)
        {
            dropdownOptions[0].value = (int)Option_Values.GetLanguage();
            dropdownOptions[1].value = (int)Option_Values.GetDifficulty();
        }
        
        /*
         * Faire correspondre les sliders de volumes avec les compteurs de l'AudioMix
         * On transforme le volume de base 0-20 en -80:logarythmique-20
         */
        if(audioMixer != null)
        {
            // Same mapping as in OptionsToVolumeMute for each channel: -80 when muted,
            // CalculateVolumePercentage of the stored volume otherwise.
            if (Option_Values.GetAudioStatus(Option_Values.AudioType.Master))
            {
                audioMixer.SetFloat("MasterVolume", -80);
            }
            else
            {
                float resValue = Option_Values.GetAudioVolume(Option_Values.AudioType.Master);
                float resVol = Option_Values.CalculateVolumePercentage(resValue);
                audioMixer.SetFloat("MasterVolume", resVol);
            }


            if (Option_Values.GetAudioStatus(Option_Values.AudioType.Music))
            {
                audioMixer.SetFloat("MusicVolume", -80);
            }
            else
            {
                float resValue = Option_Values.GetAudioVolume(Option_Values.AudioType.Music);
                float resVol = Option_Values.CalculateVolumePercentage(resValue);
                audioMixer.SetFloat("MusicVolume", resVol);
            }


            if (Option_Values.GetAudioStatus(Option_Values.AudioType.Sound))
            {
                audioMixer.SetFloat("SoundVolume", -80);
            }
            else
            {
                float resValue = Option_Values.GetAudioVolume(Option_Values.AudioType.Sound);
                float resVol = Option_Values.CalculateVolumePercentage(resValue);
                audioMixer.SetFloat("SoundVolume", resVol);
            }


            if (Option_Values.GetAudioStatus(Option_Values.AudioType.Voice))
            {
                audioMixer.SetFloat("VoiceVolume", -80);
            }
            else
            {
                float resValue = Option_Values.GetAudioVolume(Option_Values.AudioType.Voice);
                float resVol = Option_Values.CalculateVolumePercentage(resValue);
                audioMixer.SetFloat("VoiceVolume", resVol);
            }
        }
    }

    /*
     * Cette fonction met a jour l'UI du joueur et son crosshair
     */
    private void UpdateUI()
    {
        // Brings the Hidden screen back after a pause ends.
        if (screenModes[(int)Screens.Hidden] != null && !screenModes[(int)Screens.Hidden].activeSelf && !paused)
        {
            screenModes[(int)Screens.Hidden].SetActive(true);
        }

        if (ValueManager.instance != null)
        {
            //On ecrit le temps dans le gamemanager
            if (GameManager.instance != null)
            {
                // Mirrors play time into GameManager and shows it as HH:MM:SS.
                GameManager.instance.time = ValueManager.instance.timePlayed;
            }

            //On vient modifier le texte du timer avant de le retirer de l'UI
            timeCounter.GetComponentInChildren<Text>().text = CalculateTimeIntoHMS(ValueManager.instance.timePlayed);

            // Multiplayer layout: the second solo portrait is swapped for the multiplayer one,
            // with split bar and crosshair, done when portrait 2 is found off.
            if (GameManager.instance.isMultiplayer)
            {
                if (!playerUI[2].activeSelf)
                {
                    playerUI[1].SetActive(false);
                    playerUI[2].SetActive(true);

                    if (!splitBar.activeSelf)
                    {
                        splitBar.SetActive(true);
                    }
                    if (!crosshair.activeSelf)
                    {
                        crosshair.SetActive(true);
                    }
                }

                if (playConMage != null && playConWarrior != null)
                {
                    // Mage portrait goes in slot 0 and warrior in slot 2, swapped when the warrior
                    // is PlayerID.One; the crosshair moves with the mage to x -480 or 480.
                    int nbPortraitMage = 0;
                    int nbPortraitWarrior = 2;
                    // Fill is health × 0.008: 125 health fills the bar, 50 fills 0.4.
                    float healthMage = ValueManager.instance.healthMage * 0.008f;
                    float healthWarr = ValueManager.instance.healthWarrior * 0.008f;

                    crosshair.transform.localPosition = new Vector3(-480, 0, 0);
                    // startAsMage is kept equal to whether the mage is player one.
                    if (playConWarrior.playerID == PlayerID.One)
                    {
                        nbPortraitMage = 2;
                        nbPortraitWarrior = 0;

                        crosshair.transform.localPosition = new Vector3(480, 0, 0);

                        if (GameManager.instance.startAsMage)
                        {
                            GameManager.instance.startAsMage = false;
                        }
                    }
                    else if (!GameManager.instance.startAsMage)
                    {
                        GameManager.instance.startAsMage = true;
                    }

                    playerUI[nbPortraitMage].GetComponentsInChildren<Image>()[2].fillAmount = healthMage;
                    playerUI[nbPortraitMage].GetComponent<Image>().sprite = protraitSprites[0];

                    playerUI[nbPortraitWarrior].GetComponentsInChildren<Image>()[2].fillAmount = healthWarr;
                    playerUI[nbPortraitWarrior].GetComponent<Image>().sprite = protraitSprites[1];

                    // Each marker sits 3 above its portrait slot and shows at health 0 or below.
                    if (ValueManager.instance.healthMage <= 0)
                    {
                        playerUI[3+nbPortraitMage].SetActive(true);
                    }
                    else
                    {
                        playerUI[3+nbPortraitMage].SetActive(false);
                    }

                    if (ValueManager.instance.healthWarrior <= 0)
                    {
                        playerUI[3+nbPortraitWarrior].SetActive(true);
                    }
                    else
                    {
                        playerUI[3+nbPortraitWarrior].SetActive(false);
                    }
                }
                
            }
            else
            {
                //En solo, il faut mettre à jour l'UI en fonction du personnage CONTROLE (actif)
                if (!playerUI[1].activeSelf)
                {
                    // Solo layout: portrait 1 back on, portrait 2 and split bar off, crosshair
                    // centred, done once on the switch.
                    playerUI[2].SetActive(false);
                    playerUI[1].SetActive(true);

                    if (splitBar.activeSelf)
                    {
                        splitBar.SetActive(false);
                    }

                    crosshair.transform.localPosition = new Vector3(0, 0, 0);
                }
                if (playConMage != null && playConWarrior != null)
                {
                    // The controlled hero fills slot 0 and marker 3, the other hero slot 1 and
                    // marker 4; the crosshair shows only while the mage is controlled, and
                    // startAsMage follows the controlled hero.
                    if (playConMage.IsActif)
                    {
                        if (!crosshair.activeSelf)
                        {
                            crosshair.SetActive(true);
                        }

                        if (!GameManager.instance.startAsMage)
                        {
                            GameManager.instance.startAsMage = true;
                        }

                        float healthFill = ValueManager.instance.healthMage * 0.008f;
                        playerUI[0].GetComponentsInChildren<Image>()[2].fillAmount = healthFill;
                        healthFill = ValueManager.instance.healthWarrior * 0.008f;
                        playerUI[1].GetComponentsInChildren<Image>()[2].fillAmount = healthFill;
                        playerUI[0].GetComponent<Image>().sprite = protraitSprites[0];
                        playerUI[1].GetComponent<Image>().sprite = protraitSprites[1];

                        if (ValueManager.instance.healthMage <= 0)
                        {
                            playerUI[3].SetActive(true);
                        }
                        else
                        {
                            playerUI[3].SetActive(false);
                        }
                        if (ValueManager.instance.healthWarrior <= 0)
                        {
                            playerUI[4].SetActive(true);
                        }
                        else
                        {
                            playerUI[4].SetActive(false);
                        }
                    }
                    else
                    {
                        if (crosshair.activeSelf)
                        {
                            crosshair.SetActive(false);
                        }

                        if (GameManager.instance.startAsMage)
                        {
                            GameManager.instance.startAsMage = false;
                        }

                        float healthFill = ValueManager.instance.healthMage * 0.008f;
                        playerUI[1].GetComponentsInChildren<Image>()[2].fillAmount = healthFill;
                        healthFill = ValueManager.instance.healthWarrior * 0.008f;
                        playerUI[0].GetComponentsInChildren<Image>()[2].fillAmount = healthFill;
                        playerUI[1].GetComponent<Image>().sprite = protraitSprites[0];
                        playerUI[0].GetComponent<Image>().sprite = protraitSprites[1];

                        if (ValueManager.instance.healthWarrior <= 0)
                        {
                            playerUI[3].SetActive(true);
                        }
                        else
                        {
                            playerUI[3].SetActive(false);
                        }
                        if (ValueManager.instance.healthMage <= 0)
                        {
                            playerUI[4].SetActive(true);
                        }
                        else
                        {
                            playerUI[4].SetActive(false);
                        }
                    }

                }
                
            }
        }
    }

    private void LoadFile(SaveFile _loadedFile)
    {
        // Applies the save to GameManager and loads scene level + 1, with levels outside 0 to 4
        // falling back to 0.
        GameManager.instance.SetSaveFile(_loadedFile);

        transitionOut = true;

        if (ValueManager.instance.level < 0 || ValueManager.instance.level > 4)
        {
            ValueManager.instance.level = 0;
        }
        SceneLoader.LoadLevelAsync(ValueManager.instance.level + 1);
    }
    private void UpdateSaveBlock(SaveFile _file, int _nb)
    {
        // Builds the slot text as level, checkpoint and HH:MM:SS on three lines, then sets both
        // health bars.
        string resTime = string.Empty;
        resTime += _file.level.ToString() + "\n";
        resTime += _file.checkpoint.ToString() + "\n";

        // Example: timer 3725.9 gives 1 hour, 62.098 % 60 → 2 minutes and 5 seconds, shown as
        // 01:02:05.
        int nbTimer = (int)(_file.timer / 3600);
        if (nbTimer < 10)
        {
            resTime += "0";
        }
        resTime += nbTimer.ToString() + ":";
        //***********************
        nbTimer = (int)((_file.timer / 60) % 60);
        if (nbTimer < 10)
        {
            resTime += "0";
        }
        resTime += nbTimer.ToString() + ":";
        //***********************
        nbTimer = (int)(_file.timer % 60);
        if (nbTimer < 10)
        {
            resTime += "0";
        }
        resTime += nbTimer.ToString();

        // Text 1 is the info label, and Images 2 and 5 the mage and warrior fills at health / 100.
        saveFiles[_nb].GetComponentsInChildren<Text>()[1].text = resTime;

        saveFiles[_nb].GetComponentsInChildren<Image>()[2].fillAmount = _file.healthMage / 100f;
        saveFiles[_nb].GetComponentsInChildren<Image>()[5].fillAmount = _file.healthWarrior / 100f;
    }

    private void RestartLevel()
    {
        // "Auto" fills the {0} of the path, naming the auto save file.
        string fileName = string.Format(completePath, "Auto");
        int nbPause = saveFiles.Length;
        if (StreamHelper.FileExist(fileName))
        {
            // Code spécialle pour relancer le niveau depuis le début
            if (restarting)
            {
                // A restart from the beginning resets the timers and lets GameManager restart the
                // level.
                GameManager.instance.ResetTimers();
                GameManager.instance.RestartLevel();
            }
            else
            {
                string loadFile = StreamHelper.ReadFile(fileName);
                SaveFile loadedFile = JsonUtility.FromJson<SaveFile>(loadFile);

                // Both heroes count as alive: one saved at 0 health counts himself out when the
                // level applies it and his Update sees it.
                GameManager.instance.PlayerAlive = 2;

                GameManager.instance.SetSaveFile(loadedFile);
            }
        }
        else
        {
            // Without an auto save, the run starts over from level 0 with zero total time.
            ValueManager.instance.level = 0;
            ValueManager.instance.levelTime = 0;
            GameManager.instance.ResetTimers();

            GameManager.instance.NextLevel();
        }
        GameManager.instance.paused = false;
        transitionOut = true;

        // Level is clamped to 0–4 before loading scene level + 1.
        if (ValueManager.instance.level < 0 || ValueManager.instance.level > 4)
        {
            ValueManager.instance.level = 0;
        }
        SceneLoader.LoadLevelAsync(ValueManager.instance.level + 1);
    }

    /*
     * Calcul du temps en HH:MM:SS pour l'ecrire dans les fichiers de sauvegarde + UI
     */
    private string CalculateTimeIntoHMS(float _time)
    {
        // Truncates to whole seconds and pads each part to two digits; hours above 99 print with
        // more digits. Example: 3725.9 → 01:02:05.
        string resText = string.Empty;

        int nbTimer = (int)_time;
        int resTimer = nbTimer / 3600;
        if (resTimer < 10)
        {
            resText += "0";
        }
        resText += resTimer.ToString() + ":";
        //***********************
        resTimer = (nbTimer / 60) % 60;
        if (resTimer < 10)
        {
            resText += "0";
        }
        resText += resTimer.ToString() + ":";
        //***********************
        resTimer = nbTimer % 60;
        if (resTimer < 10)
        {
            resText += "0";
        }
        resText += resTimer.ToString();

        return resText;
    }

    private void StateChange(int _exit, int _enter)
    {
        // All screen changes go through here; a call made while TransitionState runs is ignored.
        StartCoroutine(TransitionState(_exit, _enter));
    }

    /*
     * fonction d'animation pour le chargement du endOfLevelSceen
     */
    private void AnimatingEndOfLevel()
    {
        // Any key or mouse button held jumps the animation to its end.
        if(Input.anyKey)
        {
            eol_lerpTimer = 1;
        }

        // Runs until eol_finished; the last step enables the continue button and leaves the fields
        // at scale 1.
        if (!eol_finished)
        {
            if (eol_lerpTimer < 1)
            {
                //On divise par 2 pour que l'ecran entre en 2 secondes
                eol_lerpTimer += Time.deltaTime/2;
            }
            else
            {
                eol_lerpTimer = 1;
                eol_fields[4].GetComponent<Button>().interactable = true;
                eol_finished = true;
            }

            for (int i = 0; i < 4; i++)
            {
                eol_fields[i].transform.localScale = new Vector3(eol_lerpTimer, eol_lerpTimer, eol_lerpTimer);
            }
        }
    }

    /*
     * Fonction qui génère les petits panneaux qui s'affichent pour expliquer
     * les salles de tuto au joueur
     */
    public void SetTutorialTextField(int _nbRoom)
    {
        // A negative room hides both the sign and its copy in the pause screen.
        if (_nbRoom >= 0)
        {
            tutoSign.SetActive(true);
            (screenModes[(int)Screens.Pause].GetComponentsInChildren<Image>(true)[1]).gameObject.SetActive(true);

            // Example: room 3 uses key TutoField3 for both texts; the sign hides after 3 unpaused
            // seconds.
            string roomText = "TutoField" + _nbRoom.ToString();
            timeTuto = 3;

            // Image 1 of the pause screen, counted with inactive ones, holds the pause-menu copy
            // of the tutorial text.
            GameObject resRoom = (screenModes[(int)Screens.Pause].GetComponentsInChildren<Image>(true)[1]).gameObject;
            if (resRoom != null)
            {
                Localizer resLoc = resRoom.GetComponentInChildren<Localizer>(true);
                if (resLoc != null)
                {
                    resLoc.SetNewText(roomText);
                }
            }

            tutoSign.GetComponentInChildren<Localizer>().SetNewText(roomText);
        }
        else
        {
            tutoSign.SetActive(false);
            (screenModes[(int)Screens.Pause].GetComponentsInChildren<Image>(true)[1]).gameObject.SetActive(false);
        }
    }

    public void DefeatCondition()
    {
        // Only the first call opens the Defeat screen; the flag set below blocks repeats.
        if(!specialCondition)
        {
            StateChange(-1, (int)Screens.Defeat);

            paused = true;
            // Time keeps running behind the defeat screen while paused is true for the menus.
            Time.timeScale = 1;

            // One refresh shows the final health state; the Hidden screen is not turned back on
            // since paused is now true.
            UpdateUI();

            // Gamepad play hides and locks the cursor, keyboard play frees it and hides the
            // selector.
            if (evSys != null && InputManager.Instance.GetInputController(PlayerID.One) == ControllerType.Gamepad)
            {
                Cursor.visible = false;
                Cursor.lockState = CursorLockMode.Locked;
            }
            else
            {
                selector.SetActive(false);
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
            }
        }
        
        specialCondition = true;

        GameManager.instance.paused = paused;
    }

    public void WinCondition()
    {
        // Starts the results coroutine, fades Pause into EndOfLevel and sets transitionOut, so
        // only the skip check in Update still acts.
        specialCondition = true;

        UpdateEndOfLevelScreen();

        StateChange((int)Screens.Pause, (int)Screens.EndOfLevel);

        transitionOut = true;

        paused = false;
        Time.timeScale = 1;

        Cursor.visible = true;

        GameManager.instance.paused = paused;
        Cursor.lockState = CursorLockMode.None;
    }

    public void StampReport()
    {
        // Acts once: clears specialCondition, then asks the sceneChangement on this object to load
        // the next level.
        if (specialCondition)
        {
            specialCondition = false;

            sceneChangement resScen = GetComponent<sceneChangement>();
            if (resScen)
            {
                resScen.LoadNextLevel();
            }
        }
    }

    public void UpdateEndOfLevelScreen()
    {
        // Starts EndOfLevelSceen; WinCondition calls this.
        StartCoroutine(EndOfLevelSceen());
    }

    /*
     * Update l'UI du menu de controles avec les valeurs actuelles
     */
    private void UpdateConfigUI(bool _toggled)
    {
        // Loads both players' configs and controllers from InputManager, then sets dropdowns,
        // sliders and, when _toggled, the toggles from them.
        playOne = InputManager.Instance.PlayerOneConfig;
        contOne = InputManager.Instance.GetInputController(PlayerID.One);

        playTwo = InputManager.Instance.PlayerTwoConfig;
        contTwo = InputManager.Instance.GetInputController(PlayerID.Two);

        Dropdown[] dropdowns = screenModes[(int)Screens.ControlConfig].GetComponentsInChildren<Dropdown>();
        if (dropdowns.Length > 3)
        {
            // Invert flags show as dropdown index 1 or 0.
            dropdowns[0].value = playOne.Axes["CamHorizontal"].invert ? 1 : 0;
            dropdowns[1].value = playOne.Axes["CamVertical"].invert ? 1 : 0;
            dropdowns[2].value = playTwo.Axes["CamHorizontal"].invert ? 1 : 0;
            dropdowns[3].value = playTwo.Axes["CamVertical"].invert ? 1 : 0;
        }

        Slider[] sliders = screenModes[(int)Screens.ControlConfig].GetComponentsInChildren<Slider>();
        if (sliders.Length > 1)
        {
            // The inverse of ConfigToChangeSensitivity, reading CamHorizontal only: sensitivity
            // 0.8 on keyboard shows 2.
            if (contOne == ControllerType.Keyboard)
            {
                sliders[0].value = playOne.Axes["CamHorizontal"].sensitivity / 0.4f;
            }
            else
            {
                sliders[0].value = playOne.Axes["CamHorizontal"].sensitivity / 5f;
            }

            if (contTwo == ControllerType.Keyboard)
            {
                sliders[1].value = playTwo.Axes["CamHorizontal"].sensitivity / 0.4f;
            }
            else
            {
                sliders[1].value = playTwo.Axes["CamHorizontal"].sensitivity / 5f;
            }
        }

        if (_toggled)
        {
            Toggle[] toggles = screenModes[(int)Screens.ControlConfig].GetComponentsInChildren<Toggle>();
            if (toggles.Length > 1)
            {
                toggles[0].isOn = contOne == ControllerType.Gamepad;
                toggles[1].isOn = contTwo == ControllerType.Gamepad;
            }
        }
    }

    /*
     * Les events manette ( disconnect, reconnect,...), voir dans le InputManager pour plus d'infos
     */
    private void OnDisconnectGamepad(int _padNB)
    {
        // Shows the message and, outside pause, pauses straight into the controls screen.
        ShowController((int)GamepadStates.Disconnect, _padNB);

        if(!paused)
        {
            PauseGame(true);
        }
    }

    private void OnReconnectGamepad(int _padNB)
    {
        // Same as a disconnect, with the reconnect message.
        ShowController((int)GamepadStates.Reconnect, _padNB);
        if (!paused)
        {
            PauseGame(true);
        }
    }

    private void OnFirstConnectionOfGamepad(int _padNB)
    {
        // Same as a disconnect, with the first-connection message.
        ShowController((int)GamepadStates.FirstConnect, _padNB);

        if (!paused)
        {
            PauseGame(true);
        }
    }

    private void PauseGame(bool _ToConfig)
    {
        // _ToConfig false toggles pause from the Pause button; true forces pause and goes to the
        // controls screen.
        if (tutoSign.activeSelf)
        {
            tutoSign.SetActive(false);
        }

        if (!_ToConfig)
        {
            paused = !paused;

            if (paused)
            {
                // The current time scale is kept so resuming restores it rather than forcing 1.
                timeSpeed = Time.timeScale;
                Time.timeScale = 0;
                Cursor.visible = paused;
                Cursor.lockState = CursorLockMode.None;

                screenModes[(int)Screens.Pause].SetActive(paused);

                if (evSys != null && InputManager.Instance.GetInputController(PlayerID.One) == ControllerType.Gamepad)
                {
                    selector.SetActive(paused);
                    evSys.SetSelectedGameObject(screenModes[(int)Screens.Pause].GetComponentInChildren<Button>().gameObject);
                }
                else
                {
                    selector.SetActive(false);
                }
            }
            else
            {
                // Unpausing closes sub-screens directly: indices 4 to 6, which include Validation
                // and Save; KeyConfig with its unsaved edit dropped; ControlConfig with both
                // configs saved; Options with its changes reverted.
                for (int i = (int)Screens.Validation; i < (int)Screens.EndOfLevel; i++)
                {
                    if (i < screenModes.Length && screenModes[i].activeSelf)
                    {
                        screenModes[i].SetActive(false);
                    }
                }
                if (screenModes[(int)Screens.KeyConfig].activeSelf)
                {
                    savingTo = -1;
                    changingID = PlayerID.Three;
                    screenModes[(int)Screens.KeyConfig].SetActive(false);
                }
                if (screenModes[(int)Screens.ControlConfig].activeSelf)
                {
                    InputManager.Instance.SaveInputConfig(PlayerID.One, contOne);
                    InputManager.Instance.SaveInputConfig(PlayerID.Two, contTwo);

                    screenModes[(int)Screens.ControlConfig].SetActive(false);
                }
                if (screenModes[(int)Screens.Options].activeSelf)
                {
                    validate = -1;
                    LoadFromValues();
                    screenModes[(int)Screens.Options].SetActive(false);
                }

                PauseToResume();
            }
        }
        else
        {
            // Forced pause: the Pause screen is turned on so the transition fades it out before
            // ControlConfig fades in.
            paused = true;
            timeSpeed = Time.timeScale;
            Time.timeScale = 0;
            Cursor.visible = paused;
            Cursor.lockState = CursorLockMode.None;

            screenModes[(int)Screens.Pause].SetActive(paused);

            UpdateConfigUI(true);
            StateChange((int)Screens.Pause, (int)Screens.ControlConfig);
        }

        // Shared tail: GameManager follows the new state, and the Hidden screen shows its
        // opposite.
        GameManager.instance.paused = paused;

        screenModes[(int)Screens.Hidden].SetActive(!paused);

        // With a gamepad, the selector follows pause and the first Pause button is selected.
        if (InputManager.Instance.GetInputController(PlayerID.One) == ControllerType.Gamepad)
        {
            selector.SetActive(paused);
            if(paused)
            {
                evSys.SetSelectedGameObject(screenModes[(int)Screens.Pause].GetComponentInChildren<Button>().gameObject);
            }
        }
        else
        {
            selector.SetActive(false);
        }
    }

    private void UpdateLayoutButtonsUI(bool _gamepad)
    {
        // Movement rows on a gamepad get disabled buttons, a transparent label and button sprite
        // 0; on keyboard the label is gold and clickable.
        Color c = new Color(242/255f, 183/255f, 28/255f, 1);
        if(_gamepad)
        {
            c = new Color(242 / 255f, 183 / 255f, 28 / 255f, 0);
        }

        for (int i = 0; i < 4; i++)
        {
            ChangeableKeys[i].GetComponentInChildren<Button>().interactable = !_gamepad;
            buttonImages[i].SetActive(_gamepad);
            if(_gamepad)
            {
                buttonImages[i].GetComponent<Image>().sprite = buttonSprites[0];
            }
            ChangeableKeys[i].GetComponentsInChildren<Text>()[1].color = c;
        }

        string res = string.Empty;
        for (int i = 0; i < ChangeableKeys.Length; i++)
        {
            // Backward and Left show the negative key of their shared axis, every other row the
            // positive one.
            res = SetKeyTextFromAxis(InputManager.GetAxisConfig(changingID, GetStringFromButtonKey(i)), i, i != (int)MainLayoutKeys.Backward && i != (int)MainLayoutKeys.Left);
            ChangeableKeys[i].GetComponentsInChildren<Text>()[1].text = res;
        }
    }

    private void SaveLayoutOfButtons(bool _gamepad)
    {
        // Player two for any savingTo other than 1; the edited config is set in InputManager and
        // saved under the given controller type.
        PlayerID savingLayout = PlayerID.One;
        if (savingTo != 1)
        {
            savingLayout = PlayerID.Two;
        }

        ControllerType contType = ControllerType.Keyboard;
        if (_gamepad)
        {
            contType = ControllerType.Gamepad;
        }

        InputManager.Instance.SetInputConfig(savingLayout, changingConfig);
        InputManager.Instance.SaveInputConfig(savingLayout, contType);
    }

    private bool IsInUse(KeyCode _newKey)
    {
        // A key counts as used when its name equals any row's label; the row being captured shows
        // "...", so picking its current key again is accepted.
        for (int i = 0; i < ChangeableKeys.Length; i++)
        {
            if (_newKey.ToString() == ChangeableKeys[i].GetComponentsInChildren<Text>()[1].text)
            {
                return true;
            }
        }
        return false;
    }

    private bool IsInUse(string _newAxis)
    {
        // Same check for axis names.
        for (int i = 0; i < ChangeableKeys.Length; i++)
        {
            if (_newAxis == ChangeableKeys[i].GetComponentsInChildren<Text>()[1].text)
            {
                return true;
            }
        }
        return false;
    }

    private void OnGetKey(KeyCode _newKey)
    {
        // Ends the capture: navigation events come back and the ray catcher goes away whatever the
        // result.
        if (evSys != null)
        {
            evSys.sendNavigationEvents = true;
        }

        rayCatcherWhenInputWaiting.SetActive(false);

        // KeyCode.None, or a key already shown in a row, puts the old label back and leaves the
        // config unchanged.
        if (_newKey != KeyCode.None)
        {
            if (!IsInUse(_newKey))
            {
                // The row's axis is taken from changingConfig with PopAxis, edited, and added back
                // with Add under its own name.
                AxisConfig resButton = InputConfig.PopAxis(changingConfig, GetStringFromButtonKey(changingKey));

                // Forward and Right set the positive key, Backward and Left the negative key of
                // the shared axis; action rows use the positive one.
                if (changingKey == (int)MainLayoutKeys.Forward || changingKey == (int)MainLayoutKeys.Right)
                {
                    resButton.positive = _newKey;
                }
                else if (changingKey == (int)MainLayoutKeys.Backward || changingKey == (int)MainLayoutKeys.Left)
                {
                    resButton.negative = _newKey;
                }
                else
                {
                    resButton.positive = _newKey;
                }
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].text = SetKeyTextFromAxis(resButton, changingKey, !(changingKey == (int)MainLayoutKeys.Backward || changingKey == (int)MainLayoutKeys.Left));
                changingConfig.Add(resButton.name, resButton);
            }
            else
            {
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].text = oldButton;
            }
        }
        else
        {
            ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].text = oldButton;
        }
    }

    private void OnGetAxis(string _newAxis)
    {
        // Axis capture: an empty name or one already shown restores the old label.
        if (evSys != null)
        {
            evSys.sendNavigationEvents = true;
        }

        rayCatcherWhenInputWaiting.SetActive(false);

        if (_newAxis != string.Empty)
        {
            if (!IsInUse(_newAxis))
            {
                AxisConfig resAxis = InputConfig.PopAxis(changingConfig, GetStringFromButtonKey(changingKey));
                // Replaces the row's axis with an analog button on the joystick axis index read
                // from the name, for player savingTo, keeping its invert flag and description.
                AxisConfig resButton = InputManager.Instance.ConstructAnalogButton(resAxis.name, savingTo, AxisConfig.GetJoystickAxeIndex(_newAxis), resAxis.invert, resAxis.description);

                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].text = SetKeyTextFromAxis(resButton, changingKey, true);
                changingConfig.Add(resButton.name, resButton);
            }
            else
            {
                ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].text = oldButton;
            }
        }
        else
        {
            ChangeableKeys[changingKey].GetComponentsInChildren<Text>()[1].text = oldButton;
        }
    }

    public void StopEventSystemNavigation()
    {
        // Stops navigation events so inputs during a key capture do not move the selection;
        // OnGetKey and OnGetAxis turn them back on.
        if (evSys != null)
        {
            evSys.sendNavigationEvents = false;
        }
    }

    private string SetKeyTextFromAxis(AxisConfig _axis, int _changingKey, bool _positive)
    {
        string res = string.Empty;

        // Label by input type: buttons and digital axes show the positive or negative key, analog
        // buttons their Unity axis name, other types a fixed text.
        switch (_axis.type)
        {
            case InputType.None:
                res = "No Axis";
                break;
            case InputType.Button:
                if (_positive)
                {
                    res = _axis.positive.ToString();
                }
                else
                {
                    res = _axis.negative.ToString();
                }
                break;
            case InputType.MouseAxis:
                res = "Mouse Axis: " + _axis.name;
                break;
            case InputType.DigitalAxis:
                if (_positive)
                {
                    res = _axis.positive.ToString();
                }
                else
                {
                    res = _axis.negative.ToString();
                }
                break;
            case InputType.AnalogAxis:
                res = "Analog Axis: " + _axis.name;
                break;
            case InputType.AnalogButton:
                res = _axis.UnityAxisName;
                break;
            default:
                break;
        }

        // A label containing Joy is a joystick input, so its sprite is looked up; any other label
        // hides the row's image.
        if (res.Contains("Joy"))
        {
            buttonImages[_changingKey].SetActive(true);
            SetKeyImageFromstring(_changingKey, res);
        }
        else
        {
            buttonImages[_changingKey].SetActive(false);
        }

        return res;
    }

    private string GetStringFromButtonKey(int _changingKey)
    {
        // Row index to config axis name; an unknown index gives "None".
        string res = "None";
        switch (_changingKey)
        {
            case (int)MainLayoutKeys.Forward:
                res = "Vertical";
                break;
            case (int)MainLayoutKeys.Backward:
                res = "Vertical";
                break;
            case (int)MainLayoutKeys.Left:
                res = "Horizontal";
                break;
            case (int)MainLayoutKeys.Right:
                res = "Horizontal";
                break;
            case (int)MainLayoutKeys.AttackRight:
                res = "Attack right";
                break;
            case (int)MainLayoutKeys.AttackLeft:
                res = "Attack left";
                break;
            case (int)MainLayoutKeys.Switch:
                res = "Switch";
                break;
            case (int)MainLayoutKeys.Action:
                res = "Action";
                break;
            case (int)MainLayoutKeys.Dodge:
                res = "Dodge";
                break;
            case (int)MainLayoutKeys.Pause:
                res = "Pause";
                break;
            default:
                break;
        }

        return res;
    }
    private void SetKeyImageFromstring(int _nb, string _keyName)
    {
        int resInt = 0;
        string resString = string.Empty;

        // Axis names map to Axis_ plus the axis index, others to Butt_ plus the button index;
        // buttDict gives a sprite index, and a name with no entry throws KeyNotFoundException.
        if (_keyName.Contains("Axis"))
        {
            resString = "Axis_" + AxisConfig.GetJoystickAxeIndex(_keyName);
            resInt = buttDict[resString];
        }
        else
        {
            resString = "Butt_" + AxisConfig.GetJoystickButtonIndex(_keyName);

            resInt = buttDict[resString];
        }

        // 0 or out-of-range values hide the image; others show the sprite and make the label gold
        // and opaque again.
        if (resInt > 0 && resInt < buttonSprites.Length)
        {
            buttonImages[_nb].SetActive(true);

            Color c = new Color(242 / 255f, 183 / 255f, 28 / 255f, 1);
            ChangeableKeys[_nb].GetComponentsInChildren<Text>()[1].color = c;
            buttonImages[_nb].GetComponent<Image>().sprite = buttonSprites[resInt];
        }
        else
        {
            buttonImages[_nb].SetActive(false);
        }
    }

    private void ShowController(int _type, int _padNB)
    {
        // Builds the message from the pad number and state, for example "Controller 2 has been
        // reconnected!".
        string showText = "Controller " + _padNB + " ";

        switch ((GamepadStates)_type)
        {
            case GamepadStates.Disconnect:
                showText += "has been disconnected!";
                break;
            case GamepadStates.FirstConnect:
                showText += "has been connected for the first time!";
                break;
            case GamepadStates.Reconnect:
                showText += "has been reconnected!";
                break;
            default:
                showText += "has exploded!!";
                break;
        }

        // Restarts the one-second display time Update counts.
        connected_lerpTimer = 0.001f;

        if (controllerField != null)
        {
            controllerField.SetActive(true);
            controllerField.GetComponent<Text>().text = showText;
        }
    }

    private void ControllerConnection(int _padNB)
    {

    }

    public void ReadSign(string _localizerText)
    {
        // Shows the sign with the given Localizer key; while sign_Reader is set, Update does not
        // count the field down.
        if (signTextField != null)
        {
            signTextField.SetActive(true);
            sign_Reader = true;

            Localizer resLoc = signTextField.GetComponentInChildren<Localizer>();

            if (resLoc != null)
            {
                resLoc.SetNewText(_localizerText);
            }
        }
    }

    public void ExitSign()
    {
        if (signTextField != null)
        {
            sign_Reader = false;
            // Starts a two-second countdown in Update before the field hides, and clears the text.
            sign_lerpTimer = 2;

            Localizer resLoc = signTextField.GetComponent<Localizer>();
            if (resLoc != null)
            {
                resLoc.SetNewText(string.Empty);
            }
        }
    }
}
