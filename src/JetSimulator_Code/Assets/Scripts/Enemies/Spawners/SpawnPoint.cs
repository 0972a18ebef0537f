/*
 * Registers itself with GameInfo in Awake. After SetCoolDown it reports CanSpawn false until
 * Update has counted the timer below zero, and it draws a gizmo sphere in the editor.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    private float timer;
    private bool canSpawn = true;
    [SerializeField]
    private Color gizmoColor = Color.yellow;
    [SerializeField]
    private float gizmoRadius = 1f;

    public bool CanSpawn { get => canSpawn; }

    private void Awake()
    {
        GameInfo.Instance.AddEnemySpawnPoint(gameObject);
    }

    private void Update()
    {
        if (!canSpawn)
        {
            timer -= Time.deltaTime;
            // Even a cooldown of 0 blocks spawning until the next Update.
            canSpawn = timer < 0;
        }
    }

    public void SetCoolDown(float time)
    {
        timer = time;
        canSpawn = false;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = gizmoColor;
        Gizmos.DrawSphere(transform.position, gizmoRadius);
    }
}
