/*
 * Physics projectile. Fire sets its speed along its forward axis, and it keeps accelerating
 * forward every frame. On any trigger contact it deals 10 damage to a Shootable, if the other
 * collider has one, and deactivates itself.
 */
using UnityEngine;
public class Missile : MonoBehaviour
{
    private Rigidbody rb;
    private float acceleration;

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    public void Fire(float initialSpeed, float acceleration)
    {
        rb.velocity = transform.forward * initialSpeed;
        this.acceleration = acceleration;
    }

    private void Update()
    {
        // The force is scaled by frame time and applied in Update, and its direction follows the
        // missile's current facing.
        rb.AddForce(transform.forward * acceleration * Time.deltaTime);   
    }

    private void OnTriggerEnter(Collider other)
    {
        Shootable shootable = other.GetComponent<Shootable>();
        if (shootable != null)
        {
            shootable.OnShot(transform.position, 10);
        }
        
        // Deactivates on every trigger contact, whether or not a Shootable was hit.
        gameObject.SetActive(false);
    }
}
