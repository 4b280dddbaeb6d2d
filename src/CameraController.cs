using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using static InputManager;

/// <summary>
/// Orbit rig for one hero. Update follows the CameraTarget position and adjusts FOV. LateUpdate
/// applies stick rotation and then trauma shake.
/// </summary>
public class CameraController : MonoBehaviour
{
    // Pour l'assignation de la cam
    private Transform follow;
    private Transform lookAt;
    private CinemachineVirtualCamera vCam;
    [SerializeField] private CameraMaster camManager;
    [SerializeField] private char targetID;

    // Pour le param Field of View
    private float fovVelocity;
    private const float runningFov = 47f;
    private const float idleFov = 55f;

    // Pour la TP
    private IEnumerator tpCoroutine = null;
    private float timeTP = 0;
    private bool isTpBackward = false;
    private bool portalPassed = false; // Orientation caméra = orientation joueur
    [HideInInspector] public bool transparenceOn = false;

    // Les composants de MOVE
    private Vector3 localRotation = Vector3.zero;
    private Vector3 camVelocity = Vector3.zero;
    private Vector3 wantedPos = Vector3.zero;

    // Paramètres de déplacement
    [SerializeField] [Tooltip("Distance to maintain between camera and target.")]
    private float orbitalRadius = 3f;
    private float fovReduceTime = 5f;
    private float fovIncreaseTime = 0.8f;
    private float damping = 1f;
    [SerializeField] private float clampXAngleUp = 60;
    [SerializeField] private float clampXAngleDown = -35;
    private float inputSensitivity = 100;
    [SerializeField] private float moveSpeed = 100;

    // Paramètres sur le Trauma
    [SerializeField] private CameraNoise noiseGen;
    private float traumaUsedSpeed;
    [SerializeField] [Tooltip("Define how quickly the noise decreases in idle. Other states use it for calculations.")]
    private float traumaNormalDecreaseSpeed = 0.4f;
    private Vector3 traumaAmount = Vector3.zero;
    private float runningNoiseCoef = 0.5f;
    private float maxTrauma = 2;

    // Pour l'accélération uniforme sur l'input - Filtrage d'inputs
    private float acceleration = 0;
    private float accelerationSpeed = 4;

    public Vector3 Trauma
    {
        get { return traumaAmount; }
    }

    public Vector3 ShakeStrength
    {
        get
        {
            Vector3 temp = traumaAmount;
            // Squared per axis, so shake grows quadratically: a trauma of 0.5 gives 0.25.
            temp.Scale(traumaAmount);

            return temp;
        }
    }

    public Vector3 LocalEulerAngles
    {
        get { return localRotation; }
        set {
            localRotation = value;

            // Roll is always forced to zero.
            localRotation.z = 0;
            transform.localRotation = Quaternion.Euler(localRotation.x, localRotation.y, 0);
        }
    }

    public void AddTrauma(Vector3 trauma)
    {
        // Trauma is spread over ten frames by a coroutine. Overlapping calls add together.
        StartCoroutine(IncreaseTrauma(trauma));
    }

    public void AddTrauma(float trauma)
    {
        StartCoroutine(IncreaseTrauma(new Vector3(trauma, trauma, trauma)));
    }

    public void ResetTrauma()
    {
        traumaAmount = Vector3.zero;
    }

    public PlayerController PlayerController
    {
        get {
            return follow.GetComponent<PlayerController>();
        }
    }

    public Transform Follow
    {
        get
        {
            return follow;
        }
    }

    public Transform LookAt
    {
        get
        {
            return lookAt;
        }
    }

    void Awake()
    {
        vCam = GetComponentInChildren<CinemachineVirtualCamera>();

        // The target must be found before the virtual camera is bound to it.
        AssignTarget();

        vCam.Follow = follow;
        vCam.LookAt = lookAt;

        Vector3 localPos = vCam.transform.localPosition;
        // CameraCollider reads this z in its Start as its base radius. Awake runs first, so
        // setting it here determines that radius.
        localPos.z = -orbitalRadius;
        vCam.transform.localPosition = localPos;
    }

    void Start()
    {
        // Removed again in OnDestroy.
        follow.GetComponent<PlayerController>().TeleportMage += OnMageTeleportation; // Souscription à la TP du Mage

        ResetTPModifier();

        Vector3 pos = follow.transform.position;
        // The rig starts at the hero's position but at the look target's height, with the hero's
        // yaw.
        pos.y = lookAt.position.y;
        transform.position = pos;
        localRotation.y = follow.transform.eulerAngles.y;
        transform.localEulerAngles = localRotation;
    }

    void OnDestroy()
    {
        if (follow != null)
            follow.GetComponent<PlayerController>().TeleportMage -= OnMageTeleportation;
    }

    void Update()
    {
        float deltaTime = Time.deltaTime;
        wantedPos = lookAt.position; // Maintenir la position en hauteur y sur la camTarget

        UpdateTraumaOnTime();
        FovBasedOnPlayerSpeed(deltaTime);
        // Position is set here in Update, while rotation and shake come in LateUpdate.
        SmoothMove(wantedPos);
    }

