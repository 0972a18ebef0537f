/*
 * Checks enemy and level behaviours one throwaway scene at a time: turrets, the enemy jet, test
 * turrets, the wisp, player trackers, enemy missiles, the tutorial exit, floor snapping and
 * wingtip particles. Scene resets the game, registers the builder under "T" and loads it. The
 * builder assigns captured locals, then the test advances frames and inspects clones, transforms
 * and renderers. Spawned shots are found by their "(Clone)" names and active state. Obstacles on
 * GroundLayer are expected to block, while layer-0 ones are decoys that the masks built from Mask
 * must ignore.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameScenes;

public class EnemyTests
{
    /// <summary>
    /// Only the ground layer's bit. It is passed as the sight, hit, avoidance and snap mask, so
    /// only GroundLayer objects count for them.
    /// </summary>
    const int Mask = 1 << GroundLayer;

    /// <summary>
    /// Reset comes first so each scene starts on a reset host. The builder runs inside LoadScene,
    /// so the locals it assigns are set before the caller's first frame.
    /// </summary>
    static void Scene(Action build)
    {
        Game.Reset();
        Host.RegisterScene("T", build);
        Host.LoadScene("T");
    }

    /// <summary>
    /// Counts only active clones, so shots that were deactivated after a hit or timeout drop out
    /// even though they remain in SceneObjects.
    /// </summary>
    static GameObject[] Active(string prefab) => Host.SceneObjects.Where(g => g.name == prefab + "(Clone)" && g.activeInHierarchy).ToArray();

    static void Near(Vector3 e, Vector3 a) => Assert.True((e - a).magnitude < 0.01f, e + " != " + a);

    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

    static Transform Player(Vector3 at) => Make("Player", null, at).AddComponent<PositionUpdater>().transform;

    static GameObject Ball(string name, Vector3 at, float radius, int layer = 0, Transform parent = null, bool trigger = false) =>
        Add<SphereCollider>(Make(name, parent, at, layer), "radius", radius, "isTrigger", trigger).gameObject;

    /// <summary>
    /// Shot prefab with a gravity-free rigidbody, a 0.5 trigger sphere and an EnemyProjectile that
    /// hits only Mask; the callback adds extras such as the laser's line renderer.
    /// </summary>
    static GameObject Shot(string name, float speed = 100f, float life = 10f, Action<GameObject> more = null) => Host.MakePrefab(name, p =>
    {
        Add<Rigidbody>(p, "useGravity", false);
        Add<SphereCollider>(p, "radius", 0.5f, "isTrigger", true);
        Add<EnemyProjectile>(p, "speed", speed, "destroyAfter", life, "hits", Mask);
        more?.Invoke(p);
    });

    /// <summary>
    /// A 100 by 100 terrain, 10 high, offset by -50 so it spans -50 to 50 in x and z around the
    /// origin.
    /// </summary>
    static void Ground(float[,] heights)
    {
        GameObject ground = Make("Ground", null, V(-50, 0, -50), GroundLayer);
        ground.AddComponent<Terrain>().terrainData = new TerrainData { size = V(100, 10, 100), heights = heights };
        ground.AddComponent<TerrainCollider>();
    }

    [Fact]
    public void TurretFiresPooledShotsAtThePlayerOnlyInSightRangeAndViewAngle()
    {
        GameObject wall = null;
        Transform player = null;
        Scene(() =>
        {
            player = Player(V(0, 0, 100));
            MakePooler("Turret Projectile Pooler", Shot("Shot"), 2);
            // The GroundLayer wall sits between turret and player and blocks sight; the layer-0
            // crate on the same line must not.
            wall = Ball("Wall", V(0, 0, 50), 5, GroundLayer);
            Ball("Crate", V(0, 0, 30), 5);
            GameObject turret = Make("Turret");
            Add<PlayerTracking>(turret, "speed", 0f, "turningSpeed", 0f, "avoidanceRadius", -1f);
            Add<TurretScript>(turret, "shotTimer", 0.5f, "blocksLineOfSight", Mask, "range", 300f);
        });
        Host.Frames(60);
        Assert.Empty(Active("Shot"));
        // With sight clear, the checks at 28, 36 and 68 frames bracket the first shot and the next
        // one on the 0.5 shotTimer.
        wall.SetActive(false);
        Host.Frames(28);
        Assert.Empty(Active("Shot"));
        Host.Frames(8);
        Assert.Single(Active("Shot"));
        Host.Frames(32);
        Assert.Equal(2, Active("Shot").Length);

        // First far to the side, then at z 400 past the 300 range: neither position adds a shot.
        player.position = V(100, 0, 50);
        Host.Frames(60);
        player.position = V(0, 0, 400);
        Host.Frames(60);
        Assert.Equal(2, Active("Shot").Length);

        // Back in view, the last active shot points from the turret at the player and lies on that
        // direction, measured from the spawn point (0,0,5).
        player.position = V(30, 0, 200);
        Host.Frames(36);
        GameObject shot = Active("Shot").Last();
        Near(player.position.normalized, shot.transform.forward);
        Near(player.position.normalized, (shot.transform.position - V(0, 0, 5)).normalized);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void EnemyJetFiresFighterShotsAndAMissileAfterItsLockOnTime()
    {
        GameObject wall = null;
        Scene(() =>
        {
            // The wall at (0,25,50) lies exactly halfway along the line from the jet at the origin
            // to the player at (0,50,100).
            Player(V(0, 50, 100));
            MakePooler("Turret Projectile Pooler", Shot("Turret Shot"), 1);
            MakePooler("Fighter Projectile Pooler", Shot("Shot"), 1);
            // An empty missile prefab never moves, so a fired missile keeps its spawn position and
            // rotation for the checks.
            MakePooler("Fighter Missile Pooler", Host.MakePrefab("Missile"), 1);
            wall = Ball("Wall", V(0, 25, 50), 5, GroundLayer);
            GameObject jet = Make("Enemy Jet");
            Add<PlayerTracking>(jet, "speed", 0f, "turningSpeed", 0f, "avoidanceRadius", -1f);
            Add<JetBehavior>(jet, "shotTimer", 0.5f, "missileLockOnTime", 1f, "blocksLineOfSight", Mask);
        });
        Host.Frames(90);
        Assert.Empty(Active("Shot").Concat(Active("Missile")));
        // Once sight returns, shots follow the 0.5 shotTimer and the missile waits for the 1
        // second lock-on: one shot and no missile at 55 frames, then two shots and one missile at
        // 70.
        wall.SetActive(false);
        Host.Frames(55);
        Assert.Equal((1, 0), (Active("Shot").Length, Active("Missile").Length));
        Host.Frames(15);
        Assert.Equal(2, Active("Shot").Length);
        Transform missile = Assert.Single(Active("Missile")).transform;
        Near(V(0, 0, 5), missile.position);
        Near(V(0, 50, 100).normalized, missile.forward);
        Assert.Empty(Active("Turret Shot"));
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void TestTurretShotsFlyAlongTheirForwardUntilTheirLifetimeOrAHitOnTheirMask()
    {
        Scene(() =>
        {
            GameObject shot = Shot("Shot", 60f, 1f);
            foreach (float x in new[] { 0f, 100f })
            {
                GameObject turret = Make("Test Turret", null, V(x, 0, 0));
                Add<TestTurret>(turret, "projectile", shot, "fireInterval", 0.5f, "firePosition", Make("Muzzle", turret.transform, V(0, 0, 3)).transform);
            }
            // The left turret's shots fly through the layer-0 cloud in front of it; the
            // GroundLayer wall stops the right turret's shots.
            Ball("Cloud", V(0, 0, 20), 2);
            Ball("Wall", V(100, 0, 20), 2, GroundLayer);
        });
        Host.Frames(25);
        Assert.Empty(Active("Shot"));
        Host.Frames(30);
        // Both turrets have fired once, but the right one's shot has already hit the wall, so one
        // of two clones is active, flying along +z.
        GameObject first = Assert.Single(Active("Shot"));
        Assert.Equal((2, Vector3.forward), (Host.SceneObjects.Count(g => g.name == "Shot(Clone)"), first.transform.forward));
        Assert.InRange(first.transform.position.z, 24f, 30f);
        // By 100 frames the first shot's 1 second life is over and six clones exist; both that are
        // still active belong to the left turret at x 0.
        Host.Frames(45);
        Assert.False(first.activeSelf);
        Assert.Equal(6, Host.SceneObjects.Count(g => g.name == "Shot(Clone)"));
        Assert.Equal(2, Active("Shot").Count(s => s.transform.position.x == 0));
        Assert.Equal(0, Host.ErrorCount);

        // a pooled shot stopped by a hit lives its whole lifetime when handed out again
        Pooler pool = null;
        Scene(() =>
        {
            pool = MakePooler("Shot Pooler", Shot("Pooled Shot", 60f, 1f), 1);
            Ball("Wall", V(0, 0, 30), 2, GroundLayer);
        });
        GameObject pooled = pool.Get();
        Host.Frames(30);
        Assert.False(pooled.activeSelf);
        Assert.Same(pooled, pool.Get());
        // Lifted clear of the wall, the reused shot can only be ended by its lifetime during the
        // next 50 frames.
        pooled.transform.position = V(0, 50, 0);
        Host.Frames(50);
        Assert.True(pooled.activeSelf);
    }

    [Fact]
    public void WispLocksOnWithItsPointerFiresALaserCoolsDownAndLosingSightResetsIt()
    {
        Transform player = null, wisp = null;
        GameObject wall = null;
        Scene(() =>
        {
            player = Player(V(0, 0, 200));
            MakePooler("Laser Projectile Pooler", Shot("Laser", 100f, 5f, p => p.AddComponent<LineRenderer>().gameObject.AddComponent<LaserBeamUpdater>()), 1);
            wall = Ball("Wall", V(0, 0, 40), 3, GroundLayer);
            wall.SetActive(false);
            GameObject w = Make("Wisp");
            wisp = Add<PlayerTracking>(w, "avoidanceRadius", -1f).transform;
            w.AddComponent<LineRenderer>().enabled = false;
            Add<WhispShooting>(w, "range", 100f, "chargeTime", 1f, "coolDownTime", 1f, "blocksLineOfSight", Mask);
        });
        LineRenderer pointer = wisp.GetComponent<LineRenderer>();
        Host.Frames(60);
        Assert.True(!pointer.enabled && Mathf.Abs(wisp.position.z - 10f) < 0.5f);

        // At z 60 the player is inside the 100 range. A frame later the pointer spans from wisp to
        // player and the wisp holds still.
        player.position = V(0, 0, 60);
        Host.Frame();
        Vector3 held = wisp.position;
        Assert.Equal((true, held, player.position), (pointer.enabled, pointer.GetPosition(0), pointer.GetPosition(1)));
        wall.SetActive(true);
        Host.Frames(10);
        Assert.True(!pointer.enabled && wisp.position.z > held.z + 1f);

        // Charging counts from the frame sight returns. 55 frames of holding with the pointer on
        // fall short of the 1 second chargeTime; 65 frames pass it.
        wall.SetActive(false);
        Host.Frame();
        held = wisp.position;
        Host.Frames(55);
        Assert.True(pointer.enabled && held == wisp.position);
        Assert.Empty(Active("Laser"));
        Host.Frames(10);
        GameObject laser = Assert.Single(Active("Laser"));
        LineRenderer beam = laser.GetComponent<LineRenderer>();
        // The beam runs from 5 ahead of the held spot to the laser's moving position, and the
        // pointer turns off once the laser fires.
        Near(held + V(0, 0, 5), beam.GetPosition(0));
        Assert.Equal(laser.transform.position, beam.GetPosition(1));
        Assert.True(laser.transform.position.z > held.z + 6f && !pointer.enabled);
        Host.Frames(50);
        Assert.False(pointer.enabled);
        Host.Frames(15);
        Assert.True(pointer.enabled);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void TrackerTurnsTowardThePlayerAndBendsAwayFromObstaclesOnItsMask()
    {
        PlayerTracking turner = null, avoider = null, ignorer = null;
        Scene(() =>
        {
            Player(V(0, 0, 1000));
            turner = Add<PlayerTracking>(Make("Turner", null, V(0, -100, 0)), "avoidanceRadius", -1f);
            turner.transform.rotation = Quaternion.Euler(0, 90, 0);
            avoider = Add<PlayerTracking>(Make("Avoider"), "avoidanceMask", Mask);
            Ball("Rock", V(-2, 0, 22), 5, GroundLayer);
            ignorer = Add<PlayerTracking>(Make("Ignorer", null, V(0, 50, 0)), "avoidanceMask", Mask);
            Ball("Cloud", V(-2, 50, 22), 5);
        });
        Host.Frames(30);
        // In 30 frames Turner turns 28 to 29.5 degrees from +x, leaving about 90 - 29 = 61 degrees
        // to the player, and moves just under 5 units.
        Assert.InRange(Vector3.Angle(Vector3.right, turner.transform.forward), 28f, 29.5f);
        Assert.InRange(turner.GetAngleToPlayer(), 58f, 63f);
        Assert.InRange((turner.transform.position - V(0, -100, 0)).magnitude, 4.9f, 5f);
        // Avoider bends to +x, away from the rock at x -2; Ignorer faces only a layer-0 cloud and
        // keeps flying straight.
        Assert.True(avoider.transform.forward.x > 0.1f);
        Assert.Equal(0f, ignorer.transform.forward.x, 3);
    }

    static EnemyMissile Missile(string name, Vector3 at)
    {
        GameObject go = Add<Rigidbody>(Ball(name, at, 1), "useGravity", false).gameObject;
        return Add<EnemyMissile>(go, "speed", 20f, "turningSpeed", 3f, "avoidanceRadius", -1f, "hits", Mask, "destroyAfter", 3f);
    }

    [Fact]
    public void EnemyMissileHomesAndExplodesOnlyOnItsMaskElseItsLifetimeEnds()
    {
        EnemyMissile hitter = null, misser = null;
        Scene(() =>
        {
            Player(V(0, 0, 100));
            Ball("Wall", V(0, 0, 40), 5, GroundLayer);
            Ball("Cloud", V(0, 20, 35), 5);
            hitter = Missile("Hitter", Vector3.zero);
            hitter.transform.rotation = Quaternion.Euler(0, 90, 0);
            misser = Missile("Misser", V(0, 30, 0));
        });
        Host.Frames(30);
        Assert.True(Vector3.Angle(Vector3.forward, hitter.transform.forward) < 10f);
        Host.Frames(120);
        Assert.False(hitter.gameObject.activeSelf);
        // A distance under 6.1 from the cloud centre means the radius-1 missile overlaps the
        // radius-5 cloud, yet it stays active.
        Assert.True(misser.gameObject.activeSelf && Vector3.Distance(misser.transform.position, V(0, 20, 35)) < 6.1f);
        // By 190 frames its 3 second life is over; once re-enabled, it stays active for at least a
        // frame.
        Host.Frames(40);
        Assert.False(misser.gameObject.activeSelf);
        misser.gameObject.SetActive(true);
        Host.Frame();
        Assert.True(misser.gameObject.activeSelf);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void TutorialExitLoadsItsSceneOnlyWhenTheJetLayerEnters()
    {
        Transform jet = null, other = null;
        Scene(() =>
        {
            GameObject exit = Ball("Exit", Vector3.zero, 5, 0, null, true);
            exit.AddComponent<SceneLoader>();
            Add<TutorialExitTrigger>(exit, "sceneNameToLoad", "Next");
            other = Add<Rigidbody>(Ball("Other", V(0, 0, 50), 1), "useGravity", false).transform;
            jet = Add<Rigidbody>(Ball("Jet", V(0, 0, -50), 1, JetLayer), "useGravity", false).transform;
        });
        Host.RegisterScene("Next", () => Make("Next Thing"));
        // A layer-0 body inside the radius-5 trigger leaves "T" loaded; only the JetLayer body
        // makes the exit replace it with "Next".
        other.position = V(0, 0, 2);
        Host.Frames(3);
        Assert.Equal(new[] { "T" }, Host.LoadedScenes);
        jet.position = V(0, 0, -2);
        Host.Frames(2);
        Assert.Equal(new[] { "Next" }, Host.LoadedScenes);
    }

    [Fact]
    public void FloorSnappingSitsOnTheMaskedGroundAlongItsNormal()
    {
        Transform a = null, b = null;
        Scene(() =>
        {
            // Heights rise from 0 to 1 along z only. At the centre the surface is 0.5 * 10 = 5 and
            // climbs 10 over 100 units, giving the normal (0, 1, -0.1) normalised.
            Ground(new float[,] { { 0, 0 }, { 1, 1 } });
            a = Add<FloorSnapping>(Make("A", null, V(0, 20, 0)), "snapTo", Mask, "raycastDistance", 50f).transform;
            // The layer-0 ledge under B is not on snapTo, so B also lands on the terrain at 5,
            // with up left as +y because it does not match the normal.
            Ball("Ledge", V(20, 10, 0), 2);
            b = Add<FloorSnapping>(Make("B", null, V(20, 20, 0)), "snapTo", Mask, "raycastDistance", 50f, "matchSurfaceNormal", false).transform;
        });
        Host.Frames(2);
        Near(V(0, 5, 0), a.position);
        Near(V(0, 1, -0.1f).normalized, a.up);
        Near(V(20, 5, 0), b.position);
        Assert.Equal(Vector3.up, b.up);
    }

    [Fact]
    public void WingtipParticlesPlayOverTheGroundOrAColliderAndStopWhenClear()
    {
        Transform jet = null;
        ParticleSystem particles = null;
        Scene(() =>
        {
            Ground(new float[2, 2]);
            Ball("Rock", V(100, -3, 0), 2);
            jet = Add<Rigidbody>(Make("Jet", null, default, JetLayer), "useGravity", false).transform;
            GameObject tip = Ball("Wingtip", V(6, 0, 0), 3, JetLayer, jet, true);
            particles = Make("Particles", tip.transform).AddComponent<ParticleSystem>();
            Add<WingtipTrigger>(tip, "particles", particles);
        });
        // At (0,2,0) the radius-3 tip at (6,2,0) reaches the ground and the particles sit at
        // (6,0,0). At (94,0,0) the tip at (100,0,0) overlaps the rock beyond the terrain, and they
        // sit on its top at (100,-1,0). Ten units higher, nothing is in reach.
        foreach (Vector3 at in new[] { V(0, 2, 0), V(94, 0, 0) })
        {
            jet.position = at;
            Host.Frame(0.02f);
            Assert.True(particles.isPlaying);
            Near(at.x == 0 ? V(6, 0, 0) : V(100, -1, 0), particles.transform.position);
            jet.position = at + V(0, 10, 0);
            Host.Frame(0.02f);
            Assert.False(particles.isPlaying);
        }
        // With the ground raised to 5 and the tip at (6,7,0) reaching down to 4, the particles
        // move to the ground surface at (6,5,0).
        GameObject.Find("Ground").transform.position = V(-50, 5, -50);
        jet.position = V(0, 7, 0);
        Host.Frame(0.02f);
        Near(V(6, 5, 0), particles.transform.position);
        Assert.Equal(0, Host.ErrorCount);
    }
}
