/*
 * Fires a volley of pooled missiles from a grid of points spread over a rectangle above the object
 * whenever the player stays within range for longer than the cooldown. Start precomputes the grid
 * in local space and finds a GameObject named Enemy Missile Pooler, which must exist. Fire then
 * rotates each point into world space and releases one missile every 0.05 s. The gizmo draws the
 * same grid without applying rotation.
 */
using System.Collections;
using UnityEngine;

public class MissileLauncherArea : MonoBehaviour
{
    [SerializeField]
    private Vector2Int launchPoints;
    [SerializeField]
    private float margins;

    [Space]
    [SerializeField]
    private float range = 1000;
    [SerializeField]
    private float cooldownTime = 15;

    [Space]
    [SerializeField]
    private Vector2 dimensions;
    [SerializeField]
    private float yOffset;

    private Vector3 relativeOrigin;
    private Vector3[] relativeLaunchPositions;
    private Pooler projectilePooler;
    private float cooldownTimer;

    private void OnValidate()
    {
        // Margins are capped at half the shorter side so the inset rectangle keeps a non-negative
        // size.
        float maxMargin = Mathf.Min(dimensions.x, dimensions.y) * 0.5f;
        if(margins > maxMargin)
        {
            margins = maxMargin;
        }
    }

    private void Start()
    {
        relativeLaunchPositions = new Vector3[launchPoints.x * launchPoints.y];

        // Example: dimensions (10, 6), margins 1 and launchPoints (3, 2) give gaps (4, 4) and
        // origin (-4, yOffset, -2), so the final points lie at x -4, 0, 4 by z -2, 2.
        Vector2 gapSize = new Vector2((dimensions.x - margins * 2) / (launchPoints.x - 1), (dimensions.y - margins * 2) / (launchPoints.y - 1));
        Vector3 offset = new Vector3();

        relativeOrigin = Vector3.up * yOffset - new Vector3(dimensions.x * 0.5f, 0, dimensions.y * 0.5f) + new Vector3(margins, 0, margins);

        int index = 0;
        for(int x = 0; x < launchPoints.x; ++x)
        {
            offset.z = 0;
            for(int y = 0; y < launchPoints.y; ++y)
            {
                // Points are stored column by column, with x in the outer loop and z in the inner
                // one.
                relativeLaunchPositions[index++] = offset;
                offset.z += gapSize.y;
            }
            offset.x += gapSize.x;
        }

        // Starting full lets the first volley fire on the first frame in range.
        cooldownTimer = cooldownTime;
        projectilePooler = GameObject.Find("Enemy Missile Pooler").GetComponent<Pooler>();
    }

    private void Update()
    {
        if(Vector3.Distance(GameInfo.Instance.v3PlayerPos, transform.position) < range)
        {
            cooldownTimer += Time.deltaTime;
            if(cooldownTimer > cooldownTime)
            {
                cooldownTimer = 0;
                StartCoroutine(Fire());
            }
        }
        else
        {
            // Leaving range resets the timer, so re-entering waits a full cooldown.
            cooldownTimer = 0;
        }
    }

    private IEnumerator Fire()
    {
        for(int i = 0; i < relativeLaunchPositions.Length; ++i)
        {
            GameObject missile = projectilePooler.Get();
            missile.transform.position = transform.position + transform.rotation * relativeOrigin + transform.rotation * relativeLaunchPositions[i];
            // Missiles leave pointing straight up in world space.
            missile.transform.forward = Vector3.up;
            yield return new WaitForSeconds(0.05f);
        }
    }

    private void OnDrawGizmosSelected()
    {
        Vector2 gapSize = new Vector2((dimensions.x - margins * 2) / (launchPoints.x - 1), (dimensions.y - margins * 2) / (launchPoints.y - 1));

        Gizmos.color = Color.white;
        Gizmos.DrawWireCube(transform.position + Vector3.up * yOffset, new Vector3(dimensions.x, 0, dimensions.y));

        Vector3 offset = new Vector3();

        Vector3 origin = transform.position + Vector3.up * yOffset - new Vector3(dimensions.x * 0.5f, 0, dimensions.y * 0.5f) + new Vector3(margins, 0, margins);

        for (int x = 0; x < launchPoints.x; ++x)
        {
            offset.z = 0;
            for (int y = 0; y < launchPoints.y; ++y)
            {
                Gizmos.DrawLine(origin + offset, origin + offset + Vector3.up * 10);
                offset.z += gapSize.y;
            }
            offset.x += gapSize.x;
        }
    }
}