    void LateUpdate()
    {
        float deltaTime = Time.deltaTime;

        UpdateOrientation(deltaTime);
        // UpdateOrientation rewrites the rotation absolutely each frame, so the shake added
        // afterwards never accumulates.
        ShakeIt();
    }

    void FovBasedOnPlayerSpeed(float deltaTime)
    {
        float psFov;
        // Running narrows the FOV slowly and halves trauma decay. Idle returns to 55 within about
        // 0.8 s.
        if (PlayerController.isRunning)
        {
            psFov = Mathf.SmoothDamp(vCam.m_Lens.FieldOfView, runningFov, ref fovVelocity, fovReduceTime);
            traumaUsedSpeed = traumaNormalDecreaseSpeed * runningNoiseCoef;
        }
        else
        {
            psFov = Mathf.SmoothDamp(vCam.m_Lens.FieldOfView, idleFov, ref fovVelocity, fovIncreaseTime);
            traumaUsedSpeed = traumaNormalDecreaseSpeed;
        }

        UpdateFov(psFov);
    }

    void UpdateFov(float newFov)
    {
        vCam.m_Lens.FieldOfView = newFov;
    }

    void UpdateOrientation(float deltaTime)
    {
        // At 60 fps, mod is about 1.67 degrees per unit of input per frame.
        float mod = inputSensitivity * deltaTime;
        float yAxis = 0;
        float xAxis = 0;

        if (GameManager.instance.paused == false)
        {
            xAxis = PostProcessInput("CamVertical");
            // Negated, so positive vertical input lowers the pitch angle.
            xAxis *= -mod;
        } 
        
        // For one frame after a portal, yaw and position snap to the hero and horizontal input is
        // ignored. The flag is cleared at the end.
        if (portalPassed == true)
        {
            localRotation.y = follow.transform.eulerAngles.y;
            transform.position = follow.transform.position;
        }

        else if (GameManager.instance.paused == false)
        {
            yAxis = PostProcessInput("CamHorizontal");
            yAxis *= mod;
            localRotation.y += yAxis;
        }

        localRotation.x += xAxis;
        // Pitch stays between clampXAngleDown and clampXAngleUp, which are -35 and 60 by default.
        localRotation.x = Mathf.Clamp(localRotation.x, clampXAngleDown, clampXAngleUp);

        // Reste à l'horizontal quand retour derrière soit - Abherant quand le perso se tourne vers la caméra
        if (!isTpBackward)
            vCam.transform.LookAt(lookAt.position);

        transform.rotation = Quaternion.Euler(localRotation.x, localRotation.y, 0);

        portalPassed = false; // Reset portail, pour les deux codes uniquement - Yaxis et raise
    }

    private void AssignTarget()
    {
        GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("Player");

        foreach (GameObject go in gameObjects)
        {
            // Takes the first Player-tagged object whose id equals targetID. Its child named
            // CameraTarget becomes the look target.
            if (go.GetComponent<PlayerController>().id == targetID)
            {
                follow = go.transform;
                lookAt = follow.Find("CameraTarget");
                break;
            }
        }
    }

    // On smooth le mouvement sur la position. Le time que la caméra met à movestep est proportionnelle à la distance avec le perso (Plus c'est loin, plus c'est rapide)
    void SmoothMove(Vector3 toPos)
    {
        float distance = Vector3.Distance(toPos, transform.localPosition);
        // Smooth time is distance / (moveSpeed * damping): 2 units gives 0.02 s normally and about
        // 0.13 s during a forward teleport. The negative damping of a backward teleport gives a
        // negative time, which SmoothDamp treats as its minimum, so the rig snaps.
        transform.localPosition = Vector3.SmoothDamp(transform.localPosition, toPos, ref camVelocity, distance/(moveSpeed * damping));
    }

    void OnMageTeleportation(Vector3 fromPos, Vector3 toPos)
    {
        Vector3 displacementVec = Vector3.Normalize(toPos - fromPos);
        // A dot above 0.05 between the hero's facing and the teleport direction counts as a
        // forward teleport.
        float dotProduct = Vector3.Dot(follow.transform.forward, displacementVec);

        if (tpCoroutine != null)
        {
            // A new teleport cancels the pending reset, so only the latest timer restores the
            // modifiers.
            StopCoroutine(tpCoroutine); // Interrompt le coroutine si besoin
        }

        tpCoroutine = ConsumeTeleportation(dotProduct);
        StartCoroutine(tpCoroutine);

        AddTrauma(0.3f); // Bouge un peu la caméra
    }

    IEnumerator ConsumeTeleportation(float orientation)
    {
        if (orientation > 0.05f)
            HandleForwardTP();
        else
            HandleBackWardTP(orientation);

        // A chaque changement d'état, bloque le temps de la TP
        yield return new WaitForSeconds(timeTP);

        ResetTPModifier();
    }

