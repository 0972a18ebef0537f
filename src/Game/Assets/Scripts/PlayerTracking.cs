/*
 * Steers an object toward the player position held by GameInfo each frame, turning at a limited
 * rate and always moving along its own facing. When the avoidance radius is positive, a sphere
 * cast ahead bends the desired direction away from surfaces it hits, pushing harder the closer the
 * hit. Brake and UnBrake switch the movement speed between zero and the configured speed, and the
 * latest angle to the player is exposed to other scripts.
 */
using UnityEngine;

public class PlayerTracking : MonoBehaviour
{
    [SerializeField]  protected float speed = 10f;
    
    [SerializeField] private float turningSpeed = 1;
    
    [SerializeField] [Tooltip("set to negative to for objects that don't move")] private float avoidanceRadius = 10f;
    [SerializeField] private float avoidanceScaling = 1.25f;

    /// <summary>
    /// Stays -1 until the first Update measures the angle in degrees.
    /// </summary>
    private float angleBetweenPlayerAndForward = -1;

    protected float currentSpeed;
    private float currentTurningSpeed;
    
    [SerializeField] private LayerMask avoidanceMask;
    
    protected virtual void Start()
    {
        currentSpeed = speed;
        currentTurningSpeed = turningSpeed;
    }

    protected virtual void Update()
    {
        Vector3 v3DirectionToPlayer = (GameInfo.Instance.v3PlayerPos - transform.position)
            .normalized;

        angleBetweenPlayerAndForward = Vector3.Angle(transform.forward, v3DirectionToPlayer);

        //Adds object avoidance to the enemey
        if (avoidanceRadius > 0)
        {
            RaycastHit result = new RaycastHit();
            
            if (Physics.SphereCast(transform.position, avoidanceRadius, transform.forward, out result, avoidanceRadius, avoidanceMask, QueryTriggerInteraction.Ignore))
            {
                // A braked object skips avoidance, so it turns straight toward the player.
                if (currentSpeed != 0)
                {
                    // The push is along the hit surface's normal and grows as the hit gets closer:
                    // radius 10, scaling 1.25 and a hit 5 units away give the normal times 2.5.
                    Vector3 v3Avoidance = avoidanceScaling * avoidanceRadius * result.normal /
                                           (result.point - transform.position).magnitude;

                    Debug.DrawLine(transform.position, transform.position + v3Avoidance);
                    
                    v3DirectionToPlayer += v3Avoidance;
                }
            }
            
        }
        
        Debug.DrawLine(transform.position, transform.position + v3DirectionToPlayer);
        // turningSpeed is the maximum turn in radians per second; a magnitude delta of 0 leaves
        // the vector's length unchanged.
        transform.forward = Vector3.RotateTowards(transform.forward, v3DirectionToPlayer, turningSpeed * Time.deltaTime, 0).normalized;

        transform.position += transform.forward * currentSpeed * Time.deltaTime;
    }

    public void Brake()
    {
        currentSpeed = 0;
    }
    
    public void UnBrake()
    {
        currentSpeed = speed;
    }

    public float GetAngleToPlayer()
    {
        return angleBetweenPlayerAndForward;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, avoidanceRadius);
    }
}
