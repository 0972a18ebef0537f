/*
 * Checks the HUD, UI widgets, menus, saved settings, control schemes, pausing and scene loading.
 * Level tests run the full game from Game.StartLevel, while widget tests build a small scene "T"
 * by hand. Menus are driven by Program.Run clicks and Program.SetControl values on named controls.
 * Persistence is checked by resetting the host with the same DataPath and loading Level again, so
 * the new run reads what the old one saved. The helpers at the top read text, sprite index,
 * visibility and rect transforms by object name.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class MenuAndHudTests
{
    static string Text(string name) => Game.Find<TMP_Text>(name).text;
    /// <summary>
    /// Sprite names end in a space and an index, like "M 3"; the last part is parsed as the meter
    /// step.
    /// </summary>
    static int Blip(string name) => int.Parse(Game.Find<Image>(name).sprite.name.Split(' ').Last());
    /// <summary>
    /// GameObject.Find returns only active objects, so this is false for hidden ones.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;
    static RectTransform Rect(string name) => (RectTransform)GameObject.Find(name).transform;
    /// <summary>
    /// Fully transparent black, used as the hidden colour of the flashing graphics.
    /// </summary>
    static readonly Color Clear = new Color(0, 0, 0, 0);
    static InputManager Input => InputManager.Instance;
    static string Map => Input.GetComponent<PlayerInput>().currentActionMap.name;
    static void Ui(string name, string value) => Program.SetControl(name, value);

    /// <summary>
    /// Escape opens the options scene before the named button is clicked.
    /// </summary>
    static void OpenMenu(string button)
    {
        Game.Press("escape");
        Program.Run("click " + button);
    }

    [Fact]
    public void HudMetersTextsWarningAndDamageEffectFollowTheJet()
    {
        Game.StartLevel();
        JetControls jet = Game.Find<JetControls>();
        Host.Frames(10);
        // The text has no space between "Energy" and the percent.
        Assert.Equal("Energy100%", Text("Energy Info"));
        Assert.Equal(5, Blip("Throttle Gauge"));

        // Full throttle raises the throttle gauge from step 5 to 10. 120 frames of boost leave
        // 0.55 to 0.62 energy, rounded to a percent in the text.
        Game.Press("r");
        Game.Key("leftShift", true);
        Host.Frames(120);
        Assert.True(jet.Boosting);
        Assert.InRange(jet.MeterLevel, 0.55f, 0.62f);
        Assert.Equal("Energy" + Mathf.RoundToInt(jet.MeterLevel * 100) + "%", Text("Energy Info"));
        Assert.Equal(6, Blip("Energy Meter"));
        Assert.Equal(10, Blip("Throttle Gauge"));

        // 30 damage leaves 0.7. The damage effect flashes to 190 to 200 wide and shrinks below 10
        // within 40 frames.
        jet.TakeDamage(30);
        Host.Frame();
        Assert.True(jet.ShieldHealthNormalized < 0.71f);
        Assert.Equal("Shield" + Mathf.RoundToInt(jet.ShieldHealthNormalized * 100) + "%", Text("Shield Info"));
        Assert.InRange(Rect("Damage Left").sizeDelta.x, 190f, 200f);
        Host.Frames(40);
        Assert.InRange(Rect("Damage Left").sizeDelta.x, 0f, 10f);
        Assert.InRange(Blip("Shield Gauge"), 0, 7);

        jet.SetInvulnerable(true);
        Host.Frames(120);
        Game.Key("leftShift", false);
        Assert.False(Shown("Warning"));
        // A missile press with the meter drained shows the energy warning for between 115 and 121
        // frames.
        Game.Press("m");
        Assert.Equal("MTS ERROR: ENERGY DEPLETED!", Text("Warning"));
        Host.Frames(115);
        Assert.True(Shown("Warning"));
        Host.Frames(6);
        Assert.False(Shown("Warning"));

        // an empty energy meter leaves the missile usage meter at zero
        Game.Key("leftShift", true);
        Host.Frames(120);
        Assert.Equal(0, Blip("Energy Meter"));
        Assert.Equal(0f, Game.Find<BlipMeter>("Missile Usage Meter").Value);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void ReticleBracketsFollowLockStateAndOverheatShowsTheWarningIcon()
    {
        Game.StartLevel();
        JetControls jet = Game.Find<JetControls>();
        jet.SetInvulnerable(true);
        Graphic icon = Game.Find<Image>("Overheat Warning Icon");
        Host.Frame();
        Assert.Equal(GunLockStatus.Locking, jet.MainGunStatus);
        Host.Frames(60);
        Assert.Equal(GunLockStatus.LockedOn, jet.MainGunStatus);
        // Rounded to whole units, the locked brackets sit at 0.3 * 60 - 10 = 8.
        Assert.Equal(0.3f * 60 - 10, Rect("Bracket Right").anchoredPosition.x, 0);
        Assert.Equal(270f, Rect("Bracket Right 0").localEulerAngles.z, 0);
        Game.Key("space", true);
        // 120 frames of fire leave the overheat icon hidden. 30 more frames fill the meter to step
        // 8 and show it, and 60 frames after release it hides again.
        Host.Frames(120);
        Assert.Equal(0f, icon.color.a);
        Host.Frames(30);
        Assert.Equal(8, Blip("Overheat Meter"));
        Assert.True(icon.color.a > 0.5f);
        Game.Key("space", false);
        Host.Frames(60);
        Assert.Equal(0f, icon.color.a);

        // Pointing straight up leaves no target, and the bracket spreads back to 60.
        jet.transform.rotation = Quaternion.Euler(-90, 0, 0);
        Host.Frames(60);
        Assert.Equal(GunLockStatus.NoTarget, jet.MainGunStatus);
        Assert.Equal(60f, Rect("Bracket Right").anchoredPosition.x, 0);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void ReadoutShowsSpeedAndAltitudeAndFpsCounterCountsFrames()
    {
        Game.StartLevel();
        JetControls jet = Game.Find<JetControls>();
        // Five frames of 0.25 seconds give 1 / 0.25 = 4 frames per second.
        Host.Frames(5, 0.25f);
        Assert.Equal("FPS: 4", Text("FPS Counter"));
        // Speed and altitude are truncated to one decimal by the same helper the readout uses.
        Assert.Equal("INFO\n  speed: " + Utilities.TruncateToStr(jet.Velocity.magnitude, 1) + "m/s\n  altitude: "
            + Utilities.TruncateToStr(jet.transform.position.y, 1) + "m\n", Text("Jet Readout"));
    }

    [Fact]
    public void BlipMeterPicksAndFlickersSpritesAndDoubleMeterSlides()
    {
        Game.Reset();
        Host.RegisterScene("T", () =>
        {
            GameObject meter = GameScenes.MakeUI("Meter", null);
            meter.AddComponent<Image>();
            // Five sprites named "M 0" to "M 4", matching what the Blip helper parses.
            GameScenes.Add<BlipMeter>(meter, "meterStates", Enumerable.Range(0, 5).Select(i => new Sprite { name = "M " + i }).ToArray());
            GameObject both = GameScenes.MakeUI("Both", null, 0, 0, 400, 20);
            GameScenes.Add<DoubleSidedMeter>(both, "leftMeter", GameScenes.MakeUI("L", both.transform, -100, 0, 200, 20).transform,
                "rightMeter", GameScenes.MakeUI("R", both.transform, 100, 0, 200, 20).transform);
        });
        Host.LoadScene("T");
        Host.Frame();
        BlipMeter blip = Game.Find<BlipMeter>();
        // Setting Value shows its sprite at once: 0.5 of the last index, 4, is step 2.
        blip.Value = 0.5f;
        Assert.Equal(2, Blip("Meter"));
        // 0.6 holds step 2 over four frames, while 0.65 flickers between 3 and 2 every two frames.
        // Values above 1 stop at the last sprite.
        blip.Value = 0.6f;
        Host.Frames(4);
        Assert.Equal(2, Blip("Meter"));
        blip.Value = 0.65f;
        Host.Frames(2);
        Assert.Equal(3, Blip("Meter"));
        Host.Frames(2);
        Assert.Equal(2, Blip("Meter"));
        blip.Value = 1.5f;
        Host.Frames(4);
        Assert.Equal(4, Blip("Meter"));

        DoubleSidedMeter meters = Game.Find<DoubleSidedMeter>();
        // Each 200-wide half slides out from the centre, sitting 150 out at 0.25. Value 3 is
        // clamped to 1, which brings the left half back to 0.
        meters.Value = 0.25f;
        Assert.Equal(-150f, Rect("L").anchoredPosition.x);
        Assert.Equal(150f, Mathf.Abs(Rect("R").anchoredPosition.x));
        meters.Value = 3f;
        Assert.Equal(1f, meters.Value);
        Assert.Equal(0f, Rect("L").anchoredPosition.x);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void FlashingGraphicFadesInFlashesAndOutAndFaderFadesWithItsEvents()
    {
        Game.Reset();
        int[] calls = new int[6];
        // Each event gets its own counter: 0 fade start, 1 fade end, 2 fade-in start, 3 fade-in
        // end, 4 fade-out start, 5 fade-out end.
        UnityEvent Count(int i) { UnityEvent e = new UnityEvent(); e.AddListener(() => calls[i]++); return e; }
        Host.RegisterScene("T", () =>
        {
            foreach (FadeType fade in new[] { FadeType.InOut, FadeType.None })
            {
                GameObject go = GameScenes.MakeUI("Flash " + fade, null);
                GameScenes.Add<FlashingGraphic>(go, "graphic", go.AddComponent<Image>(), "color1", Color.red, "color2", Color.blue,
                    "hiddenColor", Clear, "flashTime", 0.5f, "transitionCurve", GameScenes.Curve(0, 0, 1, 1), "fade", fade);
            }
            GameObject fader = GameScenes.MakeUI("Fader", null);
            GameScenes.MakeUI("Panel", fader.transform).AddComponent<Image>();
            GameScenes.Add<Fader>(fader, "fadeTime", 1f, "fadeOnStart", 0, "onFadeStart", Count(0), "onFadeEnd", Count(1),
                "onFadeInStart", Count(2), "onFadeInEnd", Count(3), "onFadeOutStart", Count(4), "onFadeOutEnd", Count(5));
        });
        Host.LoadScene("T");
        FlashingGraphic flash = Game.Find<FlashingGraphic>("Flash InOut"), plain = Game.Find<FlashingGraphic>("Flash None");
        Image panel = Game.Find<Image>("Panel"), inOut = Game.Find<Image>("Flash InOut"), none = Game.Find<Image>("Flash None");
        // A quarter second in, the InOut graphic is still hidden. The panel, fading in from opaque
        // over 1 second, is at 0.75, and only the start events have fired.
        Host.Frame(0.25f);
        Assert.Equal(Clear, inOut.color);
        Assert.Equal(0.75f, panel.color.a, 3);
        Assert.Equal(new[] { 1, 0, 1, 0, 0, 0 }, calls);

        flash.Play();
        plain.Play();
        Assert.Equal(Color.red, none.color);
        // At half of the 0.5 flashTime on a linear curve, the plain graphic is halfway from red to
        // blue, (0.5,0,0.5,1), while InOut is halfway from clear to blue.
        Host.Frame(0.25f);
        Assert.Equal(new Color(0, 0, 0.5f, 0.5f), inOut.color);
        Assert.Equal(new Color(0.5f, 0, 0.5f, 1), none.color);
        // Three more quarters later, InOut has faded fully in and matches the plain graphic's mid
        // colour, and the panel's fade-in has ended.
        Host.Frames(3, 0.25f);
        Assert.Equal(new Color(0.5f, 0, 0.5f, 1), inOut.color);
        Assert.Equal(0f, panel.color.a);
        Assert.Equal(new[] { 1, 1, 1, 1, 0, 0 }, calls);

        // On Stop the plain graphic goes clear within a frame, while InOut fades out over up to
        // three frames.
        flash.Stop();
        plain.Stop();
        Host.Frame(0.25f);
        Assert.Equal(Clear, none.color);
        Host.Frames(2, 0.25f);
        Assert.Equal(Clear, inOut.color);

        // Fading out takes the panel from 0 to 1 over 1 second and fires the fade and fade-out
        // events once each.
        Game.Find<Fader>().FadeOut();
        Host.Frame(0.5f);
        Assert.Equal(0.5f, panel.color.a, 3);
        Host.Frame(0.5f);
        Assert.Equal(1f, panel.color.a);
        Assert.Equal(new[] { 2, 2, 1, 1, 1, 1 }, calls);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void SettingsMenuDrivesMixerScreenAndClampedFovThenLeaves()
    {
        Game.StartLevel();
        OpenMenu("Settings Button");
        // Opening the menu loads Options Scene beside Level, freezes time, and switches to the
        // Menu map and the options event system.
        Assert.Equal(new[] { "Level", "Options Scene" }, Host.LoadedScenes);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Menu", Map);
        Assert.Equal("Options Event System", EventSystem.current.name);
        Assert.True(Shown("Settings Panel"));

        // Slider values go straight to the mixer's mainVolume parameter, to the screen mode and to
        // the resolution.
        Ui("Volume Slider", "-20");
        Game.Find<SettingsMenu>().audioMixer.GetFloat("mainVolume", out float volume);
        Assert.Equal(-20f, volume);
        Ui("Fullscreen Toggle", "0");
        Assert.False(Screen.fullScreen);
        Ui("Resolution Dropdown", "0");
        Assert.Equal((1280, 720), (Screen.width, Screen.height));
        Ui("FOV Slider", "100");
        Assert.Equal("100", Game.Find<InputField>().text);
        // Typed FOV values are clamped to 90 to 140 and copied back to both the slider and the
        // field.
        Ui("FOV Input", "200");
        Assert.Equal(140f, Game.Find<Slider>("FOV Slider").value);
        Assert.Equal("140", Game.Find<InputField>().text);
        Ui("FOV Input", "10");
        Assert.Equal(90f, Game.Find<Slider>("FOV Slider").value);
        Assert.Equal("90", Game.Find<InputField>().text);

        // Resume unloads the options scene and restores time, the Gameplay map and the level's
        // event system.
        Program.Run("click Resume Button");
        Host.Frame();
        Assert.Equal(new[] { "Level" }, Host.LoadedScenes);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Gameplay", Map);
        Assert.Equal("Event System", EventSystem.current.name);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void SettingsAreSavedAndReadBackByANewRun()
    {
        Game.StartLevel();
        OpenMenu("Settings Button");
        Ui("Volume Slider", "-35");
        Ui("Fullscreen Toggle", "0");
        Ui("Resolution Dropdown", "1");
        Ui("FOV Input", "120");
        // Preferences are written to DataPath before the host is reset.
        PlayerPrefs.Save();
        string data = Host.DataPath;

        // A fresh host on the same data folder, so the new run reads the saved preferences.
        Host.Reset();
        Host.DataPath = data;
        GameScenes.Register();
        Host.LoadScene("Level");
        // Until the settings menu opens, the screen stays at 1920 by 1080 fullscreen; opening it
        // applies the saved 1600 by 900 windowed mode.
        Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
        OpenMenu("Settings Button");
        Host.Frame();
        Assert.Equal(-35f, Game.Find<Slider>("Volume Slider").value);
        Assert.False(Game.Find<Toggle>("Fullscreen Toggle").isOn);
        Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal(120f, Game.Find<Slider>("FOV Slider").value);
        Assert.Equal("120", Game.Find<InputField>().text);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void ControlsMenuSetsSchemeAndOptionsAndANewRunReadsThemBack()
    {
        Game.StartLevel();
        OpenMenu("Controls Button");
        Assert.True(Shown("Controls Panel"));
        Assert.True(Shown("Keyboard Bindings"));
        Assert.False(Shown("Gamepad Bindings"));
        // Dropdown entry 1 selects Keyboard & Mouse and swaps in its bindings panel.
        Ui("Scheme Dropdown", "1");
        Assert.Equal("Keyboard & Mouse", Input.CurrentControlScheme);
        Assert.True(Shown("Keyboard & Mouse Bindings"));
        Assert.False(Shown("Keyboard Bindings"));
        Ui("Invert Mouse X", "1");
        Ui("Toggle Brake", "1");
        Assert.True(Input.InvertX);
        Assert.True(Input.ToggleBrake);
        Assert.Equal("Menu", Map);
        // Clicking Controls again closes the panel and returns to Gameplay.
        Program.Run("click Controls Button");
        Assert.False(Shown("Controls Panel"));
        Assert.Equal("Gameplay", Map);
        string data = Host.DataPath;

        Host.Reset();
        Host.DataPath = data;
        GameScenes.Register();
        Host.LoadScene("Level");
        Assert.Equal("Keyboard & Mouse", Input.CurrentControlScheme);
        Assert.True(Input.InvertX);
        Assert.True(Input.ToggleBrake);
        Assert.False(Input.InvertY);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void SchemesFallBackToKeyboardWithoutTheirDeviceAndToggleBoostLatches()
    {
        Game.Reset();
        // These preferences are set after Reset and before Level loads, so they are already in
        // place when it does.
        PlayerPrefs.SetString("controlScheme", "Gamepad");
        PlayerPrefs.SetInt("toggleBoost", 1);
        GameScenes.Register();
        Host.LoadScene("Level");
        JetControls jet = Game.Find<JetControls>();
        // With no gamepad attached, the saved Gamepad scheme falls back to Keyboard.
        Assert.Equal("Keyboard", Input.CurrentControlScheme);
        Assert.True(Input.ToggleBoost);
        Assert.Equal("Gameplay", Map);
        // With toggleBoost on, one tap latches boost and the next tap releases it.
        Game.Press("leftShift");
        Host.Frames(10);
        Assert.True(jet.Boosting);
        Game.Press("leftShift");
        Assert.False(jet.Boosting);

        // An unknown scheme name is refused and the current scheme is kept.
        Input.SetScheme("Stick");
        Assert.Equal("Keyboard", Input.CurrentControlScheme);
        Host.AddGamepad();
        Input.SetScheme("Gamepad");
        Assert.Equal("Gamepad", Input.CurrentControlScheme);
        // Under Gamepad the keyboard shift is ignored and the south button boosts.
        Game.Press("leftShift");
        Assert.False(jet.Boosting);
        Host.SetControl("<Gamepad>/buttonSouth", 1);
        Host.Frame();
        Assert.True(jet.Boosting);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void MouseSteersPitchOnlyUnderKeyboardAndMouseAndInvertYFlipsIt()
    {
        Game.StartLevel();
        JetControls jet = Game.Find<JetControls>();
        jet.SetInvulnerable(true);
        // A mouse at the top centre of a 1920 by 1080 screen is ignored under the plain Keyboard
        // scheme.
        Host.SetControl("<Mouse>/position/x", 960);
        Host.SetControl("<Mouse>/position/y", 1080);
        Host.Frames(20);
        Assert.Equal(0f, jet.transform.forward.y, 2);

        // Under Keyboard & Mouse, the top of the screen noses the jet down and the bottom raises
        // the nose.
        Input.SetScheme("Keyboard & Mouse");
        Host.Frames(40);
        float y = jet.transform.forward.y;
        Assert.True(y < -0.1f);
        Host.SetControl("<Mouse>/position/y", 0);
        Host.Frames(40);
        Assert.True(jet.transform.forward.y > y + 0.1f);

        Host.SetControl("<Mouse>/position/y", 540);
        Host.Frames(40);
        y = jet.transform.forward.y;
        // With invert Y on, the top of the screen raises the nose instead.
        Input.SetInvertMouseY(true);
        Host.SetControl("<Mouse>/position/y", 1080);
        Host.Frames(40);
        Assert.True(jet.transform.forward.y > y + 0.1f);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void MouseBindingsFitAScreenWithHalfPixelsUnderACommaDecimalCulture()
    {
        // the bindings are added once per process: set them up anew on a fresh asset, leaving the Level's shared one as it is
        FieldInfo setUp = typeof(InputManager).GetField("setUp", BindingFlags.NonPublic | BindingFlags.Static);
        // Culture and the static setUp flag are restored in finally, so later tests see them as
        // before.
        object wasSetUp = setUp.GetValue(null);
        CultureInfo culture = CultureInfo.CurrentCulture;
        float pitch = 0f;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            setUp.SetValue(null, false);
            Game.Reset();
            Screen.SetResolution(1600, 900, true);
            Host.RegisterScene("T", () =>
            {
                GameScenes.Make("Main Camera").AddComponent<Camera>().tag = "MainCamera";
                GameObject manager = GameScenes.Make("Input Manager");
                manager.AddComponent<InputManager>();
                // A fresh action asset read from Controls.inputactions beside the test binaries.
                manager.GetComponent<PlayerInput>().actions = InputActionAsset.FromJson(System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Controls.inputactions")));
            });
            Host.LoadScene("T");
            Input.SetupMouseControls(Camera.main);
            Input.SetScheme("Keyboard & Mouse");
            Input.SetActionMap("Gameplay");
            // The pitch action's value is captured through this callback.
            Input.onPitch = (_, value) => pitch = value.Get<float>();
            Host.SetControl("<Mouse>/position/y", 850);
            Host.Frame();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            setUp.SetValue(null, wasSetUp);
        }
        // 400 px above the centre of 900 is past the 337.5 px that steer fully
        Assert.Equal(1f, pitch);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void EscapePausesIntoOptionsAndEscapeAgainResumes()
    {
        Game.StartLevel();
        JetControls jet = Game.Find<JetControls>();
        jet.SetInvulnerable(true);
        Host.Frames(10);
        // Escape pauses the game: Options Scene loads, time stops and the jet stays where it was.
        Game.Key("escape", true);
        Host.Frame();
        Vector3 paused = jet.transform.position;
        Host.Frames(10);
        Assert.Equal(new[] { "Level", "Options Scene" }, Host.LoadedScenes);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(paused, jet.transform.position);

        // A fresh press after release resumes play, and the menu stays closed afterwards while the
        // jet moves on.
        Game.Key("escape", false);
        Host.Frame();
        Game.Key("escape", true);
        Host.Frames(2);
        Assert.Equal(new[] { "Level" }, Host.LoadedScenes);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Gameplay", Map);
        Game.Key("escape", false);
        Host.Frames(10);
        Assert.Equal(new[] { "Level" }, Host.LoadedScenes);
        Assert.NotEqual(paused, jet.transform.position);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void SceneLoaderLoadsAdditiveAndSingleAndQuits()
    {
        Game.StartLevel();
        Game.Find<SceneLoader>().AdditiveLoadScene("Options Scene");
        Host.Frame();
        Assert.Equal(new[] { "Level", "Options Scene" }, Host.LoadedScenes);
        // Time is stopped first so the restart must set it back to 1.
        Time.timeScale = 0;
        Program.Run("click Restart Button");
        Host.Frame();
        Assert.Equal(new[] { "Level" }, Host.LoadedScenes);
        // After Restart, every active Shootable is back at full health and only one InputManager
        // exists.
        Assert.All(Host.SceneObjects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Shootable>()).Where(s => s != null), s => Assert.Equal(s.MaxHealth, s.Health));
        Assert.Equal(1f, Time.timeScale);
        Assert.Single(Host.SceneObjects, go => go.GetComponent<InputManager>() != null);
        Assert.Equal("Gameplay", Map);
        // A frame later, throttle input works in the new level.
        Host.Frame();
        Game.Press("r");
        Assert.Equal(1f, Game.Find<JetControls>().Throttle);
        // Quitting is recorded by the host.
        Game.Find<SceneLoader>().QuitGame();
        Assert.True(Host.QuitRequested);
        Assert.Equal(0, Host.ErrorCount);
    }
}
