/*
 * Drives the jet in the full Level scene and checks flight, throttle, steering, boost, brake,
 * guns, missiles, damage, pickups, death and the follow camera. Most tests start through Level,
 * which loads the scene, sets invulnerability and runs five frames before any input. Keys are held
 * with Game.Key or tapped with Game.Press. Results come from the jet's properties, named scene
 * objects, visual effect parameters and the clips that audio sources have played. Most tests
 * finish by requiring that no errors were logged.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.VFX;
using Xunit;

public class JetTests
{
    [Fact]
    public void ThrottleUpSpeedsTheJetUpAlongItsNose()
    {
        Game.StartLevel();
        JetControls jet = Game.Find<JetControls>();
        Host.Frames(30);
        float cruise = jet.Velocity.magnitude;

        Game.Press("r");
        Host.Frames(120);

        Assert.Equal(1f, jet.Throttle);
        Assert.True(jet.Velocity.magnitude > cruise + 5f);
        Assert.True(jet.transform.position.z > 100f);
        Assert.Equal(0, Host.ErrorCount);
    }

    /// <summary>
    /// The jet is invulnerable by default so manoeuvres cannot kill it; pass false to test damage.
    /// </summary>
    private static JetControls Level(bool invulnerable = true)
    {
        Game.StartLevel();
        JetControls jet = Game.Find<JetControls>();
        jet.SetInvulnerable(invulnerable);
        Host.Frames(5);
        return jet;
    }

    private static GameObject Named(string name) => Host.SceneObjects.First(o => o.name == name);

    /// <summary>
    /// Folds Euler angles above 180 into negatives, so 350 becomes -10 and a rudder deflection has
    /// a sign.
    /// </summary>
    private static float Signed(float angle) => angle > 180f ? angle - 360f : angle;

    [Fact]
    public void SteeringKeysTurnTheJetAndItsRuddersTheirWay()
    {
        // Each entry gives the key, the axis it should turn (0 pitch, 1 yaw, 2 roll) and the sign
        // expected on that axis.
        foreach ((string key, int axis, float sign) in new[] { ("w", 0, 1f), ("s", 0, -1f), ("e", 1, 1f), ("q", 1, -1f), ("a", 2, 1f), ("d", 2, -1f) })
        {
            JetControls jet = Level();
            Game.Key(key, true);
            Host.Frames(30);
            // W noses down (pitch < 0), E turns right (forward.x > 0), A lifts the right wing (roll < 0)
            float[] turned = { -jet.PitchAngle, jet.transform.forward.x * 90f, -jet.RollAngle };
            Vector3 rudder = Named(new[] { "Pitch Rudder", "Yaw Rudder", "Roll Rudder Left" }[axis]).transform.localEulerAngles;
            // Rudder readings use the same sign convention as turned; the roll rudder's z is
            // negated just as RollAngle is.
            float[] rudders = { Signed(rudder.x), Signed(rudder.y), -Signed(rudder.z) };
            for (int i = 0; i < 3; i++)
            {
                // Only the pressed axis must move beyond 5 degrees in its sign; the other two must
                // stay within 1 degree, so one key does not leak into another axis.
                Assert.True(i == axis ? turned[i] * sign > 5f : Mathf.Abs(turned[i]) < 1f, key + " axis " + i + ": " + turned[i]);
            }
            Assert.InRange(rudders[axis] * sign, 15f, 30f);
            Assert.Equal(0, Host.ErrorCount);
        }
    }

    [Fact]
    public void ThrottleSetsGravityThrusterTrailsAndEngineSound()
    {
        JetControls jet = Level();
        Rigidbody rb = jet.GetComponent<Rigidbody>();
        VisualEffect trail = Game.Find<VisualEffect>("Thruster Trail");
        AudioSource engine = Game.Find<AudioSource>("Engine Sound");

        // With throttle at zero, gravity comes on and the jet sinks below 95. The trail stops and
        // the engine fades to silence at about half pitch.
        Game.Press("f");
        Host.Frames(180);
        Assert.Equal(0f, jet.Throttle);
        Assert.True(rb.useGravity);
        Assert.True(jet.transform.position.y < 95f && jet.Velocity.y < -3f);
        Assert.Equal(0f, trail.GetFloat("Rate"));
        Assert.True(trail.GetFloat("Size") < 0.01f);
        Assert.True(engine.volume < 0.01f);
        Assert.InRange(engine.pitch, 0.5f, 0.55f);
        // Another 300 frames leave the jet resting at height 1 with almost no vertical speed.
        Host.Frames(300);
        Assert.InRange(jet.transform.position.y, 1f, 1.01f);
        Assert.InRange(jet.Velocity.y, -0.2f, 0f);

        // Two presses from zero bring the throttle back to full.
        Game.Press("r");
        Game.Press("r");
        Host.Frames(240);
        Assert.Equal(1f, jet.Throttle);
        Assert.False(rb.useGravity);
        Assert.Equal(100f, trail.GetFloat("Rate"));
        Assert.InRange(trail.GetFloat("Size"), 0.99f, 1f);
        Assert.True(engine.volume > 0.99f);
        Assert.InRange(engine.pitch, 1.09f, 1.1f);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void BoostSpeedsUpAndDrainsEnergyUntilItIsEmpty()
    {
        JetControls jet = Level();
        VisualEffect trail = Game.Find<VisualEffect>("Thruster Trail");
        Host.Frames(10);
        float cruise = jet.Velocity.magnitude;

        // Holding boost for 60 frames uses about a fifth of the meter, roughly 0.2 per 60 frames.
        Game.Key("leftShift", true);
        Host.Frames(60);
        Assert.True(jet.Boosting);
        Assert.InRange(jet.MeterLevel, 0.78f, 0.82f);
        Assert.True(jet.Velocity.magnitude > cruise + 20f);
        Assert.True(trail.GetFloat("Size") > 1.5f);

        // With the key still held, boost runs out and stops; the empty meter then stays exactly
        // where it is while the key stays down.
        Host.Frames(300);
        Assert.False(jet.Boosting);
        Assert.InRange(jet.MeterLevel, -0.01f, 0f);
        float empty = jet.MeterLevel;
        Host.Frames(30);
        Assert.Equal(empty, jet.MeterLevel);

        // An infinite meter lets the held key boost again and pins the meter at 1.
        jet.SetInfiniteMeter(true);
        Host.Frames(60);
        Assert.True(jet.Boosting);
        Assert.Equal(1f, jet.MeterLevel);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void SpeedIsClampedToMaxSpeed()
    {
        JetControls jet = Level();
        Rigidbody rb = jet.GetComponent<Rigidbody>();
        // A forced speed of 500 forward is cut to the 190 to 200 cap within one frame.
        rb.velocity = jet.transform.forward * 500f;
        Host.Frame();
        Assert.InRange(rb.velocity.magnitude, 190f, 200f);
    }

    [Fact]
    public void BrakeHoversWithoutGravity()
    {
        JetControls jet = Level();
        Rigidbody rb = jet.GetComponent<Rigidbody>();
        // Throttle is cut first, then the brake is held: the jet hovers near its starting height
        // of about 100 without gravity.
        Game.Press("f");
        Game.Key("leftCtrl", true);
        Host.Frames(240);

        Assert.True(jet.Braking);
        Assert.False(rb.useGravity);
        Assert.True(jet.Velocity.magnitude < 10f);
        Assert.InRange(jet.transform.position.y, 99f, 101f);
        Assert.Equal(0f, Game.Find<VisualEffect>("Thruster Trail").GetFloat("Rate"));
        Assert.Contains(jet.GetComponent<AudioSource>().played, c => c.name == "Brake");

        // Letting go while the throttle is still at zero restores gravity on the next frame.
        Game.Key("leftCtrl", false);
        Host.Frame();
        Assert.True(rb.useGravity);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void GunsLockOnTheTargetAndShootItDown()
    {
        JetControls jet = Level();
        TestShootable target = Game.Find<TestShootable>("Target");
        AudioSource explosion = Game.Find<AudioSource>("Explosion");
        // On the first frame the guns are still Locking, with the aim point about 10 units off the
        // target; 30 frames later they are LockedOn.
        Host.Frame();
        Assert.Equal(GunLockStatus.Locking, jet.MainGunStatus);
        Assert.InRange(Vector3.Distance(jet.AimPoint, target.transform.position), 9.9f, 10.1f);
        Host.Frames(30);
        Assert.Equal(GunLockStatus.LockedOn, jet.MainGunStatus);
        // The active enemy count is taken as a baseline before the target is destroyed.
        int enemies = GameInfo.Instance.GetEnemiesActive(EnemyType.none);

        // 20 frames of fire land two hits, each with a hit effect and a Hit clip, leaving health
        // at 3. Two frames later the target is scaled up past 1.01.
        Game.Key("space", true);
        Host.Frames(20);
        Assert.Equal(3f, target.Health);
        Assert.Equal(2, target.GetComponentInChildren<VisualEffect>().playCount);
        Assert.Equal(2, target.GetComponent<AudioSource>().played.Count(c => c.name == "Hit"));
        Host.Frames(2);
        Assert.True(target.transform.localScale.x > 1.01f);

        // After 20 more frames the target is gone, the shared explosion has moved to it and played
        // once, and the enemy count has fallen by one.
        Host.Frames(20);
        Assert.False(target.gameObject.activeSelf);
        Assert.Equal(target.transform.position, explosion.transform.position);
        Assert.Single(explosion.played);
        Assert.Equal(enemies - 1, GameInfo.Instance.GetEnemiesActive(EnemyType.none));
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void OverheatedGunsStopForThePenaltyThenCoolOff()
    {
        JetControls jet = Level();
        VisualEffect flash = Game.Find<VisualEffect>("Muzzle Flash Left");
        VisualEffect smoke = Game.Find<VisualEffect>("Overheat Smoke");
        // 120 frames of fire fill 0.6 to 0.7 of the heat bar. 65 more frames overheat it, with
        // smoke at rate 20 and the overheat clip.
        Game.Key("space", true);
        Host.Frames(120);
        Assert.InRange(jet.OverheatProgress, 0.6f, 0.7f);
        Assert.False(jet.MainGunsOverheated);

        Host.Frames(65);
        Assert.True(jet.MainGunsOverheated);
        Assert.Equal(20f, smoke.GetFloat("Rate"));
        Assert.Contains(jet.GetComponent<AudioSource>().played, c => c.name == "Gun Overheat");
        int shots = flash.playCount;
        Game.Key("space", false);
        Host.Frame();
        // A fresh press during the penalty fires nothing for 100 frames, and the heat stays at or
        // above 1.
        Game.Key("space", true);
        Host.Frames(100);
        Assert.True(jet.MainGunsOverheated);
        Assert.Equal(shots, flash.playCount);
        Assert.True(jet.OverheatProgress >= 1f);

        // 80 frames off the trigger end the penalty and stop the smoke, but heat only falls to 0.6
        // to 0.75, and the guns fire again.
        Game.Key("space", false);
        Host.Frames(80);
        Assert.False(jet.MainGunsOverheated);
        Assert.Equal(0f, smoke.GetFloat("Rate"));
        Assert.InRange(jet.OverheatProgress, 0.6f, 0.75f);
        Game.Key("space", true);
        Host.Frames(10);
        Assert.True(flash.playCount > shots);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void MissilesLockTheTargetAndHitIt()
    {
        Game.StartLevel();
        JetControls jet = Game.Find<JetControls>();
        TestShootable target = Game.Find<TestShootable>("Target");
        // Target health 50 and a half meter are set before any frame runs.
        Host.SetField(target, "maxHealth", 50);
        Host.SetField(jet, "startMeter", 0.5f);
        jet.SetInvulnerable(true);
        Host.Frames(5);

        Game.Press("m");
        Assert.True(jet.MissileTargeting);
        Assert.Equal(1f, jet.PotentialMissilesUsed);
        Assert.Single(Host.SceneObjects, o => o.name == "Missile Reticle(Clone)" && o.activeSelf);

        // The second press fires: the meter goes from 0.5 to 0.25, so one missile costs a quarter.
        Game.Press("m");
        Assert.False(jet.MissileTargeting);
        Assert.Equal(0.25f, jet.MeterLevel, 3);
        Assert.DoesNotContain(Host.SceneObjects, o => o.name == "Missile Reticle(Clone)" && o.activeSelf);
        GameObject missile = Host.SceneObjects.Single(o => o.name == "Missile(Clone)" && o.activeSelf);

        // The missile hits within 240 frames and takes 10 off the 50.
        Host.Frames(240);
        Assert.False(missile.activeSelf);
        Assert.Equal(40f, target.Health);

        // one sweep over four targets locks only what the meter left pays for
        Transform nose = jet.transform;
        // Three copies are placed 150 ahead, each 20/3 degrees off the nose and rotated 0, 90 and
        // 180 degrees around it, so four targets lie in one sweep.
        for (int i = 0; i < 3; i++)
        {
            Object.Instantiate(target.gameObject, nose.position + Quaternion.AngleAxis(i * 90f, nose.forward) * Quaternion.AngleAxis(20f / 3f, nose.right) * nose.forward * 150f, Quaternion.identity);
        }
        // With 0.25 left and a quarter per missile, the sweep locks just one target.
        Game.Press("m");
        Assert.Equal(1f, jet.PotentialMissilesUsed);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void DamageFlashesTheHudPlaysTheHitSoundAndTheShieldRegenerates()
    {
        JetControls jet = Level(false);
        RectTransform effect = (RectTransform)Named("Damage Left").transform;
        AudioSource hitSound = Game.Find<AudioSource>("Hit Sound");

        // 30 damage takes the shield from 100 to 70 and plays the hit sound once. The left damage
        // effect widens past 150 on the next frame, and about 2 shield comes back over 60 frames.
        jet.TakeDamage(30f);
        Assert.Equal(70f, jet.ShieldHealth);
        Assert.Single(hitSound.played);
        Host.Frame();
        Assert.True(effect.sizeDelta.x > 150f);
        Host.Frames(60);
        Assert.InRange(jet.ShieldHealth, 71.8f, 72.2f);

        // While invulnerable, a 500 hit leaves the shield at 100 and the jet alive, yet the hit
        // sound still plays.
        jet.SetInvulnerable(true);
        jet.TakeDamage(500f);
        Assert.Equal(100f, jet.ShieldHealth);
        Assert.False(jet.Dead);
        Assert.Equal(2, hitSound.played.Count);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void FlyingIntoTheTargetDamagesTheShieldOnce()
    {
        JetControls jet = Level(false);
        // With the target placed 40 ahead in its path, the jet stops at about z 29 and loses 29 to
        // 34 shield, the worth of one hit.
        Named("Target").transform.position = new Vector3(0, 100, 40);
        Host.Frames(60);
        Assert.InRange(jet.ShieldHealth, 66f, 71f);
        Assert.InRange(jet.transform.position.z, 28.9f, 29.01f);
        Assert.Equal(0, Host.ErrorCount);
    }

    private static GameObject Pickup(string tag, Vector3 at)
    {
        GameObject cell = GameScenes.Make(tag, null, at);
        cell.tag = tag;
        GameScenes.Add<SphereCollider>(cell, "radius", 2f, "isTrigger", true);
        return cell;
    }

    [Fact]
    public void CellsRestoreShieldAndEnergyAndEnemyShotsHurt()
    {
        JetControls jet = Level(false);
        jet.TakeDamage(50f);
        // Damage plus 120 frames of boost leave room on both meters for the cells to fill.
        Game.Press("leftShift", 120);
        float shield = jet.ShieldHealth, energy = jet.MeterLevel;

        Vector3 ahead = jet.transform.position + jet.transform.forward * 2f;
        // Both cells placed 2 ahead are collected within 2 frames, adding 25 shield and 0.25
        // energy.
        GameObject shieldCell = Pickup("Shield Cell", ahead), energyCell = Pickup("Energy Cell", ahead);
        Host.Frames(2);
        Assert.False(shieldCell.activeSelf);
        Assert.False(energyCell.activeSelf);
        Assert.InRange(jet.ShieldHealth - shield, 25f, 25.1f);
        Assert.Equal(energy + 0.25f, jet.MeterLevel, 3);

        // This shot hits only JetLayer for 10 damage and is fired from 30 ahead straight back at
        // the jet.
        GameObject prefab = Host.MakePrefab("Enemy Shot", p =>
        {
            GameScenes.Add<Rigidbody>(p, "useGravity", false);
            GameScenes.Add<SphereCollider>(p, "radius", 0.5f, "isTrigger", true);
            GameScenes.Add<EnemyProjectile>(p, "damage", 10f, "destroyAfter", 5f, "speed", 100f, "hits", (LayerMask)(1 << GameScenes.JetLayer));
        });
        Transform t = jet.transform;
        GameObject shot = Object.Instantiate(prefab, t.position + t.forward * 30f, Quaternion.LookRotation(-t.forward));
        shield = jet.ShieldHealth;
        Host.Frames(30);
        Assert.False(shot.activeSelf);
        Assert.InRange(shield - jet.ShieldHealth, 9f, 10f);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void DeathExplodesOnceAndTheLevelReloadsThreeSecondsLater()
    {
        JetControls jet = Level(false);
        AudioSource explosion = Game.Find<AudioSource>("Explosion");

        // Two 60-point hits exceed the 100 shield. A third hit after death adds no second
        // explosion.
        jet.TakeDamage(60f);
        jet.TakeDamage(60f);
        Assert.True(jet.Dead);
        Vector3 at = jet.transform.position;
        jet.TakeDamage(60f);
        Host.Frame();
        Assert.Single(explosion.played);
        Assert.Equal(at, explosion.transform.position);
        // The jet stays where it died, with its graphics hidden, its collider off and the
        // connection-lost warning up.
        Assert.Equal(at, jet.transform.position);
        TMP_Text warning = Game.Find<TMP_Text>("Warning");
        Assert.True(warning.gameObject.activeSelf);
        Assert.Equal("COMMS ERROR: CONNECTION LOST", warning.text);
        Assert.False(Named("Jet Graphics").activeSelf);
        Assert.False(jet.GetComponent<Collider>().enabled);

        // 170 frames later the same jet is still there. By 185 frames the level has reloaded with
        // a fresh, full-shield jet near the start.
        Host.Frames(170);
        Assert.Same(jet, Game.Find<JetControls>());
        Host.Frames(15);
        JetControls fresh = Game.Find<JetControls>();
        Assert.NotSame(jet, fresh);
        Assert.False(fresh.Dead);
        Assert.Equal(100f, fresh.ShieldHealth);
        Assert.InRange(fresh.transform.position.z, 0f, 20f);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void CameraFollowsWithBoostAndBrakeOffsetsShakesAndWidensWithSpeed()
    {
        JetControls jet = Level();
        Transform cam = Game.Find<FollowCam>().transform;
        Camera camera = cam.GetComponent<Camera>();
        Vector3 Behind() => cam.position - jet.transform.position;
        // The angle between camera and jet forward, near 0 when the camera is settled.
        float Shake() => Vector3.Angle(cam.forward, jet.transform.forward);

        Assert.True(Shake() < 0.05f);
        jet.TakeDamage(10f);
        float shake = 0f;
        // Peak angle over the 15 frames after a 10-point hit.
        for (int i = 0; i < 15; i++)
        {
            Host.Frame();
            shake = Mathf.Max(shake, Shake());
        }
        Assert.True(shake > 0.3f);

        Host.Frames(120);
        Assert.InRange(Behind().y, 1.9f, 2.1f);
        Assert.InRange(Behind().z, -60f, -10f);
        float normal = Behind().z;
        // Field of view widens with speed at 60 + 0.15 per m/s, so 100 m/s gives 75, within 1.
        Assert.InRange(camera.fieldOfView, 60f + 0.15f * jet.Velocity.magnitude - 1f, 60f + 0.15f * jet.Velocity.magnitude + 1f);
        float fov = camera.fieldOfView;

        // Boost lowers the camera to about 1.5, pulls it more than 5 farther back and widens the
        // view by over 3 degrees.
        Game.Key("leftShift", true);
        Host.Frames(120);
        Assert.InRange(Behind().y, 1.45f, 1.6f);
        Assert.True(Behind().z < normal - 5f);
        Assert.True(camera.fieldOfView > fov + 3f);

        // Long braking brings the camera to about 3 up and 7.5 back, with the view near 60.
        Game.Key("leftShift", false);
        Game.Key("leftCtrl", true);
        Host.Frames(300);
        Assert.InRange(Behind().y, 2.9f, 3.1f);
        Assert.InRange(Behind().z, -8.5f, -6.5f);
        Assert.InRange(camera.fieldOfView, 60f, 62f);
        Assert.Equal(0, Host.ErrorCount);
    }
}
