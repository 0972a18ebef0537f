/*
 * Each frame, turns this object to face along another transform's forward direction, keeping only
 * the enabled axes.
 */
using UnityEngine;

public class RotationMatcher : MonoBehaviour
{
    [SerializeField]
    private bool matchX = true;
    [SerializeField]
    private bool matchY = true;
    [SerializeField]
    private bool matchZ = true;
    [SerializeField]
    private Transform transformToMatch;

    private void Update()
    {
        // Disabled axes stay zero, so with matchY off a forward of (0, 0.6, 0.8) becomes (0, 0, 1)
        // after normalizing, a level heading.
        Vector3 look = new Vector3();
        if (matchX) look.x = transformToMatch.forward.x;
        if (matchY) look.y = transformToMatch.forward.y;
        if (matchZ) look.z = transformToMatch.forward.z;

        transform.forward = look.normalized;
    }
}
