/*
 * Drives one player character each frame: it reads per-player input through InputManager, moves
 * and turns the Rigidbody relative to that player's camera, and runs one of two skill sets chosen
 * by the id character. For 'M' that is a charge-and-throw magic set with telekinesis and teleport;
 * otherwise it feeds sword and shield input to the animator. IsActif turns physics, collider and
 * animator on or off, and Switch, the death branch of Update and, in multiplayer, OnEnable all set
 * it. Health lives both in the local life field and in ValueManager, which SetLife keeps in step.
 * Camera lookups go through cameraManager, so Start must have run before Update, the Launch
 * methods or AssignCameraOrientation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Expects an Animator, Rigidbody and CapsuleCollider on the same GameObject and a playerWeapon and
/// playerShield among its children, since Start and IsActif fetch them with GetComponent calls.
/// </summary>
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Slerp factors: UpdateTargetDirection turns by angularSpeed * rotationSmoothness * deltaTime
    /// each frame, 20 * 0.0167 ≈ 0.33 of the remaining angle at 60 fps.
    /// </summary>
    private float rotationSmoothness = 2f;
    private float angularSpeed = 10f;

    [SerializeField]
    private bool isActif;
    /// <summary>
    /// Turning off parks the body: invincible = -1 ends any grace window, the animator is rebound
    /// and disabled, and the capsule and Rigidbody stop taking part in physics. Turning on restarts
    /// the 0.01 invincibility counter that Update grows to timeInvincible, so a freshly activated
    /// character gets about 0.49 s without damage.
    /// </summary>
    public bool IsActif
    {
        get { return isActif; }
        set {
            if (value == false)
            {
                invincible = -1;
                if(id == 'G')
                {
                    DisableShield();
                    DisableWeapon();
                }
                if(anim != null)
                    anim.Rebind();
                anim.enabled = false;
                GetComponent<CapsuleCollider>().enabled = false;
                GetComponent<Rigidbody>().isKinematic = true;
            }
            else
            {
                invincible = 0.01f;
                anim.enabled = true;
                GetComponent<CapsuleCollider>().enabled = true;
                GetComponent<Rigidbody>().isKinematic = false;
            }
            isActif = value;
        }
        }
    /// <summary>
    /// Set by PortalUsed and consumed once by HandlePlayerRotation on the next active frame, which
    /// snaps the yaw to portalAngle.
    /// </summary>
    private bool portalPassed;
    private float portalAngle;

    public bool isRunning;

    /// <summary>
    /// Cleared for a time by SwitchLimitator; Update only honours the Switch button while it is
    /// true.
    /// </summary>
    private bool canSwitch;
    const float waitTimeForSwitch = 1;
    private IEnumerator switchLimitatorCoroutine;

    /// <summary>
    /// Axis values read each active frame; UpdateTargetDirection also reads them, so they must be
    /// filled before HandlePlayerRotation runs.
    /// </summary>
    private Vector2 movementInputs;
    private Vector3 targetDirection;

    /// <summary>
    /// Found in Start under the object tagged GameController; every camera ray and orientation step
    /// in this class goes through it.
    /// </summary>
    [HideInInspector] public CameraMaster cameraManager;

    private Rigidbody rb;
    [SerializeField]
    private bool grounded;
    private bool prevGround;

    /// <summary>
    /// Handle of the running AddTrauma loop, kept so that stopping running, ResetPlayer and Switch
    /// can stop it.
    /// </summary>
    private IEnumerator AddTraumaCoroutine;

    /// <summary>
    /// Passed to every InputManager call and camera lookup, so two controllers with different
    /// values read separate input and cameras.
    /// </summary>
    public PlayerID playerID;
    /// <summary>
    /// Selects the branch throughout: 'M' picks healthMage, the mage camera controller and the
    /// magic skills; 'G' adds the weapon and shield calls and the jump; any other value takes the
    /// non-'M' paths.
    /// </summary>
    public char id;

    /// <summary>
    /// Local copy of health that Update tests for death; TakeDamage edits it and SetLife pushes it
    /// to ValueManager.
    /// </summary>
    private int life = 100;
    /// <summary>
    /// Rewritten every frame by Skills for 'M' (3 while attacking, 5 otherwise); for other ids it
    /// keeps its inspector value.
    /// </summary>
    public float speed = 3;
    float jumpSpeed = 6;
    /// <summary>
    /// timerG and timerD are charge times in seconds for the two hands: 0 to 1 is automatic growth,
    /// 1 to 2 grows only while the matching attack button is held, and reaching 2 spawns the
    /// charged effect. timerTP is the teleport cooldown that Update counts down.
    /// </summary>
    private float timerG;
    private float timerD;
    private float timerTP;
    /// <summary>
    /// When false, Update drops any held object on the next active frame.
    /// </summary>
    public bool canTelek = true;
    private float timeInvincible = 0.5f;

    /// <summary>
    /// magieG and magieD mark that a hand object was spawned this cycle. aoeInst marks an AOE being
    /// charged. animG, animD and animAOE mark that an attack trigger was sent and block another
    /// until the matching Launch method clears them.
    /// </summary>
    private bool magieG;
    private bool magieD;
    private bool aoeInst;
    private bool animG;
    private bool animD;
    private bool animAOE;


    /// <summary>
    /// Objects spawned and parented to this player while charging; every reset path destroys the
    /// ones still present and nulls the fields.
    /// </summary>
    private GameObject goMagieG;
    private GameObject goMagieD;
    private GameObject goChargeG;
    private GameObject goChargeD;
    private GameObject goAOE;
    [SerializeField]
    private GameObject mainGauche;
    [SerializeField]
    private GameObject mainDroite;
    /// <summary>
    /// Object held by telekinesis, and how far beyond the player it is kept along the camera ray;
    /// SetTelekin sets distTelek to 5.
    /// </summary>
    private GameObject telekin;
    private float distTelek;
    /// <summary>
    /// True on paused frames and also on the first frame after a pause ends, because Update only
    /// ORs in the pause state at its start and copies it plainly at its end.
    /// </summary>
    bool wasPaused;

    private Animator anim;

    /// <summary>
    /// Hurt box components toggled by the weapon and shield helpers and reset through sameAttack by
    /// the clip tracking in Skills.
    /// </summary>
    private playerWeapon sword;
    private playerShield shield;
    /// <summary>
    /// garde is set by SetGarde and read by TakeDamage: 0 means no guard, 1 blocks the whole hit,
    /// any other value lets a tenth through. nbGarde counts how many more hits the guard absorbs
    /// before garde falls back to 0.
    /// </summary>
    private int garde = 0;
    [HideInInspector] public int nbGarde = 0;
    /// <summary>
    /// firstAttack is set by ResetAttack so that the next attack press refreshes lastanim; lastanim
    /// holds the last layer-1 clip seen, used to spot a change of attack clip.
    /// </summary>
    private bool firstAttack = false;
    private AnimatorClipInfo lastanim;
    /// <summary>
    /// Invincibility counter: a positive value is time since the grace window opened plus 0.01, and
    /// -1 or any value at or below 0 means hits land.
    /// </summary>
    private float invincible;

    /// <summary>
    /// Reads ValueManager rather than the local life field, so it returns the value last written
    /// through SetLife.
    /// </summary>
    public int GetLife()
    {
        if (id == 'M')
        {
            return ValueManager.instance.healthMage;
        }
        else
            return ValueManager.instance.healthWarrior;
    }

    /// <summary>
    /// Writes both the ValueManager slot chosen by id and the local field, so Update's death test
    /// and GetLife agree.
    /// </summary>
    public void SetLife(int _newLife)
    {
        if (id == 'M')
        {
            ValueManager.instance.healthMage = _newLife;
        }
        else
            ValueManager.instance.healthWarrior = _newLife;
        life = _newLife;
    }

    /// <summary>
    /// When the object is enabled again (Update disables it on death), Start is called by hand to
    /// refresh references before ResetPlayer and SetLife(100) restore full health. With no
    /// GameManager instance it does nothing and Unity's own Start call does the setup.
    /// </summary>
    private void OnEnable()
    {
        if (GameManager.instance != null)
        {
            Start();
            if (GameManager.instance.isMultiplayer)
            {
                IsActif = true;
            }
            ResetPlayer();
            SetLife(100);
        }
    }

    /// <summary>
    /// Only fetches references, resets life and sets canSwitch, so a second run via OnEnable just
    /// repeats that work.
    /// </summary>
    private void Start()
    {
        life = 100;
        anim = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        sword = GetComponentInChildren<playerWeapon>();
        shield = GetComponentInChildren<playerShield>();
        canSwitch = true;
        cameraManager = GameObject.FindGameObjectWithTag("GameController").GetComponentInChildren<CameraMaster>();
        // An inactive character starts with no collider and a kinematic body, so it neither
        // collides nor falls.
        if (!isActif)
        {
            GetComponent<CapsuleCollider>().enabled = false;
            GetComponent<Rigidbody>().isKinematic = true;
        }
    }
    /// <summary>
    /// Step order matters: velocity damping and timers first, then switching and death, then
    /// movement, rotation and telekinesis, and Skills last, so a speed change made in Skills only
    /// affects the next frame's movement.
    /// </summary>
    private void Update()
    {
        // Halves upward velocity: for 'M' above 1, for 'G' between 1 and 3, and for any id at 6 or
        // more.
        if ((id== 'M' && rb.velocity.y > 1) || (id == 'G' && (rb.velocity.y > 1 && rb.velocity.y < 3) || rb.velocity.y >= 6))
        {
            Vector3 v = rb.velocity;
            if(v.y != 0)
            v.y *= 0.5f;
            rb.velocity = v;
        }
        // Grace window: counting up from 0.01, it ends once it passes timeInvincible 0.5, about
        // 0.49 s later, and is parked at -1.
        if (invincible > 0)
        {
            invincible += Time.deltaTime;
            if (invincible > timeInvincible)
            {
                invincible = -1.0f;
            }
        }
        if(timerTP > 0)
        {
            timerTP -= Time.deltaTime;
        }
        // Only ORs in the current pause state; the plain copy at the end of Update is what clears
        // it one frame after unpausing.
        if (!wasPaused)
        {
            wasPaused = GameManager.instance.paused;
        }
        // Single-player only: each Player-tagged controller runs Switch, and Switch itself only
        // acts when exactly two controllers have life above 0.
        if (InputManager.GetButtonDown(playerID, "Switch") && !GameManager.instance.isMultiplayer && canSwitch && !wasPaused)
        {
            foreach (GameObject go in GameObject.FindGameObjectsWithTag("Player"))
            {

                go.GetComponent<PlayerController>().Switch();

            }
        }
        // Death: notify GameManager, park this character, and in single-player activate every
        // other Player-tagged controller still alive, rebinding its animator if it was never
        // initialised. The object then clears its skill state and disables itself, so OnEnable
        // later brings it back with 100 life.
        if (life <= 0)
        {
            GameManager.instance.IAmDead();
            IsActif = false;
            if (!GameManager.instance.isMultiplayer)
            {
                int nbJoueur=0;
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("Player"))
                {
                    if (go.GetComponent<PlayerController>() && go.GetComponent<PlayerController>().life > 0)
                    {
                        go.GetComponent<PlayerController>().IsActif = true;
                        go.GetComponent<CapsuleCollider>().enabled = true;
                        go.GetComponent<Rigidbody>().isKinematic = false;
                        if (!go.GetComponent<PlayerController>().anim.isInitialized)
                        {
                            go.GetComponent<PlayerController>().anim.Rebind();
                        }
                        nbJoueur++;
                    }
                }
            }
            ResetPlayer();
            gameObject.SetActive(false);
        }
        if (isActif && !wasPaused)
        {
            // prevGround keeps last frame's result so Jump_Recep fires only on the frame grounded
            // turns true.
            prevGround = grounded;
            grounded = IsGrounded();
            if(id == 'G')
            {
                anim.SetBool("Grounded", grounded);
            }
            if (grounded && grounded != prevGround)
            {
                anim.SetTrigger("Jump_Recep");
            }
            // The vertical speed is saved because the input branch below overwrites the whole
            // vector; it is put back after the running check.
            float saveFall = rb.velocity.y;
            Vector3 movement = rb.velocity;

            movementInputs.x = InputManager.GetAxis(playerID, "Horizontal");
            movementInputs.y = InputManager.GetAxis(playerID, "Vertical");

            // Input is taken relative to the character's own facing and normalised so diagonals
            // are not faster, then scaled by speed and 1.8: with speed 5, full input (1,1) gives 9
            // units per second. With no input the body stops on the ground but keeps its current
            // velocity in the air.
            if(movementInputs != Vector2.zero)
            {
                movement = transform.forward * movementInputs.y;
                movement += transform.right * movementInputs.x;
                movement.Normalize();

                movement *= speed;
                movement *=1.8f;
            }
            else if(grounded)
                movement = Vector3.zero;

            HandlePlayerRotation(Time.deltaTime);

            // The shake loop starts once when the squared length of the movement vector rises
            // above 0.05 (length about 0.22) and stops when it drops back.
            if (movement.sqrMagnitude <= 0.05f)
            {
                if (isRunning && AddTraumaCoroutine != null)
                    StopCoroutine(AddTraumaCoroutine);
                isRunning = false;
            }
            else
            {
                if (!isRunning)
                    StartAddTrauma(0.03f);
                isRunning = true;
            }
            // Restores the saved vertical speed, so gravity and jumps are not cancelled by the
            // input vector.
            movement.y = saveFall;

            // While falling slower than 8, horizontal speed is halved and the fall sped up by 1.2,
            // compounding each frame: a fall of -5 becomes -6 and a horizontal 9 becomes 4.5.
            if (!grounded && movement.y < 0 && movement.y > -8)
            {
                movement.x *= 0.5f;
                movement.y *= 1.2f;
                movement.z *= 0.5f;
            }

            // Only 'G' jumps, and only from the ground; weapon and shield hurt boxes are switched
            // off first. The animator velocity floats are not updated on the jump frame.
            if (id == 'G' && InputManager.GetButtonDown(playerID, "Dodge") && grounded)
            {
                DisableWeapon();
                DisableShield();
                anim.SetTrigger("Jump");
                movement.y = jumpSpeed;
                if (!grounded)
                    rb.velocity = movement;
            }
            else if (anim != null)
            {
                anim.SetFloat("VelocityMagnitude", movement.magnitude);
                anim.SetFloat("Velocity", movementInputs.y);
                anim.SetFloat("HorizontalVelocity", movementInputs.x);
            }
            
            rb.velocity = movement;
            #region Telek
            // The held object is steered to a point on the ray through the screen centre,
            // distTelek beyond the player's distance from the ray origin: with the ray origin 4
            // units from the player the target is 9 units along the ray.
            if (id == 'M' && telekin != null)
            {
                if (canTelek)
                {
                    Vector3 centerscreen = cameraManager.GetCamera(playerID).GetComponentInChildren<Camera>().ViewportToScreenPoint(new Vector3(0.5f, 0.5f, 0));
                    Ray ray = cameraManager.GetCamera(playerID).GetComponentInChildren<Camera>().ScreenPointToRay(centerscreen);
                    telekin.GetComponent<Telekinable>().SetTarget(ray.GetPoint((distTelek + Vector3.Distance(ray.GetPoint(0), transform.position))));
                }
                else
                {
                    // canTelek was turned off: the object is released with gravity, default
                    // angular drag and its FX off.
                    telekin.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    telekin.GetComponent<Rigidbody>().angularDrag = 0.05f;
                    telekin.GetComponent<Rigidbody>().useGravity = true;
                    telekin.GetComponent<Telekinable>().player = null;
                    telekin.GetComponent<Telekinable>().isUsed = false;
                    telekin.GetComponent<Telekinable>().ActivateFX(false);
                    telekin = null;
                }
            }
            #endregion
            Skills();
        }
        // Plain copy of the pause state; together with the OR at the top this makes the first
        // unpaused frame still count as paused.
        wasPaused = GameManager.instance.paused;
    }

    /// <summary>
    /// For 'M' it runs a charge state machine per hand plus AOE, telekinesis and teleport; for
    /// other ids it feeds attack and block input to the animator.
    /// </summary>
    private void Skills()
    {
        #region Mage
        if (id == 'M')
        {
            // Without a held object the hands charge. Each hand spawns its charge prefab once,
            // grows it for the first second, swaps it for the magie prefab at 1, grows further
            // while its button is held up to 2, and fires on release.
            if (telekin == null)
            {
                bool isLauching = false;
                if (animG || animD || animAOE)
                {
                    isLauching = true;
                }
                // First frame of a cycle: the charge prefab spawns at mainGauche, parented to the
                // player; magieG stays true until a launch or reset clears it.
                if (!magieG)
                {
                    magieG = true;
                    Vector3 pos = mainGauche.transform.position;
                    goMagieG = Instantiate(PrefabManager.instance.chargeMagie, pos, Quaternion.identity, transform);
                }
                if (goMagieG != null)
                {
                    goMagieG.transform.position = mainGauche.transform.position;
                    // Automatic growth: scale is 0.1 + timerG/2, so 0.1 at 0 and 0.6 at 1. At 1
                    // the charge object is replaced by the magie prefab with side 1 and its
                    // collider off while it is held.
                    if (timerG < 1 && goMagieG != null)
                    {
                        timerG += Time.deltaTime;
                        float val = 0.1f + timerG/2;
                        goMagieG.transform.localScale = new Vector3(val, val, val);
                        if (timerG >= 1)
                        {
                            Destroy(goMagieG);
                            Vector3 pos = mainGauche.transform.position;
                            goMagieG = Instantiate(PrefabManager.instance.magie, pos, Quaternion.identity, transform);
                            goMagieG.GetComponent<Magie>().side = 1;
                            goMagieG.GetComponent<SphereCollider>().enabled = false;
                        }
                    }
                }
                if (goChargeG != null)
                {
                    goChargeG.transform.position = mainGauche.transform.position;
                }
                // Same cycle for mainDroite with timerD, the chargeMagie2 and magie2 prefabs, and
                // side 2.
                if (!magieD)
                {
                    magieD = true;
                    Vector3 pos = mainDroite.transform.position;
                    goMagieD = Instantiate(PrefabManager.instance.chargeMagie2, pos, Quaternion.identity, transform);
                }
                if (goMagieD!= null)
                {
                    goMagieD.transform.position = mainDroite.transform.position;
                    if (timerD < 1 && goMagieD != null)
                    {
                        timerD += Time.deltaTime;
                        float val = 0.1f + timerD/2;
                        goMagieD.transform.localScale = new Vector3(val, val, val);
                        if (timerD >= 1)
                        {
                            Destroy(goMagieD);
                            Vector3 pos = mainDroite.transform.position;
                            goMagieD = Instantiate(PrefabManager.instance.magie2, pos, Quaternion.identity, transform);
                            goMagieD.GetComponent<Magie>().side = 2;
                            goMagieD.GetComponent<SphereCollider>().enabled = false;
                        }
                    }
                }
                if (goChargeD != null)
                {
                    goChargeD.transform.position = mainDroite.transform.position;
                }
                // Keeps a charging AOE 0.2 above mainDroite as the hand moves.
                if (goAOE != null)
                {
                    Vector3 pos = mainDroite.transform.position;
                    pos.y += 0.2f;
                    goAOE.transform.position = pos;
                }

                // Both buttons held with both hands at 2 s switches to the AOE: ChargingAOE is
                // triggered, the hand and charge objects are destroyed and one aoe object spawns
                // at mainDroite with its collider off.
                if (InputManager.GetButton(playerID, "Attack left") && InputManager.GetButton(playerID, "Attack right") && timerG >=2.0f && timerD >= 2.0f)
                {
                    isLauching = true;
                    if (!aoeInst && timerG >= 2.0f && timerD >= 2.0f && !animAOE && !animG && !animD && !wasPaused)
                    {
                        anim.SetTrigger("ChargingAOE");
                        aoeInst = true;
                        Destroy(goMagieD);
                        Destroy(goMagieG);
                        if (goChargeG != null)
                        {
                            Destroy(goChargeG);
                        }
                        if (goChargeD != null)
                        {
                            Destroy(goChargeD);
                        }
                        goChargeG = null;
                        goChargeD = null;
                        goMagieD = null;
                        goMagieG = null;
                        Vector3 pos = transform.position;
                        pos.y += 1.5f;
                        pos += transform.forward;
                        pos = mainDroite.transform.position;
                        goAOE = Instantiate(PrefabManager.instance.aoe, pos, Quaternion.identity, transform);
                        goAOE.GetComponent<SphereCollider>().enabled = false;
                    }
                }
                else
                {
                    // Held charge: from 1 to 2 the scale keeps growing, from 0.6 to 1.1, and
                    // crossing 2 spawns the chargedMagie effect that LaunchMagicLeft destroys when
                    // it fires.
                    if (InputManager.GetButton(playerID, "Attack left") && timerG >= 1 && goMagieG != null)
                    {
                        isLauching = true;
                        if (timerG < 2)
                        {
                            speed = 3f;
                            timerG += Time.deltaTime;
                            float val = 0.1f + timerG/2;
                            goMagieG.transform.localScale = new Vector3(val, val, val);
                            if (timerG >= 2)
                            {
                                goChargeG = Instantiate(PrefabManager.instance.chargedMagie, mainGauche.transform.position, Quaternion.identity, transform);
                            }
                        }
                        
                    }
                    if (InputManager.GetButton(playerID, "Attack right") && timerD >= 1 && goMagieD != null)
                    {
                        isLauching = true;
                        if (timerD < 2)
                        {
                            speed = 3f;
                            timerD += Time.deltaTime;
                            float val = 0.1f + timerD/2;
                            goMagieD.transform.localScale = new Vector3(val, val, val);
                            if (timerD >= 2)
                            {
                                goChargeD = Instantiate(PrefabManager.instance.chargedMagie2, mainDroite.transform.position, Quaternion.identity, transform);
                            }
                        }
                    }

                }

                // Releasing both buttons with an AOE charged triggers AttackAOE and sets all three
                // anim flags, so no hand attack can start until LaunchMagicAOE clears them.
                if (!InputManager.GetButton(playerID, "Attack left") && !InputManager.GetButton(playerID, "Attack right") && aoeInst && !animAOE && !animG && !animD && !wasPaused)
                {
                    anim.SetTrigger("AttackAOE");
                    isLauching = true;
                    speed = 5f;
                    animAOE = true;
                    animG = true;
                    animD = true;
                }
                else if (!aoeInst)
                {
                    // A hand fires on its release frame if it reached 1, or on any later frame
                    // with the button up once it reached 1.1, so a release that came while animG
                    // was still set is still honoured after it clears, provided the charge passed
                    // 1.1.
                    if ((InputManager.GetButtonUp(playerID, "Attack left") && timerG >= 1.0f) ||
                        (!InputManager.GetButton(playerID, "Attack left") && timerG >= 1.1f))
                    {
                        if (!animG && !wasPaused)
                        {
                            anim.SetTrigger("AttackLeft");
                            isLauching = true;
                            speed = 5f;
                            animG = true;
                        }
                    }
                    if ((InputManager.GetButtonUp(playerID, "Attack right") && timerD >= 1.0f) ||
                        (!InputManager.GetButton(playerID, "Attack right") && timerD >= 1.1f))
                    {
                        if (!animD && !wasPaused)
                        {
                            anim.SetTrigger("AttackRight");
                            isLauching = true;
                            speed = 5f;
                            animD = true;
                        }
                    }
                }
                // Turning toward the camera while charging or attacking keeps the body facing
                // along the screen-centre ray the projectiles use.
                if (isLauching)
                {
                    AssignCameraOrientation(4.0f);
                }
            }
            else
            {
                // While holding an object: Attack right drops it in place; Attack left throws it
                // at 20 units per second toward the raycast hit under the screen centre, or toward
                // a point 100 units along the ray if nothing was hit or the ray hit the held
                // object itself.
                AssignCameraOrientation(4.0f);
                if (InputManager.GetButtonDown(playerID, "Attack right") && !wasPaused)
                {
                    telekin.GetComponent<Rigidbody>().velocity = Vector3.zero;
                    telekin.GetComponent<Rigidbody>().angularDrag = 0.05f;
                    telekin.GetComponent<Rigidbody>().useGravity = true;
                    telekin.GetComponent<Telekinable>().player = null;
                    telekin.GetComponent<Telekinable>().isUsed = false;
                    telekin.GetComponent<Telekinable>().ActivateFX(false);
                    telekin = null;
                }
                else if (InputManager.GetButtonDown(playerID, "Attack left") && !wasPaused)
                {
                    Vector3 centerscreen = cameraManager.GetCamera(playerID).GetComponentInChildren<Camera>().ViewportToScreenPoint(new Vector3(0.5f, 0.5f, 0));
                    // The mask starts as all layers, the bitwise complement of 0, and each named
                    // layer is then passed to LayerHelper.Hide.
                    LayerMask layerMask;
                    layerMask = new LayerMask();
                    layerMask = ~layerMask;
                    LayerHelper.Hide(ref layerMask, "Player");
                    LayerHelper.Hide(ref layerMask, "Magic");
                    LayerHelper.Hide(ref layerMask, "OnlyMagic");
                    LayerHelper.Hide(ref layerMask, "Tissu");
                    LayerHelper.Hide(ref layerMask, "OnlyPlayer");
                    Ray ray = cameraManager.GetCamera(playerID).GetComponentInChildren<Camera>().ScreenPointToRay(centerscreen);
                    RaycastHit hit;
                    Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask, QueryTriggerInteraction.Ignore);
                    if (hit.collider != null && hit.collider.gameObject != telekin)
                    {
                        telekin.transform.LookAt(hit.point);
                        Vector3 myVelo = hit.point - telekin.transform.position;
                        telekin.GetComponent<Rigidbody>().velocity = myVelo.normalized * 20;
                    }
                    else
                    {
                        telekin.transform.LookAt(ray.GetPoint(100));
                        Vector3 myVelo = ray.GetPoint(100) - telekin.transform.position;
                        telekin.GetComponent<Rigidbody>().velocity = myVelo.normalized * 20;
                    }
                    telekin.GetComponent<Rigidbody>().angularDrag = 0.05f;
                    telekin.GetComponent<Rigidbody>().useGravity = true;
                    telekin.GetComponent<Telekinable>().player = null;
                    telekin.GetComponent<Telekinable>().isUsed = false;
                    telekin.GetComponent<Telekinable>().ActivateFX(false);
                    telekin = null;
                }
            }
            #region Teleport
            // One-second cooldown, counted down in Update.
            if (InputManager.GetButtonDown(playerID, "Dodge") && timerTP <= 0 && !wasPaused)
            {
                timerTP = 1f;
                Teleport();
            }
            #endregion
            // Overrides any speed written earlier this frame: 3 while either attack button is
            // held, otherwise 5; the next frame's movement uses it.
            if (InputManager.GetButton(playerID, "Attack right") || InputManager.GetButton(playerID, "Attack left"))
            {
                speed = 3f;
            }
            else
                speed = 5f;
        }
        #endregion
        #region War
        else
        {
            // Tracks the clip on animator layer 1. When it changes to a clip other than the three
            // movement clips named here, the sword and shield sameAttack flags and nextAttack are
            // cleared and the new clip becomes lastanim. The Length checks skip frames where layer
            // 1 reports no clip.
            if (lastanim.clip == null && anim.GetCurrentAnimatorClipInfo(1).Length != 0)
                lastanim = anim.GetCurrentAnimatorClipInfo(1)[0];
            if (lastanim.clip != null && !wasPaused && anim.GetCurrentAnimatorClipInfo(1).Length != 0)
            {
                string clipName = anim.GetCurrentAnimatorClipInfo(1)[0].clip.name;
                if (lastanim.clip.name != clipName && clipName != "Strafe_Right_War" && clipName != "War_Run" && clipName != "Strafe_War")
                {
                    sword.sameAttack = false;
                    shield.sameAttack = false;
                    anim.SetBool("nextAttack", false);
                    lastanim = anim.GetCurrentAnimatorClipInfo(1)[0];
                }

            }
            // Button roles swap with the controller type: on a gamepad Attack right attacks and
            // Attack left blocks, on other controllers the reverse.
            if (InputManager.Instance.GetInputController(playerID) == ControllerType.Gamepad)
            {
                if (InputManager.GetButtonDown(playerID, "Attack right") && !wasPaused)
                {
                    // After ResetAttack, the first attack press refreshes lastanim so the
                    // clip-change test above compares against the clip playing now.
                    if (firstAttack)
                    {
                        firstAttack = false;
                        lastanim = new AnimatorClipInfo();
                        if (anim.GetCurrentAnimatorClipInfo(1).Length != 0)
                        {
                            lastanim = anim.GetCurrentAnimatorClipInfo(1)[0];
                        }
                    }
                    anim.SetBool("nextAttack", true);
                }
                if (InputManager.GetButton(playerID, "Attack left") && !wasPaused)
                {
                    anim.SetBool("isBlocking", true);
                }
                else
                {
                    anim.SetBool("isBlocking", false);
                }
            }
            else
            {
                if (InputManager.GetButtonDown(playerID, "Attack left") && !wasPaused)
                {
                    if (firstAttack)
                    {
                        firstAttack = false;
                        lastanim = new AnimatorClipInfo();
                        if (anim.GetCurrentAnimatorClipInfo(1).Length != 0)
                        {
                            lastanim = anim.GetCurrentAnimatorClipInfo(1)[0];
                        }
                    }
                    anim.SetBool("nextAttack", true);
                }
                if (InputManager.GetButton(playerID, "Attack right") && !wasPaused)
                {
                    anim.SetBool("isBlocking", true);
                }
                else
                {
                    anim.SetBool("isBlocking", false);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Turns toward the camera almost at once: smoothness 10 gives a Slerp factor of 100 *
    /// deltaTime, clamped to 1 at 60 fps. The direction is the flat part of current velocity, or
    /// the facing if the body has no horizontal motion.
    /// </summary>
    private void Teleport() {
        AssignCameraOrientation(10f);
        RaycastHit hit;
        Ray ray;
        Vector3 velocity = transform.GetComponent<Rigidbody>().velocity;
        velocity.y = 0;
        velocity = velocity.normalized;
        Vector3 origin = transform.position;
        float haight = origin.y;
        origin.y += 1.5f;
        if (velocity != Vector3.zero)
            ray = new Ray(origin, velocity);
        else
            ray = new Ray(origin, transform.forward);
        LayerMask layerMask;
        layerMask = new LayerMask();
        layerMask = ~layerMask;
        LayerHelper.Hide(ref layerMask, "Player");
        LayerHelper.Hide(ref layerMask, "Magic");
        LayerHelper.Hide(ref layerMask, "Ennemy");
        LayerHelper.Hide(ref layerMask, "Tissu");
        Vector3 sizeBox = new Vector3(0.4f, 1.4f, 0.4f);

        // Teleports only if nothing lies within 1.2 units of a point 1.5 above the feet and a box
        // with half extents 0.4, 1.4, 0.4 just ahead is empty. A box cast up to 5 units then picks
        // the spot: one unit short of a hit, else the full 5, always at the starting height. From
        // z = 0 along +z, a hit at z = 3.2 lands at z = 2.2.
        if (!Physics.Raycast(origin, ray.direction, 1.2f, layerMask, QueryTriggerInteraction.Ignore) && Physics.OverlapBox(origin + ray.direction * 0.2f, sizeBox, Quaternion.identity, layerMask, QueryTriggerInteraction.Ignore).Length == 0)
        {
            Physics.BoxCast(origin + ray.direction * 0.2f, sizeBox, ray.direction, out hit, Quaternion.identity, 5f, layerMask, QueryTriggerInteraction.Ignore);
            // The postTP effect is left at the starting spot, and TeleportMage is raised with old
            // and new positions before the transform moves.
            Instantiate(PrefabManager.instance.postTP, transform.position + new Vector3(0, 0.2f, 0), Quaternion.identity);
            if (hit.collider)
            {
                origin = hit.point;
                if (velocity != Vector3.zero)
                    origin -= velocity;
                else
                    origin -= transform.forward;
                origin.y = haight;
                TeleportMage(transform.position, origin);
                transform.position = origin;
            }
            else if (velocity != Vector3.zero)
            {
                origin += velocity * 5;
                origin.y = haight;
                TeleportMage(transform.position, origin);
                transform.position = origin;
            }
            else
            {
                origin += transform.forward * 5;
                origin.y = haight;
                TeleportMage(transform.position, origin);
                transform.position = origin;
            }

        }
    }

    /// <summary>
    /// Clears all skill and running state without touching life or IsActif: stops the shake loop,
    /// rebinds the animator, destroys spawned hand, charge and AOE objects, and drops any held
    /// object with gravity and drag restored. Called on death and from OnEnable; Switch repeats the
    /// same steps inline.
    /// </summary>
    public void ResetPlayer()
    {
        if (AddTraumaCoroutine != null)
            StopCoroutine(AddTraumaCoroutine);
        isRunning = false;
        if (anim != null)
            anim.Rebind();
        timerG = 0;
        timerD = 0;
        magieG = false;
        magieD = false;
        aoeInst = false;
        animG = false;
        animD = false;
        animAOE = false;
        if (goMagieG)
            Destroy(goMagieG);
        if (goMagieD)
            Destroy(goMagieD);
        if (goAOE)
            Destroy(goAOE);
        if (goChargeG != null)
        {
            Destroy(goChargeG);
        }
        if (goChargeD != null)
        {
            Destroy(goChargeD);
        }
        goMagieG = null;
        goMagieD = null;
        goAOE = null;
        goChargeG = null;
        goChargeD = null;
        if (telekin != null)
        {
            telekin.GetComponent<Rigidbody>().velocity = Vector3.zero;
            telekin.GetComponent<Rigidbody>().angularDrag = 0.05f;
            telekin.GetComponent<Rigidbody>().useGravity = true;
            telekin.GetComponent<Telekinable>().player = null;
            telekin.GetComponent<Telekinable>().isUsed = false;
            telekin.GetComponent<Telekinable>().ActivateFX(false);
            telekin = null;
        }
    }

    /// <summary>
    /// Grounded when any non-trigger collider outside the hidden layers overlaps a sphere of radius
    /// 0.2 centred 0.1 above the pivot; the loop returns on the first result.
    /// </summary>
    private bool IsGrounded()
    {
        LayerMask layerMask;
        layerMask = new LayerMask();
        layerMask = ~layerMask;
        LayerHelper.Hide(ref layerMask, "Player");
        LayerHelper.Hide(ref layerMask, "Magic");
        LayerHelper.Hide(ref layerMask, "Tissu");
        foreach (Collider coll in Physics.OverlapSphere(transform.position + new Vector3(0, .1f, 0), .2f, layerMask, QueryTriggerInteraction.Ignore))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The empty delegate lets Teleport invoke the event with no subscribers.
    /// </summary>
    public event Action<Vector3, Vector3> TeleportMage = delegate { };

    /// <summary>
    /// With a guard up on 'G', garde 1 blocks the hit and other values let dmg/10 through, integer
    /// division so 30 costs 3 and 9 costs nothing; each guarded hit uses one nbGarde. Unguarded
    /// hits cost the full dmg. Both paths skip damage while invincible and restart the grace window
    /// when damage lands. Update handles death.
    /// </summary>
    public void TakeDamage(int dmg)
    {
        if (id == 'G' && garde != 0)
        {
            if (garde == 1)
            {
                anim.SetTrigger("blockAttack");
            }
            else
            {
                if (invincible <= 0)
                {
                    life -= dmg/10;
                    invincible = 0.01f;
                }
                anim.SetTrigger("blockAttack");
            }
            nbGarde--;
            if(nbGarde <=0)
            {
                garde = 0;
            }
        }
        else if (invincible <= 0)
        {
            life -= dmg;
            invincible = 0.01f;
        }
        SetLife(life);
    }

    /// <summary>
    /// A non-null target replaces any held object: the old one is released, the new one gets
    /// gravity off, angular drag 0.7, its Telekinable linked to this player and its target set to
    /// its current position. All hand charges are cancelled, so magic is never charged while
    /// holding. A null target just releases the current object.
    /// </summary>
    public void SetTelekin(GameObject target)
    {
        if (target != null)
        {
            if (telekin != null)
            {
                telekin.GetComponent<Rigidbody>().velocity = Vector3.zero;
                telekin.GetComponent<Rigidbody>().angularDrag = 0.05f;
                telekin.GetComponent<Rigidbody>().useGravity = true;
                telekin.GetComponent<Telekinable>().player = null;
                telekin.GetComponent<Telekinable>().isUsed = false;
                telekin.GetComponent<Telekinable>().ActivateFX(false);
                telekin = null;
            }
            distTelek = 5;
            telekin = target;
            telekin.GetComponent<Telekinable>().player = this;
            telekin.GetComponent<Telekinable>().isUsed = true;
            target.GetComponent<Telekinable>().SetTarget(target.transform.position);
            target.GetComponent<Rigidbody>().angularDrag = 0.7f;
            telekin.GetComponent<Rigidbody>().useGravity = false;
            telekin.GetComponent<Telekinable>().ActivateFX(true);
            timerG = 0;
            timerD = 0;
            magieG = false;
            magieD = false;
            aoeInst = false;
            animG = false;
            animD = false;
            animAOE = false;
            if (goMagieG)
                Destroy(goMagieG);
            if (goMagieD)
                Destroy(goMagieD);
            if (goAOE)
                Destroy(goAOE);
            if (goChargeG != null)
            {
                Destroy(goChargeG);
            }
            if (goChargeD != null)
            {
                Destroy(goChargeD);
            }
            goMagieG = null;
            goMagieD = null;
            goAOE = null;
            goChargeG = null;
            goChargeD = null;
        }
        else if (telekin != null && target == null)
        {
            telekin.GetComponent<Rigidbody>().velocity = Vector3.zero;
            telekin.GetComponent<Rigidbody>().angularDrag = 0.05f;
            telekin.GetComponent<Rigidbody>().useGravity = true;
            telekin.GetComponent<Telekinable>().player = null;
            telekin.GetComponent<Telekinable>().isUsed = false;
            telekin.GetComponent<Telekinable>().ActivateFX(false);
            telekin = null;
        }
    }

    /// <summary>
    /// Fires only with timerG above 1: the held object is swapped for the projectile prefab, marked
    /// charged if timerG reached 2, unparented and sent at 20 units per second toward the
    /// screen-centre raycast hit, or 100 units along the ray on a miss. Clearing magieG makes
    /// Skills spawn a fresh charge next frame.
    /// </summary>
    public void LaunchMagicLeft()
    {
        if (timerG > 1)
        {
            Destroy(goMagieG);
            Vector3 pos = mainGauche.transform.position;
            goMagieG = Instantiate(PrefabManager.instance.projectile, pos, Quaternion.identity, transform);
            goMagieG.GetComponent<Magie>().side = 1;
            goMagieG.GetComponent<SphereCollider>().enabled = false;
            if (timerG >= 2)
            {
                goMagieG.GetComponent<Magie>().isCharged = true;
            }
            goMagieG.transform.parent = null;
            goMagieG.GetComponent<Rigidbody>().isKinematic = false;
            goMagieG.GetComponent<SphereCollider>().enabled = true;
            Vector3 centerscreen = cameraManager.GetCamera(playerID).GetComponentInChildren<Camera>().ViewportToScreenPoint(new Vector3(0.5f, 0.5f, 0));
            LayerMask layerMask;
            layerMask = new LayerMask();
            layerMask = ~layerMask;
            LayerHelper.Hide(ref layerMask, "Player");
            LayerHelper.Hide(ref layerMask, "Magic");
            LayerHelper.Hide(ref layerMask, "OnlyMagic");
            LayerHelper.Hide(ref layerMask, "Tissu");
            LayerHelper.Hide(ref layerMask, "OnlyPlayer");
            Ray ray = cameraManager.GetCamera(playerID).GetComponentInChildren<Camera>().ScreenPointToRay(centerscreen);
            RaycastHit hit;
            Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask, QueryTriggerInteraction.Ignore);
            if (hit.collider != null)
            {
                goMagieG.transform.LookAt(hit.point);
                Vector3 myVelo = hit.point - goMagieG.transform.position;
                goMagieG.GetComponent<Rigidbody>().velocity = myVelo.normalized * 20;
            }
            else
            {
                goMagieG.transform.LookAt(ray.GetPoint(100));
                Vector3 myVelo = ray.GetPoint(100) - goMagieG.transform.position;
                goMagieG.GetComponent<Rigidbody>().velocity = myVelo.normalized * 20;
            }
            if (goChargeG != null)
            {
                Destroy(goChargeG);
            }
            goChargeG = null;
            goMagieG = null;
            magieG = false;
            timerG = 0;
            animG = false;
        }
    }
    /// <summary>
    /// Mirror of LaunchMagicLeft for mainDroite, timerD and side 2, using the projectile2 prefab.
    /// </summary>
    public void LaunchMagicRight()
    {
        if (timerD > 1)
        {
            Destroy(goMagieD);
            Vector3 pos = mainDroite.transform.position;
            goMagieD = Instantiate(PrefabManager.instance.projectile2, pos, Quaternion.identity, transform);
            goMagieD.GetComponent<Magie>().side = 2;
            goMagieD.GetComponent<SphereCollider>().enabled = false;
            if (timerD >= 2)
            {
                goMagieD.GetComponent<Magie>().isCharged = true;
            }
            goMagieD.transform.parent = null;
            goMagieD.GetComponent<Rigidbody>().isKinematic = false;
            goMagieD.GetComponent<SphereCollider>().enabled = true;
            Vector3 centerscreen = cameraManager.GetCamera(playerID).GetComponentInChildren<Camera>().ViewportToScreenPoint(new Vector3(0.5f, 0.5f, 0));
            LayerMask layerMask;
            layerMask = new LayerMask();
            layerMask = ~layerMask;
            LayerHelper.Hide(ref layerMask, "Player");
            LayerHelper.Hide(ref layerMask, "Magic");
            LayerHelper.Hide(ref layerMask, "OnlyMagic");
            LayerHelper.Hide(ref layerMask, "Tissu");
            LayerHelper.Hide(ref layerMask, "OnlyPlayer");
            Ray ray = cameraManager.GetCamera(playerID).GetComponentInChildren<Camera>().ScreenPointToRay(centerscreen);
            RaycastHit hit;
            Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask, QueryTriggerInteraction.Ignore);
            if (hit.collider != null)
            {
                goMagieD.transform.LookAt(hit.point);
                Vector3 myVelo = hit.point - goMagieD.transform.position;
                goMagieD.GetComponent<Rigidbody>().velocity = myVelo.normalized * 20;
            }
            else
            {
                goMagieD.transform.LookAt(ray.GetPoint(100));
                Vector3 myVelo = ray.GetPoint(100) - goMagieD.transform.position;
                goMagieD.GetComponent<Rigidbody>().velocity = myVelo.normalized * 20;
            }
            if (goChargeD != null)
            {
                Destroy(goChargeD);
            }
            goChargeD = null;
            goMagieD = null;
            magieD = false;
            timerD = 0;
            animD = false;

        }
    }

    /// <summary>
    /// Requires goAOE to be set, as after ChargingAOE in Skills. Sends it along the screen-centre
    /// ray at 20 units per second like the hand projectiles, then restarts both hand cycles and
    /// clears the three anim flags.
    /// </summary>
    void LaunchMagicAOE()
    {
        magieG = false;
        magieD = false;
        aoeInst = false;
        goAOE.transform.parent = null;
        goAOE.GetComponent<Rigidbody>().isKinematic = false;
        goAOE.GetComponent<SphereCollider>().enabled = true;
        Vector3 centerscreen = cameraManager.GetCamera(playerID).GetComponentInChildren<Camera>().ViewportToScreenPoint(new Vector3(0.5f, 0.5f, 0));
        LayerMask layerMask;
        layerMask = new LayerMask();
        layerMask = ~layerMask;
        LayerHelper.Hide(ref layerMask, "Player");
        LayerHelper.Hide(ref layerMask, "Magic");
        LayerHelper.Hide(ref layerMask, "OnlyMagic");
        LayerHelper.Hide(ref layerMask, "Tissu");
        LayerHelper.Hide(ref layerMask, "OnlyPlayer");
        Ray ray = cameraManager.GetCamera(playerID).GetComponentInChildren<Camera>().ScreenPointToRay(centerscreen);
        RaycastHit hit;
        Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask, QueryTriggerInteraction.Ignore);
        if (hit.collider != null)
        {
            goAOE.transform.LookAt(hit.point);
            Vector3 myVelo = hit.point - goAOE.transform.position;
            goAOE.GetComponent<Rigidbody>().velocity = myVelo.normalized * 20;
        }
        else
        {
            goAOE.transform.LookAt(ray.GetPoint(100));
            Vector3 myVelo = ray.GetPoint(100) - goAOE.transform.position;
            goAOE.GetComponent<Rigidbody>().velocity = myVelo.normalized * 20;
        }
        timerG = 0;
        timerD = 0;
        animAOE = false;
        animG = false;
        animD = false;
        goAOE = null;
        
    }

    private void ActivateWeapon()
    {
        sword.ActivateHurtBox();
    }

    private void DisableWeapon()
    {
        sword.DisableHurtBox();
    }

    /// <summary>
    /// A block of 0 calls ActivateHurtBox(false); any other value calls ActivateHurtBox(true).
    /// </summary>
    private void ActivateShield(int block)
    {
        if (block == 0)
        {
            shield.ActivateHurtBox(false);
        }
        else
        {
            shield.ActivateHurtBox(true);
        }
    }

    private void DisableShield()
    {
        shield.DisableHurtBox();
    }

    /// <summary>
    /// Arms the lastanim refresh that the next attack press performs in Skills.
    /// </summary>
    private void ResetAttack()
    {
        firstAttack = true;
    }

    public void SetGarde(int _garde)
    {
        garde = _garde;
    }

    /// <summary>
    /// After a portal the yaw is snapped once to portalAngle and the matching camera controller is
    /// told, skipping the usual input-driven turn for that frame.
    /// </summary>
    void HandlePlayerRotation(float deltaTime)
    {
        if (portalPassed)
        {
            transform.rotation = Quaternion.AngleAxis(portalAngle, Vector3.up);
            if (id == 'M')
                cameraManager.GetMageCameraController().GetComponent<CameraController>().OnPortalUsed();
            else cameraManager.GetWarriorCameraController().GetComponent<CameraController>().OnPortalUsed();
            portalPassed = false;
        }
        else
        {
            UpdateTargetDirection();
        }
    }

    /// <summary>
    /// Stores the angle for the next rotation step, blocks switching for 0.5 s and calls
    /// cameraManager.StartMultiplayerLimitator with the same duration.
    /// </summary>
    public void PortalUsed(float angle)
    {
        portalPassed = true;
        portalAngle = angle;
        StartSwitchLimitator(.5f);
        cameraManager.StartMultiplayerLimitator(.5f);
    }

    /// <summary>
    /// Turns only about the vertical axis toward the camera's facing, by a Slerp factor of
    /// angularSpeed * smoothness * deltaTime: with the default 4 that is 40 * 0.0167 ≈ 0.67 of the
    /// remaining angle per frame at 60 fps.
    /// </summary>
    public void AssignCameraOrientation(float smoothness = 4.0f)
    {
        Vector3 targetDirectionTemp = cameraManager.GetCamera(playerID).transform.forward;
        Quaternion lookAtrotation = Quaternion.LookRotation(targetDirectionTemp, transform.up);
        Vector3 lookAtrotationEuler = new Vector3(0, lookAtrotation.eulerAngles.y, 0);
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(lookAtrotationEuler), angularSpeed * smoothness * Time.deltaTime);
    }

    void UpdateTargetDirection()
    {
        Vector3 camRight = cameraManager.GetCamera(playerID).transform.right;
        Vector3 camForward = cameraManager.GetCamera(playerID).transform.forward;
        // The flattened forward is not renormalised, so a steeply pitched camera shortens
        // targetDirection; at length 0.5, an input of 0.15 gives 0.075 and falls under the 0.1
        // turn threshold.
        camForward.y = 0;


        // Both branches scale by the absolute vertical input, so backward input still faces the
        // camera direction rather than turning around.
        if (movementInputs.y < 0) 
        {
            targetDirection = -movementInputs.y * camForward;
        }
        else
        {
            targetDirection = movementInputs.y * camForward;
        }

        if (movementInputs != Vector2.zero)
        {
            // Purely sideways input turns toward the camera's forward, so strafing keeps the body
            // facing the view.
            if(movementInputs.y == 0)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(camForward, transform.up), angularSpeed* rotationSmoothness * Time.deltaTime);
            }
            else if (targetDirection.magnitude > 0.1f)
            {
                Quaternion lookAtrotation = Quaternion.LookRotation(targetDirection.normalized, transform.up);
                Vector3 lookAtrotationEuler = new Vector3(0, lookAtrotation.eulerAngles.y, 0);
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(lookAtrotationEuler), angularSpeed * rotationSmoothness * Time.deltaTime);
            }
        }
    }

    IEnumerator SwitchLimitator(float duration)
    {
        canSwitch = false;
        yield return new WaitForSeconds(duration);
        canSwitch = true;
    }

    /// <summary>
    /// Restarting replaces any running limiter, so the block lasts the new duration from now, not
    /// the longer of the two.
    /// </summary>
    public void StartSwitchLimitator(float duration = waitTimeForSwitch)
    {
        if (switchLimitatorCoroutine != null)
            StopCoroutine(switchLimitatorCoroutine);
        switchLimitatorCoroutine = SwitchLimitator(duration);
        StartCoroutine(switchLimitatorCoroutine);
    }

    /// <summary>
    /// Adds the given trauma to this id's camera controller every 0.2 s, starting 0.2 s after
    /// start, until stopped from outside.
    /// </summary>
    IEnumerator AddTrauma(float trauma)
    {
        yield return new WaitForSeconds(0.2f);
        while (true)
        {
            if (id == 'M')
            {
                cameraManager.GetMageCameraController().AddTrauma(trauma);
            }
            else
                cameraManager.GetWarriorCameraController().AddTrauma(trauma);
            yield return new WaitForSeconds(0.2f);
        }

    }

    /// <summary>
    /// Runs on both Player-tagged controllers in the same frame and acts only when exactly two are
    /// alive: it starts a 1 s switch block, clears skill state like ResetPlayer (rebinding only an
    /// uninitialised animator) and toggles IsActif.
    /// </summary>
    public void Switch()
    {
        int nbJoueurVivant= 0;

        foreach (GameObject go in GameObject.FindGameObjectsWithTag("Player"))
        {
            if (go.GetComponent<PlayerController>() && go.GetComponent<PlayerController>().life > 0)
            {
                nbJoueurVivant++;
            }
        }

        if(nbJoueurVivant == 2)
        {
            StartSwitchLimitator();
            if (AddTraumaCoroutine != null)
                StopCoroutine(AddTraumaCoroutine);
            isRunning = false;
            if (anim != null && !anim.isInitialized)
                anim.Rebind();
            timerG = 0;
            timerD = 0;
            magieG = false;
            magieD = false;
            aoeInst = false;
            animG = false;
            animD = false;
            animAOE = false;
            if (goMagieG)
                Destroy(goMagieG);
            if (goMagieD)
                Destroy(goMagieD);
            if (goAOE)
                Destroy(goAOE);
            if (goChargeG != null)
            {
                Destroy(goChargeG);
            }
            if (goChargeD != null)
            {
                Destroy(goChargeD);
            }
            goMagieG = null;
            goMagieD = null;
            goAOE = null;
            goChargeG = null;
            goChargeD = null;
            if (telekin != null)
            {
                telekin.GetComponent<Rigidbody>().velocity = Vector3.zero;
                telekin.GetComponent<Rigidbody>().angularDrag = 0.05f;
                telekin.GetComponent<Rigidbody>().useGravity = true;
                telekin.GetComponent<Telekinable>().player = null;
                telekin.GetComponent<Telekinable>().isUsed = false;
                telekin.GetComponent<Telekinable>().ActivateFX(false);
                telekin = null;
            }
            // The active one moves the other to its own parent and local position before toggling,
            // so control passes at the same spot whichever controller runs first.
            if (isActif)
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("Player"))
                {
                    if (go != gameObject)
                    {
                        go.transform.parent = transform.parent;
                        go.transform.localPosition = transform.localPosition;
                    }

                }
            }
            IsActif = !IsActif;
        }

        
    }

    /// <summary>
    /// Only the active character starts the shake loop, and any previous loop is stopped first so
    /// that only one runs.
    /// </summary>
    void StartAddTrauma(float trauma)
    {
        if (IsActif)
        {
            if (AddTraumaCoroutine != null)
                StopCoroutine(AddTraumaCoroutine);
            AddTraumaCoroutine = AddTrauma(trauma);
            StartCoroutine(AddTraumaCoroutine);
        }
    }
}
