/*
 * Base for anything that can take hits: it exposes health values and a damage callback that
 * derived classes implement.
 */
using UnityEngine;

public abstract class Shootable : MonoBehaviour
{
    /// <summary>
    /// Example: Health 25 and MaxHealth 100 give 0.25.
    /// </summary>
    public float HealthNormalized => Health / MaxHealth;
    public abstract float Health { get; }
    public abstract float MaxHealth { get; }
    
    /// <summary>
    /// Damage defaults to 1 when not given, while Missile passes 10.
    /// </summary>
    public abstract void OnShot(Vector3 point, int damage = 1);
}
