/*
 * Writes the jet's speed and altitude into a text label every frame, reading the first JetControls
 * found in the scene.
 */
using UnityEngine;

using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class JetReadout : MonoBehaviour
{
    TMP_Text text;
    JetControls jet;

    void Start()
    {
        text = GetComponent<TMP_Text>();
        jet = FindObjectOfType<JetControls>();

        text.text = "INFO";
    }

    void Update()
    {
        text.text = "INFO" +
            "\n  speed: " + Utilities.TruncateToStr(jet.Velocity.magnitude, 1) + "m/s" +
            "\n  altitude: " + Utilities.TruncateToStr(jet.transform.position.y, 1) + "m" +
            "\n";
    }
}
