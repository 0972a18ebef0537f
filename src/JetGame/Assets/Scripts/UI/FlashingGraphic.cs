/*
 * Makes a UI Graphic alternate between two colors, each half-cycle lasting flashTime and shaped by
 * transitionCurve, and fades it toward a hidden color when stopped. Play and Stop flip the playing
 * flag and reset the timer; the fade setting decides whether playing starts from the hidden color
 * and whether stopping fades from the current color or snaps to hidden. The timer advances every
 * frame, playing or not.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlashingGraphic : MonoBehaviour
{
    [SerializeField] private Graphic graphic = null;
    [SerializeField] private Color color1;
    [SerializeField] private Color color2;
    [SerializeField] private Color hiddenColor;
    [SerializeField] private float flashTime = 0;
    [SerializeField] private AnimationCurve transitionCurve = null;
    [SerializeField] private bool playOnAwake;
    [SerializeField] private FadeType fade;

    private float timer;
    private bool color1IsStart;
    private Color transitionToHiddenStartColor;

    private bool playing;
    private bool firstPlayCycle;

    // Start is called before the first frame update
    void Start()
    {
        graphic.color = color1;
        color1IsStart = true;
        timer = 0f;

        // Without playOnAwake the graphic starts hidden.
        playing = playOnAwake;

        if (!playing)
        {
            graphic.color = hiddenColor;
            transitionToHiddenStartColor = hiddenColor;
        }
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        if (playing)
        {
            if (timer > flashTime) 
            {
                timer = 0;
                // With flashTime 0.5, the first half-second goes color1 to color2 and the next
                // goes color2 back to color1.
                color1IsStart = !color1IsStart;
                if (firstPlayCycle)
                {
                    firstPlayCycle = false;
                }
            }

            if (color1IsStart)
            {
                // In the first half-cycle after a fading-in Play, the blend starts from
                // hiddenColor instead of color1.
                graphic.color = Color.Lerp(firstPlayCycle ? hiddenColor : color1, color2, transitionCurve.Evaluate(timer / flashTime));
            }
            else
            {
                graphic.color = Color.Lerp(color2, color1, transitionCurve.Evaluate(timer / flashTime));
            }
        }
        else
        {
            // Color.Lerp clamps its factor to 0..1, so once the curve reaches 1 the graphic rests
            // at hiddenColor while stopped.
            graphic.color = Color.Lerp(transitionToHiddenStartColor, hiddenColor, transitionCurve.Evaluate(timer / flashTime));
        }
        
    }

    public void Play()
    {
        // Repeated calls are ignored, so a running flash is not restarted.
        if(playing)
        {
            return;
        }

        color1IsStart = true;

        timer = 0;
        playing = true;

        if(fade == FadeType.InOut || fade == FadeType.In)
        {
            firstPlayCycle = true;
            graphic.color = hiddenColor;
        }
        else
        {
            firstPlayCycle = false;
            graphic.color = color1;
        }
    }

    public void Stop()
    {  
        if(!playing)
        {
            return;
        }

        playing = false;
        timer = 0;
        if(fade == FadeType.InOut || fade == FadeType.Out)
        {
            // Fading out begins from whatever color is showing; otherwise start equals target and
            // the graphic jumps to hidden.
            transitionToHiddenStartColor = graphic.color;
        }
        else
        {
            transitionToHiddenStartColor = hiddenColor;
        }
    }
}
