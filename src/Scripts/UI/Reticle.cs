/*
 * Serves as the base for HUD reticles. Start caches the main camera and the first Canvas found,
 * and GetCanvasPosition maps a world point into coordinates centred on that canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class Reticle : HUDElement
{
    protected RectTransform rectTransform;

    protected Camera cam;
    RectTransform canvas;
    Vector2 canvasPosOffset;

    protected override void Start()
    {
        base.Start();

        rectTransform = GetComponent<RectTransform>();

        canvas = FindObjectOfType<Canvas>().GetComponent<RectTransform>();
        canvasPosOffset = new Vector2(canvas.sizeDelta.x / 2, canvas.sizeDelta.y / 2);

        cam = Camera.main;
    }

    protected Vector2 GetCanvasPosition(Vector3 point)
    {
        Vector3 screenPosition = cam.WorldToViewportPoint(point);

        // Points behind the camera are pushed to the opposite viewport edge, for example x 0.3
        // becomes 1.
        if (screenPosition.z <= 0)
        {
            screenPosition.z = 0;
            screenPosition.x = screenPosition.x < 0.5f ? 1 : 0;
            screenPosition.y = screenPosition.y < 0.5f ? 1 : 0;
        }

        // Viewport (0.5, 0.5) maps to canvas position (0, 0).
        return new Vector2(screenPosition.x * canvas.sizeDelta.x, screenPosition.y * canvas.sizeDelta.y) - canvasPosOffset;
    }
}
