/*
 * Animates one procedural leg. A downward raycast from a projector finds where the foot should
 * stand, and once that spot drifts legMoveThreshold away from the planted foot, the foot steps
 * along an arched Bezier path. A timer running from 0 to 1 tracks the step; while it runs, the
 * legs in lockWhenMoving are locked so they cannot start their own step, and they are released
 * when it ends. Each frame the target drives a Limb solve, and the segment transforms are laid
 * along the solved segments. Start reruns on enable and on inspector edits.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteAlways]
public class KaijuLeg : MonoBehaviour
{
    [SerializeField]
    private Transform targetProjector;
    [SerializeField]
    private Transform targetTransform;

    [SerializeField]
    private Transform[] hintTransforms;
    [SerializeField]
    private float[] segmentLengths;
    [SerializeField]
    private Transform[] segmentTransforms;

    [SerializeField]
    private float legMoveThreshold;
    [SerializeField]
    private float legMoveSpeed;
    [SerializeField]
    private float legMoveHeight;

    [SerializeField]
    private KaijuLeg[] lockWhenMoving;
    /// <summary>
    /// A value of 1 or more means the foot is at rest; MoveLegImmediate uses 1.1 for the same
    /// effect.
    /// </summary>
    private float legMoveTimer = 1;

    private Kaiju parent;

    private Limb leg;
    private Vector3 projectedPosition;
    private Vector3 plantedPosition;
    private Vector3 legMoveVec;
    private Vector3 oldPlantedPosition;

    private List<Vector3> bezierPoints;

    public bool Moving => legMoveTimer < 1;
    public bool Locked { get; set; } = false;

    // Start is called before the first frame update
    private void Start()
    {
        legMoveTimer = 1;
        if (parent == null)
        {
            parent = GetComponentInParent<Kaiju>();
        }

        if (parent != null)
        {
            parent.AddLeg(this);
        }

        leg = new Limb(segmentLengths, transform, hintTransforms, targetTransform, 0, 0);

        if (targetProjector != null)
        {
            // With a parent, the ray only hits the parent's ground mask; without one, it hits any
            // collider.
            if ((parent != null && Physics.Raycast(targetProjector.position, Vector3.down, out var hitInfo, float.MaxValue, parent.GroundMask)) ||
                (parent == null && Physics.Raycast(targetProjector.position, Vector3.down, out hitInfo)))
            {
                projectedPosition = hitInfo.point;
                targetTransform.position = hitInfo.point;
            }
        }
        plantedPosition = targetTransform.position;
        oldPlantedPosition = plantedPosition;

        legMoveVec = Vector3.zero;
        if (bezierPoints == null)
        {
            bezierPoints = new List<Vector3>();
        }
        bezierPoints.Clear();
        // A single-point curve returns that point for every timer value.
        bezierPoints.Add(plantedPosition);

        MoveLegImmediate();
        Update();
    }

    private void OnEnable()
    {
        Start();
    }

    void OnValidate()
    {
        Start();
    }

    public void MoveLegImmediate()
    {
        targetTransform.position = projectedPosition;
        plantedPosition = projectedPosition;
        oldPlantedPosition = plantedPosition;
        legMoveTimer = 1.1f;
    }

    public void MoveLeg()
    {
        legMoveVec = projectedPosition - plantedPosition;
        oldPlantedPosition = plantedPosition;
        plantedPosition = projectedPosition;
        legMoveTimer = 0;
        foreach(KaijuLeg leg in lockWhenMoving)
        {
            leg.Locked = true;
        }

        bezierPoints.Clear();
        bezierPoints.Add(oldPlantedPosition);
        // The middle control point lifts the arc, and a quadratic Bezier peaks at half that lift,
        // so a step from (0,0,0) to (2,0,0) with legMoveHeight 1 passes (1,0.5,0) at t = 0.5.
        bezierPoints.Add((oldPlantedPosition + plantedPosition) * 0.5f + Vector3.up * legMoveHeight);
        bezierPoints.Add(plantedPosition);
    }

    // Update is called once per frame
    private void Update()
    {
        if(targetProjector != null)
        {
            if ((parent != null && Physics.Raycast(targetProjector.position, Vector3.down, out var hitInfo, float.MaxValue, parent.GroundMask)) ||
                (parent == null && Physics.Raycast(targetProjector.position, Vector3.down, out hitInfo)))
            {
                projectedPosition = hitInfo.point;
            }
        }

        if (!Locked && !Moving && Vector3.Distance(projectedPosition, plantedPosition) >= legMoveThreshold)
        {
            MoveLeg();
        }
        if (targetTransform != null)
        {
            targetTransform.position = BezierCurve.Lerp(bezierPoints, legMoveTimer);
        }
        if (legMoveTimer < 1)
        {
            // legMoveSpeed is steps per second: at 2, a step takes 0.5 s.
            legMoveTimer += Time.deltaTime * legMoveSpeed;
            if (legMoveTimer >= 1)
            {
                legMoveTimer = 1;
                foreach (KaijuLeg leg in lockWhenMoving)
                {
                    leg.Locked = false;
                }
            }
        }

        if (leg != null)
            leg.Update();

        if (segmentTransforms == null)
            return;

        // Both arrays bound the loop; each segment sits at its start point A and faces its end
        // point B.
        for(int i = 0; i < segmentTransforms.Length && i < segmentLengths.Length; ++i)
        {
            Transform segmentTransform = segmentTransforms[i];
            if (segmentTransform == null)
                continue;
            segmentTransform.position = leg[i].A;
            segmentTransform.forward = leg[i].B - leg[i].A;
        }
    }
}
