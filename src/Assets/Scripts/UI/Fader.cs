/*
 * Fades every UI Graphic under this object by changing only their alpha over fadeTime seconds, and
 * fires UnityEvents when a fade starts and ends. Start gathers the graphics once, then either
 * shows them fully and begins FadeIn or hides them. FadeIn and FadeOut only set a direction and
 * reset the timer. Update then drives the alpha each frame until the fade completes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Fader : MonoBehaviour
{
    [SerializeField] [Min(0.01f)] private float fadeTime = 1.5f;
    
    [SerializeField] private UnityEvent onFadeStart = null;
    [SerializeField] private UnityEvent onFadeEnd = null;

    [Space] [SerializeField] private StartFadeState fadeOnStart = StartFadeState.NoFade;
    [Space] [SerializeField] private UnityEvent onFadeInStart = null;
    [SerializeField] private UnityEvent onFadeInEnd = null;

    [Space] [SerializeField] private UnityEvent onFadeOutStart = null;
    [SerializeField] private UnityEvent onFadeOutEnd = null;

    private Graphic[] graphics;
    /// <summary>
    /// Direction of the running fade: -1 takes alpha from 1 down to 0 (FadeIn), 1 takes it from 0
    /// up to 1 (FadeOut), and 0 means idle.
    /// </summary>
    private short fadeState = 0;
    private float timer = 0;

    private enum StartFadeState
    {
        FadeIn,
        NoFade
    }

    void Start()
    {
        graphics = GetComponentsInChildren<Graphic>();
        
        switch (fadeOnStart)
        {
            case StartFadeState.FadeIn:
                SetGraphicsAlpha(1);
                FadeIn();
                break;
            case StartFadeState.NoFade:
                SetGraphicsAlpha(0);
                break;
            default:
                break;
        }
    }

    void Update()
    {
        switch (fadeState)
        {
            case -1:
            {
                timer += Time.deltaTime;
                // Linear ramp: with fadeTime 1.5 and timer 0.75, alpha is 1 - 0.5 = 0.5.
                SetGraphicsAlpha(1 - timer / fadeTime);
                
                if (timer >= fadeTime)
                {
                    // The last frame's timer can overshoot fadeTime, so the alpha is snapped to
                    // the exact end value before the end events fire.
                    SetGraphicsAlpha(0);
                    fadeState = 0;
                    onFadeInEnd.Invoke();
                    onFadeEnd.Invoke();
                }
                break;
            }
            case 1:
            {
                timer += Time.deltaTime;
                SetGraphicsAlpha(timer / fadeTime);
                
                if (timer >= fadeTime)
                {
                    SetGraphicsAlpha(1);
                    fadeState = 0;
                    onFadeOutEnd.Invoke();
                    onFadeEnd.Invoke();
                }
                break;
            }
        }
        
    }

    private void SetGraphicsAlpha(float alpha)
    {
        foreach (var graphic in graphics)
        {
            // Keeps each graphic's RGB and replaces only its alpha.
            graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alpha);
        }
    }

    public void FadeOut()
    {
        onFadeOutStart.Invoke();
        onFadeStart.Invoke();
        fadeState = 1;
        // Resetting the timer restarts a fade already in progress from its starting alpha.
        timer = 0;
    }

    public void FadeIn()
    {
        onFadeInStart.Invoke();
        onFadeStart.Invoke();
        fadeState = -1;
        timer = 0;
    }
}
