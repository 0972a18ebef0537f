/*
 * Runs in edit mode and in play mode. It places this object at a fixed distance from the pivot, on
 * the side facing away from oppositePosition, moving only along the enabled axes.
 */
using UnityEngine;

[ExecuteAlways]
public class MaintainPositionOpposite : MonoBehaviour
{
    [SerializeField] private Transform oppositePosition = null;
    [SerializeField] private Transform pivot = null;
    [SerializeField] private float distance;
    [SerializeField] private bool x;
    [SerializeField] private bool y;
    [SerializeField] private bool z;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Does nothing when either reference is missing or no axis is enabled.
        if (oppositePosition == null || pivot == null || !(x || y || z)) return;

        // Example: pivot at (0,0,0), opposite at (0,0,-10) and distance 5 give direction (0,0,1)
        // and a new position of (0,0,5).
        Vector3 direction = (pivot.position - oppositePosition.position).normalized;

        Vector3 newPosition = pivot.position + direction * distance;

        // Disabled axes keep this object's current coordinate.
        if (!x) newPosition.x = transform.position.x;
        if (!y) newPosition.y = transform.position.y;
        if (!z) newPosition.z = transform.position.z;

        transform.position = newPosition;
    }
}
