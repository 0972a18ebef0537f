/*
 * Shows, in the attached text, how many frames were counted over each accumulated second of frame
 * time.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(TMP_Text))]
public class FPSCounter : MonoBehaviour
{
    private TMP_Text text;

    private int frameCount;
    private float timer;

    private void Start()
    {
        text = GetComponent<TMP_Text>();
        text.text = $"FPS: --";
    }

    private void Update()
    {
        ++frameCount;
        timer += Time.deltaTime;
        if (timer >= 1)
        {
            text.text = $"FPS: {frameCount}";
            // Resetting to zero, rather than subtracting one, discards any time past the second.
            timer = 0;
            frameCount = 0;
        }
    }
}
