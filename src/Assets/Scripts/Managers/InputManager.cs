using System.Globalization;
using UnityEngine;
using UnityEngine.InputSystem;


[RequireComponent(typeof(PlayerInput))]
[RequireComponent(typeof(SceneLoader))]
public class InputManager : Singleton<InputManager>
{
    // whether or not we've already changed the mouse controls so we don't end up adding the custom bindings more than once
    private static bool setUp = false;

    /// <summary>
    /// These stay in memory only. The setters below never write them back to PlayerPrefs.
    /// </summary>
    public bool InvertX { get; private set; }
    public bool InvertY { get; private set; }
    public bool ToggleBoost { get; private set; }
    public bool ToggleBrake { get; private set; }
    public string CurrentControlScheme { get => input.currentControlScheme; }
    

    private PlayerInput input;
    /// <summary>
    /// Handlers replace these public delegates. Assign DefaultInputCallback rather than null,
    /// because the private callbacks below invoke them unchecked.
    /// </summary>
    public OnInput onPitch;
    public OnInput onYaw;
    public OnInput onRoll;
    public OnInput onThrottleUp;
    public OnInput onThrottleDown;
    public OnInput onBoost;
    public OnInput onBrake;
    public OnInput onShoot;
    public OnInput onFireMissiles;
    public OnInput onPause;
    public OnInput onBack;
    public delegate void OnInput(string inputName, InputValue val);



    #region Setup

    protected override void Awake()
    {
        base.Awake();
        // Unity's overloaded equality reports a destroyed object as null, so this stops setup if
        // base.Awake destroyed this instance.
        if (this == null) return;
        input = GetComponent<PlayerInput>();

        // sets up all the input channels to have a null function so there are no errors when the input system still sends out calls when the manager is not ready to handle them
        onPitch = DefaultInputCallback;
        onYaw = DefaultInputCallback;
        onRoll = DefaultInputCallback;
        onThrottleUp = DefaultInputCallback;
        onThrottleDown = DefaultInputCallback;
        onBoost = DefaultInputCallback;
        onBrake = DefaultInputCallback;
        onShoot = DefaultInputCallback;
        onFireMissiles = DefaultInputCallback;
        onPause = DefaultInputCallback;
        onBack = DefaultInputCallback;

        // sets up the initial control scheme the player left off on
        if (PlayerPrefs.HasKey("controlScheme"))
        {
            // A stored Gamepad or Stick scheme falls back to Keyboard when no such device is
            // connected at startup.
            SetScheme(PlayerPrefs.GetString("controlScheme"));
        } else
        {
            SetScheme("Keyboard");
        }

        // same thing but with invert axes
        if (PlayerPrefs.HasKey("invertMouseX"))
        {
            // Any stored value above zero counts as on. Zero or negative counts as off.
            InvertX = PlayerPrefs.GetInt("invertMouseX") > 0;
        } else
        {
            InvertX = false;
        }
        if (PlayerPrefs.HasKey("invertMouseY"))
        {
            InvertY = PlayerPrefs.GetInt("invertMouseY") > 0;
        }
        else
        {
            InvertY = false;
        }
        if (PlayerPrefs.HasKey("toggleBoost"))
        {
            ToggleBoost = PlayerPrefs.GetInt("toggleBoost") > 0;
        } else
        {
            ToggleBoost = false;
        }
        if (PlayerPrefs.HasKey("toggleBrake"))
        {
            ToggleBrake = PlayerPrefs.GetInt("toggleBrake") > 0;
        }
        else
        {
            ToggleBrake = false;
        }
        SetActionMap("Menu");
    }


