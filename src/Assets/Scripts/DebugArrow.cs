/*
 * Builds a two-piece arrow from generated cylinder and cone meshes under a parent transform, then
 * stretches and aims it between two world points whenever Set is called. Both pieces share one
 * copied material tinted with the given color, and neither casts nor receives shadows.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class DebugArrow
{
    private Transform line;
    private Transform point;

    public DebugArrow(Transform parent, float radius, Material mat, Color color)
    {
        // Copying the material means tinting it leaves the source material unchanged.
        Material arrowMaterial = new Material(mat);
        arrowMaterial.color = color;

        line = new GameObject().transform;
        line.parent = parent;
        line.gameObject.name = "Arrow (Line)";
        line.gameObject.AddComponent<MeshFilter>().mesh = MeshGenerator.Cylinder(radius * 0.25f, 1, 8);
        MeshRenderer lineRenderer = line.gameObject.AddComponent<MeshRenderer>();
        lineRenderer.material = arrowMaterial;
        lineRenderer.receiveShadows = false;
        lineRenderer.shadowCastingMode = ShadowCastingMode.Off;

        point = new GameObject().transform;
        point.parent = parent;
        point.gameObject.name = "Arrow (Point)";
        point.gameObject.AddComponent<MeshFilter>().mesh = MeshGenerator.Cone(radius * 0.5f, 1, 8);
        MeshRenderer pointRenderer = point.gameObject.AddComponent<MeshRenderer>();
        pointRenderer.material = arrowMaterial;
        pointRenderer.receiveShadows = false;
        pointRenderer.shadowCastingMode = ShadowCastingMode.Off;
    }

    public void Set(Vector3 start, Vector3 end)
    {
        float length = Vector3.Distance(start, end);
        // Only z is stretched to the distance, since LookRotation below aims the local z axis from
        // start toward end.
        line.localScale = new Vector3(line.localScale.x, line.localScale.y, length);
        line.position = start;
        line.rotation = Quaternion.LookRotation(end - start);
        point.position = end;
        point.rotation = line.rotation;
    }
}
