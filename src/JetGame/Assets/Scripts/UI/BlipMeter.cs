/*
 * HUD meter that maps a 0-to-1 value onto a row of sprites. When the value sits in the upper half
 * of the gap between two sprites, Update flickers between them every flickerTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteAlways]
public class BlipMeter : HUDElement
{
    [SerializeField] private Sprite[] meterStates;

    /// <summary>
    /// Seconds between sprite swaps while flickering.
    /// </summary>
    [SerializeField] private float flickerTime = 0.02f;

    private bool flicker;
    private float flickerTimer = 0;
    private bool prevWasNext;

    private float value;

    /// <summary>
    /// Inspector field; OnValidate pushes it through Value and writes the clamped result back.
    /// </summary>
    [SerializeField] private float val;

    public float Value
    {
        get => value;
        set
        {
            this.value = Mathf.Clamp01(value);
            // Example with 5 sprites: 0.6 gives index 2.4, which shows sprite 2 with no flicker,
            // and 0.7 gives 2.8, which flickers between sprites 2 and 3.
            float floatIdx = this.value * (meterStates.Length - 1);

            // At value 1 the index is whole, so flicker is off and the index + 1 lookup in Update
            // is not reached.
            flicker = floatIdx >= Mathf.Floor(floatIdx) + 0.5f;

            SetSprite(meterStates[Mathf.Clamp(Mathf.FloorToInt(floatIdx), 0, meterStates.Length)]);

            // Each new value starts on the lower sprite, and the first swap to the upper sprite
            // comes after flickerTime.
            prevWasNext = false;
            flickerTimer = 0;
        }
    }

    void OnValidate()
    {
        Value = val;
        val = Value;
    }

    void Update()
    {
        if (!flicker) return;

        flickerTimer += Time.deltaTime;

        if (flickerTimer > flickerTime)
        {
            flickerTimer = 0;

            float floatIdx = value * (meterStates.Length - 1);

            // Alternates between the lower sprite and the next one up.
            SetSprite(prevWasNext ? meterStates[Mathf.FloorToInt(floatIdx)] : meterStates[Mathf.FloorToInt(floatIdx) + 1]);
            prevWasNext = !prevWasNext;
        }
    }
}
