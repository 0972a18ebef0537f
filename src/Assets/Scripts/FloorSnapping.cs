/*
 * Every frame, including in the editor, casts a ray along this object's local down direction and
 * moves the object onto the first hit on the chosen layers. It can also align the object's up with
 * the surface normal, so the next ray follows that normal.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FloorSnapping : MonoBehaviour
{
    [SerializeField]
    private LayerMask snapTo;
    [SerializeField]
    private float raycastDistance = 10;
    [SerializeField]
    private bool matchSurfaceNormal = true;

    private void Update()
    {
        if(Physics.Raycast(transform.position, -transform.up, out RaycastHit hitInfo, raycastDistance, snapTo, QueryTriggerInteraction.Ignore))
        {
            transform.position = hitInfo.point;
            if (matchSurfaceNormal)
                transform.up = hitInfo.normal;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, transform.position - transform.up * raycastDistance);
    }
}
