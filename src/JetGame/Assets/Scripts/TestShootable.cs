/*
 * A Shootable target with integer health that resets to maxHealth each time it is enabled, so a
 * reactivated object starts full. Each hit plays an optional effect and sound, enlarges the object
 * by 10% and subtracts damage; at zero or below it tells GameInfo one enemy of its type is gone,
 * plays an explosion and deactivates itself. Update eases the scale back toward the size recorded
 * in Start.
 */
using UnityEngine;
using UnityEngine.VFX;

public class TestShootable : Shootable
{
    [SerializeField] private int maxHealth = 5;
    [SerializeField] private VisualEffect hitEffect = null;
    [SerializeField] AudioClip hitSound = null;
    [SerializeField] private Explosion explosion = null;
    [SerializeField] private EnemyType type = default;

    public override float Health => health;
    public override float MaxHealth => maxHealth;
    
    private float scale;
    private AudioSource audioSource;
    private int health;
    
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // Only x is read, so the scale restored in Update is uniform.
        scale = transform.localScale.x;
        health = maxHealth;
    }

    void OnEnable()
    {
        health = maxHealth;
    }

    public override void OnShot(Vector3 point, int damage = 1)
    {
        if (hitEffect != null)
        {
            hitEffect.transform.position = point;
        
            hitEffect.Play();
        }
        else { Debug.LogWarning(this.gameObject.name + " does not have a hit effect"); }

        if (hitSound != null && audioSource != null)
        {
            audioSource.PlayOneShot(hitSound);
        }
        else { Debug.LogWarning(this.gameObject.name + " does not have a hit sound"); }
        transform.localScale = new Vector3(scale * 1.1f, scale * 1.1f, scale * 1.1f);

        health -= damage;

        if (health <= 0)
        {
            GameInfo.Instance.DecrementEnemiesActive(type);

            if (explosion != null)
            {
                explosion.Play(transform.position);
            }
            else { Debug.LogWarning(this.gameObject.name + " does not have an explosion"); }
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // At 60 fps the factor is about 0.17, closing roughly a sixth of the remaining gap each
        // frame.
        transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(scale, scale, scale), Time.deltaTime * 10);
    }
}
