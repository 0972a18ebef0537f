using UnityEngine;

public class EnemyMissile : PlayerTracking
{
    [SerializeField]
    private LayerMask hits;
    [SerializeField]
    private float destroyAfter;
    private float timer;

    protected override void Start()
    {
        base.Start();
        timer = destroyAfter;
    }

    /// <summary>
    /// Start runs once per object, so the lifetime is reset here each time the object is
    /// re-enabled.
    /// </summary>
    private void OnEnable()
    {
        timer = destroyAfter;
    }

    protected override void Update()
    {
        base.Update();
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            gameObject.SetActive(false);
        }
    }

    private void Explode() {
        gameObject.SetActive(false);
    }

    private void FixedUpdate() {
        // we assume that missiles will move faster than the player 
        // so we only check for collisions in the direction they're actually moving (forward)
        RaycastHit hit = new RaycastHit();
        // The ray length is the distance covered this physics step. Snapping to the hit point
        // keeps a fast missile from stepping past a thin collider before OnCollisionEnter can
        // fire.
        if (Physics.Raycast(transform.position, transform.forward, out hit, currentSpeed * Time.fixedDeltaTime, hits, QueryTriggerInteraction.Ignore)) {
            transform.position = hit.point;
        }
        
    }

    private void OnCollisionEnter(Collision collision) {
        // checking if the collided gameobject layer matches any in the layer mask that we check against
        if ((hits.value & (1 << collision.gameObject.layer)) > 0) {
            Explode();
        }
    }
}
