// The host's part: the Level's enemies, boss and world helpers, built in code from the game's own components with plain values, as a scene file would.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VFX;

public static partial class GameScenes
{
    /// <summary>
    /// Layer for the ground. GroundMask is its bit, 256, and HitsMask adds JetLayer's bit, 64, for
    /// 320; &lt;&lt; binds tighter than |.
    /// </summary>
    public const int GroundLayer = 8;
    private const int GroundMask = 1 << GroundLayer, HitsMask = 1 << JetLayer | 1 << GroundLayer;

    static partial void BuildWorld(JetControls jet, Explosion explosion)
    {
        // With its corner at (-2000, 0, -1000) and 4000 units across, the terrain covers x from
        // -2000 to 2000 and z from -1000 to 3000, reaching from the enemy jet at z -250 to the
        // tutorial exit at z 2600. The 2 by 2 height grid is all zero, so the ground lies flat at
        // y 0.
        GameObject ground = Make("Ground", null, new Vector3(-2000, 0, -1000), GroundLayer);
        ground.AddComponent<Terrain>().terrainData = new TerrainData { size = new Vector3(4000, 600, 4000), heights = new float[2, 2] };
        ground.AddComponent<TerrainCollider>();

        // Pools that the scripts find by name; their prefabs wait inactive until taken.
        GameObject projectile = Host.MakePrefab("Enemy Projectile", p => Projectile(p, 1f, 100f));
        // The turret and fighter pools share one prefab, so their shots are alike: damage 1, speed
        // 100.
        MakePooler("Turret Projectile Pooler", projectile, 8);
        MakePooler("Fighter Projectile Pooler", projectile, 8);
        // Lasers double both values, damage 2 and speed 200, and also get a LineRenderer and a
        // LaserBeamUpdater.
        MakePooler("Laser Projectile Pooler", Host.MakePrefab("Laser", p =>
        {
            Projectile(p, 2f, 200f);
            p.AddComponent<LineRenderer>();
            p.AddComponent<LaserBeamUpdater>();
        }), 4);
        GameObject missile = Host.MakePrefab("Enemy Missile", p =>
        {
            Add<Rigidbody>(p, "useGravity", false);
            Add<SphereCollider>(p, "radius", 1f);
            // Enemy missiles hit both the jet and the ground through HitsMask.
            Add<EnemyMissile>(p, "speed", 60f, "hits", HitsMask, "destroyAfter", 6f);
            p.SetActive(false);
        });
        // Both missile pools share this one prefab, which its builder leaves inactive.
        MakePooler("Fighter Missile Pooler", missile, 2);
        MakePooler("Enemy Missile Pooler", missile, 4);
        // The foreach variable is fresh on each pass, so each lambda tags its prefab with its own
        // cell name. The pooler names made here are the strings that Enemy and Wisp pass as
        // dropPooler.
        foreach (string cell in new[] { "Shield Cell", "Energy Cell" })
        {
            MakePooler(cell + " Pooler", Host.MakePrefab(cell, p =>
            {
                p.tag = cell;
                Add<SphereCollider>(p, "radius", 4f, "isTrigger", true);
                p.SetActive(false);
            }), 2);
        }

        // Enemies beside the jet's path: a turret on a tower snapped to the ground, a wisp, an enemy jet behind, a test turret ahead.
        GameObject tower = Make("Turret Tower", null, new Vector3(40, 5, 400));
        // FloorSnapping gets only the ground's bit, so it snaps the tower to the terrain.
        Add<FloorSnapping>(tower, "snapTo", GroundMask);
        // The turret is a child of the tower, so it sits 60 above wherever the tower ends up. A
        // yaw of 186 turns it back toward the jet's start.
        GameObject turret = Enemy(Make("Turret", tower.transform, new Vector3(0, 60, 0)), EnemyType.turret, explosion, "Shield Cell Pooler");
        turret.transform.rotation = Quaternion.Euler(-6, 186, 0);
        Add<PlayerTracking>(turret, "speed", 0f, "avoidanceRadius", -1f);
        Add<TurretScript>(turret, "shotTimer", 1f, "blocksLineOfSight", GroundMask);

        Wisp(Make("Wisp", null, new Vector3(-40, 60, 350)), explosion).transform.rotation = Quaternion.Euler(-6, 174, 0);

        // Starts behind and above the jet's spawn, at z -250.
        GameObject enemyJet = Enemy(Make("Enemy Jet", null, new Vector3(-150, 130, -250)), EnemyType.jet, explosion, "Shield Cell Pooler");
        Add<PlayerTracking>(enemyJet, "speed", 50f, "avoidanceMask", GroundMask);
        Add<JetBehavior>(enemyJet, "shotTimer", 0.5f, "blocksLineOfSight", GroundMask);

        // Placed 700 ahead and turned 180 to face the jet's spawn. It fires the shared projectile
        // prefab directly rather than through a pool, from a muzzle 3 units in front of it.
        GameObject testTurret = Make("Test Turret", null, new Vector3(0, 98.5f, 700));
        testTurret.transform.rotation = Quaternion.Euler(0, 180, 0);
        testTurret.AddComponent<MeshRenderer>();
        Add<TestTurret>(testTurret, "projectile", projectile, "fireInterval", 1f, "firePosition", Make("Test Turret Muzzle", testTurret.transform, new Vector3(0, 0, 3)).transform);

        // The prefab is built by the same Wisp method as the scene's wisp and then deactivated, so
        // the Wisp Pooler's two copies wait inactive for the spawner.
        GameObject wispPrefab = Host.MakePrefab("Spawned Wisp", p => Wisp(p, explosion).SetActive(false));
        Add<EnemySpawner>(Make("Enemy Spawner"), "minEnemiesActive", 2, "enemyPooler", MakePooler("Wisp Pooler", wispPrefab, 2), "type", EnemyType.wisp);
        // Three spawn points: two to the sides at z 700 and one higher at z 900.
        foreach (Vector3 point in new[] { new Vector3(300, 150, 700), new Vector3(-300, 150, 700), new Vector3(0, 250, 900) })
        {
            Make("Spawn Point", null, point).AddComponent<SpawnPoint>();
        }

        // Objectives on the jet's path; shooting the radar opens the hangar door, and when both are gone the boss appears.
        GameObject objectives = Make("Level Objectives", null, new Vector3(0, 100, 1100));
        // BuildBoss runs as an argument, so the manager receives the arena already deactivated.
        // The radar at local -100 sits at world z 1000, and the reactor at +100 sits at z 1200.
        Add<LevelObjectiveManager>(objectives, "boss", BuildBoss(explosion));
        GameObject radar = Shootable<TestShootable>(Make("Objective Radar", objectives.transform, new Vector3(0, 0, -100)), 8f, EnemyType.none, explosion).gameObject;
        Shootable<TestShootable>(Make("Objective Reactor", objectives.transform, new Vector3(0, 0, 100)), 8f, EnemyType.none, explosion);
        GameObject door = Make("Hangar Door", null, new Vector3(60, 15, 1150));
        Add<SphereCollider>(door, "radius", 10f);
        // DoorOpen starts disabled and is handed to OnDestoryEnable on the radar. The door moves
        // by (0, 30, 0) along a straight curve from 0 to 1.
        DoorOpen opening = Add<DoorOpen>(door, "moveDirection", new Vector3(0, 30, 0), "curve", Curve(0, 0, 1, 1));
        opening.enabled = false;
        Add<OnDestoryEnable>(radar, "toBeEnabled", new List<MonoBehaviour> { opening });

        // World helpers.
        GameObject sun = Make("Sun");
        sun.AddComponent<MeshRenderer>();
        // Keeps the sun 2000 units from the objectives, on the far side from the jet, in x and z.
        Add<MaintainPositionOpposite>(sun, "oppositePosition", jet.transform, "pivot", objectives.transform, "distance", 2000f, "x", true, "z", true);
        GameObject radio = Make("Radio Tower", null, new Vector3(-80, 0, 300));
        radio.AddComponent<MeshCombiner>();
        Make("Radio Mast", radio.transform).AddComponent<MeshFilter>().mesh = MeshGenerator.Cylinder(2, 40, 8);
        Make("Radio Tip", radio.transform, new Vector3(0, 40, 0)).AddComponent<MeshFilter>().mesh = MeshGenerator.Cone(3, 10, 8);
        // Runs after both pieces have meshes and tips every MeshFilter under the tower -90 about
        // x. The tip is placed 40 up, the same 40 passed to Cylinder.
        foreach (MeshFilter piece in radio.GetComponentsInChildren<MeshFilter>())
        {
            piece.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        }
        Add<JetDebug>(Make("Jet Debug"), "jet", jet, "arrowMaterial", new Material());
        // One trigger on each side, 6 units out. As children of the jet on JetLayer, they move
        // with it.
        foreach (float x in new[] { -6f, 6f })
        {
            GameObject tip = Make(x < 0 ? "Left Wingtip" : "Right Wingtip", jet.transform, new Vector3(x, 0, 0), JetLayer);
            Add<SphereCollider>(tip, "radius", 3f, "isTrigger", true);
            Add<WingtipTrigger>(tip, "particles", Make(tip.name + " Particles", tip.transform).AddComponent<ParticleSystem>());
        }
        // 2600 ahead of the spawn. Its TutorialExitTrigger names "Level", the scene being built
        // here.
        GameObject exit = Make("Tutorial Exit", null, new Vector3(0, 100, 2600));
        Add<SphereCollider>(exit, "radius", 30f, "isTrigger", true);
        exit.AddComponent<SceneLoader>();
        Add<TutorialExitTrigger>(exit, "sceneNameToLoad", "Level");
    }

