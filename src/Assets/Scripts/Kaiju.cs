/*
 * Drives a boss that wanders, then chases the player as it takes damage, while staying inside an
 * arena. Start counts child BossPart components as health and re-initialises the child legs. It
 * also reruns on enable and on inspector edits, since the component executes in edit mode. Each
 * OnDamaged call removes one health and may advance the phase, which raises speed and switches on
 * the laser, then the missile launchers. Update adds steering forces only in play mode, then
 * defers to the Vehicle base.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteAlways]
public class Kaiju : Vehicle
{
    [Foldout("AI", true)]
    [SerializeField]
    private float phase2Threshold;
    [SerializeField]
    private float phase3Threshold;
    [SerializeField]
    private BossArena arena;
    [SerializeField]
    private float phase1MoveSpeed;
    [SerializeField]
    private float phase2MoveSpeed;
    [SerializeField]
    private float phase3MoveSpeed;
    [SerializeField]
    private float wanderSphereDist;
    [SerializeField]
    private float wanderSphereRadius;
    [SerializeField]
    private float wanderRate;

    [Foldout("Weaponry", true)]
    [SerializeField]
    private WhispShooting laserSource;
    [SerializeField]
    private MissileLauncherArea[] missileLaunchers;

    [Foldout("Legs", true)]
    [SerializeField]
    private LayerMask groundMask;

    [Foldout("Debug", true)]
    [SerializeField]
    private GizmoDisplayMode displayGizmos;

    private List<KaijuLeg> legs;

    /// <summary>
    /// 0, 1 and 2 stand for the three phases; the phase only moves forward.
    /// </summary>
    private int phase = 0;
    private float wanderAngle;
    private int maxHealth;
    private int health;

    public LayerMask GroundMask => groundMask;

    protected override void Start()
    {
        base.Start();
        maxSpeed = phase1MoveSpeed;

        legs = new List<KaijuLeg>(GetComponentsInChildren<KaijuLeg>());
        // Toggling each leg off and on reruns its OnEnable, which calls its Start.
        foreach (KaijuLeg leg in legs)
        {
            leg.enabled = false;
            leg.enabled = true;
        }

        maxHealth = 0;
        foreach(BossPart part in GetComponentsInChildren<BossPart>())
        {
            ++maxHealth;
        }
        health = maxHealth;

        SetMissilesEnabled(false);
        laserSource.enabled = false;
    }

    private void SetMissilesEnabled(bool enabled)
    {
        foreach(MissileLauncherArea launcher in missileLaunchers)
        {
            launcher.enabled = enabled;
        }
    }

    private void OnEnable()
    {
        Start();
    }

    void OnValidate()
    {
        Start();
    }

    private void Die()
    {
        gameObject.SetActive(false);
    }

    public void OnDamaged(BossPart part)
    {
        --health;
        // Thresholds are fractions of maxHealth: with 10 parts and phase2Threshold 0.6, phase 1
        // begins when health drops to 5. The else-if advances at most one phase per call.
        if(phase == 0 && health < phase2Threshold * maxHealth)
        {
            Debug.Log("Phase 2");
            phase = 1;
            maxSpeed = phase2MoveSpeed;
            laserSource.enabled = true;
        }
        else if (phase == 1 && health < phase3Threshold * maxHealth)
        {
            Debug.Log("Phase 3");
            phase = 2;
            maxSpeed = phase3MoveSpeed;
            SetMissilesEnabled(true);
        }

        if(health <= 0)
        {
            Die();
        }
    }

    protected override void Update()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        switch(phase)
        {
            case 0:
                ApplyForce(SteeringBehaviors.Wander(this, ref wanderAngle, wanderSphereDist, wanderSphereRadius, wanderRate));
                break;
            case 1:
            case 2:
                Vector3 playerPos = GameInfo.Instance.v3PlayerPos;
                // Targets take the boss's own height, keeping the seek horizontal.
                playerPos.y = position.y;
                ApplyForce(SteeringBehaviors.Seek(this, playerPos));
                break;
        }

        // Outside the arena radius, a second seek toward the nearest arena point is added on top
        // of the phase force.
        if(Vector3.Distance(arena.Position, transform.position) > arena.Radius)
        {
            Vector3 closestPoint = arena.ClosestPoint(position);
            closestPoint.y = position.y;
            ApplyForce(SteeringBehaviors.Seek(this, closestPoint));
        }

        base.Update();
    }

    public void AddLeg(KaijuLeg leg)
    {
        // Calls that arrive before Start has built the list are ignored; the Contains check stops
        // legs from registering twice when Start reruns.
        if(legs == null)
        {
            return;
        }
        if(!legs.Contains(leg))
        {
            legs.Add(leg);
        }
    }
}
