using UnityEngine;

public class Vehicle : MonoBehaviour
{
    [SerializeField]
    protected float maxTurnSpeed;
    [SerializeField]
    protected float maxAccel;
    [SerializeField]
    protected float maxSpeed;

    // these three are seperate because sometimes the velocity will look odd if you use the position, velocity, and acceleration functions below, which use local vars for each.
    protected Vector3 position;
    protected Vector3 velocity;
    protected Vector3 acceleration;
    protected Vector3 direction;
    private Quaternion targetRotation;
    public float MaxSpeed { get => maxSpeed; }
    public Vector3 Position { get => position; }
    public Vector3 Velocity { get => velocity; }
    public Vector3 Acceleration { get => acceleration; }
    public Vector3 Direction { get => direction; }

    /// <summary>
    /// Forces are scaled by frame time and accumulated, with the total capped at maxAccel.
    /// </summary>
    protected void ApplyForce(Vector3 force)
    {
        acceleration += force * Time.deltaTime;
        acceleration = Vector3.ClampMagnitude(acceleration, maxAccel);
    }

    protected virtual void Start()
    {
        position = transform.position;
        velocity = Vector3.zero;
        acceleration = Vector3.zero;
        direction = transform.forward;
    }

    protected virtual void Update()
    {
        velocity += acceleration * Time.deltaTime;
        velocity = Vector3.ClampMagnitude(velocity, maxSpeed);
        direction = velocity.normalized;
        // A zero velocity normalizes to a zero vector. Falling back to the current facing keeps
        // LookRotation from receiving a zero direction.
        if (direction.magnitude == 0) direction = transform.forward;

        // finding the new y angle to rotate towards, and then clamping it between +-maxTurnSpeed so the vehicle doesn't snap towards it's target velocity
        targetRotation = Quaternion.LookRotation(direction, Vector3.up);
        // DeltaAngle gives the shortest signed difference in -180..180. Going from 350 to 10
        // yields 20, not -340.
        float newRotation = Mathf.DeltaAngle(transform.rotation.eulerAngles.y, targetRotation.eulerAngles.y);
        // No deltaTime is applied, so maxTurnSpeed is degrees per frame and turning speed depends
        // on frame rate.
        if (newRotation > maxTurnSpeed)
        {
            newRotation = maxTurnSpeed;
        } else if (newRotation < -maxTurnSpeed)
        {
            newRotation = -maxTurnSpeed;
        }
        // Only yaw changes. Pitch and roll are kept as they are.
        transform.rotation = Quaternion.Euler(transform.eulerAngles.x, transform.eulerAngles.y + newRotation, transform.eulerAngles.z);
        position += velocity * Time.deltaTime;
        // Movement goes through the stored position, so any direct change to the transform's
        // position is overwritten here.
        transform.position = position;
    }
}
