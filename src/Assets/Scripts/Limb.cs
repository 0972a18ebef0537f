/*
 * Holds a chain of segments and bends it toward a target in alternating passes. A target pass
 * drags the end onto the target and each earlier segment after its successor. A base pass pins the
 * first segment to the base and reattaches each later start to the previous end. Optional hints
 * pull individual segments before the passes.
 */
using UnityEngine;

public class Limb
{
    private Segment[] segments;

    public Segment End => segments[segments.Length - 1];
    public Segment Start => segments[0];

    public int Count => segments.Length;

    public Transform Target;
    public Transform[] Hints;
    public Transform Base;

    public Segment this[int i] => segments[i];

    public Limb(float[] segmentLengths, Transform baseTransform, Transform[] hintTransforms, Transform targetTransform, float xAngle, float yAngle)
    {
        Base = baseTransform;
        Hints = hintTransforms;
        Target = targetTransform;

        // With no lengths, one unit-length segment is created, so Start and End always have an
        // element.
        if(segmentLengths == null || segmentLengths.Length == 0)
        {
            segments = new Segment[1];

            segments[0] = new Segment(baseTransform == null ? Vector3.zero : baseTransform.position, xAngle, yAngle, 1);
        }
        else
        {
            segments = new Segment[segmentLengths.Length];

            segments[0] = new Segment(baseTransform == null ? Vector3.zero : baseTransform.position, xAngle, yAngle, segmentLengths[0]);
            for (int i = 1; i < segmentLengths.Length; ++i)
            {
                segments[i] = new Segment(segments[i - 1], xAngle, yAngle, segmentLengths[i]); //This one is based off the last segment's B
            }
        }
        
    }

    private void FollowTarget()
    {
        // Follow moves A so that the end lands on the target, and Update then recomputes B.
        End.Follow(Target.position);
        End.Update();
        for (int i = Count - 2; i >= 0; --i)
        {
            segments[i].Follow(segments[i + 1]);
            segments[i].Update();
        }
    }

    private void FollowHint()
    {
        for(int i = 0; i < Hints.Length && i < segments.Length; ++i)
        {
            Transform hint = Hints[i];
            if (hint == null)
                continue;
            segments[i].Follow(hint.position);
            segments[i].Update();
            // After segment i is pulled to its hint, earlier segments are dragged behind it and
            // later ones are reattached end to start, keeping their old angles.
            for(int j = i - 1; j >= 0; --j)
            {
                segments[j].Follow(segments[j + 1]);
                segments[j].Update();
            }
            for(int j = i + 1; j < segments.Length; ++j)
            {
                segments[j].SetA(segments[j - 1].B);
            }
        }
    }

    private void FollowBase()
    {
        segments[0].SetA(Base.position);

        for (int i = 1; i < Count; ++i)
        {
            segments[i].SetA(segments[i - 1].B);
        }
    }

    public void Update()
    {
        if(Hints != null && Hints.Length > 0)
        {
            FollowHint();
            FollowBase();
        }
        // Runs five rounds of a target pass then a base pass, so when Base is set the chain always
        // finishes pinned to it.
        for (int i = 0; i < 5; ++i)
        {
            if(Target != null)
                FollowTarget();
            if(Base != null)
                FollowBase();
        }
    }
}
