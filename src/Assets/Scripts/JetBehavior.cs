/*
 * Adds missile fire to the turret: once locked-on time passes a threshold, a pooled missile spawns
 * ahead of the jet, aimed at the player.
 */
using UnityEngine;

public class JetBehavior : TurretScript
{
    [SerializeField]
    private float missileLockOnTime = 3f;

    private float missileTimer = 0;
    private Pooler missilePooler;

    protected override void Start()
    {
        base.Start();

        missilePooler = GameObject.Find("Fighter Missile Pooler").GetComponent<Pooler>();
        projectilePooler = GameObject.Find("Fighter Projectile Pooler").GetComponent<Pooler>();
    }

    protected override void Update()
    {
        base.Update();

        // The timer keeps its value when the lock is lost, so locked time adds up across separate
        // locks.
        if (isLockedOn)
            missileTimer += Time.deltaTime;
        if(missileTimer > missileLockOnTime)
        {
            missileTimer = 0;
            GameObject missile = missilePooler.Get();
            missile.transform.forward = GetToPlayer().normalized;
            missile.transform.position = transform.position + transform.forward * projectileExtraDistance;
        }
    }
}