    private static void Projectile(GameObject p, float damage, float speed)
    {
        // Shared body for both projectile prefabs: no gravity, a trigger sphere of radius 1, and
        // an EnemyProjectile with destroyAfter 5 that hits through HitsMask.
        Add<Rigidbody>(p, "useGravity", false);
        Add<SphereCollider>(p, "radius", 1f, "isTrigger", true);
        Add<EnemyProjectile>(p, "damage", damage, "destroyAfter", 5f, "speed", speed, "hits", HitsMask);
    }

    private static T Shootable<T>(GameObject go, float radius, EnemyType type, Explosion explosion, params object[] fields) where T : TestShootable
    {
        // T must derive from TestShootable, which lets BossPart go through the same path. The
        // extra fields are set after the base ones, so a repeated name among them is applied last.
        Add<SphereCollider>(go, "radius", radius);
        go.AddComponent<AudioSource>();
        VisualEffect hit = Make(go.name + " Hit Effect", go.transform).AddComponent<VisualEffect>();
        return Set(Add<T>(go, "hitEffect", hit, "hitSound", Clip("Hit"), "explosion", explosion, "type", type), fields);
    }

    // An enemy can be shot and drops a pickup (DropType.Always) when it is gone.
    private static GameObject Enemy(GameObject go, EnemyType type, Explosion explosion, string dropPooler)
    {
        // Every enemy gets a hit radius of 4 and drops from the named pool with scaling 2.
        Shootable<TestShootable>(go, 4f, type, explosion);
        Add<PacketDrop>(go, "scaling", 2, "dropItemPoolerName", dropPooler);
        return go;
    }

