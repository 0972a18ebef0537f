/*
 * Fires pooled projectiles at the player while it holds a lock. Each frame Update raycasts toward
 * the player for line of sight and uses TestLockOn to gain or drop the lock; firing needs the
 * lock. It needs a PlayerTracking component on the same object and a scene object named "Turret
 * Projectile Pooler".
 */
using UnityEngine;

public class TurretScript : MonoBehaviour
{
    [SerializeField]
    private float shotTimer = 0.125f;
    [SerializeField]
    private LayerMask blocksLineOfSight;
    [SerializeField]
    private float range = 1000;
    [SerializeField]
    protected float projectileExtraDistance = 5;
    [SerializeField]
    private float viewAngleDegrees = 45;

    protected Pooler projectilePooler;

    private PlayerTracking tracker;
    protected bool isLockedOn;
    private float timer;

    protected virtual void Start()
    {
        projectilePooler = GameObject.Find("Turret Projectile Pooler").GetComponent<Pooler>();
        tracker = GetComponent<PlayerTracking>();
    }

    protected virtual void Update()
    {
        Vector3 toPlayer = GetToPlayer();
        // The ray is only as long as the distance to the player, so only obstacles in between
        // block it; triggers are ignored.
        bool losBlocked = Physics.Raycast(transform.position, toPlayer, toPlayer.magnitude, blocksLineOfSight, QueryTriggerInteraction.Ignore);
        if (isLockedOn)
        {
            // Losing the lock sets timer to 0, so the fire check below fails this frame when
            // shotTimer is positive.
            if (!TestLockOn(losBlocked, toPlayer.magnitude)) {
                timer = 0;
                isLockedOn = false;
            }
            // A shot comes on the frame after timer passes shotTimer. At 60 fps with 0.125, eight
            // increments reach about 0.133 and the ninth frame fires, so one shot every 0.15 s.
            if (timer > shotTimer)
            {
                timer = 0;
                GameObject g = projectilePooler.Get();
                g.transform.forward = toPlayer.normalized;
                // The projectile starts along the turret's own forward, marked by the gizmo line,
                // but is aimed at the player.
                g.transform.position = transform.position + transform.forward * projectileExtraDistance;
                g.GetComponent<EnemyProjectile>().UpdateVelocity();
            }
            else timer += Time.deltaTime;
        } else
        {
            isLockedOn = TestLockOn(losBlocked, toPlayer.magnitude);
        }
    }


    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * projectileExtraDistance);
    }


    private bool TestLockOn(bool losBlocked, float dist)
    {
        // All three must hold: clear line of sight, inside range, and within viewAngleDegrees as
        // measured by PlayerTracking.
        return !losBlocked && dist < range && tracker.GetAngleToPlayer() < viewAngleDegrees;
    }


    protected Vector3 GetToPlayer()
    {
        return GameInfo.Instance.v3PlayerPos - transform.position;
    }

}
