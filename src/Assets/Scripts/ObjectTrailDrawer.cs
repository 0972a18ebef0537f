/*
 * Declares an empty component that Unity also runs in edit mode.
 */
using UnityEngine;

[ExecuteAlways]
public class ObjectTrailDrawer : MonoBehaviour
{
}
