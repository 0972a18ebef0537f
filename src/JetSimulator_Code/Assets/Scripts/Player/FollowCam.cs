/*
 * Makes the attached Camera follow a JetControls target. LateUpdate slerps the rotation and lerps
 * the position toward a point distance behind the target plus an offset; the tracking speed and
 * offset depend on boost or brake, and boost wins if both are set. The field of view eases toward
 * fovCurve evaluated at the target's speed. Shake sets random-signed amplitudes; Update removes
 * the previous frame's shake angle and computes a new one, which LateUpdate adds after the slerp.
 * Update runs before LateUpdate, so each shake offset is undone before the next smoothing step.
 */
using UnityEngine;

public class FollowCam : MonoBehaviour
{
    [SerializeField]
    private JetControls target;
    [SerializeField]
    private float distance = 10;
    [SerializeField]
    private float trackingSpeed = 2;
    [SerializeField]
    private float boostTrackingSpeed = 1.8f;
    [SerializeField]
    private float brakeTrackingSpeed = 4;
    [SerializeField]
    private Vector3 normalOffset;
    [SerializeField]
    private Vector3 boostingOffset;
    [SerializeField]
    private Vector3 brakingOffset;
    [Space]
    [SerializeField]
    private AnimationCurve fovCurve;
    [Space]
    [SerializeField]
    private AnimationCurve screenShakeCurve;

    private Transform targetTransform;
    private Camera cam;
    private Vector3 lookAngle;

    // for screen shake
    private Vector3 shakeVector;
    private Vector3 shakeVector2;
    private Vector3 shakeAngleAdd;
    private float shakeTimer;
    private float shakeTime;

    private void Start()
    {
        targetTransform = target.transform;
        cam = GetComponent<Camera>();
        transform.rotation = targetTransform.rotation;
        // Snaps to the starting pose so the first frames do not lerp in from where the camera sits
        // in the scene.
        transform.position = targetTransform.position + -targetTransform.forward * distance + normalOffset;
    }

    public void Shake(float time, float amount)
    {
        shakeTime = time;
        shakeTimer = 0;
        // Splits amount 75/25 between two waves, with z at a quarter. Amount 4 gives (3,3,0.75)
        // and (1,1,0.25) before the signs are flipped.
        shakeVector = amount * 0.75f * new Vector3(1, 1, 0.25f);
        // Random.Range(0,2) returns 0 or 1, so each sign flips with even odds.
        if (Random.Range(0, 2) > 0) shakeVector.x = -shakeVector.x;
        if (Random.Range(0, 2) > 0) shakeVector.y = -shakeVector.y;
        if (Random.Range(0, 2) > 0) shakeVector.z = -shakeVector.z;

        shakeVector2 = amount * 0.25f * new Vector3(1, 1, 0.25f);
        if (Random.Range(0, 2) > 0) shakeVector2.x = -shakeVector2.x;
        if (Random.Range(0, 2) > 0) shakeVector2.y = -shakeVector2.y;
        if (Random.Range(0, 2) > 0) shakeVector2.z = -shakeVector2.z;
    }

    private void Update()
    {
        // A time of 0 produces no shake.
        if (shakeTimer < shakeTime)
        {
            shakeTimer += Time.deltaTime;
            transform.eulerAngles -= shakeAngleAdd;
            // Two sines at 60 and 25 rad/s are scaled by the curve over normalized time; since the
            // timer advances first, the last sample can be slightly past 1.
            shakeAngleAdd = (shakeVector * Mathf.Sin(Time.time * 60) + shakeVector2 * Mathf.Sin(Time.time * 25)) * screenShakeCurve.Evaluate(shakeTimer / shakeTime);
        } else
        {
            // Zeroing stops further additions, and the slerp in LateUpdate keeps pulling the
            // rotation toward the target.
            shakeAngleAdd = Vector3.zero;
        }
    }

    private void LateUpdate()
    {
        float trackSpeed = trackingSpeed;
        if (target.Boosting) trackSpeed = boostTrackingSpeed;
        else if (target.Braking) trackSpeed = brakeTrackingSpeed;
        // The factor is deltaTime times speed. At 60 fps with speed 2, each frame closes about
        // 3.3% of the gap; boosting's lower 1.8 lags more and braking's 4 follows tighter.
        transform.rotation = Quaternion.Slerp(transform.rotation, targetTransform.rotation, Time.deltaTime * trackSpeed);
        transform.eulerAngles += shakeAngleAdd;
        Vector3 offset = normalOffset;
        if (target.Boosting) offset = boostingOffset;
        else if (target.Braking) offset = brakingOffset;
        // The offset is rotated by the camera's own rotation, not the target's.
        transform.position = Vector3.Lerp(transform.position, targetTransform.position + -targetTransform.forward * distance + transform.rotation * offset, Time.deltaTime * trackSpeed);
        // The FOV eases at a fixed rate of 2, separate from the tracking speed.
        cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, fovCurve.Evaluate(target.Velocity.magnitude), Time.deltaTime * 2);
    }


}
