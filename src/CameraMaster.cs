/*
 * Switches between one full-screen view and a split screen for two players, using two screen
 * cameras and two character camera rigs. Start and StartAfterCinematic set the first layout.
 * Update then lets player two's Switch button toggle the mode, gated by a two-second limiter and a
 * per-frame check of pause and both players being alive. Mode changes re-map players to input IDs,
 * copy position and camera angles between characters so the view does not jump, toggle which
 * character meshes render, and raise the matching event.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Assertions;
using static InputManager;

public class CameraMaster : MonoBehaviour
{
    //********************************* Multi Camera Config *********************************//

    [SerializeField] public GameObject CamWarrior; // Cam spectateur
    [SerializeField] public GameObject CamMage;
    [SerializeField] private GameObject cameraOne;
    [SerializeField] private GameObject cameraTwo;
    [SerializeField] private bool lockCursor = true; 

    //********************************* Multigame Switch Controller *********************************//

    public event Action CameraSwitchToMultiplayer = delegate () { };
    public event Action CameraSwitchToSingleplayer = delegate () { };
    /// <summary>
    /// Recomputed at the start of every Update, so values set in Start or StartAfterCinematic only
    /// last until the next frame.
    /// </summary>
    bool canSwitchToMultiplayer = false;
    bool switchIsLimited = false;
    const float waitTimeForMultiSwitch = 2f;
    /// <summary>
    /// Kept so a new limiter can stop the previous one; otherwise an older wait could clear
    /// switchIsLimited early.
    /// </summary>
    IEnumerator switchLimitatorCoroutine = null;

    /******************************************************************************************/

    public CameraController GetMageCameraController()
    {
        return CamMage.GetComponent<CameraController>();
    }

    public CameraController GetWarriorCameraController()
    {
        return CamWarrior.GetComponent<CameraController>();
    }

    /// <summary>
    /// Maps a player ID to its screen camera; any other ID gives null.
    /// </summary>
    public GameObject GetCamera(PlayerID pID)
    {
        switch (pID)
        {
            case PlayerID.One:
                return cameraOne;

            case PlayerID.Two:
                return cameraTwo;

            default:
                return null;
        }
    }

    void Start()
    {
        // A locked cursor is also hidden; with lockCursor off, the cursor stays free and visible.
        Cursor.lockState = lockCursor ? CursorLockMode.Locked : CursorLockMode.None;
        Cursor.visible = !lockCursor;

        canSwitchToMultiplayer = true;

        switchIsLimited = false;
        // Split-screen setup at start happens only when the game is multiplayer and not paused;
        // StartAfterCinematic does the same setup without the pause check.
        if (GameManager.instance.paused == false)
        {
            if(GameManager.instance.isMultiplayer)
            {
                StartMultiplayerLimitator(waitTimeForMultiSwitch);
                SetLanCam();
                MultiplayerMode(true);
            }
        }
    }

    void Update()
    {
        // Runs first so the Switch check below uses this frame's pause, limiter and alive state.
        UpdateMultiplayerSwitchLimitator();

        if (GameManager.instance.isMultiplayer == false && GameManager.instance.paused == false)
        {
            // Runs every frame in single-player, but ShowMage and ShowWarrior only act while the
            // other rig is active. So this changes nothing until the active character changes
            // elsewhere.
            SelectTarget(true);
        }

        if (InputManager.GetButtonDown(PlayerID.Two, "Switch") && canSwitchToMultiplayer)
        {
            StartMultiplayerLimitator(waitTimeForMultiSwitch);
            if (GameManager.instance.isMultiplayer == false)
            {
                // SetLanCam runs first so both rigs are active before MultiplayerMode reads their
                // Follow targets.
                SetLanCam();
                MultiplayerMode();
            }
            else
            {
                // SetSingleCam already selects a rig; SinglePlayerMode then re-maps the players
                // and selects again from the updated active flags.
                SetSingleCam();
                SinglePlayerMode();
            }
        }
    }

    /// <summary>
    /// Unlike Start, skips the pause check and passes false, so player two keeps their own
    /// position. In single-player it shows the rig for the starting character without copying
    /// transforms.
    /// </summary>
    public void StartAfterCinematic()
    {
        canSwitchToMultiplayer = true;
        switchIsLimited = false;
        if (GameManager.instance.isMultiplayer)
        {
            StartMultiplayerLimitator(waitTimeForMultiSwitch);
            SetLanCam();
            MultiplayerMode(false);
        }
        else if(GameManager.instance.startAsMage == true)
        {
            ShowMage(false);
        }else
        {
            ShowWarrior(false);
        }

    }

    public void SetLanCam()
    {
        GameManager.instance.isMultiplayer = true;
        // Camera one takes the left half of the screen, and camera two and both rigs are switched
        // on.
        cameraOne.GetComponent<Camera>().rect = new Rect(0, 0, 0.5f, 1);
        cameraTwo.SetActive(true);
        CamWarrior.gameObject.SetActive(true);
        CamMage.gameObject.SetActive(true);        
    }

    public void SetSingleCam()
    {
        GameManager.instance.isMultiplayer = false;
        // Back to full screen with camera two off; SelectTarget(false) switches rigs without
        // copying position.
        cameraOne.GetComponent<Camera>().rect = new Rect(0, 0, 1, 1);
        cameraTwo.SetActive(false);
        SelectTarget(false);
    }

    void SinglePlayerMode()
    {
        // Every tagged player is reset. The one holding PlayerID.One stays active, and any other
        // is re-mapped to PlayerID.One but made inactive.
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Player");

        foreach (GameObject go in gameObjects)
        {
            PlayerController pc = go.GetComponent<PlayerController>();

            pc.ResetPlayer();

            if (pc.playerID == PlayerID.One)
            {
                pc.IsActif = true;
            }

            else
            { 
                pc.playerID = PlayerID.One;
                pc.IsActif = false;
            }
        }

        SelectTarget(false);
        CameraSwitchToSingleplayer();
    }

