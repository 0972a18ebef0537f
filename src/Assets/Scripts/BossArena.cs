/*
 * Defines a spherical arena centred on this object, used to project points onto its surface.
 */
using UnityEngine;

public class BossArena : MonoBehaviour
{
    [SerializeField]
    private float radius;

    public Vector3 Position => transform.position;

    public float Radius => radius;

    public Vector3 ClosestPoint(Vector3 position)
    {
        // An input equal to the centre returns the centre.
        return Position + (position - Position).normalized * radius;
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(Position, radius);
    }
}
