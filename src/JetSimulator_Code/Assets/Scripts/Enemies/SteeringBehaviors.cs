/*
 * Static steering helpers that each return desired velocity minus current velocity. Wander picks a
 * point on a circle ahead and passes it to Seek, so both share one formula.
 */
using UnityEngine;

public static class SteeringBehaviors
{
    public static Vector3 Seek(in Vehicle v, Vector3 targetPosition)
    {
        // With MaxSpeed 10, the target straight ahead and current speed 4 that way, the result is
        // 6 along that direction. If the target is at the vehicle's position, Normalize yields
        // zero, and the result just cancels the velocity.
        Vector3 desired = targetPosition - v.Position;
        desired.Normalize();
        desired *= v.MaxSpeed;
        Debug.DrawRay(v.Position, desired - v.Velocity, Color.green);
        return desired - v.Velocity;
    }

    // inefficent but prevents a bunch of overloads in behaviors and in the AI scripts
    public static Vector3 Seek(in Vehicle v, GameObject target)
    {
        return Seek(v, target.transform.position);
    }

    public static Vector3 Wander(in Vehicle v, ref float angle, float sphereDist, float sphereRadius, float rate)
    {
        // The angle is passed by ref, so the caller must keep it between calls for the point to
        // drift rather than jump.
        angle += Random.Range(-rate, rate);
        Vector3 localPosition = v.Position + v.Direction * sphereDist;
        // The target takes the vehicle's own height, so any vertical velocity gets steered out.
        Vector3 target = new Vector3(localPosition.x + Mathf.Cos(angle) * sphereRadius, v.Position.y, localPosition.z + Mathf.Sin(angle) * sphereRadius);
        Debug.DrawLine(target, target + Vector3.up * 100, Color.yellow);
        return Seek(v, target);
    }
}
