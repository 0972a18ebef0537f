/*
 * Applies a shot to this part, then notifies the boss if the hit left the part inactive.
 */
using UnityEngine;

public class BossPart : TestShootable
{
    [SerializeField]
    private Kaiju boss;

    public override void OnShot(Vector3 point, int damage = 1)
    {
        base.OnShot(point, damage);

        if (!gameObject.activeInHierarchy)
            boss.OnDamaged(this);
    }
}
