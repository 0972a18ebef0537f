/*
 * Flies a player-controlled jet on a Rigidbody and runs its guns, missiles, shield and energy
 * meter. Input callbacks registered in Awake only write fields such as steering, throttle and the
 * boost, brake and shoot flags. Update reads those fields each frame to run the gun lock state
 * machine, gun fire and overheating, thruster effects and sounds, the GameInfo mirror and rudder
 * animation. FixedUpdate turns velocity into local space and applies thrust, drag, lift and
 * steering torque, then clamps speed. Start has to run before those updates because it fetches rb,
 * audioSource, cam and explosion, and sizes missileTargets. When shield health reaches zero, Die
 * disables the jet and Update reloads the scene once respawnTimer runs out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;
using UnityEngine.VFX;

/// <summary>
/// This script calculates the current boosting
/// levels of the jet. It calculates all the needed
/// values to have the jet travel 
/// </summary>
public class JetControls : MonoBehaviour
{
    #region Fields
    /// <summary>
    /// Fields are grouped by the categories of thrust/lift
    /// drag, steering, and other. The reason for this is
    /// because calculations were based on certain grouping
    /// to begin with.
    /// </summary>
    [Foldout("Thrust/Lift", true)]
    [SerializeField] private float maxThrust;
    /// <summary>
    /// Thrust used in ApplyForces while Boosting, in place of maxThrust * throttle, so throttle
    /// does not scale it.
    /// </summary>
    [SerializeField] private float boosterThrust;
    /// <summary>
    /// Meter spent per second of boosting; MeterLevel runs from 0 to 1.
    /// </summary>
    [SerializeField] private float boosterMeterCost;
    /// <summary>
    /// Trail Size target at full throttle when not boosting; UpdateThrusters scales it by throttle.
    /// </summary>
    [Space, SerializeField] private float thrustTrailWidth;
    [SerializeField] private float thrustTrailLength;
    [SerializeField] private float boostTrailWidth;
    [SerializeField] private float boostTrailLength;
    /// <summary>
    /// FixedUpdate clamps the Rigidbody velocity magnitude to this after all forces are applied.
    /// </summary>
    [Space, SerializeField] private float maxSpeed;
    [SerializeField] private float liftPower;
    /// <summary>
    /// Scales the sideways lift that CalculateLift builds from angleOfAttackYaw about the local up
    /// axis.
    /// </summary>
    [SerializeField] private float yawLiftPower;
    /// <summary>
    /// Thrust factor reached at 90 degrees of sideslip. For example, a multiplier of 2 at 45
    /// degrees of sideslip gives 1 + 0.5 * 1 = 1.5 times thrust.
    /// </summary>
    [SerializeField] private float yawThrustMultiplier;
    /// <summary>
    /// Sampled with the angle of attack in degrees to give the lift coefficient, for both pitch and
    /// yaw lift.
    /// </summary>
    [SerializeField] private AnimationCurve liftAOA;

    [Foldout("Drag", true)]
    [SerializeField] private float drag;
    /// <summary>
    /// Induced drag grows with the square of the lift coefficient; inducedDragCurve scales it by
    /// forward speed.
    /// </summary>
    [SerializeField] private float inducedDrag;
    [SerializeField] private AnimationCurve inducedDragCurve;
    /// <summary>
    /// Used instead of drag while braking, and the only force ApplyForces adds in that mode.
    /// </summary>
    [SerializeField] private float hoverDrag;

    [Foldout("Steering", true)]
    [SerializeField] private AnimationCurve steeringCurve;
    /// <summary>
    /// Target angular speed per axis in degrees per second at full input (x pitch, y yaw, z roll).
    /// </summary>
    [SerializeField] private Vector3 turnSpeed;
    /// <summary>
    /// Largest change of angular speed per second, in degrees, that CalculateSteering allows on
    /// each axis.
    /// </summary>
    [SerializeField] private Vector3 turnAcceleration;
    /// <summary>
    /// One turn rate for all three axes while braking, with no speed scaling.
    /// </summary>
    [SerializeField] private float hoverTurnSpeed;
    [SerializeField] private Vector3 hoverTurnAcceleration;

    [Foldout("Combat", true)]
    [SerializeField] private float maxShieldHealth;
    /// <summary>
    /// Collision damage is relative speed times this. For example, 20 units per second times 0.5
    /// gives 10 damage.
    /// </summary>
    [SerializeField] private float collisionVelocityDamageMultiplier;
    /// <summary>
    /// Shield points restored per second while alive and below maxShieldHealth.
    /// </summary>
    [SerializeField] private float shieldRegenSpeed;
    [SerializeField] private float sheildCellRegenAmount;
    /// <summary>
    /// Added to MeterLevel when an "Energy Cell" trigger is touched, then clamped to 0..1.
    /// </summary>
    [Space, SerializeField] private float energyCellRegenAmount;


    /// <summary>
    /// Range of every gun, lock and missile raycast.
    /// </summary>
    [Space, SerializeField] private float maxRaycastDist;
    [SerializeField] private LayerMask raycastMask;
    [Space, SerializeField] private float gunFireInterval;
    /// <summary>
    /// Seconds of firing that overheatTimer may build before the overheat penalty starts.
    /// </summary>
    [SerializeField] private float overheatTime;
    /// <summary>
    /// Multiplies the rate at which overheatTimer drains once the trigger is released.
    /// </summary>
    [SerializeField] private float coolOffSpeed;
                     private float overheatTimer;
    /// <summary>
    /// Seconds the guns stay disabled after overheating.
    /// </summary>
    [SerializeField] private float overheatPenaltyTime;
                     private float overheatPenaltyTimer;
                     private float gunFireTimer;
    /// <summary>
    /// Seconds a target must stay in the Locking state before MainGunStatus reports LockedOn.
    /// </summary>
    [SerializeField] private float lockOnTime;
    /// <summary>
    /// Degrees between the nose and the target within which locking keeps progressing, even off the
    /// crosshair.
    /// </summary>
    [SerializeField] private float lockOnAngle;
    /// <summary>
    /// Degrees within which a locked target is kept without checking the nose ray; beyond this the
    /// nose ray must still hit it.
    /// </summary>
    [SerializeField] private float stayLockedAngle;
                     private float lockOnTimer;
                     private Shootable target;
    // projectile pooler
    [Space] [SerializeField] private Pooler missilePooler;
    [SerializeField] private float missileFireSpeed;
    [SerializeField] private float missileAcceleration;
    /// <summary>
    /// Fraction of the meter each missile costs. It also sets the slot count in Start: 0.25 gives
    /// RoundToInt(4) = 4 missile targets.
    /// </summary>
    [SerializeField] private float missileMeterCost;
    /// <summary>
    /// Level 0 is a single forward ray; level i is a ring tilted Lerp(0, missileRaycastAngle, i /
    /// levels) from the nose. With 3 levels and 30 degrees the tilts are 0, 10 and 20, so the full
    /// angle is never reached.
    /// </summary>
    [SerializeField] private int missileRaycastLevels;
    [SerializeField] private int missileRaycastsPerLevel;
    [SerializeField] private float missileRaycastAngle;
                     private bool shooting;
                     /// <summary>
                     /// Fixed-size slots of chosen missile targets; null marks a free slot.
                     /// </summary>
                     private Shootable[] missileTargets;

    [Foldout("Sounds", true)]
    [SerializeField] private AudioClip shootSound;
    [SerializeField] private AudioClip gunLockSound;
    [SerializeField] private AudioClip gunOverheatSound;
    [SerializeField] private AudioClip missileTargetEngageSound;
    [SerializeField] private AudioClip missileTargetLockSound;
    [SerializeField] private AudioClip missileTargetDisengageSound;
    [SerializeField] private AudioClip missileFireSound;
    [SerializeField] private AudioClip boostSound;
    [SerializeField] private AudioClip brakeSound;
    [SerializeField] private MultiSound hitSoundSource;
    [SerializeField] private AudioSource gunLockingSoundSource;
    [SerializeField] private AudioSource gunOverheatSoundSource;
    [SerializeField] private AudioSource engineSoundSource;
    [SerializeField] private AudioSource boostSoundSource;
    [SerializeField] private AudioSource brakeSoundSource;

    [Foldout("Other", true)]
    [SerializeField] private float startSpeed;
    /// <summary>
    /// Its integer value times 0.5 becomes the starting throttle, in the same 0.5 steps that
    /// throttle input uses.
    /// </summary>
    [SerializeField] private ThrottleLevel startThrottle;
    [SerializeField, Range(0f, 1f)]
    private float startMeter;
    [Space, SerializeField] private float collisionExplosionThreshold;
    [SerializeField] private GameObject graphics;
    [SerializeField] private Transform[] heatDistortion;
    [SerializeField] private VisualEffect[] thrusterTrails;
    [SerializeField] private VisualEffect[] machineGunMuzzleFlashes;
    [SerializeField] private VisualEffect[] overheatSmokeTrails;
    [SerializeField] private GameObject[] bulletTrails;
    [SerializeField] private Material bulletTrailMaterial;
    [SerializeField] private HUD hud;
    /// <summary>
    /// Control surfaces that UpdateRuddersAndStabilizers rotates on their local x, y and z axes.
    /// </summary>
    [Space, SerializeField] private Transform[] pitchRudders;
    [SerializeField] private Transform[] yawRudders;
    [SerializeField] private Transform[] rollRudders;
                     private Rigidbody rb;
                     private AudioSource audioSource;
                     private Explosion explosion;
                     private FollowCam cam;
                     /// <summary>
                     /// Set only by Die; Update then only counts down to the scene reload.
                     /// </summary>
                     private bool dead;
                     /// <summary>
                     /// Values from the previous frame so UpdateThrusters plays the boost and brake
                     /// sounds only when they turn on.
                     /// </summary>
                     private bool prevBoosting;
                     private bool prevBraking;
                     /// <summary>
                     /// When set, boosting and missiles no longer subtract from MeterLevel.
                     /// </summary>
                     private bool infiniteMeter;
                     private bool invulnerable;

                     private Vector3 velocity;
                     private Vector3 localVelocity;
                     private Vector3 localAngularVelocity;
                     // in radians
                     private float angleOfAttack;
                     /// <summary>
                     /// Sideslip angle in radians, from local x against local z velocity.
                     /// </summary>
                     private float angleOfAttackYaw;
                     private bool boostingInput;
                     private bool brakingInput;
    public float ShieldHealth { get; private set; }
    /// <summary>
    /// Shield health as a fraction of maxShieldHealth; it is mirrored to GameInfo every frame.
    /// </summary>
    public float ShieldHealthNormalized { get => ShieldHealth / maxShieldHealth; }
    public Vector3 Velocity { get => velocity; }
                     private float throttle;
    /// <summary>
    /// Kept in 0..1 in steps of 0.5 by the throttle input handlers.
    /// </summary>
    public float Throttle { get => throttle; }
                     /// <summary>
                     /// Last input value per axis: x pitch, y yaw, z roll. It drives steering
                     /// torque and rudder angles.
                     /// </summary>
                     private Vector3 steering;
    // The only difference here is that pitch and roll are exactly what the aircraft is doing
    // AoA is where the aircraft is going (the velocity)
    public float PitchAngle
    {
        get
        {
            // Angle between the nose and its horizontal projection, negative when the nose is
            // below the horizon. A nose 30 degrees up reads +30.
            Vector3 p1 = transform.forward;
            Vector3 p2 = Vector3.ProjectOnPlane(transform.forward, Vector3.up);
            return (p1.y < p2.y ? -1 : 1) * Vector3.Angle(p1, p2);
        }
    }
    public float RollAngle
    {
        get
        {
            // Same method applied to the right wing: a raised right wingtip gives a negative roll.
            Vector3 p1 = transform.right;
            Vector3 p2 = Vector3.ProjectOnPlane(transform.right, Vector3.up);
            return (p1.y > p2.y ? -1 : 1) * Vector3.Angle(p1, p2);
        }
    }
    public float AngleOfAttack { get => angleOfAttack; }
    /// <summary>
    /// Boosting needs boost input, no braking and some meter left, so an empty meter ends a boost
    /// even if the button is still held.
    /// </summary>
    public bool Boosting { get => boostingInput && !brakingInput && MeterLevel > 0f; }
    public float BoostCost { get => boosterMeterCost; }
    public float MissileCost { get => missileMeterCost; }
    /// <summary>
    /// Number of targets locked in the current missile targeting pass; it sets the meter cost when
    /// the missiles fire.
    /// </summary>
    public float PotentialMissilesUsed { get; private set; }
    public bool Braking { get => brakingInput; }
    public bool Dead { get => dead; }
    public bool MissileTargeting { get; private set; }
    public GunLockStatus MainGunStatus
    {
        get
        {
            // Missile targeting takes priority over the gun states, which follow from lockOnTimer
            // alone.
            if (MissileTargeting)
                return GunLockStatus.MissileTargeting;

            if (lockOnTimer >= lockOnTime)
                return GunLockStatus.LockedOn;

            if (lockOnTimer > 0f)
                return GunLockStatus.Locking;

            return GunLockStatus.NoTarget;
        }
    }
    /// <summary>
    /// Reaches 1 once lockOnTimer has grown to lockOnTime.
    /// </summary>
    public float LockOnProgress { get => lockOnTimer / lockOnTime; }
    public float OverheatProgress { get => overheatTimer / overheatTime; }
    public float MeterLevel { get; private set; }
    public bool MainGunsOverheated { get => overheatPenaltyTimer > 0f; }
    public TargetInfo TargetInfo { get => targetInfo; }
                     private TargetInfo targetInfo;
    public float TargetHealthNormalized
    {
        get
        {
            if (target != null)
                return target.HealthNormalized;

            return 0f;
        }
    }
    /// <summary>
    /// Where the nose ray hits, or the point at maxRaycastDist straight ahead when nothing is hit.
    /// </summary>
    public Vector3 AimPoint { get; private set; }

    private void OnDrawGizmosSelected()
    {
        // Draws the same ray pattern that missile targeting casts in UpdateGunLock.
        Gizmos.color = Color.red;
        for (int i = 0; i < missileRaycastLevels; i++)
        {
            if (i == 0)
            {
                Gizmos.DrawLine(transform.position, transform.position + transform.forward * maxRaycastDist);
                continue;
            }

            float currAngle = 0f;
            // Rays are spread evenly around each ring; 8 rays per level gives 45-degree steps.
            float angleStep = 360f / missileRaycastsPerLevel;
            for (int j = 0; j < missileRaycastsPerLevel; j++)
            {
                // Each ray tilts the forward vector about the right axis by the level angle, then
                // spins it about the forward axis to its place in the ring.
                Gizmos.DrawLine(transform.position, Quaternion.AngleAxis(currAngle, transform.forward) * Quaternion.AngleAxis(Mathf.Lerp(0f, missileRaycastAngle, i / (float)missileRaycastLevels), transform.right) * transform.forward * maxRaycastDist + transform.position);
                currAngle += angleStep;
            }
        }
    }
    #endregion Fields

    #region Awake+Start
    /// <summary>
    /// Assigning the delegates, rather than adding to them, replaces any handler left from an
    /// earlier jet. InputManager.Instance must already exist at this point.
    /// </summary>
    private void Awake()
    {
        // bind to events here
        InputManager.Instance.onPitch = this.OnPitch;
        InputManager.Instance.onYaw = this.OnYaw;
        InputManager.Instance.onRoll = this.OnRoll;
        InputManager.Instance.onThrottleUp = this.OnThrottleUp;
        InputManager.Instance.onThrottleDown = this.OnThrottleDown;
        InputManager.Instance.onBoost = this.OnBoost;
        InputManager.Instance.onBrake = this.OnBrake;
        InputManager.Instance.onShoot = this.OnShoot;
        InputManager.Instance.onFireMissiles = this.OnFireMissiles;
        InputManager.Instance.onPause = this.OnPause;
        InputManager.Instance.onBack = this.OnBack;

        // get updates on control scheme pref
        if (PlayerPrefs.HasKey("controlScheme"))
            InputManager.Instance.SetScheme(PlayerPrefs.GetString("controlScheme"));
        else
            InputManager.Instance.SetScheme("Keyboard");
        
        // Mouse steering is set up against the main camera, so that camera must be present when
        // Awake runs.
        InputManager.Instance.SetupMouseControls(Camera.main);
        InputManager.Instance.SetActionMap("Gameplay");
    }

    /// <summary>
    /// Gets the needed components and sets the
    /// starting state of the jet.
    /// </summary>
    private void Start()
    {
        // do this here to avoid having to have everything relating to physics in fixed update
        audioSource = GetComponent<AudioSource>();
        // Start fetches the components that the update methods and the input callbacks use.
        rb = GetComponent<Rigidbody>();
        explosion = FindObjectOfType<Explosion>();
        cam = FindObjectOfType<FollowCam>();
        throttle = (int)startThrottle * 0.5f;
        rb.velocity = startSpeed * transform.forward;
        MeterLevel = startMeter;
        ShieldHealth = maxShieldHealth;
        // Slot count is how many missiles a full meter pays for, and the HUD gets one reticle per
        // slot.
        missileTargets = new Shootable[Mathf.RoundToInt(1f / missileMeterCost)];
        hud.CreateMissileReticles(missileTargets.Length);

        // Trails and smoke begin off; UpdateThrusters and UpdateGunFire turn them on later.
        foreach (VisualEffect fx in thrusterTrails)
            fx.SetFloat("Rate", 0f);

        foreach (VisualEffect fx in overheatSmokeTrails)
            fx.SetFloat("Rate", 0f);

        // Engine volume and pitch use the same formulas that UpdateThrusters eases toward, so the
        // sound starts at its resting level.
        engineSoundSource.volume = throttle * 1.1f;
        engineSoundSource.pitch = Mathf.Lerp(0.5f, 1.1f, throttle);
    }

    /// <summary>
    /// Enabling fills the meter; disabling leaves the current level as it is.
    /// </summary>
    public void SetInfiniteMeter(bool val)
    {
        infiniteMeter = val;

        if (infiniteMeter)
            MeterLevel = 1f;
    }

    /// <summary>
    /// Enabling refills the shield; TakeDamage still plays its feedback but no longer lowers
    /// health.
    /// </summary>
    public void SetInvulnerable(bool val)
    {
        invulnerable = val;

        if (invulnerable)
            ShieldHealth = maxShieldHealth;
    }

    /// <summary>
    /// Camera shake, HUD effect and hit sound always play, even when invulnerable. Die is called
    /// before the clamp, so health landing exactly on 0 also kills.
    /// </summary>
    public void TakeDamage(float damage)
    {
        cam.Shake(0.5f, 8f);
        hud.DamageEffect();
        hitSoundSource.Play();

        if (invulnerable)
            return;

        ShieldHealth -= damage;

        if (ShieldHealth <= 0f)
            Die();

        if (ShieldHealth < 0f)
            ShieldHealth = 0f;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Damage scales linearly with impact speed and passes through TakeDamage, so
        // invulnerability also covers collisions.
        float damage = collision.relativeVelocity.magnitude * collisionVelocityDamageMultiplier;

        TakeDamage(damage);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Pickups are matched by tag and deactivated on contact so they cannot be collected twice;
        // return stops the later projectile check.
        if (other.tag == "Shield Cell")
        {
            other.gameObject.SetActive(false);
            ShieldHealth += sheildCellRegenAmount;
            ShieldHealth = Mathf.Clamp(ShieldHealth, 0f, maxShieldHealth);
            return;
        }

        if (other.tag == "Energy Cell")
        {
            other.gameObject.SetActive(false);
            MeterLevel += energyCellRegenAmount;
            MeterLevel = Mathf.Clamp01(MeterLevel);
            return;
        }

        // Any other trigger deals damage only if it carries an EnemyProjectile.
        EnemyProjectile ep = other.GetComponent<EnemyProjectile>();
        if (ep != null)
        {
            TakeDamage(ep.Damage);
        }
    }

    /// <summary>
    /// Fills targetInfo for the HUD and the lock checks. While missile targeting, it ignores the
    /// gun target and reports only the forward ray.
    /// </summary>
    private void UpdateTargetInfo()
    {
        if (target != null && !MissileTargeting)
        {
            ThereIsTarget();
        }
        else { ThereIsNoTarget(); }
        // locals
        void ThereIsTarget()
        {
            // make sure the target is still there
            if (!target.gameObject.activeInHierarchy)
            {
                // A deactivated target is dropped, and the lock resets before the forward ray is
                // used.
                lockOnTimer = 0;
                target = null;
                ThereIsNoTarget();
                return;
            }

            // Line-of-sight ray toward the target. The first thing it hits must be the same
            // Shootable, or the target counts as hidden and is dropped.
            if (Physics.Raycast(transform.position, target.transform.position - transform.position, out RaycastHit hit, maxRaycastDist, raycastMask))
            {
                Shootable maybeSame = hit.collider.GetComponent<Shootable>();
                if (maybeSame != null && maybeSame == target)
                {
                    targetInfo.point = hit.point;
                    targetInfo.distance = hit.distance;
                    // Degrees between the nose and the target; the Locking and LockedOn states
                    // compare this with lockOnAngle and stayLockedAngle.
                    targetInfo.angle = Vector3.Angle(transform.forward, target.transform.position - transform.position);

                    return;
                }
            }

            // if for some reason the target isn't there
            // set to null
            lockOnTimer = 0;
            target = null;

            ThereIsNoTarget();
        }

        void ThereIsNoTarget()
        {
            // just raycast forward
            if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, maxRaycastDist, raycastMask))
            {
                targetInfo.point = hit.point;
                targetInfo.distance = hit.distance;
                targetInfo.angle = 0f;
                return;
            }

            // A distance of -1 means nothing is ahead; point and angle keep their previous values.
            targetInfo.distance = -1f;
        }
    }

    /// <summary>
    /// Runs the gun lock state machine once per frame. count limits the re-runs after a state
    /// change to two, so there are at most three passes.
    /// </summary>
    private void UpdateGunLock(int count = 0)
    {
        UpdateTargetInfo();

        // This nose ray runs separately from UpdateTargetInfo and decides both AimPoint and new
        // targets.
        bool hitSomething = Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, maxRaycastDist, raycastMask);

        // assign the aim point
        if (hitSomething)
        {
            AimPoint = hit.point;
        }
        else
        {
            AimPoint = transform.position + transform.forward * maxRaycastDist;
        }

        // state transitions
        GunLockStatus prevStatus = MainGunStatus;
        // Each case decides the next state only through lockOnTimer and target, since
        // MainGunStatus is derived from them.
        switch (MainGunStatus)
        {
            case GunLockStatus.NoTarget:
                if (hitSomething)
                {
                    Shootable maybeTarget = hit.collider.GetComponent<Shootable>();
                    if (maybeTarget != null)
                    {
                        // Starting the timer at one frame's time moves the status straight to
                        // Locking.
                        lockOnTimer = 0;
                        target = maybeTarget;
                        lockOnTimer += Time.deltaTime;
                    }
                    else
                    {
                        lockOnTimer = 0f;
                        target = null;
                    }
                }
                else
                {
                    lockOnTimer = 0f;
                    target = null;
                }
                break;

            case GunLockStatus.Locking:
                // Locking continues while the target is within lockOnAngle of the nose, or still
                // under the nose ray; otherwise the lock resets.
                if (targetInfo.angle <= lockOnAngle)
                {
                    lockOnTimer += Time.deltaTime;
                    break;
                }

                if (hitSomething)
                {
                    Shootable maybeSameTarget = hit.collider.GetComponent<Shootable>();
                    // check if the target is the same                        
                    if (maybeSameTarget != null && maybeSameTarget == target)
                    {
                        lockOnTimer += Time.deltaTime;
                        break;
                    }
                }

                lockOnTimer = 0f;
                target = null;
                break;

            case GunLockStatus.LockedOn:
                // outside the angle the target has to still be in front
                if (targetInfo.angle > stayLockedAngle)
                {
                    Shootable stillSameTarget = hitSomething ? hit.collider.GetComponent<Shootable>() : null;
                    if (stillSameTarget == null || stillSameTarget != target)
                    {
                        lockOnTimer = 0f;
                        target = null;
                        break;
                    }
                }

                if (target == null || !target.gameObject.activeInHierarchy)
                {
                    lockOnTimer = 0f;
                    target = null;
                }

                break;

            case GunLockStatus.MissileTargeting:
                // Stops adding targets once the committed missiles cost at least the whole meter.
                // With a cost of 0.25 and a meter of 0.6, a third target is still taken (0.5 <
                // 0.6), after which 0.75 >= 0.6 refuses more.
                if (PotentialMissilesUsed * missileMeterCost >= MeterLevel)
                {
                    hud.DisplayWarning("MTS ERROR: MISSILE LOCKING MAXED OUT!");
                    break;
                }

                // One hit struct is shared by every ray of this pass through the ref parameter.
                RaycastHit hitInfo = new RaycastHit();

                void AddMissileTarget(Vector3 position, Vector3 direction, ref RaycastHit raycastHit, float maxDist)
                {
                    // This raycast uses no raycastMask, unlike the gun rays, so any collider can
                    // be hit or block the view.
                    if (Physics.Raycast(position, direction, out raycastHit, maxDist))
                    {
                        // check if this is a target
                        Shootable maybeShootable = raycastHit.collider.GetComponent<Shootable>();

                        if (maybeShootable != null)
                        {
                            bool hasTarget = false;
                            int freeSlot = -1;

                            // go through list to see if it has target, or there's a free slot
                            for (int i = 0; i < missileTargets.Length; i++)
                            {
                                // if not null but deactivated, remove from the array
                                if (missileTargets[i] != null && !missileTargets[i].gameObject.activeInHierarchy)
                                {
                                    missileTargets[i] = null;
                                    if (freeSlot == -1)
                                        freeSlot = i;

                                    continue;
                                }

                                if (missileTargets[i] == maybeShootable)
                                {
                                    hasTarget = true;
                                    continue;
                                }                                

                                if (missileTargets[i] == null && freeSlot == -1)
                                    freeSlot = i;
                            }

                            // A target is added only if it is not already held, a slot is free and
                            // the meter still covers another missile.
                            if (!hasTarget && freeSlot != -1 && PotentialMissilesUsed * missileMeterCost < MeterLevel)
                            {
                                audioSource.PlayOneShot(missileTargetLockSound);
                                missileTargets[freeSlot] = maybeShootable;
                                hud.AddMissileTarget(maybeShootable);
                                PotentialMissilesUsed += 1f;
                            }
                        }
                    }
                }

                // get lock on targets
                for (int i = 0; i < missileRaycastLevels; i++)
                {
                    // The ring levels repeat the gizmo pattern, so the gizmo shows exactly where
                    // missiles can lock.
                    if (i == 0) // the first one will be the direct infront of the jet
                    {
                        AddMissileTarget(transform.position, transform.forward, ref hitInfo, maxRaycastDist);
                        continue;
                    }

                    float currAngle = 0f;
                    float angleStep = 360f / missileRaycastsPerLevel;
                    for (int j = 0; j < missileRaycastsPerLevel; j++)
                    {
                        AddMissileTarget(transform.position, Quaternion.AngleAxis(currAngle, transform.forward) * Quaternion.AngleAxis(Mathf.Lerp(0f, missileRaycastAngle, i / (float)missileRaycastLevels), transform.right) * transform.forward, ref hitInfo, maxRaycastDist);
                        currAngle += angleStep;
                    }
                }
                break;
        }

        // The lock sound plays only on the pass where the state becomes LockedOn.
        if (prevStatus != MainGunStatus && MainGunStatus == GunLockStatus.LockedOn)
        {
            audioSource.PlayOneShot(gunLockSound);
        }

        // recurse
        if (prevStatus != MainGunStatus && count < 2)
            UpdateGunLock(count + 1);

        // The locking loop sound is audible only during Locking.
        gunLockingSoundSource.volume = MainGunStatus == GunLockStatus.Locking ? 1 : 0;
    }

    /// <summary>
    /// Fires while the trigger is held and no penalty is active, counts the penalty down otherwise,
    /// and cools the gun when idle. It then fades the bullet trails.
    /// </summary>
    private void UpdateGunFire()
    {
        if (shooting && overheatPenaltyTimer <= 0f)
        {
            gunOverheatSoundSource.volume = 0f;

            // When locked, the muzzle flashes point at the target instead of straight ahead.
            if (MainGunStatus == GunLockStatus.LockedOn)
            {
                foreach (var fx in machineGunMuzzleFlashes)
                {
                    fx.transform.forward = target.transform.position - fx.transform.position;
                }
            }
            else
            {
                foreach (VisualEffect fx in machineGunMuzzleFlashes)
                {
                    fx.transform.forward = transform.forward;
                }
            }

            // Both timers use frame time, so heat builds by seconds of firing whatever the fire
            // rate.
            gunFireTimer += Time.deltaTime;
            overheatTimer += Time.deltaTime;

            // Overheating starts the penalty and clears shooting. The shot below can still fire in
            // this same frame.
            if (overheatTimer > overheatTime)
            {
                overheatPenaltyTimer = overheatPenaltyTime;

                audioSource.PlayOneShot(gunOverheatSound);
                shooting = false;
                gunOverheatSoundSource.volume = 1f;

                foreach (VisualEffect fx in overheatSmokeTrails)
                    fx.SetFloat("Rate", 20f);
            }

            // One shot per gunFireInterval seconds, with the timer reset on each shot.
            if (gunFireTimer > gunFireInterval)
            {
                gunFireTimer = 0;
                // shoot

                foreach (VisualEffect fx in machineGunMuzzleFlashes)
                {
                    fx.Play();
                }

                // trails
                foreach (GameObject go in bulletTrails)
                {
                    go.SetActive(true);
                }
                // Distortion jumps to 0.5 on each shot and decays at the end of this method.
                bulletTrailMaterial.SetFloat("_Distortion", 0.5f);

                audioSource.PlayOneShot(shootSound);

                // A locked shot hits the target directly along a ray toward it; otherwise whatever
                // Shootable is under the nose ray is hit.
                if (MainGunStatus == GunLockStatus.LockedOn && target != null)
                {
                    Physics.Raycast(transform.position, target.transform.position - transform.position, out RaycastHit hit, maxRaycastDist, raycastMask);
                    target.OnShot(hit.point, 1);
                }
                else
                {
                    if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, maxRaycastDist, raycastMask))
                    {
                        Shootable shootable = hit.collider.GetComponent<Shootable>();
                        if (shootable != null)
                            shootable.OnShot(hit.point, 1);
                    }
                }
            }
        }
        else if (overheatPenaltyTimer > 0f)
        {
            // During the penalty, shooting stays false and the overheat sound fades from 1 toward
            // 0.5.
            shooting = false;
            overheatPenaltyTimer -= Time.deltaTime;
            gunOverheatSoundSource.volume = Mathf.Lerp(0.5f, 1f, overheatPenaltyTimer / overheatPenaltyTime);
        }
        else if (overheatTimer > 0f)
        {
            gunOverheatSoundSource.volume = 0f;
            // Idle cooling drains heat coolOffSpeed times faster than firing builds it, stopping
            // at 0.
            overheatTimer -= Time.deltaTime * coolOffSpeed;
            if (overheatTimer < 0f)
                overheatTimer = 0f;
        }

        if (overheatPenaltyTimer <= 0f)
        {
            foreach (VisualEffect fx in overheatSmokeTrails)
                fx.SetFloat("Rate", 0f);
        }

        // bullet trails
        bulletTrailMaterial.SetFloat("_Distortion", Mathf.Lerp(bulletTrailMaterial.GetFloat("_Distortion"), 0f, Time.deltaTime * 30f));
        // The distortion eases toward 0 with a factor of dt * 30. At 60 fps it halves each frame
        // (0.5, 0.25, 0.125, 0.0625, 0.031), so the trails hide on the fourth frame.
        if (bulletTrailMaterial.GetFloat("_Distortion") < 0.05f)
        {
            foreach (GameObject go in bulletTrails)
            {
                go.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Turns input state into gravity, trail effects, engine sounds, heat distortion and meter
    /// drain.
    /// </summary>
    private void UpdateThrusters()
    {
        // The boost and brake sounds play only on the frame the state turns on, using the prev
        // flags set at the end of Update.
        if (Boosting && !prevBoosting)
        {
            audioSource.PlayOneShot(boostSound);
        }

        if (Braking && !prevBraking)
        {
            audioSource.PlayOneShot(brakeSound);
        }

        throttle = Mathf.Clamp01(throttle);

        // only allow gravity to affect
        // the player when they have a low
        // throttle
        if (!Braking)
        {
            // Gravity applies only at throttle below 0.1. While braking this is skipped and
            // OnBrake sets gravity instead.
            rb.useGravity = throttle < 0.1f;
        }

        // make sure fx are not playing
        if ((throttle <= 0f && !Boosting) || Braking)
        {
            // Trails stop when braking, or when throttle is zero without a boost.
            foreach (VisualEffect fx in thrusterTrails)
            {
                fx.SetFloat("Rate", 0f);
            }
        }
        else
        {
            foreach (VisualEffect fx in thrusterTrails)
            {
                fx.SetFloat("Rate", 100f);
            }
        }

        if (Braking)
        {
            // Braking fades the engine out and the brake hiss in; otherwise the engine follows
            // throttle.
            engineSoundSource.volume = Mathf.Lerp(engineSoundSource.volume, 0f, Time.deltaTime * 1.5f);
            brakeSoundSource.volume = Mathf.Lerp(brakeSoundSource.volume, 1f, Time.deltaTime * 6f);
        }
        else
        {
            engineSoundSource.volume = Mathf.Lerp(engineSoundSource.volume, throttle * 1.1f, Time.deltaTime * 3f);
            brakeSoundSource.volume = Mathf.Lerp(brakeSoundSource.volume, 0f, Time.deltaTime * 3f);
        }

        // Engine pitch eases toward 0.5 at idle and 1.1 at full throttle.
        engineSoundSource.pitch = Mathf.Lerp(engineSoundSource.pitch, Mathf.Lerp(0.5f, 1.1f, throttle), Time.deltaTime * 1.5f);

        if (Boosting)
        {
            boostSoundSource.volume = Mathf.Lerp(boostSoundSource.volume, 1f, Time.deltaTime * 3f);

            foreach (Transform trans in heatDistortion)
            {
                // Boosting scales the distortion by 3 * throttle, against 2 * throttle normally
                // and 0.5 * throttle while braking; being dead zeroes it.
                trans.localScale = (dead ? 0 : 1) * new Vector3(2f, 2f, 2f) * throttle * 1.5f;
            }

            foreach (VisualEffect fx in thrusterTrails)
            {
                fx.SetFloat("Size", Mathf.Lerp(fx.GetFloat("Size"), boostTrailWidth, Time.deltaTime * 6f));
                fx.SetFloat("Max Lifetime", Mathf.Lerp(fx.GetFloat("Max Lifetime"), boostTrailLength, Time.deltaTime * 6f));
            }

            // The meter can dip just below zero for one frame, after which Boosting reads false.
            if (!infiniteMeter)
                MeterLevel -= Time.deltaTime * boosterMeterCost;
        }
        else
        {
            boostSoundSource.volume = Mathf.Lerp(boostSoundSource.volume, 0f, Time.deltaTime * 3f);

            foreach (Transform trans in heatDistortion)
            {
                trans.localScale = (dead ? 0 : 1) * (Braking ? 0.25f : 1f) * new Vector3(2f, 2f, 2f) * throttle;
            }

            foreach (VisualEffect fx in thrusterTrails)
            {
                // Without a boost, trail size and lifetime ease toward values scaled by throttle,
                // so zero throttle shrinks the trails to nothing.
                fx.SetFloat("Size", Mathf.Lerp(fx.GetFloat("Size"), Mathf.Lerp(0f, thrustTrailWidth, throttle), Time.deltaTime * 10f));
                fx.SetFloat("Max Lifetime", Mathf.Lerp(fx.GetFloat("Max Lifetime"), Mathf.Lerp(0f, thrustTrailLength, throttle), Time.deltaTime * 10f));
            }
        }
    }

    /// <summary>
    /// Copies the meter and normalized shield into the shared GameInfo each frame.
    /// </summary>
    private void UpdateSingleton()
    {
        GameInfo.Instance.currentMeter = MeterLevel;
        GameInfo.Instance.currentHealth = ShieldHealthNormalized;
    }

    /// <summary>
    /// Updates the main gun system including getting
    /// the current target, if the player's trying to fire
    /// target lock progress, overheating and cooling,
    /// and shooting. This method also updates the thrusters
    /// and rudders.
    /// </summary>
	private void Update()
	{
		// Once dead, only the respawn countdown runs, then the current scene reloads.
		if (dead)
        {
            respawnTimer -= Time.deltaTime;
            if (respawnTimer <= 0f)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
            }
            return;
        }

        // Regen can overshoot the maximum by one frame's worth, which the next frame clamps back.
        if (ShieldHealth < maxShieldHealth)
        {
            ShieldHealth += Time.deltaTime * shieldRegenSpeed;
        }
        else if (ShieldHealth > maxShieldHealth)
        {
            ShieldHealth = maxShieldHealth;
        }

        // Gun lock runs before gun fire so firing sees this frame's MainGunStatus and target.
        UpdateGunLock(0);
        UpdateGunFire();
        UpdateThrusters();
        UpdateSingleton();


        UpdateRuddersAndStabilizers();

        // Stored after UpdateThrusters so the next frame can detect boost and brake starting.
        prevBoosting = Boosting;
        prevBraking = Braking;
	}

    /// <summary>
    /// Eases each control surface toward its input angle, or back to neutral while braking.
    /// </summary>
    private void UpdateRuddersAndStabilizers()
    {
        if (Braking)
        {
            foreach (Transform trans in pitchRudders)
            {
                trans.localEulerAngles = new Vector3(Mathf.LerpAngle(trans.localEulerAngles.x, 0f, Time.deltaTime * 3f),
                                                 trans.localEulerAngles.y, trans.localEulerAngles.z);
            }
            foreach (Transform trans in yawRudders)
            {
                trans.localEulerAngles = new Vector3(trans.localEulerAngles.x,
                                                 Mathf.LerpAngle(trans.localEulerAngles.y, 0f, Time.deltaTime * 3f), trans.localEulerAngles.z);
            }
            foreach (Transform trans in rollRudders)
            {
                trans.localEulerAngles = new Vector3(trans.localEulerAngles.x, trans.localEulerAngles.y,
                                                 Mathf.LerpAngle(trans.localEulerAngles.z, 0f, Time.deltaTime * 3f));
            }

            return;
        }

        // lerp rudders
        foreach (Transform trans in pitchRudders)
        {
            // Full input deflects a surface 30 degrees; roll uses the negated input.
            trans.localEulerAngles = new Vector3(Mathf.LerpAngle(trans.localEulerAngles.x, steering.x * 30f, Time.deltaTime * 3f),
                                                 trans.localEulerAngles.y, trans.localEulerAngles.z);
        }
        foreach (Transform trans in yawRudders)
        {
            trans.localEulerAngles = new Vector3(trans.localEulerAngles.x,
                                                 Mathf.LerpAngle(trans.localEulerAngles.y, steering.y * 30f, Time.deltaTime * 3f), trans.localEulerAngles.z);
        }
        foreach (Transform trans in rollRudders)
        {
            trans.localEulerAngles = new Vector3(trans.localEulerAngles.x, trans.localEulerAngles.y,
                                                 Mathf.LerpAngle(trans.localEulerAngles.z, -steering.z * 30f, Time.deltaTime * 3f));
        }
    }

    #region Events
    void OnPitch(string inputName, InputValue val)
    {
        // Y inversion applies only under the "Keyboard & Mouse" scheme.
        steering.x = val.Get<float>() * (InputManager.Instance.InvertY && InputManager.Instance.CurrentControlScheme == "Keyboard & Mouse" ? -1 : 1);
    }
    void OnYaw(string inputName, InputValue val)
    {
        steering.y = val.Get<float>() * (InputManager.Instance.InvertX && InputManager.Instance.CurrentControlScheme == "Keyboard & Mouse" ? -1 : 1);
    }
    void OnRoll(string inputName, InputValue val)
    {
        steering.z = val.Get<float>();
    }
    void OnThrottleUp(string inputName, InputValue val)
    {
        // Throttle moves in 0.5 steps, so it can only be 0, 0.5 or 1.
        throttle += 0.5f;
        if (throttle > 1f)
            throttle = 1f;
    }
    void OnThrottleDown(string inputName, InputValue val)
    {
        throttle -= 0.5f;
        if (throttle < 0f)
            throttle = 0f;
    }
    void OnBoost(string inputName, InputValue val)
    {
        // In toggle mode each press flips the boost; otherwise boost lasts while the input is
        // above 0.
        if (InputManager.Instance.ToggleBoost)
        {
            if (val.Get<float>() > 0)
                boostingInput = !boostingInput;
        }
        else
        {
            boostingInput = val.Get<float>() > 0f;
        }
    }
    void OnBrake(string inputName, InputValue val)
    {
        // just use gravity and heavy wind resistance with VTOL
        if (InputManager.Instance.ToggleBrake)
        {
            if (val.Get<float>() > 0)
                brakingInput = !brakingInput;
        }
        else
        {
            // In hold mode, braking turns gravity off, and releasing at low throttle without a
            // boost turns it back on.
            brakingInput = val.Get<float>() > 0f;

            if (Braking)
            {
                rb.useGravity = false;
                return;
            }
                
            if (throttle < 0.1f && !Boosting)
                rb.useGravity = true;
        }
    }

    // These should remain separate
    void OnShoot(string inputName, InputValue val)
    {
        // Held-fire flag read by UpdateGunFire; overheating clears it.
        shooting = val.Get<float>() > 0f;
    }
    void OnFireMissiles(string inputName, InputValue val)
    {
        // The first press enters targeting if the meter covers at least one missile. The next
        // press fires at every filled slot.
        if (!MissileTargeting)
        {
            // there is enough meter to lock on
            if (MeterLevel >= missileMeterCost)
            {
                MissileTargeting = true;
                audioSource.PlayOneShot(missileTargetEngageSound);
                return;
            }

            hud.DisplayWarning("MTS ERROR: ENERGY DEPLETED!");
            return;
        }

        
        for (int i = 0; i < missileTargets.Length; i++)
        {
            if (missileTargets[i] != null)
            {
                // Each missile starts at the jet, faces its target and adds the jet's forward
                // local speed to its launch speed.
                Missile missile = missilePooler.Get().GetComponent<Missile>();
                missile.transform.position = transform.position;
                missile.transform.rotation = Quaternion.LookRotation(missileTargets[i].transform.position - transform.position, transform.up);
                missile.Fire(missileFireSpeed + localVelocity.z, missileAcceleration);
                missileTargets[i] = null;
            }
        }
        
        MissileTargeting = false;

        audioSource.PlayOneShot(missileTargetDisengageSound);
        audioSource.PlayOneShot(missileFireSound);

        if (!infiniteMeter)
        {
            // The meter pays for every target locked in this pass, then is clamped at zero.
            MeterLevel -= missileMeterCost * PotentialMissilesUsed;
        }

        if (MeterLevel < 0)
            MeterLevel = 0;

        // Resetting the count and HUD reticles readies the next targeting pass.
        PotentialMissilesUsed = 0f;
        hud.ClearMissileTargets();
    }

    void OnPause(string inputName, InputValue val)
    {
        // Loads the options scene on top of the game and freezes time.
        FindObjectOfType<SceneLoader>().AdditiveLoadScene("Options Scene");
        Time.timeScale = 0;
    }

    void OnBack(string inputName, InputValue val)
    {
        // if the game is not paused
        if (Time.timeScale > 0.5f)
        {
            // A timeScale above 0.5 means the game is running, so back opens the menu like pause.
            FindObjectOfType<SceneLoader>().AdditiveLoadScene("Options Scene");
            Time.timeScale = 0;
            return;
        }

        // Otherwise the menu is open, so back closes it and resumes time.
        FindObjectOfType<SettingsMenu>().ExitMenu();
        Time.timeScale = 1;
    }
    #endregion Events

    /// <summary>
    /// We are updating at a fixed time step because of
    /// updating the physics of the jet that
    /// are done in this script.
    /// </summary>
    private void FixedUpdate()
    {
        // State has to be computed before forces, since the forces read the local velocities and
        // angles.
        CalculateState();
        ApplyForces();

        rb.velocity = Vector3.ClampMagnitude(rb.velocity, maxSpeed);
    }

    private void CalculateState()
    {
        // rotation to find local coordinates
        Quaternion inverseWorldRot = Quaternion.Inverse(rb.rotation);

        // world velocity
        velocity = rb.velocity;

        // local velocity follows real air flight (reversed w because of the def'n of angle of attack)
        localVelocity = inverseWorldRot * velocity;
        // Angular velocity in local space, so steering can compare it per axis with the input
        // targets.
        localAngularVelocity = inverseWorldRot * rb.angularVelocity;
        // Angle of attack in radians. A local velocity of (0, -1, 10) gives atan2(1, 10), about
        // 5.7 degrees.
        angleOfAttack = Mathf.Atan2(-localVelocity.y, localVelocity.z);
        // Positive when the jet drifts toward its local right.
        angleOfAttackYaw = Mathf.Atan2(localVelocity.x, localVelocity.z);
    }

    /// <summary>
    /// Braking applies only hover drag and hover steering. Otherwise it applies thrust, drag, pitch
    /// lift, yaw lift and speed-scaled steering.
    /// </summary>
    private void ApplyForces()
    {
        // braking
        if (Braking)
        {
            // apply drag
            Vector3 dragForce = localVelocity.sqrMagnitude * hoverDrag * (-localVelocity.normalized);
            // Quadratic hover drag opposite to the local velocity.
            rb.AddRelativeForce(dragForce);

            Vector3 evaluatedBrakeSteering = new Vector3(steering.x * hoverTurnSpeed, steering.y * hoverTurnSpeed, steering.z * hoverTurnSpeed);
            Vector3 currentBrakeSteering = localAngularVelocity * Mathf.Rad2Deg;
            float dtb = Time.fixedDeltaTime;
            Vector3 correctionBrake = new Vector3(CalculateSteering(dtb, currentBrakeSteering.x, evaluatedBrakeSteering.x, hoverTurnAcceleration.x),
                                                CalculateSteering(dtb, currentBrakeSteering.y, evaluatedBrakeSteering.y, hoverTurnAcceleration.y),
                                                CalculateSteering(dtb, currentBrakeSteering.z, evaluatedBrakeSteering.z, hoverTurnAcceleration.z));
            // Torque is a velocity change in radians, so each correction sets the angular speed
            // step directly.
            rb.AddRelativeTorque(correctionBrake * Mathf.Deg2Rad, ForceMode.VelocityChange);
            return;
        }

        // Thrust along the local forward axis grows with sideslip through yawThrustMultiplier.
        rb.AddRelativeForce((Boosting ? boosterThrust : maxThrust * throttle) *
            (1f + Mathf.Abs(angleOfAttackYaw) / (Mathf.PI / 2f) * (yawThrustMultiplier - 1f)) * Vector3.forward);

        // apply drag
        Vector3 forceDrag = localVelocity.sqrMagnitude * drag * (-localVelocity.normalized);
        // For example, a speed of 50 and a drag of 0.01 give 2500 * 0.01 = 25 against the motion.
        rb.AddRelativeForce(forceDrag);

        // apply lift
        Vector3 liftForce = CalculateLift(angleOfAttack, Vector3.right, liftPower, liftAOA, inducedDragCurve);
        rb.AddRelativeForce(liftForce);

        // evaluate lift on the y-axis, for yaw
        Vector3 yawLiftForce = CalculateLift(angleOfAttackYaw, Vector3.up, yawLiftPower, liftAOA, inducedDragCurve);
        rb.AddRelativeForce(yawLiftForce);
        
        // evaluating steering
        float evaluatedSpeed = Mathf.Max(0f, localVelocity.z);
        // Negative forward speed counts as 0 when sampling the curve.
        float s = steeringCurve.Evaluate(evaluatedSpeed);
        Vector3 evaluatedSteering = Vector3.Scale(steering, turnSpeed * s);

        Vector3 currentSteering = localAngularVelocity * Mathf.Rad2Deg;
        float dt = Time.fixedDeltaTime;

        // Each axis moves toward its target rate by at most its acceleration times the step.
        Vector3 correction = new Vector3(CalculateSteering(dt, currentSteering.x, evaluatedSteering.x, turnAcceleration.x * s),
                                         CalculateSteering(dt, currentSteering.y, evaluatedSteering.y, turnAcceleration.y * s),
                                         CalculateSteering(dt, currentSteering.z, evaluatedSteering.z, turnAcceleration.z * s));

        rb.AddRelativeTorque(correction * Mathf.Deg2Rad, ForceMode.VelocityChange);
    }

    /// <summary>
    /// Returns the change in angular speed toward target, limited to acceleration * dt. With curr
    /// 0, target 90, acceleration 180 and dt 0.02, the result is 3.6.
    /// </summary>
    private float CalculateSteering(float dt, float curr, float target, float acceleration)
    {
        float error = target - curr;
        float acc = acceleration * dt;
        return Mathf.Clamp(error, -acc, acc);
    }

    /// <summary>
    /// Lift acts perpendicular to the velocity in the plane normal to rightAxis. Induced drag acts
    /// against that velocity and grows with the lift coefficient squared.
    /// </summary>
    private Vector3 CalculateLift(float angleOfAttack, Vector3 rightAxis, float liftPower, AnimationCurve aoaCurve, AnimationCurve inducedDragCurve)
    {
        // project onto the plane prependicular to the right axis
        // for pitch it's the x-axis (probably won't be a rotating axis)
        Vector3 liftVelocity = Vector3.ProjectOnPlane(localVelocity, rightAxis);
        // Squared speed of the projected velocity, so lift grows quadratically with airspeed.
        float lvMag = liftVelocity.sqrMagnitude;

        // for the sake of performance use the sqr mag
        float liftCoeff = aoaCurve.Evaluate(angleOfAttack * Mathf.Rad2Deg);
        
        // velocity is more volatile the faster a velocity
        float force = lvMag * liftCoeff * liftPower;

        // cross product gets a perpendicular to both local velocity and right axis
        // the force is then the perpendicular multiplied by the world magnitude of the local velocity (as it's more "stable")
        Vector3 lift = Vector3.Cross(liftVelocity.normalized, rightAxis) * force;

        // Induced drag is scaled by the forward-speed curve, with negative forward speed counted
        // as 0.
        float liftCoeffSquared = liftCoeff * liftCoeff;
        Vector3 dragForce = (-liftVelocity.normalized) * lvMag * liftCoeffSquared * inducedDrag * inducedDragCurve.Evaluate(Mathf.Max(0f, localVelocity.z));

        // The sum is applied as a relative force by ApplyForces.
        return lift + dragForce;
    }

    /// <summary>
    /// Called when the player has a shield health of zero.
    /// It turns off the colliders, the graphics, and the
    /// motion of the rigidbody, plays the explosion and
    /// displays a warning.
    /// </summary>
    private void Die()
    {
        // The guard keeps repeated damage at zero health from replaying the explosion.
        if (dead)
            return;

        graphics.SetActive(false);
        engineSoundSource.volume = 0f;

        // Kinematic mode with zero velocity stops the Rigidbody where it is.
        rb.isKinematic = true;
        rb.velocity = Vector3.zero;

        // Turning every child collider off stops further collisions and pickup triggers after
        // death.
        foreach (Collider c in GetComponentsInChildren<Collider>())
        {
            c.enabled = false;
        }

        explosion.Play(transform.position);
        hud.DisplayWarning("COMMS ERROR: CONNECTION LOST");
        dead = true;
    }
    /// <summary>
    /// Seconds Update counts down after death before the scene reloads.
    /// </summary>
    private float respawnTimer = 3f;
    #endregion Methods
}
