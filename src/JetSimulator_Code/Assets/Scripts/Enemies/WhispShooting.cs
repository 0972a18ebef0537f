/*
 * Runs a three-state attack loop on the timer field: tracking, then lockOn, then cooldown, then
 * back to tracking. In tracking it brakes the PlayerTracking movement while the player is visible
 * and in range. It starts a lock when the player is also within viewAngle of its forward, and
 * shows a LineRenderer from itself to the player. After chargeTime seconds of unbroken line of
 * sight it fires a pooled laser, waits coolDownTime and releases the brake. It needs
 * PlayerTracking and LineRenderer components and a scene object named "Laser Projectile Pooler".
 */
using UnityEngine;

public class WhispShooting : MonoBehaviour
{
    [SerializeField]
    private float range = 100;
    [SerializeField]
    private float viewAngle = 75;
    [SerializeField]
    private float chargeTime = 2;
    [SerializeField]
    private float coolDownTime = 1.25f;
    [SerializeField]
    private LayerMask blocksLineOfSight;

    private PlayerTracking tracker;
    private LineRenderer pointer;
    private WhispState state;
    private float timer;
    private Pooler lazerPool;

    private void Start()
    {
        tracker = GetComponent<PlayerTracking>();
        pointer = GetComponent<LineRenderer>();
        lazerPool = GameObject.Find("Laser Projectile Pooler").GetComponent<Pooler>();
    }

    private void Update()
    {
        Vector3 toPlayer = GameInfo.Instance.v3PlayerPos - transform.position;
        bool losBlocked = Physics.Raycast(transform.position, toPlayer, toPlayer.magnitude, blocksLineOfSight, QueryTriggerInteraction.Ignore);
        switch (state) {
            // The brake test ignores viewAngle, so the whisp can stop while the player is visible
            // but outside its view cone.
            case WhispState.tracking:
                // the whisp is using tracking movement until the player is in line of sight, and then brakes to not pass through obstacles
                if (!losBlocked && toPlayer.magnitude < range) tracker.Brake();
                else tracker.UnBrake();

                // if the player is in line of sight, begins the lock on sequence
                if (Vector3.Angle(transform.forward, toPlayer) <= viewAngle && toPlayer.magnitude <= range && !losBlocked)
                {
                    pointer.SetPosition(0, transform.position);
                    pointer.SetPosition(1, GameInfo.Instance.v3PlayerPos);
                    pointer.enabled = true;
                    state = WhispState.lockOn;
                    timer = 0;
                }
                break;
            // Only a blocked line of sight cancels the charge; leaving range or the view angle
            // during lockOn does not.
            case WhispState.lockOn:
                // aiming the sight locker thing
                pointer.SetPosition(0, transform.position);
                pointer.SetPosition(1, GameInfo.Instance.v3PlayerPos);

                // if the player escapes while locked on, the lock on resets to restart 
                if (losBlocked)
                {
                    timer = 0;
                    pointer.enabled = false;
                    state = WhispState.tracking;
                    
                }
                else if (timer > chargeTime)
                {
                    
                    // Without a pool no laser is fired, but the state still moves to cooldown.
                    if (lazerPool != null)
                    {
                        GameObject g = lazerPool.Get();
                        g.transform.forward = toPlayer.normalized;
                        // The laser is aimed at the player but spawned 5 units along the whisp's
                        // own forward.
                        g.transform.position = transform.position + transform.forward * 5;
                        // Init is called after the laser has been aimed and placed.
                        g.GetComponent<LaserBeamUpdater>().Init();
                    }
                    state = WhispState.cooldown;
                    pointer.enabled = false;
                    timer = 0;
                }
                else timer += Time.deltaTime;
                break;
            case WhispState.cooldown:
                timer += Time.deltaTime;
                if (timer > coolDownTime) {
                    state = WhispState.tracking;
                    // Braking is released here, but the next tracking frame brakes again if the
                    // player is still visible and in range.
                    tracker.UnBrake();
                    timer = 0;
                }
                break;
        }
        
    }

}
