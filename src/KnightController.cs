/*
 * Drives the player knight each frame. It turns keyboard axes, an optional joystick and flags from
 * the on-screen buttons into skill activations, melee and area attacks, and camera-relative
 * movement through the CharacterController. Animator parameters and capped sound effects follow
 * from these actions. Update works in a fixed order: leap, attack, reflect and whirlwind, then
 * movement, gravity and jumping, then rotation and the landing impact. activeSkill acts as a lock:
 * reflect and whirlwind hold it while they run, and while it is set no reflect, whirlwind or leap
 * can start. attackModifier stays 0 until Reset runs, so attacks before then deal zero scaled
 * damage.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class KnightController : MonoBehaviour
{
    public AudioClip audioClipSwing;
    public AudioClip audioClipAttack;
    public AudioClip audioClipBlock;
    public AudioClip audioClipDie;
    public AudioClip audioClipDefend;
    public AudioClip audioClipImpact;
    public AudioClip audioClipWhirlwind;
    public AudioClip audioClipLeap;
    public AudioClip audioClipHit;
    /// <summary>
    /// FootDown picks one clip at random from the array that matches currentTerrain. Every array it
    /// can pick from must be non-empty, because Random.Range(0, 0) returns 0 and indexing an empty
    /// array throws.
    /// </summary>
    public AudioClip[] audioClipsFootstepConcrete;
    public AudioClip[] audioClipsFootstepGrass;
    public AudioClip[] audioClipsFootstepGravel;
    public AudioClip[] audioClipsFootstepSnow;
    public AudioClip[] audioClipsFootstepWood;
    public AudioClip[] audioClipsFootstepWater;
 
    /// <summary>
    /// Each kind of sound passes its own id to SoundManager.PlayCappedSFX together with its clip.
    /// </summary>
    private readonly string cappedIdSwing = "CharacterSwing";
    private readonly string cappedIdAttack = "CharacterAttack";
    private readonly string cappedIdBlock = "CharacterBlock";
    private readonly string cappedIdDie = "CharacterDie";
    private readonly string cappedIdDefend = "CharacterDefend";
    private readonly string cappedIdImpact = "CharacterImpact";
    private readonly string cappedIdWhirlwind = "CharacterWhirlwind";
    private readonly string cappedIdLeap = "CharacterLeap";
    private readonly string cappedIdHit = "CharacterHit";
    private readonly string cappedIdFootstep = "CharacterFootstep";

    /// <summary>
    /// Set in Start from the level config; it only selects the footstep array in FootDown.
    /// </summary>
    public TerrainType currentTerrain;

    /// <summary>
    /// May be null. It is read only when the keyboard axes are inside their dead zone.
    /// </summary>
    public JoystickControl joystickMovement;

    public float walkSpeed = 2.0f;
    public float trotSpeed = 4.0f;
    /// <summary>
    /// Multiplies the clamped input magnitude into moveSpeed, and is the divisor for the animator
    /// "Speed" parameter, which keeps that parameter in 0..1.
    /// </summary>
    public float runSpeed = 6.0f;
    /// <summary>
    /// Added per second to inAirVelocity while airborne and steering. Landing clears it.
    /// </summary>
    public float inAirControlAcceleration = 3.0f;
    public float jumpHeight = 0.5f;
    /// <summary>
    /// Together with jumpHeight this sets the launch speed sqrt(2 * h * g). With the defaults,
    /// sqrt(2 * 0.5 * 20) ≈ 4.47 units per second.
    /// </summary>
    public float gravity = 20.0f;
    public float speedSmoothing = 10.0f;
    /// <summary>
    /// Degrees per second that moveDirection may turn once the knight is faster than 0.9 *
    /// walkSpeed.
    /// </summary>
    public float rotateSpeed = 500.0f;
    public float trotAfterSeconds = 3.0f;
    public bool canJump = true;
    /// <summary>
    /// When false, Update skips input, skills and Move, and only runs the idle look-around logic.
    /// </summary>
    public bool isControllable = true;
    public float inputAngle = 90.0f;

    public float walkMaxAnimationSpeed = 0.75f;
    public float trotMaxAnimationSpeed = 1.0f;
    public float runMaxAnimationSpeed = 1.0f;
    public float jumpAnimationSpeed = 1.15f;
    public float landAnimationSpeed = 1.0f;

    /// <summary>
    /// Vector3.Angle returns 0 to 180, so only the upper bound limits the hit. The default 75 gives
    /// a cone 150 degrees wide.
    /// </summary>
    public float attackAngle = 75.0f;

    public float currentHealth = 1000.0f;
    public float maxHealth = 1000.0f;

    /// <summary>
    /// Set on every hit that does not kill. Within this class only Reset clears it.
    /// </summary>
    public bool hit;

    public Skill attackSkill;
    public Skill reflectSkill;
    public Skill leapSkill;
    public Skill whirlwindSkill;

    public UISkillButton skillButton1;
    public UISkillButton skillButton2;
    public UISkillButton skillButton3;
    public UISkillButton skillButton4;

    public Transform camTransform;

    private Camera mainCamera;
    private TopDownCamera topDownCamera;
    private CharacterController controller;
    private Transform cameraTransform;
    private Transform selfTransform;

    private float verticalSpeed;
    private float moveSpeed;
    /// <summary>
    /// Result of the last controller.Move. IsGrounded reads CollidedBelow from it, so it goes stale
    /// while Move is not being called.
    /// </summary>
    private CollisionFlags collisionFlags;
    private bool jumping;
    private bool jumpingReachedApex;
    private bool isMoving;

    private Vector3 moveDirection = Vector3.zero;
    /// <summary>
    /// Starts far in the past so the 0.15 s jump window in ApplyJumping stays closed until a leap
    /// stamps it.
    /// </summary>
    private float lastJumpButtonTime = -10.0f;
    private float lastJumpTime = -1.0f;
    private Vector3 inAirVelocity = Vector3.zero;
    private float lastGroundedTime;
    private Coroutine whirlwindTicks;

    /// <summary>
    /// Minimum gap after a jump before another can launch. jumpTimeout is how long a leap press
    /// stays valid, and groundedTimeout is used only by IsGroundedWithTimeout.
    /// </summary>
    private float jumpRepeatTime = 0.05f;
    private float jumpTimeout = 0.15f;
    private float groundedTimeout = 0.25f;

    private Animator anim;
    private AnimatorStateInfo motionLayerState;
    private AnimatorStateInfo actionLayerState;
    private AnimatorStateInfo interactionLayerState;
    /// <summary>
    /// Full-path hashes compared with AnimatorStateInfo.nameHash. Layer 0 is Motion, 1 is Action
    /// and 2 is Interaction.
    /// </summary>
    private static int idleState = Animator.StringToHash("MotionLayer.Idle");
    private static int motionState = Animator.StringToHash("MotionLayer.Motion");
    private static int whirlwindState = Animator.StringToHash("MotionLayer.Whirlwind");
    private static int victoryState = Animator.StringToHash("MotionLayer.Victory");
    private static int actionState = Animator.StringToHash("ActionLayer.Action");
    private static int attackSingleState = Animator.StringToHash("ActionLayer.AttackSingle");
    private static int attackCleaveState = Animator.StringToHash("ActionLayer.AttackCleave");
    private static int attackSwipeState = Animator.StringToHash("ActionLayer.AttackSwipe");
    private static int defendState = Animator.StringToHash("ActionLayer.Defend");
    private static int interactionState = Animator.StringToHash("InteractionLayer.Interaction");

    /// <summary>
    /// Advances only while the knight is uncontrollable and all three layers are in their base
    /// states. It fires "LookAround" every 7 s.
    /// </summary>
    private float lookAroundTimer;
    private float lookAroundPeriod = 7f;

    /// <summary>
    /// Set by the OnX button handlers and consumed in Update. The attack flag persists until the
    /// weapon is free.
    /// </summary>
    private bool attack;
    private bool reflect;
    private bool leap;
    private bool whirlwind;
    private bool dead;

    private KnightCustomizer knightCustomizer;
    private Weapon weapon;
    private Shield shield;
    private Skill activeSkill;

    private readonly string enemiesLayerName = "Enemies";
    private readonly string destroyableObjectsLayerName = "DestroyableObjects";
    private readonly string terrainLayerName = "Default";
    /// <summary>
    /// Bit mask over both layers. For example, layers 8 and 9 would give 256 | 512 = 768.
    /// </summary>
    private int enemiesLayer;
    private int destroyableObjectsLayer;
    private int attackLayerMask;

    /// <summary>
    /// Sum of the shield and weapon weights, subtracted from moveSpeed after scaling by
    /// Equipment.SpeedWeightRatio.
    /// </summary>
    private float equipmentWeight;
    private float attackModifier;

    /// <summary>
    /// Requires a main camera carrying TopDownCamera, plus a child named "CamTransform". The
    /// child's lookup overwrites any inspector value of camTransform.
    /// </summary>
    void Awake()
    {
        mainCamera = Camera.main;
        cameraTransform = mainCamera.transform;
        topDownCamera = cameraTransform.GetComponent<TopDownCamera>();

        controller = GetComponent<CharacterController>();
        knightCustomizer = GetComponent<KnightCustomizer>();

        // A non-zero starting direction, so LookRotation in Update has a valid vector before any
        // input arrives.
        moveDirection = transform.TransformDirection(Vector3.forward);

        selfTransform = gameObject.transform;

        camTransform = selfTransform.Find("CamTransform");

        anim = GetComponent<Animator>();

        enemiesLayer = LayerMask.NameToLayer(enemiesLayerName);
        destroyableObjectsLayer = LayerMask.NameToLayer(destroyableObjectsLayerName);
        attackLayerMask = (1 << enemiesLayer) | (1 << destroyableObjectsLayer);
    }

    /// <summary>
    /// Depends on Awake having cached knightCustomizer. The shield and weapon must both be equipped
    /// before equipmentWeight and the analytics events read them.
    /// </summary>
    void Start()
    {
        attackSkill.Initialize();
        reflectSkill.Initialize();
        leapSkill.Initialize();
        whirlwindSkill.Initialize();

        skillButton1.SetSkill(attackSkill);
        skillButton2.SetSkill(reflectSkill);
        skillButton3.SetSkill(leapSkill);
        skillButton4.SetSkill(whirlwindSkill);

        shield = knightCustomizer.EquipShield();
        weapon = knightCustomizer.EquipWeapon();
        knightCustomizer.ChangeColor();

        currentTerrain = GameManager.levelConfig.terrainType;

        equipmentWeight = shield.weight + weapon.weight;

        // Reports the equipped weapon, the shield and their levels, and the chosen colour as
        // design analytics events.
        GA.API.Design.NewEvent("Gameplay:SelectedWeapon:" + weapon.uniqueId, (int)weapon.level);
        GA.API.Design.NewEvent("Gameplay:SelectedShield:" + shield.uniqueId, (int)shield.level);
        GA.API.Design.NewEvent("Gameplay:SelectedColor:" + GameManager.knightColor.ToString());
    }

    /// <summary>
    /// Any terrain value without its own case falls back to the concrete clips.
    /// </summary>
    public void FootDown()
    {
        AudioClip footstepSFX;

        switch (currentTerrain)
        {
            case TerrainType.Concrete:
                footstepSFX = audioClipsFootstepConcrete[UnityEngine.Random.Range(0, audioClipsFootstepConcrete.Length)];
                break;
            case TerrainType.Grass:
                footstepSFX = audioClipsFootstepGrass[UnityEngine.Random.Range(0, audioClipsFootstepGrass.Length)];
                break;
            case TerrainType.Gravel:
                footstepSFX = audioClipsFootstepGravel[UnityEngine.Random.Range(0, audioClipsFootstepGravel.Length)];
                break;
            case TerrainType.Snow:
                footstepSFX = audioClipsFootstepSnow[UnityEngine.Random.Range(0, audioClipsFootstepSnow.Length)];
                break;
            case TerrainType.Wood:
                footstepSFX = audioClipsFootstepWood[UnityEngine.Random.Range(0, audioClipsFootstepWood.Length)];
                break;
            case TerrainType.Water:
                footstepSFX = audioClipsFootstepWater[UnityEngine.Random.Range(0, audioClipsFootstepWater.Length)];
                break;
            default:
                footstepSFX = audioClipsFootstepConcrete[UnityEngine.Random.Range(0, audioClipsFootstepConcrete.Length)];
                break;
        }

        SoundManager.PlayCappedSFX(footstepSFX, cappedIdFootstep, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position);
    }

    /// <summary>
    /// Restores a fresh life at the spawn point. Health and attack scale linearly with
    /// GameManager.level: maxHealth = base + level * increment. For example, base 1000, increment
    /// 100 and level 3 give 1300.
    /// </summary>
    public void Reset(Transform spawnPointTransform)
    {
        attack = false;
        reflect = false;
        leap = false;
        whirlwind = false;
        hit = false;
        dead = false;

        selfTransform.position = spawnPointTransform.position;
        selfTransform.rotation = spawnPointTransform.rotation;

        isControllable = true;

        // Plays Idle on layer 0 directly, bypassing transitions, so a death or victory pose is cut
        // off at once.
        anim.Play(idleState, 0);

        lookAroundTimer = 0f;

        maxHealth = GameConfig.CharacterHealthBase + (GameManager.level * GameConfig.CharacterHealthIncrement);
        currentHealth = maxHealth;

        attackModifier = GameConfig.CharacterAttackModifierBase + (GameManager.level * GameConfig.CharacterAttackModifierIncrement);

        // Clears the skill lock before the skills reset, so no skill carries the lock across a
        // respawn.
        activeSkill = null;

        attackSkill.Reset();
        reflectSkill.Reset();
        leapSkill.Reset();
        whirlwindSkill.Reset();

        anim.SetBool("Defend", false);
        anim.SetBool("Whirlwind", false);
        anim.SetBool("Die", false);
    }

    /// <summary>
    /// Presses during camera animation are dropped, not queued. The same applies to the other three
    /// handlers.
    /// </summary>
    public void OnAttack()
    {
        if (topDownCamera.animating)
        {
            return;
        }

        attack = true;
    }

    public void OnReflect()
    {
        if (topDownCamera.animating)
        {
            return;
        }

        reflect = true;
    }

    public void OnLeap()
    {
        if (topDownCamera.animating)
        {
            return;
        }

        leap = true;
    }

    public void OnWhirlwind()
    {
        if (topDownCamera.animating)
        {
            return;
        }

        whirlwind = true;
    }
    
    /// <summary>
    /// While paused, in a cutscene or during camera animation, nothing advances: movement, gravity,
    /// skill timers and animator parameters all hold.
    /// </summary>
    void Update()
    {
        if (GameManager.gameState == GameState.Paused ||
            GameManager.gameState == GameState.Cutscene ||
            topDownCamera.animating)
        {
            return;
        }

        anim.speed = 1.0f;
        // For example, moveSpeed 3 with runSpeed 6 gives 0.5. "AttackSpeed" is an offset, so a
        // weapon speed of 1.0 sends 0.
        anim.SetFloat("Speed", moveSpeed / runSpeed);
        anim.SetFloat("AttackSpeed", weapon.attackSpeed - 1.0f);

        // One snapshot per frame. Every state check below uses these values, not live ones.
        motionLayerState = anim.GetCurrentAnimatorStateInfo(0);
        actionLayerState = anim.GetCurrentAnimatorStateInfo(1);
        interactionLayerState = anim.GetCurrentAnimatorStateInfo(2);

        Vector3 targetVelocity = Vector3.zero;
        bool justLeaped = false;

        if (isControllable)
        {
            // Leap can start only from Idle or Motion on layer 0, so it is blocked during
            // whirlwind and victory.
            if ((motionLayerState.nameHash == idleState || motionLayerState.nameHash == motionState))
            {
                if (Input.GetButtonDown("Skill3") || leap)
                {
                    // Leap checks the lock but never takes it. The leap flag is cleared even when
                    // the skill is not ready, so a press during cooldown is discarded.
                    if (leapSkill.IsReady() && activeSkill == null)
                    {
                        leapSkill.Activate();

                        // Opens the jump window. ApplyJumping later in this frame launches if the
                        // controller is grounded.
                        lastJumpButtonTime = Time.time;

                        justLeaped = true;

                        SoundManager.PlayCappedSFX(audioClipLeap, cappedIdLeap, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position);
                        anim.SetTrigger("Leap");
                    }

                    leap = false;
                }
            }

            leapSkill.Update();

            // Blocked while any attack state plays. When weapon.attacking is true the attack flag
            // is left set, so a button request retries every frame until the weapon is free.
            // attackSkill readiness is not checked here.
            if (actionLayerState.nameHash != attackSingleState &&
                actionLayerState.nameHash != attackCleaveState &&
                actionLayerState.nameHash != attackSwipeState &&
                (Input.GetButtonDown("Skill1") || attack))
            {
                if (!weapon.attacking)
                {
                    attackSkill.Activate();

                    // Damage lands immediately, and the hit count picks the animation. 0 hits
                    // swing with the miss sound, 1 gives AttackSingle, 2 to 3 give AttackCleave,
                    // and 4 or more give AttackSwipe.
                    int enemiesAffected = AttackFrontalEnemies();
                    // Attacking drops the Defend pose, but reflectSkill keeps the lock and stays
                    // active until it expires.
                    anim.SetBool("Defend", false);

                    if (enemiesAffected == 0)
                    {
                        anim.SetTrigger("AttackSingle");
                        SoundManager.PlayCappedSFX(audioClipSwing, cappedIdSwing, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position);
                        weapon.Attack(0.633f);
                    }
                    else if (enemiesAffected == 1)
                    {
                        anim.SetTrigger("AttackSingle");
                        SoundManager.PlayCappedSFX(audioClipAttack, cappedIdAttack, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position);
                        weapon.Attack(0.633f);
                    }
                    else if (enemiesAffected > 1 && enemiesAffected <= 3)
                    {
                        anim.SetTrigger("AttackCleave");
                        SoundManager.PlayCappedSFX(audioClipAttack, cappedIdAttack, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position);
                        weapon.Attack(0.8f);
                    }
                    else if (enemiesAffected > 3)
                    {
                        anim.SetTrigger("AttackSwipe");
                        SoundManager.PlayCappedSFX(audioClipAttack, cappedIdAttack, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position);
                        weapon.Attack(0.967f);
                    }

                    attack = false;
                }
            }

            if (actionLayerState.nameHash != defendState && (Input.GetButtonDown("Skill2") || reflect))
            {
                if (reflectSkill.IsReady() && activeSkill == null)
                {
                    activeSkill = reflectSkill;

                    reflectSkill.Activate();

                    SoundManager.PlayCappedSFX(audioClipDefend, cappedIdDefend, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position);
                    anim.SetBool("Defend", true);
                }

                reflect = false;
            }

            reflectSkill.Update();

            // Releases the lock and the pose once reflect has run out.
            if (!reflectSkill.IsActive() && activeSkill == reflectSkill)
            {
                anim.SetBool("Defend", false);
                activeSkill = null;
            }

            if (motionLayerState.nameHash != whirlwindState && (Input.GetButtonDown("Skill4") || whirlwind))
            {
                if (whirlwindSkill.IsReady() && activeSkill == null)
                {
                    activeSkill = whirlwindSkill;

                    whirlwindSkill.Activate();

                    // The radius is bonus2. Per-tick damage is weapon damage * attackModifier / 2
                    // * bonus1. The duration is truncated to whole seconds with a 1 s period, so a
                    // 3.7 s skill gives 3 ticks, at 1, 2 and 3 s.
                    whirlwindTicks = StartCoroutine(AttackNearbyEnemiesOverTime(whirlwindSkill.bonus2, weapon.attackDamage * attackModifier / 2.0f * whirlwindSkill.bonus1, (int)whirlwindSkill.skillDuration, 1.0f));

                    SoundManager.PlayCappedSFX(audioClipWhirlwind, cappedIdWhirlwind, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position);
                    anim.SetBool("Whirlwind", true);
                }

                whirlwind = false;
            }

            whirlwindSkill.Update();

            if (!whirlwindSkill.IsActive() && activeSkill == whirlwindSkill)
            {
                anim.SetBool("Whirlwind", false);
                activeSkill = null;
            }

            // Gravity must run before jumping. ApplyGravity zeroes verticalSpeed when grounded, so
            // reversing the order would erase the launch speed in the same frame.
            UpdateSmoothedMovementDirection();

            ApplyGravity();

            ApplyJumping();

            // Overrides the input for this frame. The leap goes straight along the current facing
            // at speed 10, since forward has magnitude 1.
            if (justLeaped)
            {
                moveDirection = selfTransform.forward;
                moveSpeed = Mathf.Min(moveDirection.magnitude, 1.0f) * 10.0f;
            }

            // Calculate actual motion
            targetVelocity = (moveDirection * moveSpeed) + new Vector3(0, verticalSpeed, 0) + inAirVelocity;
            // Turns per-second velocity into this frame's displacement.
            targetVelocity *= Time.deltaTime;

            // Move the controller
            collisionFlags = controller.Move(targetVelocity);
        }
        else
        {
            // No Move happens in this branch, so gravity and position are frozen while the knight
            // is uncontrollable.
            anim.SetBool("Defend", false);
            anim.SetBool("Whirlwind", false);

            if (motionLayerState.nameHash == idleState && actionLayerState.nameHash == actionState && interactionLayerState.nameHash == interactionState)
            {
                if (lookAroundTimer < lookAroundPeriod)
                {
                    lookAroundTimer += Time.deltaTime;
                }
                else
                {
                    anim.SetTrigger("LookAround");
                    lookAroundTimer = 0f;
                }
            }
        }

        // moveDirection is kept normalized and non-zero, so it is safe for LookRotation on the
        // ground. In the air the knight faces its horizontal velocity, and tiny velocities are
        // ignored to avoid jitter.
        if (controller.isGrounded)
        {
            transform.rotation = Quaternion.LookRotation(moveDirection);
        }
        else
        {
            Vector3 xzMoveDirection = targetVelocity;
            xzMoveDirection.y = 0;

            if (xzMoveDirection.sqrMagnitude > 0.001f)
            {
                transform.rotation = Quaternion.LookRotation(xzMoveDirection);
            }
        }

        // Landing from a jump makes a ground impact. It plays a sound, spawns a ground-hit effect
        // and hits everything within radius 3 for half of the scaled weapon damage.
        if (IsGrounded())
        {
            lastGroundedTime = Time.time;
            inAirVelocity = Vector3.zero;

            if (jumping)
            {
                jumping = false;

                // Generate impact to hit enemies nearby
                Vector3 position = selfTransform.position;
                // Without an active Terrain, the character's own height is used. The 0.02 lift
                // keeps the effect just above the ground.
                float terrainHeight = (Terrain.activeTerrain != null) ? Terrain.activeTerrain.SampleHeight(position) : position.y;
                Vector3 hitPosition = new Vector3(position.x, terrainHeight + 0.02f, position.z);

                SoundManager.PlayCappedSFX(audioClipImpact, cappedIdImpact, SoundManager.Instance.volumeSFX, 1.0f, hitPosition);

                SpawnManager.SpawnGroundHit(hitPosition);

                AttackNearbyEnemies(3.0f, weapon.attackDamage * attackModifier / 2.0f);
            }
        }
    }

    /// <summary>
    /// Builds a camera-relative direction on the XZ plane. It snaps or rotates moveDirection toward
    /// that direction and sets moveSpeed when grounded, and adds steering to inAirVelocity when
    /// airborne.
    /// </summary>
    private void UpdateSmoothedMovementDirection()
    {
        bool grounded = controller.isGrounded;

        Vector3 forward = cameraTransform.TransformDirection(Vector3.forward);
        forward.y = 0;
        forward = forward.normalized;

        // Rotates forward 90 degrees clockwise about Y. For example, forward (0, 0, 1) gives right
        // (1, 0, 0).
        Vector3 right = new Vector3(forward.z, 0, -forward.x);

        float v = Input.GetAxisRaw("Vertical");
        float h = Input.GetAxisRaw("Horizontal");

        this.isMoving = Mathf.Abs(h) > 0.1f || Mathf.Abs(v) > 0.1f;

        // The keyboard wins. The joystick is consulted only when both raw axes are within the 0.1
        // dead zone.
        if (!this.isMoving && joystickMovement != null)
        {
            v = joystickMovement.position.y;
            h = joystickMovement.position.x;

            this.isMoving = Mathf.Abs(h) > 0.1f || Mathf.Abs(v) > 0.1f;
        }

        // Not normalized, so a diagonal can reach a magnitude of about 1.41. The clamp below caps
        // its speed contribution at 1.
        Vector3 targetDirection = (h * right) + (v * forward);

        if (grounded)
        {
            if (targetDirection != Vector3.zero)
            {
                // Below 0.9 * walkSpeed (1.8 by default) the direction snaps at once. Above it,
                // the direction turns by at most rotateSpeed * deltaTime, about 8.3 degrees per
                // frame at 60 fps.
                if (moveSpeed < (walkSpeed * 0.9f) && grounded)
                {
                    moveDirection = targetDirection.normalized;
                }
                else
                {
                    moveDirection = Vector3.RotateTowards(moveDirection, targetDirection, rotateSpeed * Mathf.Deg2Rad * Time.deltaTime, 1000.0f);
                    moveDirection = moveDirection.normalized;
                }
            }

            float targetSpeed = Mathf.Min(targetDirection.magnitude, 1.0f);

            // When not moving, targetSpeed stays at the raw sub-dead-zone magnitude, at most about
            // 0.14, which the weight subtraction usually drives to 0.
            if (this.isMoving)
            {
                targetSpeed *= runSpeed;
            }

            // For example, full input gives 1 * 6 = 6. If equipmentWeight * SpeedWeightRatio were
            // 1.5, moveSpeed would be 4.5. The result never goes below 0.
            moveSpeed = Mathf.Max(targetSpeed - (equipmentWeight * Equipment.SpeedWeightRatio), 0.0f);
        }
        else if (this.isMoving)
        {
            // In air, we have less control
            inAirVelocity += targetDirection.normalized * Time.deltaTime * inAirControlAcceleration;
        }
    }

    /// <summary>
    /// Only a leap stamps lastJumpButtonTime, so every jump here comes from the leap skill. DidJump
    /// then closes the window, so one press yields one launch.
    /// </summary>
    private void ApplyJumping()
    {
        // Prevent jumping too fast after each other
        if (lastJumpTime + jumpRepeatTime > Time.time)
        {
            return;
        }

        if (controller.isGrounded && canJump)
        {
            // Jump
            // - Only when pressing the button down
            // - With a timeout so you can press the button slightly before landing   
            if (Time.time < lastJumpButtonTime + jumpTimeout)
            {
                verticalSpeed = CalculateJumpVerticalSpeed(jumpHeight);
                DidJump();
            }
        }
    }

    /// <summary>
    /// Zeroes vertical speed while grounded. Otherwise it subtracts gravity * deltaTime, about 0.33
    /// per frame at 60 fps with the default 20. Other components may receive DidJumpReachApex; none
    /// is required.
    /// </summary>
    private void ApplyGravity()
    {
        if (isControllable)
        {
            // Apply gravity
            if (jumping && !jumpingReachedApex && verticalSpeed <= 0.0f)
            {
                jumpingReachedApex = true;
                SendMessage("DidJumpReachApex", SendMessageOptions.DontRequireReceiver);
            }

            if (IsGrounded())
            {
                verticalSpeed = 0.0f;
            }
            else
            {
                verticalSpeed -= gravity * Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// The reflect roll and the block roll are independent. A reflected hit can still be blocked,
    /// and reflection never reduces the damage taken.
    /// </summary>
    public void ApplyDamage(float damage, Enemy enemy)
    {
        bool blocked = false;

        if (reflectSkill.IsActive())
        {
            float reflectDamage = reflectSkill.bonus1;
            float chance = reflectSkill.bonus2;

            float result = UnityEngine.Random.Range(0f,1f);
            if (result <= chance)
            {
                // For example, 100 damage with bonus1 0.5 and reflectFactor 0.8 sends 40 back to
                // the attacker.
                float appliedDamage = damage * reflectDamage * shield.reflectFactor;
                enemy.ApplyDamage(appliedDamage, 1.0f, 0.0f);
            }
        }

        float damageChance = UnityEngine.Random.Range(0f, 1f);
        if (damageChance <= shield.blockChance)
        {
            blocked = true;
        }

        // A block removes blockPercentage of the hit. With 100 damage and 0.4, the knight takes 60
        // and "40 (blocked)" is shown. The floating-text values are truncated to int.
        float blockedDamage = damage * shield.blockPercentage;
        float effectiveDamage = damage - (blocked ? blockedDamage : 0f);

        currentHealth -= effectiveDamage;

        SpawnManager.SpawnFloatingText(selfTransform.position + new Vector3(0, 2, 0), new Color(1.0f, 0.2196f, 0.2196f), 1.0f, 0.5f, ((int)effectiveDamage).ToString());

        if (blocked)
        {
            SpawnManager.SpawnFloatingText(selfTransform.position + new Vector3(0, 2, 0), Color.grey, 1.0f, 0.75f, ((int)blockedDamage) + " (blocked)");
        }

        // Health may fall below zero. Once dead is set, later hits still subtract health and show
        // text, but trigger no sound or animation.
        if (IsAlive())
        {
            if (blocked)
            {
                SoundManager.PlayCappedSFX(audioClipBlock, cappedIdBlock, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position);
            }
            else
            {
                SoundManager.PlayCappedSFX(audioClipHit, cappedIdHit, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position);
            }
            anim.SetTrigger("Hit");
            hit = true;
        }
        else if (!dead)
        {
            GA.API.Design.NewEvent("Gameplay:Kill:" + enemy.name, GameManager.level, selfTransform.position);
            SoundManager.PlayCappedSFX(audioClipDie, cappedIdDie, SoundManager.Instance.volumeSFX, 1.0f, selfTransform.position);
            anim.SetBool("Die", true);
            dead = true;
        }
    }

    /// <summary>
    /// Derived from v² = 2gh, so the rise stops at targetJumpHeight under constant gravity.
    /// </summary>
    float CalculateJumpVerticalSpeed(float targetJumpHeight)
    {
        // From the jump height and gravity we deduce the upwards speed
        // for the character to reach at the apex.
        return Mathf.Sqrt(2.0f * targetJumpHeight * gravity);
    }

    /// <summary>
    /// Resetting lastJumpButtonTime to -10 shuts the jump window, so a held window cannot relaunch
    /// after landing.
    /// </summary>
    void DidJump()
    {
        jumping = true;
        jumpingReachedApex = false;
        lastJumpTime = Time.time;
        lastJumpButtonTime = -10;
    }

    /// <summary>
    /// The victory animation starts 1.5 s later through PlayVictoryAnimation.
    /// </summary>
    public void QuestCompleted()
    {
        isControllable = false;

        StopMovement();

        StartCoroutine(PlayVictoryAnimation());
    }

    /// <summary>
    /// Stops the pending whirlwind damage ticks along with movement.
    /// </summary>
    public void QuestFailed()
    {
        isControllable = false;

        StopMovement();

        if (whirlwindTicks != null)
        {
            StopCoroutine(whirlwindTicks);
        }
    }

    /// <summary>
    /// Update keeps writing "Speed" from moveSpeed, so zeroing moveSpeed keeps the parameter at 0
    /// on later frames.
    /// </summary>
    public void StopMovement()
    {
        moveSpeed = 0.0f;
        anim.SetFloat("Speed", moveSpeed);
    }

    public void ResetJoystick()
    {
        joystickMovement.Reset();
    }

    public bool IsCameraAnimating()
    {
        return topDownCamera.animating;
    }

    /// <summary>
    /// Health of exactly 0 counts as dead.
    /// </summary>
    public bool IsAlive()
    {
        return currentHealth > 0;
    }

    /// <summary>
    /// Returns a fraction, not 0 to 100. For example, 250 / 1000 gives 0.25, and the value can go
    /// negative after an overkill.
    /// </summary>
    public float GetHealthPercentage()
    {
        return currentHealth / maxHealth;
    }

    public bool IsJumping()
    {
        return jumping;
    }

    public Skill GetActiveSkill()
    {
        return activeSkill;
    }

    float GetSpeed()
    {
        return moveSpeed;
    }

    /// <summary>
    /// Based on the last Move result, not on controller.isGrounded, which other methods here read
    /// instead.
    /// </summary>
    bool IsGrounded()
    {
        return (collisionFlags & CollisionFlags.CollidedBelow) != 0;
    }

    Vector3 GetDirection()
    {
        return moveDirection;
    }

    /// <summary>
    /// A stricter keyboard-only test than the isMoving field: the summed raw axes must exceed 0.5,
    /// and the joystick is ignored.
    /// </summary>
    bool IsMoving()
    {
        return Mathf.Abs(Input.GetAxisRaw("Vertical")) + Mathf.Abs(Input.GetAxisRaw("Horizontal")) > 0.5f;
    }

    bool HasJumpReachedApex()
    {
        return jumpingReachedApex;
    }

    /// <summary>
    /// Stays true for 0.25 s after the last grounded frame.
    /// </summary>
    bool IsGroundedWithTimeout()
    {
        return lastGroundedTime + groundedTimeout > Time.time;
    }

    /// <summary>
    /// The angle is measured to each collider's transform position, not its nearest point. Only
    /// enemy-layer colliders are counted; destroyables take damage but add nothing. Each
    /// enemy-layer collider needs an Enemy component, and each collider hit counts separately.
    /// </summary>
    int AttackFrontalEnemies()
    {
        int enemiesAffected = 0;

        Collider[] hitColliders = Physics.OverlapSphere(selfTransform.position, weapon.attackRange, attackLayerMask);
        foreach (Collider hitCollider in hitColliders)
        {
            Vector3 direction = (hitCollider.transform.position - selfTransform.position).normalized;
            float angle = Vector3.Angle(selfTransform.forward, direction);

            if (angle >= -attackAngle && angle <= attackAngle)
            {
                if (hitCollider.gameObject.layer == enemiesLayer)
                {
                    Enemy enemy = hitCollider.GetComponent<Enemy>();
                    enemy.ApplyDamage(weapon.attackDamage * attackModifier, attackSkill.bonus1, attackSkill.bonus2);

                    enemiesAffected++;
                }
                else if (hitCollider.gameObject.layer == destroyableObjectsLayer)
                {
                    DestroyableItem destroyableItem = hitCollider.GetComponent<DestroyableItem>();
                    destroyableItem.ApplyDamage(weapon.attackDamage * attackModifier);   
                }
                  
            }
        }

        return enemiesAffected;
    }

    /// <summary>
    /// Unlike the frontal attack, this counts every collider in the mask, destroyables included.
    /// The leap slow is applied whenever leapSkill is leveled, so whirlwind ticks slow enemies too.
    /// </summary>
    int AttackNearbyEnemies(float range, float damageModifier)
    {
        int enemiesAffected = 0;

        Collider[] hitColliders = Physics.OverlapSphere(selfTransform.position, range, attackLayerMask);
        foreach (Collider hitCollider in hitColliders)
        {
            if (hitCollider.gameObject.layer == enemiesLayer)
            {
                Enemy enemy = hitCollider.GetComponent<Enemy>();
                enemy.ApplyImpact(selfTransform.position, range, damageModifier);

                if (leapSkill.IsLeveled())
                {
                    enemy.ApplySlow(leapSkill.bonus1, leapSkill.bonus2);
                }
            }
            else if (hitCollider.gameObject.layer == destroyableObjectsLayer)
            {
                DestroyableItem destroyableItem = hitCollider.GetComponent<DestroyableItem>();
                destroyableItem.ApplyDamage(weapon.attackDamage * attackModifier);
            }

            enemiesAffected++;
        }

        return enemiesAffected;
    }

    /// <summary>
    /// ticks = duration / period, truncated. The first hit comes after one full period, none at the
    /// start.
    /// </summary>
    IEnumerator AttackNearbyEnemiesOverTime(float range, float damageModifier, float duration, float period)
    {
        int ticks = (int)(duration / period);

        for (int i = 0; i < ticks; i++)
        {
            yield return new WaitForSeconds(period);
            AttackNearbyEnemies(range, damageModifier);
        }
    }
    IEnumerator PlayVictoryAnimation()
    {
        yield return new WaitForSeconds(1.5f);

        anim.Play(victoryState, 0);
    }
}
