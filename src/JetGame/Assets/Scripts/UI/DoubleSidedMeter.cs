/*
 * Positions two RectTransform meters to show a 0-to-1 value. Both the setter and inspector edits
 * redraw them through the overridable UpdateGraphics.
 */
using UnityEngine;

public class DoubleSidedMeter : MonoBehaviour
{
    [SerializeField] protected RectTransform leftMeter;
    [SerializeField] protected RectTransform rightMeter;

    [SerializeField] [Range(0,1)] private float value;

    public float Value
    {
        get
        {
            return value;
        }
        set
        {
            // Values outside 0 to 1 are clamped before drawing.
            this.value = Mathf.Clamp01(value);
            UpdateGraphics();
        }
    }

    void OnValidate()
    {
        UpdateGraphics();
    }

    /// <summary>
    /// Keeps each meter's y and shifts its x by the unfilled fraction of its width.
    /// </summary>
    protected virtual void UpdateGraphics()
    {
        if (leftMeter)
        {
            // Example: width 200 and value 0.25 put x at -150, and value 1 puts it at 0; the right
            // meter uses the same formula.
            leftMeter.anchoredPosition = new Vector2(-leftMeter.rect.width * (1 - value), leftMeter.anchoredPosition.y);
        }
        if (rightMeter)
        {
            rightMeter.anchoredPosition = new Vector2(-rightMeter.rect.width * (1 - value), rightMeter.anchoredPosition.y);
        }
    }
}
