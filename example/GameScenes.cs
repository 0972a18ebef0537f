// The host's part: the game's scenes, built in code from the game's own components with their serialized fields set as a scene file would.
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;
using UnityEngine.VFX;

public static partial class GameScenes
{
    /// <summary>
    /// Layer for the jet, its graphics, bullet trail and wingtips. The jet's raycastMask leaves out
    /// this layer and layer 2, Unity's Ignore Raycast layer, so the jet's own rays pass through its
    /// own colliders. The enemies' HitsMask in LevelWorld.cs includes this layer.
    /// </summary>
    public const int JetLayer = 6;

    /// <summary>
    /// Pairs each scene name with the method that builds it. Later loads go by these names, so the
    /// Restart button and the tutorial exit, which both load "Level", must match the first name
    /// exactly.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Level", BuildLevel);
        Host.RegisterScene("Options Scene", BuildOptions);
    }

    /// <summary>
    /// SetParent is called with worldPositionStays false, so position is local to the parent, or
    /// the world position when parent is null. The layer is set only on this object, so children
    /// made here with the default stay on layer 0 unless a layer is passed, as the Jet Graphics and
    /// Bullet Trail are.
    /// </summary>
    public static GameObject Make(string name, Transform parent = null, Vector3 position = default, int layer = 0)
    {
        GameObject go = new GameObject(name);
        go.layer = layer;
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    public static GameObject MakeUI(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 100)
    {
        // The RectTransform is created with the object so that the position and size can be set at
        // once. x and y are offsets from the anchor point inside the parent. sizeDelta equals the
        // full width and height only while the anchors coincide, as they do on a new
        // RectTransform.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        RectTransform rt = (RectTransform)go.transform;
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(width, height);
        return go;
    }

    // Adds a component and sets its serialized fields, given as name, value pairs.
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        return Set(go.AddComponent<T>(), fields);
    }

    public static T Set<T>(T target, params object[] fields)
    {
        // Walks the array two at a time and hands each name and value to Host.SetField in the
        // order given. The values are boxed, so each literal's own type is passed on: 40f as
        // float, 3 as int. An odd count throws IndexOutOfRangeException at the last name, and a
        // name that is not a string throws InvalidCastException. Set is also used apart from Add
        // to fill fields once objects built later exist, such as the camera's target.
        for (int i = 0; i < fields.Length; i += 2)
        {
            Host.SetField(target, (string)fields[i], fields[i + 1]);
        }
        return target;
    }

    // A curve through (time, value) pairs with straight segments.
    public static AnimationCurve Curve(params float[] points)
    {
        // Values are taken in pairs, so integer division drops a trailing unpaired value; Curve(0,
        // 60, 200, 90) gives two keys.
        Keyframe[] keys = new Keyframe[points.Length / 2];
        for (int i = 0; i < keys.Length; i++)
        {
            // The clamps keep prev and next inside the array at both ends. The checks below force
            // the end slopes to 0, so a clamped index never produces 0/0.
            int next = Math.Min(i + 1, keys.Length - 1), prev = Math.Max(i - 1, 0);
            // A key's in-tangent is the slope of the segment from the previous key, and its
            // out-tangent is the slope to the next key. Both ends of a segment therefore share one
            // slope, which keeps the curve straight between keys. For Curve(0, 60, 200, 90) both
            // are (90 - 60) / (200 - 0) = 0.15, so the curve reads 75 at 100. Two keys at the same
            // time divide by zero and give an infinite or NaN tangent.
            float slopeIn = i == 0 ? 0 : (points[2 * i + 1] - points[2 * prev + 1]) / (points[2 * i] - points[2 * prev]);
            float slopeOut = i == keys.Length - 1 ? 0 : (points[2 * next + 1] - points[2 * i + 1]) / (points[2 * next] - points[2 * i]);
            keys[i] = new Keyframe(points[2 * i], points[2 * i + 1], slopeIn, slopeOut);
        }
        return new AnimationCurve(keys);
    }

    public static AudioClip Clip(string name)
    {
        // The clip carries only a name. Program prints played sounds from Host.Sounds by this
        // name, so it is what the screen output shows.
        return new AudioClip { name = name };
    }

    public static Pooler MakePooler(string name, GameObject prefab, int size)
    {
        // The pooler is made at the root under the given name; LevelWorld.cs relies on this for
        // the pools that scripts look up by name.
        return Add<Pooler>(Make(name), "prefab", prefab, "initialPoolSize", size);
    }

    /// <summary>
    /// Cache behind LoadActions. It is static, so it outlives any single scene load.
    /// </summary>
    private static InputActionAsset actions;

    // The game's one input actions asset, shared by every load of the Level as the project's asset would be.
    public static InputActionAsset LoadActions()
    {
        // The cache is assigned only when parsing succeeds. A missing or malformed file therefore
        // throws on that Level load and leaves the cache null, so the next call reads the file
        // again.
        return actions ??= InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Controls.inputactions")));
    }

    private static void BuildLevel()
    {
        GameObject manager = Make("Input Manager");
        // No PlayerInput is added here. The next line relies on one being on the object once
        // InputManager is added, and it would throw NullReferenceException otherwise. The actions
        // are assigned only after both components exist.
        manager.AddComponent<InputManager>();
        manager.GetComponent<PlayerInput>().actions = LoadActions();
        Add<EventSystem>(Make("Event System"));

        // A single Explosion, with a two-clip MultiSound, is shared by the target here and by
        // every shootable that BuildWorld makes.
        GameObject explosionObject = Make("Explosion");
        Add<MultiSound>(explosionObject, "clips", new[] { Clip("Explosion 1"), Clip("Explosion 2") });
        Explosion explosion = Add<Explosion>(explosionObject);

        // Starts at (0, 102, -10), two units above and ten units behind the jet's spawn at (0,
        // 100, 0).
        GameObject camera = Make("Main Camera", null, new Vector3(0, 102, -10));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // fovCurve runs from 60 at 0 to 90 at 200, the same 200 as the jet's maxSpeed.
        // screenShakeCurve falls from 1 to 0 over one unit. The target is left unset because the
        // jet does not exist yet.
        FollowCam follow = Add<FollowCam>(camera, "normalOffset", new Vector3(0, 2, 0), "boostingOffset", new Vector3(0, 1.5f, -4),
            "brakingOffset", new Vector3(0, 3, 3), "fovCurve", Curve(0, 60, 200, 90), "screenShakeCurve", Curve(0, 1, 1, 0));

        // The HUD is built first because BuildJet stores it on the jet. The camera's target can be
        // filled in only after the jet exists.
        HUD hud = BuildHud();
        JetControls jet = BuildJet(hud);
        Set(follow, "target", jet);

        // Straight ahead of the jet's spawn, 600 units along z at the same height.
        GameObject target = Make("Target", null, new Vector3(0, 100, 600));
        Add<SphereCollider>(target, "radius", 10f);
        target.AddComponent<AudioSource>();
        Add<TestShootable>(target, "hitEffect", Make("Target Hit Effect", target.transform).AddComponent<VisualEffect>(),
            "hitSound", Clip("Hit"), "explosion", explosion);

        // Runs last because the enemies and world helpers need the finished jet and the shared
        // explosion.
        BuildWorld(jet, explosion);
    }

    // The enemies, the boss and the world helpers (LevelWorld.cs).
    static partial void BuildWorld(JetControls jet, Explosion explosion);

    private static JetControls BuildJet(HUD hud)
    {
        GameObject jetObject = Make("Jet", null, new Vector3(0, 100, 0), JetLayer);
        Transform jet = jetObject.transform;
        // Gravity is off, so the body does not fall on its own.
        Add<Rigidbody>(jetObject, "useGravity", false);
        Add<SphereCollider>(jetObject, "radius", 1f);
        jetObject.AddComponent<AudioSource>();
        jetObject.AddComponent<PositionUpdater>();

        // Host.MakePrefab builds the missile from this lambda, and the pooler below starts with
        // four of them.
        GameObject missilePrefab = Host.MakePrefab("Missile", prefab =>
        {
            Add<Rigidbody>(prefab, "useGravity", false);
            Add<SphereCollider>(prefab, "radius", 0.5f, "isTrigger", true);
            prefab.AddComponent<Missile>();
        });
        Pooler missilePooler = MakePooler("Missile Pooler", missilePrefab, 4);

        // The effects, heat distortion and rudders hang under Jet Graphics, while the sound
        // sources hang directly under the jet.
        GameObject graphics = Make("Jet Graphics", jet, default, JetLayer);
        graphics.AddComponent<MeshRenderer>();
        // Each call makes a fresh child object, so every sound and effect field below gets its own
        // object.
        AudioSource Sound(string name) => Make(name, jet).AddComponent<AudioSource>();
        VisualEffect Effect(string name) => Make(name, graphics.transform).AddComponent<VisualEffect>();
        GameObject hitSound = Make("Hit Sound", jet);
        Add<MultiSound>(hitSound, "clips", new[] { Clip("Hit 1"), Clip("Hit 2") }, "pitchRandomizeMin", 0.9f, "pitchRandomizeMax", 1.1f);
        // Placed 50 units in front of the jet and left inactive, so PrintScreen skips it while it
        // stays hidden.
        GameObject bulletTrail = Make("Bullet Trail", jet, new Vector3(0, 0, 50), JetLayer);
        bulletTrail.AddComponent<MeshRenderer>();
        bulletTrail.SetActive(false);

        // Fields are matched by name string, so each name must match the component's own field,
        // spelling included, as with "sheildCellRegenAmount". liftAOA is 0 at -90, falls to -1 at
        // -15, passes 0 at 0, peaks at 1 at 15 and returns to 0 at 90. steeringCurve rises from
        // 0.3 at 0 to 1 at 100. raycastMask covers every layer except 2 and JetLayer.
        return Add<JetControls>(jetObject,
            "maxThrust", 40f, "boosterThrust", 80f, "boosterMeterCost", 0.2f,
            "thrustTrailWidth", 1f, "thrustTrailLength", 0.5f, "boostTrailWidth", 2f, "boostTrailLength", 1f,
            "maxSpeed", 200f, "liftPower", 0.002f, "yawLiftPower", 0.002f, "yawThrustMultiplier", 1f,
            "liftAOA", Curve(-90, 0, -15, -1, 0, 0, 15, 1, 90, 0),
            "drag", 0.002f, "inducedDrag", 0.001f, "inducedDragCurve", Curve(0, 1, 200, 1), "hoverDrag", 0.05f,
            "steeringCurve", Curve(0, 0.3f, 100, 1), "turnSpeed", new Vector3(60, 40, 120), "turnAcceleration", new Vector3(240, 160, 480),
            "hoverTurnSpeed", 30f, "hoverTurnAcceleration", new Vector3(120, 120, 120),
            "maxShieldHealth", 100f, "collisionVelocityDamageMultiplier", 0.5f, "shieldRegenSpeed", 2f,
            "sheildCellRegenAmount", 25f, "energyCellRegenAmount", 0.25f,
            "maxRaycastDist", 1000f, "raycastMask", (LayerMask)~(1 << 2 | 1 << JetLayer),
            "gunFireInterval", 0.1f, "overheatTime", 3f, "coolOffSpeed", 1f, "overheatPenaltyTime", 2f,
            "lockOnTime", 0.5f, "lockOnAngle", 5f, "stayLockedAngle", 30f,
            "missilePooler", missilePooler, "missileFireSpeed", 150f, "missileAcceleration", 3000f, "missileMeterCost", 0.25f,
            "missileRaycastLevels", 3, "missileRaycastsPerLevel", 8, "missileRaycastAngle", 20f,
            "shootSound", Clip("Shoot"), "gunLockSound", Clip("Gun Lock"), "gunOverheatSound", Clip("Gun Overheat"),
            "missileTargetEngageSound", Clip("Missile Engage"), "missileTargetLockSound", Clip("Missile Lock"),
            "missileTargetDisengageSound", Clip("Missile Disengage"), "missileFireSound", Clip("Missile Fire"),
            "boostSound", Clip("Boost"), "brakeSound", Clip("Brake"),
            "hitSoundSource", hitSound.GetComponent<MultiSound>(), "gunLockingSoundSource", Sound("Gun Locking Sound"),
            "gunOverheatSoundSource", Sound("Gun Overheat Sound"), "engineSoundSource", Sound("Engine Sound"),
            "boostSoundSource", Sound("Boost Sound"), "brakeSoundSource", Sound("Brake Sound"),
            "startSpeed", 60f, "startThrottle", ThrottleLevel.Medium, "startMeter", 1f, "collisionExplosionThreshold", 50f,
            "graphics", graphics, "heatDistortion", new[] { Make("Heat Distortion", graphics.transform).transform },
            "thrusterTrails", new[] { Effect("Thruster Trail") },
            "machineGunMuzzleFlashes", new[] { Effect("Muzzle Flash Left"), Effect("Muzzle Flash Right") },
            "overheatSmokeTrails", new[] { Effect("Overheat Smoke") },
            "bulletTrails", new[] { bulletTrail }, "bulletTrailMaterial", new Material(), "hud", hud,
            "pitchRudders", new[] { Make("Pitch Rudder", graphics.transform).transform },
            "yawRudders", new[] { Make("Yaw Rudder", graphics.transform).transform },
            "rollRudders", new[] { Make("Roll Rudder Left", graphics.transform).transform, Make("Roll Rudder Right", graphics.transform).transform });
    }

    private static Sprite[] Sprites(string name, int count)
    {
        // Names run from "name 0" to "name count-1". Meter asks for 11, so the Energy Meter's
        // sprites are "Energy Meter 0" to "Energy Meter 10", which are the names PrintScreen shows
        // for its Image.
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new Sprite { name = name + " " + i };
        }
        return sprites;
    }

    private static BlipMeter Meter(string name, Transform parent, float x, float y)
    {
        // A 200 by 20 Image whose BlipMeter holds the eleven named sprites. The Image starts with
        // no sprite, so PrintScreen lists it only once a sprite is set.
        GameObject go = MakeUI(name, parent, x, y, 200, 20);
        go.AddComponent<Image>();
        return Add<BlipMeter>(go, "meterStates", Sprites(name, 11));
    }

    private static TMP_Text Text(string name, Transform parent, float x, float y, string text = "")
    {
        // A 300 by 40 TextMeshProUGUI. PrintScreen prints any object carrying TMP_Text, even when
        // its text is empty.
        TMP_Text t = MakeUI(name, parent, x, y, 300, 40).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    private static Image Picture(string name, Transform parent, float x = 0, float y = 0, float width = 20, float height = 20)
    {
        // Returns the Image itself, so callers take .transform wherever a field wants a Transform.
        return MakeUI(name, parent, x, y, width, height).AddComponent<Image>();
    }

    private static HUD BuildHud()
    {
        GameObject canvas = MakeUI("HUD", null, 0, 0, 1920, 1080);
        canvas.AddComponent<Canvas>();
        Transform root = canvas.transform;
        // HUD is added at once so it can be returned. Its fields are set in the final Set, after
        // every element they point at exists.
        HUD hud = canvas.AddComponent<HUD>();

        GameObject reticle = MakeUI("Main Reticle", root);
        reticle.AddComponent<Image>();
        GameObject brackets = MakeUI("Brackets", reticle.transform);
        // The array index becomes each bracket's position value: Right 0, Left 1, Top 2, Bottom 3.
        string[] sides = { "Right", "Left", "Top", "Bottom" };
        for (int i = 0; i < sides.Length; i++)
        {
            GameObject bracket = MakeUI("Bracket " + sides[i], brackets.transform);
            // Each bracket gets two child pictures, whose names end in 0 and 90, stored as
            // bracket0 and bracket90.
            Add<MainReticleBracket>(bracket, "position", i, "bracket0", Picture("Bracket " + sides[i] + " 0", bracket.transform).transform,
                "bracket90", Picture("Bracket " + sides[i] + " 90", bracket.transform).transform, "maxOffsetFromFlip", 10f);
        }
        // The overheat meter and warning icon sit left of the reticle, at -60 and -90, and the
        // enemy health meter sits right, at 60.
        BlipMeter overheat = Meter("Overheat Meter", reticle.transform, -60, 0);
        GameObject warningIcon = MakeUI("Overheat Warning Icon", reticle.transform, -90, 0);
        // Arguments are evaluated left to right before Add runs, so the Image is on the icon
        // before FlashingGraphic is added. hiddenColor is red with zero alpha.
        FlashingGraphic flashing = Add<FlashingGraphic>(warningIcon, "graphic", warningIcon.AddComponent<Image>(), "color1", Color.red,
            "color2", Color.yellow, "hiddenColor", new Color(1, 0, 0, 0), "flashTime", 0.25f, "transitionCurve", Curve(0, 0, 1, 1), "fade", FadeType.InOut);
        BlipMeter enemyHealth = Meter("Enemy Health Meter", reticle.transform, 60, 0);
        // Each Flip and Dist pair sets the brackets for one state: no target, locking on, locked,
        // and missile. The reticle dot is a new Picture made inline.
        Add<MainReticle>(reticle, "bracketsParent", brackets.transform, "maxBracketDist", 60f,
            "overheatMeter", overheat, "maxOverheatMeterDist", 60f, "overheatMeterOffset", -20f, "overheatWarningIcon", flashing,
            "overheatWarningThreshold", 0.75f, "enemyHealthMeter", enemyHealth, "maxEnemyHealthMeterDist", 60f, "enemyHealthMeterOffset", 20f,
            "noTargetBracketsFlip", 0f, "noTargetBracketsDist", 1f, "lockingOnBracketsFlip", 0.5f, "lockingOnBracketsDist", 0.6f,
            "lockedBracketsFlip", 1f, "lockedBracketsDist", 0.3f, "missileBracketsFlip", 0f, "missileBracketsDist", 1.5f,
            "reticleDot", Picture("Reticle Dot", reticle.transform));

        // A second reticle, 200 below the first, built from sprites, colours and three sliders
        // instead of brackets and meters.
        GameObject oldReticle = MakeUI("Old Reticle", root, 0, -200);
        oldReticle.AddComponent<Image>();
        // Each call adds a new Slider under the old reticle.
        Slider Bar(string name) => MakeUI(name, oldReticle.transform).AddComponent<Slider>();
        Text("Old Reticle Status", oldReticle.transform, 0, -40);
        Add<MainReticleOld>(oldReticle, "noTargetSprite", new Sprite { name = "No Target" }, "noTargetColor", Color.white,
            "targetSprite", new Sprite { name = "Target" }, "targetColor", Color.yellow, "lockedSprite", new Sprite { name = "Locked" },
            "lockedColor", Color.red, "missileTargetingSprite", new Sprite { name = "Missile Targeting" }, "missileTargetingColor", Color.blue,
            "reticleDot", Picture("Old Reticle Dot", oldReticle.transform), "lockOnSlider", Bar("Lock On Bar"),
            "overheatSlider", Bar("Overheat Bar"), "enemyHealthSlider", Bar("Enemy Health Bar"));

        GameObject doubleMeter = MakeUI("Double Sided Meter", root, 0, -400, 400, 20);
        // Two 200-wide halves, centred at -100 and 100, fill the 400-wide meter.
        Add<DoubleSidedMeter>(doubleMeter, "leftMeter", Picture("Left Meter", doubleMeter.transform, -100, 0, 200, 20).transform,
            "rightMeter", Picture("Right Meter", doubleMeter.transform, 100, 0, 200, 20).transform, "value", 1f);

        // The missile reticle is a prefab rather than a HUD child, and its builder adds the
        // RectTransform explicitly.
        GameObject missileReticle = Host.MakePrefab("Missile Reticle", prefab =>
        {
            prefab.AddComponent<RectTransform>();
            prefab.AddComponent<Image>();
            prefab.AddComponent<MissileLockReticle>();
        });
        GameObject warning = Text("Warning", root, 0, 300).gameObject;
        // Inactive from the start, so PrintScreen skips it and GameObject.Find cannot reach it
        // while it stays hidden.
        warning.SetActive(false);
        GameObject fader = MakeUI("Screen Fader", root, 0, 0, 1920, 1080);
        Picture("Fader Panel", fader.transform, 0, 0, 1920, 1080);
        Add<Fader>(fader, "fadeTime", 1f, "fadeOnStart", 0);
        Text("Jet Readout", root, -800, 400).gameObject.AddComponent<JetReadout>();
        Text("FPS Counter", root, 800, 500).gameObject.AddComponent<FPSCounter>();

        // damageEffects are two full-height strips at the left and right edges that start 0 wide.
        // damageEffectWidth falls from 200 at 0 to 0 at 1, so it reads 100 at 0.5.
        return Set(hud, "gunReticle", reticle.GetComponent<MainReticle>(),
            "energyMeter", Meter("Energy Meter", root, -700, -400), "missileUsageMeter", Meter("Missile Usage Meter", root, -700, -430),
            "meterInfo", Text("Energy Info", root, -700, -370), "missileUsageInfo", Text("Missile Usage Info", root, -700, -460),
            "throttleGauge", Meter("Throttle Gauge", root, 700, -400), "throttleInfo", Text("Throttle Info", root, 700, -370, "Throttle"),
            "shieldGauge", Meter("Shield Gauge", root, 0, -480), "shieldInfo", Text("Shield Info", root, 0, -450),
            "warning", warning.GetComponent<TMP_Text>(), "missileReticlePrefab", missileReticle,
            "damageEffects", new[] { (RectTransform)Picture("Damage Left", root, -900, 0, 0, 1080).transform, (RectTransform)Picture("Damage Right", root, 900, 0, 0, 1080).transform },
            "damageEffectWidth", Curve(0, 200, 1, 0), "damageEffectTime", 0.5f);
    }

    private static Button Button(string name, Transform parent, float y, UnityEngine.Events.UnityAction action)
    {
        Button button = MakeUI(name, parent, 0, y, 200, 40).AddComponent<Button>();
        // The label drops " Button" from the name, so "Resume Button" reads "Resume", while the
        // object keeps the full name that Program's click command finds.
        Text(name + " Label", button.transform, 0, 0, name.Replace(" Button", ""));
        button.onClick.AddListener(action);
        return button;
    }

    private static void BuildOptions()
    {
        GameObject canvas = MakeUI("Options Canvas", null, 0, 0, 1920, 1080);
        canvas.AddComponent<Canvas>();
        // The GraphicRaycaster on the canvas and the InputSystemUIInputModule on the event system
        // let pointer input reach these controls.
        canvas.AddComponent<GraphicRaycaster>();
        Transform root = canvas.transform;
        GameObject menuObject = Make("Settings Menu");
        SceneLoader loader = menuObject.AddComponent<SceneLoader>();
        EventSystem events = Make("Options Event System").AddComponent<EventSystem>();
        events.gameObject.AddComponent<InputSystemUIInputModule>();

        GameObject settingsPanel = MakeUI("Settings Panel", root);
        // No options are added to the resolution dropdown here, so PrintScreen's Dropdown helper
        // returns null for it.
        Dropdown resolution = MakeUI("Resolution Dropdown", settingsPanel.transform, 0, 100).AddComponent<Dropdown>();
        Slider volume = MakeUI("Volume Slider", settingsPanel.transform, 0, 50).AddComponent<Slider>();
        // Volume runs from -80 to 0.
        volume.minValue = -80f;
        volume.maxValue = 0f;
        // The FOV slider moves in whole-number steps from 90 to 140.
        Slider fov = MakeUI("FOV Slider", settingsPanel.transform, 0, 0).AddComponent<Slider>();
        fov.maxValue = 140f;
        fov.minValue = 90f;
        fov.wholeNumbers = true;
        InputField fovText = MakeUI("FOV Input", settingsPanel.transform, 150, 0).AddComponent<InputField>();
        Toggle fullscreen = MakeUI("Fullscreen Toggle", settingsPanel.transform, 0, -50).AddComponent<Toggle>();
        // SettingsMenu receives every control before the listeners below are attached.
        SettingsMenu menu = Add<SettingsMenu>(menuObject, "settingsMenu", settingsPanel, "eventSystem", events, "audioMixer", new AudioMixer(),
            "resolutionDropdown", resolution, "volumeSlider", volume, "fovSlider", fov, "fovText", fovText, "fullscreenToggle", fullscreen);
        resolution.onValueChanged.AddListener(menu.SetResolution);
        volume.onValueChanged.AddListener(menu.SetVolume);
        // The same method name is bound to the slider's float event and to the field's string
        // end-edit event, so overload resolution picks the matching SetFov for each.
        fov.onValueChanged.AddListener(menu.SetFov);
        fovText.onEndEdit.AddListener(menu.SetFov);
        fullscreen.onValueChanged.AddListener(menu.SetFullScreen);
        // Hidden after wiring. While it is hidden, GameObject.Find cannot reach its controls, so a
        // "ui" command for them reports no control until the Settings button shows the panel.
        settingsPanel.SetActive(false);

        GameObject controlsPanel = MakeUI("Controls Panel", root);
        Dropdown scheme = MakeUI("Scheme Dropdown", controlsPanel.transform, 0, 100).AddComponent<Dropdown>();
        // Options are added before the loop so that each one gets its own bindings panel, in the
        // same order as the dropdown.
        scheme.AddOptions(new List<string> { "Keyboard", "Keyboard & Mouse", "Gamepad", "Stick" });
        List<SchemeRebindMenu> rebindMenus = new List<SchemeRebindMenu>();
        foreach (Dropdown.OptionData option in scheme.options)
        {
            GameObject bindings = MakeUI(option.text + " Bindings", controlsPanel.transform);
            Text(option.text + " Bindings Label", bindings.transform, 0, 0, option.text + " bindings");
            // Each entry pairs an option's text with its panel, for example "Gamepad" with
            // "Gamepad Bindings".
            rebindMenus.Add(new SchemeRebindMenu { schemeName = option.text, menu = bindings });
        }
        RebindMenuController rebind = Add<RebindMenuController>(Make("Rebind Menu Controller"), "controlMenu", controlsPanel, "schemeDropdown", scheme,
            "rebindMenus", rebindMenus.ToArray());
        // Each toggle starts off and is stored on the controller under the given field name. Its
        // listener ignores the new bool and just calls changed.
        void Option(string name, string field, float y, UnityEngine.Events.UnityAction changed)
        {
            Toggle toggle = MakeUI(name, controlsPanel.transform, 0, y).AddComponent<Toggle>();
            toggle.isOn = false;
            toggle.onValueChanged.AddListener(_ => changed());
            Set(rebind, field, toggle);
        }
        Option("Invert Mouse X", "invertMouseX", 50, rebind.OnToggleInvertMouseX);
        Option("Invert Mouse Y", "invertMouseY", 0, rebind.OnToggleInvertMouseY);
        Option("Toggle Boost", "toggleBoost", -50, rebind.OnToggleToggleBoost);
        Option("Toggle Brake", "toggleBrake", -100, rebind.OnToggleToggleBrake);
        // The selected index is discarded; OnSchemeChanged is called with no argument.
        scheme.onValueChanged.AddListener(_ => rebind.OnSchemeChanged());
        controlsPanel.SetActive(false);

        // Buttons stack in 50-unit steps from 100 down to -100. Restart reloads "Level" through
        // the SceneLoader on the Settings Menu object.
        Button("Resume Button", root, 100, menu.ExitMenu);
        Button("Settings Button", root, 50, menu.OnToggle);
        Button("Controls Button", root, 0, rebind.OnToggle);
        Button("Restart Button", root, -50, () => loader.SingleLoadScene("Level"));
        Button("Quit Button", root, -100, loader.QuitGame);
    }
}
