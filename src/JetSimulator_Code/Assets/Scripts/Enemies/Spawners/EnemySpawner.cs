/*
 * Keeps enemies of one EnemyType coming by taking objects from a Pooler and placing them at spawn
 * points registered with GameInfo. Each frame Update first tops the active count up to
 * minEnemiesActive, then runs a timer that waits spawnDelay once and then spawns every spawnTime
 * seconds. spawnEnemy does the work for both paths: it filters spawn points by cooldown and
 * distance from the player, picks one at random, moves the pooled object there and puts that point
 * on cooldown.
 */
using System.Collections.Generic;
using UnityEngine;


// also used to spawn structures if applicable
public class EnemySpawner : MonoBehaviour
{
    [SerializeField, Space, Min(0), Tooltip("The minimum distance from the player the enemy can spawn")]
    private float minSpawnDistance = 100;
    [SerializeField, Min(-1), Tooltip("The maximum distance from the player the enemy can spawn, less than zero for no max")]
    private float maxSpawnDistance = 1000;
    [SerializeField, Space, Tooltip("The amount of time to wait before spawning a new enemy")]
    private float spawnTime = 20;
    [SerializeField, Space, Tooltip("The amount of enemies the manager will try to keep active at once, -1 for no min")]
    private int minEnemiesActive = -1;
    [SerializeField]
    private Pooler enemyPooler;
    [SerializeField]
    private EnemyType type;
    [SerializeField, Min(0), Tooltip("The amount of time to wait before spawning enemies of this type")]
    private float spawnDelay;
    private float timer;
    private bool delayPassed;

    private void Start()
    {
        // A zero delay skips the waiting phase, so the first timed spawn comes spawnTime seconds
        // after start (20 by default).
        delayPassed = spawnDelay == 0;
    }

    private void Update()
    {
        timer += Time.deltaTime;
        bool keepSpawning = true;
        // keepSpawning ends the loop as soon as a spawn fails, so a frame with no usable spawn
        // point or pooled enemy does not loop forever; -1 turns the top-up off.
        while (GameInfo.Instance.GetEnemiesActive(type) < minEnemiesActive && minEnemiesActive != -1 && keepSpawning)
        {
            keepSpawning = spawnEnemy();
        }
        if (delayPassed)
        {
            if (timer > spawnTime)
            {
                // The timer is reset only on success, so a failed spawn is retried on the next
                // frame. Example: spawnDelay 5 and spawnTime 20 give the first timed spawn at
                // about 25 seconds.
                if (spawnEnemy()) timer = 0;
            }
        } else
        {
            if (timer > spawnDelay)
            {
                delayPassed = true;
                timer = 0;
            }
        }
    }

    public bool spawnEnemy()
    {
        Vector3 playerPos = GameInfo.Instance.v3PlayerPos;
        List<GameObject> availableSpawnPoints = new List<GameObject>();

        foreach(GameObject currentPoint in GameInfo.Instance.GetEnemySpawnPoints())
        {
            Vector3 toPlayer = currentPoint.transform.position - playerPos;
            // Distance must be strictly between the two limits, and a negative max removes the
            // upper limit. With min 100 and max 1000, points 50 and 1200 away are rejected and one
            // 500 away is kept.
            if (currentPoint.GetComponent<SpawnPoint>().CanSpawn && toPlayer.magnitude > minSpawnDistance && (toPlayer.magnitude < maxSpawnDistance || maxSpawnDistance < 0))
            {
                availableSpawnPoints.Add(currentPoint);
            }
        }
        GameObject inActiveEnemy = null;
        if (availableSpawnPoints.Count > 0)
        {
            if (enemyPooler != null)
            {
                inActiveEnemy = enemyPooler.Get();
            }
            if (inActiveEnemy != null)
            {
                // Random.Range with int bounds excludes the upper bound, so every available point
                // has an equal chance.
                GameObject chosenSpawn = availableSpawnPoints[Random.Range(0, availableSpawnPoints.Count)];
                inActiveEnemy.transform.position = chosenSpawn.transform.position;
                GameInfo.Instance.makeEnemyActive(type);
                chosenSpawn.GetComponent<SpawnPoint>().SetCoolDown(GameInfo.Instance.SpawnPointCooldown);
            }
        }
        // True only when the pooler handed out an object.
        return inActiveEnemy != null;
    }
}