/// <summary>
/// IsActif is read before it is set true at the end of each pass. So the player active before the
/// call becomes PlayerID.One, every other player becomes PlayerID.Two, and all end up active with
/// their meshes shown.
/// </summary>
void MultiplayerMode(bool forceTransformPlayer2 = true)
    {
        // Changer la position du joueur 2 - commun sur les 2 cas
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Player");

        foreach (GameObject go in gameObjects)
        {
            PlayerController pc = go.GetComponent<PlayerController>();
            SkinnedMeshRenderer[] skRenderers = pc.GetComponentsInChildren<SkinnedMeshRenderer>();

            foreach (SkinnedMeshRenderer skRen in skRenderers)
            {
                skRen.enabled = true; // Show player in game
            }

            if (pc.IsActif)
            {
                pc.playerID = PlayerID.One;

                // Camera one gets the same layer pair that ShowMage or ShowWarrior give the active
                // character, and camera two gets the opposite pair.
                if (pc.id == 'M')
                {
                    LayerHelper.Show(cameraOne.GetComponent<Camera>(), "Cam1");
                    LayerHelper.Hide(cameraOne.GetComponent<Camera>(), "Cam2");

                    LayerHelper.Show(cameraTwo.GetComponent<Camera>(), "Cam2");
                    LayerHelper.Hide(cameraTwo.GetComponent<Camera>(), "Cam1");
                }

                else
                {
                    LayerHelper.Show(cameraOne.GetComponent<Camera>(), "Cam2");
                    LayerHelper.Hide(cameraOne.GetComponent<Camera>(), "Cam1");

                    LayerHelper.Show(cameraTwo.GetComponent<Camera>(), "Cam1");
                    LayerHelper.Hide(cameraTwo.GetComponent<Camera>(), "Cam2");
                }
            }
            
            else
            {
                pc.playerID = PlayerID.Two;

                // Changer la position du joueur 2
                Transform wFollow = GetWarriorCameraController().Follow;
                Transform mFollow = GetMageCameraController().Follow;

                // With forceTransformPlayer2, player two's character is placed on the other
                // character and takes its camera angles.
                if (pc.id == 'M' && forceTransformPlayer2 == true)
                {
                    mFollow.position = wFollow.transform.position;
                    GetMageCameraController().LocalEulerAngles = GetWarriorCameraController().LocalEulerAngles;
                    mFollow.GetComponent<PlayerController>().AssignCameraOrientation(10f);
                }

                else if (forceTransformPlayer2 == true)
                {
                    wFollow.transform.position = mFollow.transform.position;
                    GetWarriorCameraController().LocalEulerAngles = GetMageCameraController().LocalEulerAngles;
                    wFollow.GetComponent<PlayerController>().AssignCameraOrientation(10f);
                }                
            }

            pc.IsActif = true;
        }

        CameraSwitchToMultiplayer();
    }

    /// <summary>
    /// Only the first active player found decides; an id other than 'G' or 'M' shows no rig but
    /// still ends the search.
    /// </summary>
    void SelectTarget(bool assignOtherTransform = true)
    {
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Player");

        foreach (GameObject go in gameObjects)
        {
            PlayerController pc = go.GetComponent<PlayerController>();
            if (pc.IsActif)
            {
                switch (pc.id)
                {
                    case 'G':
                        ShowWarrior(assignOtherTransform);
                        break;

                    case 'M':
                        ShowMage(assignOtherTransform);
                        break;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Does nothing unless the warrior rig is active, so a second call changes nothing. It swaps
    /// rigs, gives camera one the mage's layer pair, shows the mage's meshes and hides the
    /// warrior's.
    /// </summary>
    void ShowMage(bool assignWarriorTransform)
    {
        if (CamWarrior.gameObject.activeSelf == true)
        {
            CamMage.gameObject.SetActive(true);
            CamWarrior.gameObject.SetActive(false);

            LayerHelper.Show(cameraOne.GetComponent<Camera>(), "Cam1");
            LayerHelper.Hide(cameraOne.GetComponent<Camera>(), "Cam2");

            Transform wFollow = GetWarriorCameraController().Follow;
            Transform mFollow = GetMageCameraController().Follow;

            // Copying the warrior's position, angles and rig offset keeps the view from jumping
            // when the mage takes over.
            if(assignWarriorTransform == true)
            {
                mFollow.localPosition = wFollow.transform.localPosition;
                GetMageCameraController().LocalEulerAngles = GetWarriorCameraController().LocalEulerAngles;
                mFollow.GetComponent<PlayerController>().AssignCameraOrientation(10f);

                CamMage.transform.localPosition = CamWarrior.transform.localPosition;
            }

            SkinnedMeshRenderer[] skRenderers = mFollow.GetComponentsInChildren<SkinnedMeshRenderer>();

            foreach (SkinnedMeshRenderer skRen in skRenderers)
            {
                skRen.enabled = true; // Show Mage
            }

            SkinnedMeshRenderer[] skwRenderers = wFollow.GetComponentsInChildren<SkinnedMeshRenderer>();

            foreach (SkinnedMeshRenderer skRen in skwRenderers)
            {
                skRen.enabled = false; // Hide Warrior
            }
        }
    }

    /// <summary>
    /// Mirrors ShowMage: acts only while the mage rig is active, and swaps the layer pair, rigs and
    /// visible meshes the other way.
    /// </summary>
    void ShowWarrior(bool assignMageTransform)
    {
        if (CamMage.gameObject.activeSelf == true)
        {
            CamWarrior.gameObject.SetActive(true);
            CamMage.gameObject.SetActive(false);

            LayerHelper.Show(cameraOne.GetComponent<Camera>(), "Cam2");
            LayerHelper.Hide(cameraOne.GetComponent<Camera>(), "Cam1");

            Transform wFollow = GetWarriorCameraController().Follow;
            Transform mFollow = GetMageCameraController().Follow;

            if (assignMageTransform == true)
            {
                wFollow.transform.localPosition = mFollow.transform.localPosition;
                GetWarriorCameraController().LocalEulerAngles = GetMageCameraController().LocalEulerAngles;
                wFollow.GetComponent<PlayerController>().AssignCameraOrientation(10f);

                CamWarrior.transform.localPosition = CamMage.transform.localPosition;
            }

            SkinnedMeshRenderer[] skRenderers = mFollow.GetComponentsInChildren<SkinnedMeshRenderer>();

            foreach (SkinnedMeshRenderer skRen in skRenderers)
            {
                skRen.enabled = false; // Hide Mage
            }

            SkinnedMeshRenderer[] skwRenderers = wFollow.GetComponentsInChildren<SkinnedMeshRenderer>();

            foreach (SkinnedMeshRenderer skRen in skwRenderers)
            {
                skRen.enabled = true; // Show Warrior
            }
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so a lowered time scale stretches the limit.
    /// </summary>
    IEnumerator SwitchMultiplayerLimitator(float duration)
    {
        switchIsLimited = true;
        yield return new WaitForSeconds(duration);
        switchIsLimited = false;
    }

    public void StartMultiplayerLimitator(float duration = waitTimeForMultiSwitch)
    {
        // Stopping the running limiter makes the new duration count from now, instead of letting
        // an older wait end first.
        if (switchLimitatorCoroutine != null)
            StopCoroutine(switchLimitatorCoroutine);

        switchLimitatorCoroutine = SwitchMultiplayerLimitator(duration);

        StartCoroutine(switchLimitatorCoroutine);
    }

    bool BothPlayersAreAlive()
    {
        if (GameManager.instance.PlayerAlive == 2)
            return true;
        return false;
    }

    void UpdateMultiplayerSwitchLimitator()
    {
        canSwitchToMultiplayer = !GameManager.instance.paused && !switchIsLimited && BothPlayersAreAlive();
    }
}
