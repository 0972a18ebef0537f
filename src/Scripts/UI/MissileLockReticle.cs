/*
 * Keeps a reticle over a chosen target, converting the target's world position to canvas
 * coordinates every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class MissileLockReticle : Reticle
{
    Transform target;

    public Transform Target
    {
        get { return target; }
    }

    public void SetTarget(Transform t)
    {
        target = t;
        // Runs the base Start when cam is unset, so placement works for a target set before Start.
        if (cam == null)
        {
            base.Start();
        }
        Update();
    }

    void Update()
    {
        if (target != null)
        {
            rectTransform.localPosition = GetCanvasPosition(target.position);
        }
    }
}
