/*
 * Models one rigid link from A to B, where B is derived from A, a pitch and yaw pair, and a fixed
 * length. Follow re-aims the link at a point and moves A so the link ends there. B is refreshed
 * only by SetA or Update, so one of them must run after Follow.
 */
using UnityEngine;

public class Segment
{
    private Vector3 a;
    private Vector3 b;
    private float xAngle;
    private float yAngle;
    private float length;

    private Segment parent;

    public Vector3 Forward => Quaternion.Euler(xAngle, yAngle, 0) * Vector3.forward;

    public Vector3 A => a;
    public Vector3 B => b;

    public Segment Parent => parent;

    public Segment(Vector3 position, float xAngle, float yAngle, float length)
    {
        this.a = position;
        this.xAngle = xAngle;
        this.yAngle = yAngle;
        this.length = length;

        CalculateB();
    }

    public Segment(Segment parent, float xAngle, float yAngle, float length)
    {
        this.parent = parent;
        this.length = length;
        this.xAngle = xAngle;
        this.yAngle = yAngle;
        this.a = parent.b;

        CalculateB();
    }

    public void Follow(Vector3 target)
    {
        Vector3 diff = target - a;
        Quaternion rotation = Quaternion.LookRotation(diff);
        xAngle = rotation.eulerAngles.x;
        yAngle = rotation.eulerAngles.y;
        // Example: A at the origin, length 2, target (0,0,5) gives A at (0,0,3), so B lands on the
        // target once recomputed.
        diff = diff.normalized * length * -1;
        a = target + diff;
    }

    public void Follow(Segment child)
    {
        Follow(child.A);
    }

    public void SetA(Vector3 position)
    {
        this.a = position;
        CalculateB();
    }

    private void CalculateB()
    {
        b = a + Forward * length;
    }

    public void Update()
    {
        CalculateB();
    }
}
