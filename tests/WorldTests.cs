/*
 * Scene-level tests build small game worlds in code, run them frame by frame and check spawning,
 * boss phases, leg stepping, missile grids, item drops, generated meshes and transform helpers.
 * Almost every test passes a build callback to Scene, which resets the game and loads that
 * callback as a fresh scene. The test then reads back the objects that the callback captured into
 * locals. Time advances only through Host.Frame and Host.Frames. Most tests end by checking that
 * Host.ErrorCount is still zero, so any error logged during the run fails the test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static GameScenes;

public class WorldTests
{
    /// <summary>
    /// The build callback runs while the scene named "T" loads. That is why the locals it assigns
    /// can be read as soon as Scene returns. Game.Reset comes first so that state from an earlier
    /// test does not carry over.
    /// </summary>
    static void Scene(Action build)
    {
        Game.Reset();
        Host.RegisterScene("T", build);
        Host.LoadScene("T");
    }

    /// <summary>
    /// Pooled copies carry Unity's "(Clone)" suffix. Filtering on activeInHierarchy leaves out
    /// instances that are sitting idle in a pool.
    /// </summary>
    static List<GameObject> Active(string prefab) => Host.SceneObjects.Where(g => g.name == prefab + "(Clone)" && g.activeInHierarchy).ToList();

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) => Assert.True((expected - actual).magnitude < tolerance, expected + " != " + actual);

    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

    /// <summary>
    /// Reads GameInfo's own tally per enemy type, which the tests compare against the count of
    /// visible objects.
    /// </summary>
    static int Count(EnemyType type) => GameInfo.Instance.GetEnemiesActive(type);

    static Vector3 Min(Vector3[] v) => V(v.Min(p => p.x), v.Min(p => p.y), v.Min(p => p.z));

    static Vector3 Max(Vector3[] v) => V(v.Max(p => p.x), v.Max(p => p.y), v.Max(p => p.z));

    [Fact]
    public void SpawnerKeepsItsMinimumActiveAtPointsInsideTheDistanceWindow()
    {
        // With the player at x=1000, the points lie 50, 500 and 1500 units away. Only Good falls
        // inside the 100 to 1000 spawn window.
        SpawnPoint near = null, good = null, far = null;
        Scene(() =>
        {
            Make("Player", null, V(1000, 0, 0)).AddComponent<PositionUpdater>();
            near = Make("Near", null, V(1050, 0, 0)).AddComponent<SpawnPoint>();
            good = Make("Good", null, V(1500, 0, 0)).AddComponent<SpawnPoint>();
            far = Make("Far", null, V(-500, 0, 0)).AddComponent<SpawnPoint>();
            GameObject wisp = Host.MakePrefab("Wisp", p => Add<TestShootable>(p, "maxHealth", 2, "type", EnemyType.wisp));
            Add<EnemySpawner>(Make("Spawner"), "minSpawnDistance", 100f, "maxSpawnDistance", 1000f, "spawnTime", 100f,
                "minEnemiesActive", 2, "enemyPooler", MakePooler("Wisp Pooler", wisp, 3), "type", EnemyType.wisp);
        });
        Host.Frame();
        // All wisps later appear at Good, the only point inside the window, even though this check
        // expects CanSpawn to be false there.
        Assert.True(near.CanSpawn && far.CanSpawn && !good.CanSpawn);
        Host.Frames(200);
        // After 200 frames only one of the two minimum wisps is out. After 20 more frames the
        // second one has arrived.
        Assert.Single(Active("Wisp"));
        Host.Frames(20);
        List<GameObject> wisps = Active("Wisp");
        Assert.Equal(2, Count(EnemyType.wisp));
        Assert.All(wisps, w => Assert.Equal(good.transform.position, w.transform.position));

        TestShootable first = wisps[0].GetComponent<TestShootable>();
        // maxHealth is 2, so the second shot takes this wisp out, and the tally falls from 2 to 1.
        first.OnShot(Vector3.zero);
        first.OnShot(Vector3.zero);
        Assert.Equal(1, Count(EnemyType.wisp));
        // The spawner brings the count back up to minEnemiesActive, reusing the pooled wisp that
        // was shot down.
        Host.Frames(220);
        Assert.Equal(2, Active("Wisp").Count);
        // the shot-down wisp is handed out again at full health
        first.OnShot(Vector3.zero);
        Assert.True(first.gameObject.activeSelf);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void ASpawnPointBuiltBeforeTheScenesGameInfoStaysRegisteredWithIt()
    {
        GameObject point = null;
        GameInfo info = null;
        Scene(() =>
        {
            // The SpawnPoint is added before any GameInfo exists in the scene. The asserts expect
            // it to be registered anyway once the scene's GameInfo is created.
            point = Make("Point");
            point.AddComponent<SpawnPoint>();
            info = Make("Game Info").AddComponent<GameInfo>();
        });
        Assert.Same(info, GameInfo.Instance);
        Assert.Equal(new[] { point }, info.GetEnemySpawnPoints());
    }

    [Fact]
    public void TimedSpawnsWaitForTheDelayThenTheSpawnTimeWithNoMaximumDistance()
    {
        Scene(() =>
        {
            // The player sits 5050 units from the point. A maxSpawnDistance of -1 lets the spawn
            // happen at that range.
            Make("Player", null, V(0, 0, -5000)).AddComponent<PostionUpdater>();
            Make("Point", null, V(0, 0, 50)).AddComponent<SpawnPoint>();
            GameObject jet = Host.MakePrefab("Enemy Jet", p => Add<TestShootable>(p, "type", EnemyType.jet));
            Add<EnemySpawner>(Make("Spawner"), "maxSpawnDistance", -1f, "spawnTime", 1f, "spawnDelay", 2f,
                "enemyPooler", MakePooler("Jet Pooler", jet, 1), "type", EnemyType.jet);
        });
        // The two frame counts bracket the moment when spawnDelay plus spawnTime (2 + 1) has
        // passed. There is no jet at 170 frames and exactly one at 190.
        Host.Frames(170);
        Assert.Empty(Active("Enemy Jet"));
        Host.Frames(20);
        Assert.Equal(V(0, 0, 50), Assert.Single(Active("Enemy Jet")).transform.position);
        Assert.Equal(1, Count(EnemyType.jet));
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void BossAppearsWhenEveryObjectiveIsGoneAndTheDoorOpens()
    {
        GameObject boss = null, tower = null, relay = null;
        DoorOpen door = null;
        Scene(() =>
        {
            boss = Make("Boss");
            boss.SetActive(false);
            door = Add<DoorOpen>(Make("Door", null, V(0, 0, 50)), "moveDirection", V(0, 10, 0), "timeToAnimate", 1f, "curve", Curve(0, 0, 1, 1));
            door.enabled = false;
            GameObject manager = Make("Objectives");
            // The manager watches its children Tower and Relay. The boss stays hidden until both
            // of them are inactive.
            Add<LevelObjectiveManager>(manager, "boss", boss);
            tower = Make("Tower", manager.transform);
            Add<TestShootable>(tower, "maxHealth", 2);
            Add<OnDestoryEnable>(tower, "toBeEnabled", new List<MonoBehaviour> { door });
            relay = Make("Relay", manager.transform);
        });
        Host.Frame();
        TestShootable shootable = tower.GetComponent<TestShootable>();
        shootable.OnShot(Vector3.zero);
        Assert.True(tower.activeSelf && !door.enabled);
        // The second hit uses up maxHealth 2. The tower turns off and OnDestoryEnable switches the
        // door on, but Relay is still standing, so the boss stays off.
        shootable.OnShot(Vector3.zero);
        Assert.True(!tower.activeSelf && door.enabled && !boss.activeSelf);
        Host.Frames(30);
        // After 30 frames the one-second animation toward +10 in y is partway done, so y is
        // expected to fall between 3 and 7.
        Assert.InRange(door.transform.position.y, 3f, 7f);

        relay.SetActive(false);
        Assert.True(boss.activeSelf);
        Host.Frames(45);
        // By now the animation has finished at its full offset, and the door has disabled itself.
        Assert.Equal(V(0, 10, 50), door.transform.position);
        Assert.False(door.enabled);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void KaijuWandersInItsArenaAndItsPartsBringThePhasesAndItsDeath()
    {
        Kaiju kaiju = null;
        WhispShooting laser = null;
        MissileLauncherArea launcher = null;
        // Each of the four parts has one hit point. Killing them one by one leaves 3/4, 2/4, 1/4
        // and 0 of them standing, and the asserts below follow the phase thresholds 0.8 and 0.5.
        BossPart[] parts = new BossPart[4];
        Scene(() =>
        {
            Make("Player", null, V(0, 0, 2000)).AddComponent<PositionUpdater>();
            MakePooler("Laser Projectile Pooler", Host.MakePrefab("Laser"), 1);
            MakePooler("Enemy Missile Pooler", Host.MakePrefab("Enemy Missile"), 1);
            BossArena arena = Add<BossArena>(Make("Arena"), "radius", 50f);
            GameObject body = Make("Kaiju");
            kaiju = body.AddComponent<Kaiju>();
            GameObject head = Make("Head", body.transform, V(0, 20, 0));
            head.AddComponent<LineRenderer>();
            Add<PlayerTracking>(head, "speed", 0f, "avoidanceRadius", -1f);
            laser = Add<WhispShooting>(head, "range", 100f);
            launcher = Add<MissileLauncherArea>(Make("Launcher", body.transform), "launchPoints", new Vector2Int(2, 2), "range", 100f);
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = Add<BossPart>(Make("Part " + i, body.transform), "maxHealth", 1, "boss", kaiju);
            }
            Set(kaiju, "phase2Threshold", 0.8f, "phase3Threshold", 0.5f, "arena", arena, "phase1MoveSpeed", 10f, "phase2MoveSpeed", 20f,
                "phase3MoveSpeed", 30f, "maxTurnSpeed", 2f, "wanderSphereDist", 20f, "wanderSphereRadius", 10f, "wanderRate", 0.3f, "maxAccel", 20f,
                "laserSource", laser, "missileLaunchers", new[] { launcher });
        });
        float farthest = 0;
        // Sixty-minute-free wandering for 3600 frames. The farthest distance from the origin must
        // stay between 20 and 75, which is close to the arena's radius of 50.
        for (int i = 0; i < 3600; i++)
        {
            Host.Frame();
            farthest = Mathf.Max(farthest, kaiju.transform.position.magnitude);
        }
        Assert.InRange(farthest, 20f, 75f);
        // In phase 1 neither the laser nor the missile launcher runs.
        Assert.False(laser.enabled || launcher.enabled);
        // heading 355 toward a course of about 6 turns the short way, across north
        kaiju.transform.rotation = Quaternion.Euler(0, 355, 0);
        Host.SetField(kaiju, "velocity", V(1, 0, 10));
        Host.Frame();
        // Heading 355 plus 2 gives the expected 357. This is exactly the maxTurnSpeed of 2, so one
        // frame turns by that limit and wraps past 360 rather than swinging back by 349 degrees.
        Assert.Equal(357f, kaiju.transform.eulerAngles.y, 1);

        // 0.75 is below phase2Threshold 0.8, so phase 2 turns on the laser and raises MaxSpeed to
        // phase2MoveSpeed.
        parts[0].OnShot(Vector3.zero);
        Assert.True(laser.enabled);
        Assert.Equal(20f, kaiju.MaxSpeed);
        Host.Frames(600);
        Assert.True(kaiju.transform.position.z > 30f && kaiju.transform.position.magnitude < 75f);
        // Exactly 0.5 remains here. The asserts expect no phase 3 yet.
        parts[1].OnShot(Vector3.zero);
        Assert.False(launcher.enabled);
        // 0.25 is below 0.5, so phase 3 starts: the launcher comes on and MaxSpeed becomes 30.
        parts[2].OnShot(Vector3.zero);
        Assert.True(launcher.enabled);
        Assert.Equal(30f, kaiju.MaxSpeed);
        Host.Frames(10);
        parts[3].OnShot(Vector3.zero);
        Assert.False(kaiju.gameObject.activeSelf);
        Assert.Equal(0, Host.ErrorCount);
    }

    /// <summary>
    /// Builds one leg with two segments of length 3. Its projector sits 1 unit ahead of the hip in
    /// z. A step starts once the foot lags the projected target by more than legMoveThreshold 2.
    /// </summary>
    static KaijuLeg Leg(Transform body, string name, float x)
    {
        Transform projector = Make(name + " Projector", body, V(x, 0, 1)).transform;
        Transform[] segments = { Make(name + " Thigh").transform, Make(name + " Shin").transform };
        return Add<KaijuLeg>(Make(name, body, V(x, 0, 0)), "targetProjector", projector, "targetTransform", Make(name + " Foot").transform,
            "segmentLengths", new[] { 3f, 3f }, "segmentTransforms", segments, "legMoveThreshold", 2f, "legMoveSpeed", 2f, "legMoveHeight", 2f);
    }

    [Fact]
    public void LegStepsAlongAnArcWhenItsProjectorMovesAndLocksItsPartner()
    {
        Transform body = null;
        KaijuLeg a = null, b = null;
        Scene(() =>
        {
            // The terrain is placed at -500 in x and z, so it spans the origin. Projected feet
            // land at y=0.
            GameObject ground = Make("Ground", null, V(-500, 0, -500));
            ground.AddComponent<Terrain>();
            ground.AddComponent<TerrainCollider>();
            body = Make("Body", null, V(0, 5, 0)).transform;
            a = Leg(body, "A", 0);
            b = Leg(body, "B", 4);
            Set(a, "lockWhenMoving", new[] { b });
            Set(b, "lockWhenMoving", new[] { a });
        });
        Transform footA = Game.Find<Transform>("A Foot"), footB = Game.Find<Transform>("B Foot"), shin = Game.Find<Transform>("A Shin");
        Host.Frame();
        // The foot starts where projector A, at (0,0,1), meets the ground.
        Near(V(0, 0, 1), footA.position);
        // The end of the shin, 3 units along its forward, must reach the foot. This shows the
        // two-segment chain is solved to the target.
        Near(footA.position, shin.position + shin.forward * 3, 0.1f);

        // Moving the body 3 in x puts projector A 3 units from foot A, which is past the threshold
        // of 2.
        body.position += V(3, 0, 0);
        Host.Frame();
        Assert.True(a.Moving && b.Locked && !b.Moving);
        Host.Frames(15);
        // Halfway through the step, the foot is at half the x distance and lifted 1 unit. This
        // checks that the step follows an arc and not a straight line.
        Near(V(1.5f, 1, 1), footA.position, 0.05f);
        Host.Frames(20);
        Near(V(3, 0, 1), footA.position);
        Near(footA.position, shin.position + shin.forward * 3, 0.1f);
        // Once A lands, B's target at x=7 is 3 away from its foot at x=4. B steps while A is
        // locked.
        Assert.True(b.Moving && a.Locked && !a.Moving);
        Host.Frames(40);
        Near(V(7, 0, 1), footB.position);
        Assert.False(a.Locked || b.Moving);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void MissileLauncherFiresItsGridOnceThePlayerStaysInRangeForItsCooldown()
    {
        Transform player = null;
        Scene(() =>
        {
            player = Make("Player", null, V(0, 0, 500)).transform;
            player.gameObject.AddComponent<PositionUpdater>();
            MakePooler("Enemy Missile Pooler", Host.MakePrefab("Enemy Missile"), 2);
            // The launcher is turned 90 degrees about y, so its local x runs along world z and its
            // local z along world x. With margins of 1, the 20-wide side holds 3 points spaced 9
            // apart and the 10-wide side holds 2 points at plus or minus 4.
            Add<MissileLauncherArea>(Make("Launcher", null, V(100, 0, 0)), "launchPoints", new Vector2Int(2, 3), "margins", 1f,
                "range", 200f, "cooldownTime", 1f, "dimensions", new Vector2(10, 20), "yOffset", 2f).transform.rotation = Quaternion.Euler(0, 90, 0);
        });
        // The player starts about 510 units away, which is outside the range of 200.
        Host.Frames(10);
        Assert.Empty(Active("Enemy Missile"));
        player.position = V(100, 0, 50);
        // Now the player is 50 units away. The frame counts bracket the one-second cooldown: no
        // missile at 58 frames, the first ones at 62.
        Host.Frames(58);
        Assert.Empty(Active("Enemy Missile"));
        Host.Frames(4);
        Assert.InRange(Active("Enemy Missile").Count, 1, 2);
        Host.Frames(30);
        List<GameObject> missiles = Active("Enemy Missile");
        Assert.Equal(6, missiles.Count);
        for (int i = 0; i < 6; i++)
        {
            // For i from 0 to 5, i%3 picks x as 91, 100 or 109, and i<3 picks z as +4 or -4. y is
            // always the yOffset of 2.
            Assert.Contains(missiles, m => (m.transform.position - V(91 + 9 * (i % 3), 2, i < 3 ? 4 : -4)).magnitude < 0.01f);
        }
        Assert.All(missiles, m => Near(Vector3.up, m.transform.forward));
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void PacketDropOddsFollowThePlayersHealthOrEnergy()
    {
        GameObject[] crates = new GameObject[3];
        Scene(() =>
        {
            MakePooler("Shield Cell Pooler", Host.MakePrefab("Shield Cell"), 2);
            for (int i = 0; i < crates.Length; i++)
            {
                crates[i] = Make("Crate " + i, null, V(100 * i, 0, 0));
                // Integer division i/2 gives scaling 0, 0 and 1. Minimum chance at value 100 and
                // maximum at value 0 make a lower reading give higher drop odds.
                Add<PacketDrop>(crates[i], "scaling", i / 2, "minPercentDrop", 0f, "maxPercentDrop", 100f,
                    "maxDropChanceValue", 0f, "minDropChanceValue", 100f, "dropItemPoolerName", "Shield Cell Pooler");
            }
        });
        GameInfo info = GameInfo.Instance;
        info.currentHealth = 1;
        info.currentMeter = 0;
        Host.Frame();
        // Crate 0 follows health, which is 1, and drops nothing. Crate 2 follows the meter, which
        // is 0, and drops one cell within 10 units.
        crates[0].SetActive(false);
        Assert.Empty(Active("Shield Cell"));
        crates[2].SetActive(false);
        Assert.InRange((Assert.Single(Active("Shield Cell")).transform.position - crates[2].transform.position).magnitude, 0f, 10f);

        info.currentHealth = 0;
        // With health now 0, crate 1, which is also scaled by health, drops the second cell.
        crates[1].SetActive(false);
        Assert.Equal(2, Active("Shield Cell").Count);
        Assert.Contains(Active("Shield Cell"), c => (c.transform.position - crates[1].transform.position).magnitude <= 10f);
        Assert.Equal(0, Host.ErrorCount);
    }

    // Closed (each edge meets its reverse); faces and vertex normals point away from the centre.
    static void AssertClosedAndOutward(Mesh mesh)
    {
        Vector3[] v = mesh.vertices, n = mesh.normals;
        int[] t = mesh.triangles;
        // The midpoint of the bounding box is used as the inside reference point for both faces
        // and normals.
        Vector3 centre = (Min(v) + Max(v)) / 2;
        List<string> edges = new List<string>();
        for (int i = 0; i < t.Length; i += 3)
        {
            Vector3 a = v[t[i]], b = v[t[i + 1]], c = v[t[i + 2]];
            // The triangle's geometric normal, taken from its winding, must point from the centre
            // out through the triangle's centroid.
            Assert.True(Vector3.Dot(Vector3.Cross(b - a, c - a), (a + b + c) / 3 - centre) > 0);
            // Edges are keyed by position text and not by index. Vertices split at seams with the
            // same position then still pair up.
            edges.AddRange(new[] { a + ">" + b, b + ">" + c, c + ">" + a });
        }
        // Flipping "a>b" to "b>a" must find a matching edge. Every directed edge needs its
        // reverse, so the surface has no holes and the winding is consistent.
        Assert.All(edges, e => Assert.Contains(string.Join(">", e.Split('>').Reverse()), edges));
        Assert.Equal(v.Length, n.Length);
        Assert.All(Enumerable.Range(0, v.Length), i => Assert.True(Vector3.Dot(n[i], v[i] - centre) > 0));
    }

    [Fact]
    public void CylinderAndConeAreClosedFacingOutwardAndMeshCombinerJoinsChildren()
    {
        MeshFilter combined = null;
        GameObject a = null, b = null;
        Scene(() =>
        {
            GameObject root = Make("Combined", null, V(10, 0, 0));
            combined = root.AddComponent<MeshCombiner>().GetComponent<MeshFilter>();
            a = Make("A", root.transform, V(5, 0, 0));
            a.AddComponent<MeshFilter>().mesh = MeshGenerator.Cylinder(1, 2, 8);
            b = Make("B", root.transform, V(0, 3, 0));
            b.AddComponent<MeshFilter>().mesh = MeshGenerator.Cone(1, 1, 8);
        });
        Mesh cylinder = a.GetComponent<MeshFilter>().mesh, cone = b.GetComponent<MeshFilter>().mesh;
        // With 8 segments, the cylinder has 8 bottom and 8 top ring vertices plus 2 cap centres,
        // giving 18. It has 16 side and 16 cap triangles, giving 96 indices. The cone has 8 ring
        // vertices, the apex and the base centre, giving 10 vertices and 16 triangles.
        Assert.Equal((18, 96), (cylinder.vertexCount, cylinder.triangles.Length));
        Assert.Equal((10, 48), (cone.vertexCount, cone.triangles.Length));
        AssertClosedAndOutward(cylinder);
        AssertClosedAndOutward(cone);

        Host.Frame();
        Mesh mesh = combined.mesh;
        // The combined mesh holds 18 + 10 vertices and 96 + 48 indices.
        Assert.Equal((28, 144), (mesh.vertexCount, mesh.triangles.Length));
        // Vertices are written in world space. The cylinder's first vertex sits at its child
        // origin, (10,0,0) + (5,0,0). The cone's vertices start at index 18, at (10,3,0).
        Near(V(15, 0, 0), mesh.vertices[0]);
        Near(V(10, 3, 0), mesh.vertices[18]);
        // After combining, the children are turned off and the root is moved to the origin, so the
        // world-space vertices are not offset twice.
        Assert.True(!a.activeSelf && !b.activeSelf && combined.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, combined.transform.position);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void CubeMeshClosesAUnitCubeFacingOutward()
    {
        Mesh cube = MeshGenerator.Cube();
        Assert.NotNull(cube);
        Vector3[] v = cube.vertices;
        Vector3 min = Min(v);
        Near(Vector3.one, Max(v) - min, 1e-4f);
        for (int i = 0; i < 8; i++)
        {
            // The three low bits of i choose the x, y and z offsets. For example, i=5 gives
            // (1,0,1), so all 8 corners are checked.
            Vector3 corner = min + V(i & 1, (i >> 1) & 1, (i >> 2) & 1);
            Assert.Contains(v, p => (p - corner).magnitude < 1e-4f);
        }
        // 12 triangles, two per face.
        Assert.Equal(36, cube.triangles.Length);
        AssertClosedAndOutward(cube);
    }

    [Fact]
    public void JetDebugArrowRunsFromTheJetAlongItsVelocity()
    {
        // This test uses the full level from Game.StartLevel instead of a built scene, so the jet
        // is found and not made.
        Game.StartLevel();
        JetControls jet = Game.Find<JetControls>();
        Transform debug = Add<JetDebug>(Make("Jet Debug"), "jet", jet, "arrowMaterial", new Material()).transform;
        Host.Frames(10);
        Transform line = debug.GetChild(0), point = debug.GetChild(1);
        Near(jet.transform.position, line.position);
        Near(jet.Velocity.normalized, line.forward);
        // The line's z scale stretches it to the speed, and the point child marks its far end.
        Assert.Equal(jet.Velocity.magnitude, line.localScale.z, 3);
        Near(jet.transform.position + jet.Velocity, point.position);
        Assert.Equal(Color.red, line.GetComponent<MeshRenderer>().material.color);
        Assert.Equal(0, Host.ErrorCount);
    }

    [Fact]
    public void OppositePositionRotationMatchAndUtilitiesWorkOnChosenAxes()
    {
        Transform keeper = null, matcher = null;
        Scene(() =>
        {
            Transform pivot = Make("Pivot").transform, camera = Make("Camera", null, V(3, 0, -4)).transform;
            keeper = Add<MaintainPositionOpposite>(Make("Keeper", null, V(0, 7, 0)), "oppositePosition", camera, "pivot", pivot,
                "distance", 10f, "x", true, "z", true).transform;
            Transform target = Make("Target").transform;
            target.rotation = Quaternion.Euler(-30, 90, 0);
            matcher = Add<RotationMatcher>(Make("Matcher"), "matchY", false, "transformToMatch", target).transform;
        });
        Host.Frame();
        // Camera minus pivot is (3,0,-4), length 5. Going 10 units the other way on the chosen x
        // and z axes gives (-6,0,8), and y stays at 7.
        Near(V(-6, 7, 8), keeper.position);
        // The expected forward keeps the target's 90-degree turn but drops its -30-degree pitch.
        Near(Vector3.right, matcher.forward);
        Assert.Equal("3.14", Utilities.TruncateToStr(3.14159f, 2));
        // The value is cut toward zero and not rounded, and trailing zeros are left off.
        Assert.Equal("-1.9", Utilities.TruncateToStr(-1.99f, 1));
        Assert.Equal("5", Utilities.TruncateToStr(5f, 1));
        // The result fits one factor per signed axis. Positive x takes the first factor (2*10=20)
        // and negative y takes the fourth (-3*40=-120), so the factors pair up as x+, x-, y+, y-,
        // z+, z-.
        Assert.Equal(V(20, -120, 0), Utilities.Scale6(V(2, -3, 0), 10, 20, 30, 40, 50, 60));
        Assert.Equal(new[] { 2, 4, 6 }, new[] { 1, 2, 3 }.Map(x => x * 2));
    }
}