    void HandleForwardTP()
    {
        damping = 0.15f;
        timeTP = 1.5f;
        isTpBackward = false;
    }

    void HandleBackWardTP(float orientation)
    {
        damping = -1f;
        timeTP = 0.5f;
        isTpBackward = true;
    }

    void ResetTPModifier()
    {
        damping = 1;
        isTpBackward = false;
    }

    // Appelé depuis le joueur
    public void OnPortalUsed()
    {
        portalPassed = true;
    }

    // Objectif : Réduire le trauma petit à petit sur tout l'axe comme le vecteur se réduit
    // Attention quand l'un atteint une limite, il s'arrête et les vectors ne sont plus équivalent
    void UpdateTraumaOnTime()
    {
        float deltaChunk = Time.deltaTime * traumaUsedSpeed;
        // With a decay of 0.4 and a deltaTime of 0.02, each axis loses 0.008 per frame.
        traumaAmount -= new Vector3(deltaChunk, deltaChunk, deltaChunk);

        // Each axis is kept within [0, 1].
        traumaAmount.x = Mathf.Clamp(traumaAmount.x, 0, 1);
        traumaAmount.y = Mathf.Clamp(traumaAmount.y, 0, 1);
        traumaAmount.z = Mathf.Clamp(traumaAmount.z, 0, 1);
        traumaAmount = Vector3.ClampMagnitude(traumaAmount, maxTrauma);
    }

    void ShakeIt()
    {
        if (traumaAmount != Vector3.zero)
        {
            Vector3 noise = noiseGen.GetRotationalNoise();

            // Noise is scaled by the squared trauma on each axis.
            noise.Scale(Vector3.Scale(traumaAmount, traumaAmount));

            transform.localEulerAngles += noise;
        }
    }

    IEnumerator IncreaseTrauma(Vector3 trauma)
    {
        // A trauma of 0.3 adds 0.03 per frame for ten frames, while decay runs alongside.
        Vector3 traumaChunk = trauma / 10;

        // Smooth pour éviter les micro saccades - On peut "sentir" le changement si valeur trop haute, cause un lag de 10frames
        for (int step = 0; step < 10; ++step)
        {
            traumaAmount += traumaChunk;
            yield return null; // renvoie à la frame suivante
        }
    }

    float PostProcessInput(string axisName)
    {
        PlayerID pID = follow.GetComponent<PlayerController>().playerID;
        float input = InputManager.GetAxis(pID, axisName);
        if (InputManager.Instance.GetInputController(pID) == ControllerType.Gamepad)
        {
            float sensi = InputManager.GetAxisConfig(pID, axisName).sensitivity;
            float deadZone = InputManager.GetAxisConfig(pID, axisName).deadZone;

            // Remettre en ratio sur 1, enlever la dead zone et SEULEMENT ENSUITE diviser par la sensitivity
            // Evite un assombrisement de la courbe power 3. Sans ça, a 0.39, on a déjà 0.001... Ici on le tempère.
            float sign = Mathf.Sign(input);
            // With input 0.5, dead zone 0.2 and sensitivity 1, the result is 0.32. Only 90% of the
            // dead zone is removed.
            float postInput = Mathf.Max(0, (sign * input - deadZone * 0.9f) / sensi);
            postInput = UniformAcceleration(postInput, pID);
            postInput = GamepadProfil.Profil3(postInput);

            // Sensitivity and sign are restored after the curve. Input that is not from a gamepad
            // is returned unchanged.
            input = postInput * sensi;
            input *= sign;
        }

        return input;
    }

    IEnumerator PrintTrauma()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            Debug.Log(Trauma.ToString("F4"));
        }
    }

    // Renvoi l'input moyenné sur la dernière seconde
    float UniformAcceleration(float filteredInput, PlayerID pID)
    {
        float yRaw = InputManager.GetAxis(pID, "CamVertical");
        float xRaw = InputManager.GetAxis(pID, "CamHorizontal");
        // A speed of 4 covers the full 0–1 ramp in 0.25 s.
        float accelerationChunk = Time.deltaTime * accelerationSpeed;

        // The ramp builds only when a camera axis moves and this axis has input past the dead
        // zone. It decays when both axes are still and holds otherwise.
        if ( yRaw != 0 || xRaw != 0 ) // Déplacement détecté
        {
            // This field is shared by both axes, and each axis passes through once per frame. It
            // can therefore step twice a frame, filling in about 0.125 s.
            if (filteredInput > 0) // Précaution - Si le joueur n'appuit pas sur une touche, pas d'accélération constante
                acceleration += accelerationChunk;
        }

        else
            acceleration -= accelerationChunk;

        acceleration = Mathf.Clamp01(acceleration);

        filteredInput *= SmoothStep.Cubic(acceleration);
        filteredInput = Mathf.Clamp01(filteredInput);

        return filteredInput;
    }
}
