/*
 * Draws a two-point line from where Init last ran to the object's current position. Init must run
 * before the first Update, because it fetches the renderer.
 */
using UnityEngine;

public class LaserBeamUpdater : MonoBehaviour
{
    private LineRenderer line;

    private void Update()
    {
        UpdateLine();
    }

    private void UpdateLine()
    {
        line.SetPosition(1, transform.position);
    }

    public void Init()
    {
        if (line == null)
        {
            line = GetComponent<LineRenderer>();
            line.positionCount = 2;
        }
        // Point 0 stays fixed at this spot until Init is called again.
        line.SetPosition(0, transform.position);
        UpdateLine();
        GetComponent<EnemyProjectile>().UpdateVelocity();
    }
}
