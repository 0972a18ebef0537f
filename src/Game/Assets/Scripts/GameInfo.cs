/*
 * Shared singleton state for gameplay. It holds the last recorded player position, a per-EnemyType
 * count of active enemies, and a list of registered enemy spawn points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class GameInfo : Singleton<GameInfo>
{
    /// <summary>
    /// The position is stored as three floats, and v3PlayerPos rebuilds a Vector3 from them on each
    /// read.
    /// </summary>
    float playerX;
    float playerY;
    float playerZ;

    public float SpawnPointCooldown => 3.5f; //set above the duration of gun firing sound

    private Dictionary<EnemyType, int> enemiesActiveCount = new Dictionary<EnemyType, int>();
    private List<GameObject> enemySpawnPoints = new List<GameObject>();

    public Vector3 v3PlayerPos => new Vector3(playerX, playerY, playerZ);

    public float currentMeter = -1;
    public float currentHealth = -1;

    protected override void Awake()
    {
        base.Awake();
        // Seeds every EnemyType with 0, so the dictionary indexer reads in makeEnemyActive and
        // GetEnemiesActive find a key instead of throwing KeyNotFoundException.
        foreach (EnemyType type in Enum.GetValues(typeof(EnemyType)))
        {
            enemiesActiveCount[type] = 0;
        }
    }

    public void setPlayerPos (Transform t)
    {
        playerX = t.position.x;
        playerY = t.position.y;
        playerZ = t.position.z;
    }

    public void makeEnemyActive(EnemyType type) 
    {
        enemiesActiveCount[type] = enemiesActiveCount[type] + 1;
    }

    public int GetEnemiesActive(EnemyType type)
    {
        
        return enemiesActiveCount[type];
    }

    public void DecrementEnemiesActive(EnemyType type)
    {
        enemiesActiveCount[type] -= 1;
    }

    public void AddEnemySpawnPoint(GameObject point)
    {
        enemySpawnPoints.Add(point);
    }

    public List<GameObject> GetEnemySpawnPoints()
    {
        // Returns the stored list itself, so a caller's Add or Remove changes the spawn points
        // seen by everyone.
        return enemySpawnPoints;
    }
}