    private static GameObject Wisp(GameObject go, Explosion explosion)
    {
        // Both the scene's wisp and the pooled wisp prefab are built here, so a change reaches
        // both. The LineRenderer starts disabled.
        Enemy(go, EnemyType.wisp, explosion, "Energy Cell Pooler");
        Add<PlayerTracking>(go, "avoidanceMask", GroundMask);
        go.AddComponent<LineRenderer>().enabled = false;
        Add<WhispShooting>(go, "range", 400f, "blocksLineOfSight", GroundMask);
        Add<RotationMatcher>(Make("Wisp Fin", go.transform), "transformToMatch", go.transform, "matchY", false);
        return go;
    }

    // The kaiju walks in its arena on four legs; its parts are what can be shot. The arena is inactive until the objectives are gone.
    private static GameObject BuildBoss(Explosion explosion)
    {
        // The arena sits 1500 ahead of the spawn, and the body is turned 180 to face back toward
        // the jet.
        GameObject arena = Make("Boss Arena", null, new Vector3(0, 90, 1500));
        GameObject body = Make("Kaiju", arena.transform);
        body.transform.rotation = Quaternion.Euler(0, 180, 0);
        body.AddComponent<MeshRenderer>();
        Kaiju kaiju = body.AddComponent<Kaiju>();
        string[] parts = { "Head", "Chest", "Back", "Tail" };
        for (int i = 0; i < parts.Length; i++)
        {
            // Parts sit along the body at z 24, 8, -8 and -24 (24 - 16i), head to tail, each with
            // maxHealth 3 and the kaiju as boss.
            Shootable<BossPart>(Make("Kaiju " + parts[i], body.transform, new Vector3(0, 10, 24 - 16 * i)), 8f, EnemyType.bossPoint, explosion, "boss", kaiju, "maxHealth", 3);
        }
        GameObject laser = Make("Kaiju Laser", body.transform, new Vector3(0, 20, 30));
        laser.AddComponent<LineRenderer>().enabled = false;
        Add<PlayerTracking>(laser, "speed", 0f, "avoidanceRadius", -1f);
        GameObject launcher = Make("Kaiju Missile Launcher", body.transform, new Vector3(0, 15, -20));
        KaijuLeg[] legs = new KaijuLeg[4];
        for (int i = 0; i < legs.Length; i++)
        {
            // Even legs go left (x -12) and odd legs right (x 12); legs 0 and 1 are at the front
            // (z 20), legs 2 and 3 at the back. Leg 0 is at (-12, 0, 20), and its projector at
            // (-18, 0, 24).
            float x = i % 2 == 0 ? -12 : 12, z = i < 2 ? 20 : -20;
            GameObject leg = Make("Kaiju Leg " + i, body.transform, new Vector3(x, 0, z));
            // Feet are children of the body, not of their leg, so a leg's own transform does not
            // carry its foot.
            GameObject foot = Make("Kaiju Foot " + i, body.transform);
            foot.AddComponent<MeshRenderer>();
            legs[i] = Add<KaijuLeg>(leg, "segmentLengths", new[] { 55f, 55f },
                "segmentTransforms", new[] { Make("Thigh", leg.transform).transform, Make("Shin", leg.transform).transform },
                "hintTransforms", new[] { Make("Knee Hint", leg.transform, new Vector3(x, -40, 0)).transform },
                "targetTransform", foot.transform, "targetProjector", Make("Foot Projector " + i, body.transform, new Vector3(x * 1.5f, 0, z * 1.2f)).transform,
                "legMoveThreshold", 10f, "legMoveSpeed", 2f, "legMoveHeight", 8f);
        }
        // Runs as a second pass because each leg refers to others that must already exist. i ^ 1
        // is the leg on the other side, and i ^ 2 the leg at the other end. For leg 0 that gives
        // legs 1 and 2, so its diagonal leg 3 is not in its list.
        for (int i = 0; i < legs.Length; i++)
        {
            Set(legs[i], "lockWhenMoving", new[] { legs[i ^ 1], legs[i ^ 2] });
        }
        // The BossArena, the WhispShooting laser source and the 2 by 2 missile launcher are
        // created inline as arguments. The phase thresholds are 0.75 and 0.4.
        Set(kaiju, "maxTurnSpeed", 0.5f, "maxAccel", 2f, "phase2Threshold", 0.75f, "phase3Threshold", 0.4f, "arena", Add<BossArena>(arena, "radius", 100f),
            "phase1MoveSpeed", 2f, "phase2MoveSpeed", 4f, "phase3MoveSpeed", 6f, "wanderSphereDist", 20f, "wanderSphereRadius", 5f, "wanderRate", 1f,
            "laserSource", Add<WhispShooting>(laser, "range", 1000f, "blocksLineOfSight", GroundMask),
            "missileLaunchers", new[] { Add<MissileLauncherArea>(launcher, "launchPoints", new Vector2Int(2, 2), "dimensions", new Vector2(10, 10)) },
            "groundMask", GroundMask);
        // Deactivated last, after every child is built, so the whole boss stays hidden with the
        // arena.
        arena.SetActive(false);
        return arena;
    }
}
