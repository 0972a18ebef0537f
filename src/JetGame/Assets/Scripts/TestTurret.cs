/*
 * Spawns a copy of the projectile at firePosition's position and rotation each time the
 * accumulated time passes fireInterval.
 */
using UnityEngine;

public class TestTurret : MonoBehaviour
{
    [SerializeField] private GameObject projectile = null;
    [SerializeField] private float fireInterval = 0;
    [SerializeField] private Transform firePosition = null;

    private float timer;

    void Update()
    {
        timer += Time.deltaTime;
        // Resetting to 0 drops any time beyond the interval; with fireInterval 0, it fires on
        // every frame that has positive deltaTime.
        if(timer > fireInterval)
        {
            timer = 0;
            Instantiate(projectile, firePosition.position, firePosition.rotation);
        }
    }
}
