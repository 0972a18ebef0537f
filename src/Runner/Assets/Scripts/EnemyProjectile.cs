/*
 * Moves a pooled projectile along its forward direction and deactivates it after destroyAfter
 * seconds or on touching a layer in hits.
 */
using UnityEngine;

public class EnemyProjectile : MonoBehaviour
{
	[SerializeField]
	private float damage;
	[SerializeField]
	private float destroyAfter;
	[SerializeField]
	private float speed;
	[SerializeField]
	private LayerMask hits;
	private Rigidbody rb;
	private float timer;

	public float Damage => damage;

	private void OnEnable()
	{
		if (rb == null)
		{
			rb = GetComponent<Rigidbody>();
		}

		// Reset on every enable, since pooled objects are reused.
		timer = 0;
		UpdateVelocity();
	}

	public void UpdateVelocity()
	{
		rb.velocity = transform.forward * speed;
	}

	private void FixedUpdate()
	{
		timer += Time.fixedDeltaTime;
		if (timer > destroyAfter)
		{
			timer = 0;
			gameObject.SetActive(false);
		}
		else
		{
			// Looks one physics step ahead and moves onto any hit point, so the trigger can catch
			// fast shots.
			if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hitInfo, speed * Time.fixedDeltaTime, hits, QueryTriggerInteraction.Ignore))
			{
				transform.position = hitInfo.point;
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if((hits.value & (1 << other.gameObject.layer)) > 0)
		{
			gameObject.SetActive(false);
		}
	}
}
