/*
 * Places one side of the reticle brackets. SetDist pushes it out from the center along its axis,
 * and SetFlipLevel rotates its two pieces and pulls it back in by up to maxOffsetFromFlip.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainReticleBracket : MonoBehaviour
{
    private enum BracketPos
    {
        Right, Left, Top, Bottom
    }

    [SerializeField] BracketPos position;
    [SerializeField] RectTransform bracket0;
    [SerializeField] RectTransform bracket90;
    [SerializeField] float maxOffsetFromFlip;

    RectTransform rt;

    float offsetFromFlip;

    void OnValidate()
    {
        Awake();
    }

    void Awake()
    {
        rt = GetComponent<RectTransform>();
    }

    public void SetFlipLevel(float t)
    {
        bracket0.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(0, -90, t));
        bracket90.localEulerAngles = new Vector3(0, 0, Mathf.Lerp(90, 180, t));

        offsetFromFlip = t * maxOffsetFromFlip;
    }

    public void SetDist(float max, float t)
    {
        // Covers calls from MainReticle's OnValidate that arrive before this component's Awake.
        if (rt == null) Awake();

        // Uses the offsetFromFlip stored by the latest SetFlipLevel call; MainReticle calls
        // SetDist first, so that offset is one update old. Example: t 0.5, max 100 and offset 10
        // put a Right bracket at x = 40.
        switch (position)
        {
            case BracketPos.Right:
                rt.anchoredPosition = new Vector2(t * max - offsetFromFlip, 0);
                break;
            case BracketPos.Left:
                rt.anchoredPosition = new Vector2(-t * max + offsetFromFlip, 0);
                break;
            case BracketPos.Top:
                rt.anchoredPosition = new Vector2(0, t * max - offsetFromFlip);
                break;
            case BracketPos.Bottom:
                rt.anchoredPosition = new Vector2(0, -t * max + offsetFromFlip);
                break;
        }
    }
}