    /// <summary>
    /// Only the first call adds bindings, and the flag is static, so later instances don't add them
    /// again. The clamp range comes from the first camera's size and isn't recomputed if the
    /// resolution changes.
    /// </summary>
    public void SetupMouseControls(Camera cam)
    {
        if (!setUp)
        {
            int scrW = cam.pixelWidth;
            int scrH = cam.pixelHeight;
            // find the relevant amount to clamp the mouse controls to
            int halfScreenW = scrW / 2;
            int halfScreenH = scrH / 2;
            // At 1920x1080 the half sizes are 960 and 540, so the clamp is 540 and 0.75 of it is
            // 405. Pitch then normalizes 135..945 around 540, and yaw normalizes 555..1365 around
            // 960. Both axes reach full deflection at the same pixel distance.
            int halfScreenClamp = Mathf.Min(halfScreenW, halfScreenH);

            // pitch
            input.actions["Pitch"].AddBinding("<Pointer>/position/Y")
                .WithGroup("Keyboard & Mouse")
                // clamps it so that we can just move our mouse off the screen to not be flying stsill
                .WithProcessor(string.Format(CultureInfo.InvariantCulture, "normalize(min={0},max={1},zero={2})", halfScreenH - halfScreenClamp * 0.75f, halfScreenH + halfScreenClamp * 0.75f, halfScreenH))
                // restricts it to -1 -> 1 for proper inversion
                .WithProcessor("clamp(min=-1,max=1)")
                // adds the deadzone so there's a rest position in the middle for not flying
                .WithProcessor("axisdeadzone(min=.05,max=1)")
                ;

            // yaw
            input.actions["Yaw"].AddBinding("<Pointer>/position/X")
                .WithGroup("Keyboard & Mouse")
                .WithProcessor(string.Format(CultureInfo.InvariantCulture, "normalize(min={0},max={1},zero={2})", halfScreenW - halfScreenClamp * 0.75f, halfScreenW + halfScreenClamp * 0.75f, halfScreenW))
                .WithProcessor("clamp(min=-1,max=1)")
                .WithProcessor("axisdeadzone(min=.05,max=1)")
                ;

            // Set only after both bindings are added.
            setUp = true;
        }
    }

    #endregion


    #region Control and Setting Setting

    // invert axis setting functions called by options menu

    public void SetInvertMouseX(bool invert)
    {
        InvertX = invert;
    }

    public void SetInvertMouseY(bool invert)
    {
        InvertY = invert;
    }

    public void SetToggleBoost(bool toggle)
    {
        ToggleBoost = toggle;
    }

    public void SetToggleBrake(bool toggle)
    {
        ToggleBrake = toggle;
    }

    /// <summary>
    /// The fallback recursion always ends, because the Keyboard branch never recurses. A name
    /// matching none of these branches is only passed to ActivateControlScheme.
    /// </summary>
    public void SetScheme(string scheme)
    {
        Debug.Log("hello");
        // this should be done to start without any errors from not having any active devices, which makes the input system break.
        input.user.ActivateControlScheme(scheme);

        if (scheme == "Keyboard" || scheme == "Keyboard & Mouse")
        {
            input.SwitchCurrentControlScheme(scheme, Keyboard.current, Mouse.current);
        } else if (scheme == "Gamepad")
        {
            // Only the first connected gamepad is paired. The same goes for the first joystick
            // below.
            if (Gamepad.all.Count == 0)
            {
                // if there's no connected gamepad, just default to keyboard controls
                SetScheme("Keyboard");
            }
            else input.SwitchCurrentControlScheme(scheme, Keyboard.current, Mouse.current, Gamepad.all[0]);
        } else if (scheme == "Stick")
        {
            // if there are no joysticks
            if (Joystick.all.Count == 0)
            {
                SetScheme("Keyboard"); 
            } else input.SwitchCurrentControlScheme(scheme, Keyboard.current, Mouse.current, Joystick.all[0]);
        }

    }

    /// <summary>
    /// The map name must exist in the PlayerInput's actions asset.
    /// </summary>
    public void SetActionMap(string map)
    {
        input.SwitchCurrentActionMap(map);
        Debug.Log(input.currentActionMap);
    }

    #endregion


    #region Input Callbacks

    // these functions have to exist so the PlayerInput sees them and then has the UnityEvents get envoked.

    private void OnPitch(InputValue val)
    {
        onPitch("Pitch", val);
    }

    private void OnYaw(InputValue val)
    {
        onYaw("Yaw", val);
    }

    private void OnRoll(InputValue val)
    {
        onRoll("Roll", val);
    }

    /// <summary>
    /// Button-style actions pass null as the value, so handlers for these must not read val.
    /// </summary>
    private void OnThrottleUp()
    {
        onThrottleUp("Throttle Up", null);
    }

    private void OnThrottleDown()
    {
        onThrottleDown("Throttle Down", null);
    }

    private void OnBoost(InputValue val)
    {
        onBoost("Boost", val);
    }

    private void OnBrake(InputValue val)
    {
        onBrake("Brake", val);
    }

    private void OnShoot(InputValue val)
    {
        onShoot("Shoot", val);
    }

    private void OnFireMissiles()
    {
        onFireMissiles("Fire Missiles", null);
    }

    private void OnPause()
    {
        onPause("Pause", null);
    }

    private void OnBack()
    {
        onBack("Back", null);
    }

    /// <summary>
    /// Placeholder so that input arriving before a handler is assigned only logs.
    /// </summary>
    private void DefaultInputCallback(string inputName, InputValue val)
    {
        Debug.Log("No input callback set up for " + inputName);
    }

    #endregion


}
