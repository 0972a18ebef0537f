/*
 * Plays a particle effect where a wingtip's sphere trigger touches terrain or other colliders,
 * placing it at the contact point and pointing it mostly along the surface normal. OnTriggerStay
 * sets a flag on each contact and Update clears it after checking, so the effect stops once
 * contact is no longer reported.
 */
using UnityEngine;



public class WingtipTrigger : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particles;
    private float radius;

    private bool inCollider = false;

    void Start()
    {
        // The sphere's radius becomes the raycast length used to find the contact surface.
        radius = GetComponent<SphereCollider>().radius;
    }

    // Update is called once per frame
    private void Update()
    {
        if (!inCollider)
        {
            particles.Stop();
        }
        inCollider = false;
    }

    private void OnTriggerStay(Collider other)
    {
        inCollider = true;
        if (other is TerrainCollider)
        {
            // SampleHeight is relative to the terrain's origin, so the terrain's world height is
            // added.
            float groundHeight = other.GetComponent<Terrain>().SampleHeight(transform.position) + other.transform.position.y;
            Vector3 closestPoint = new Vector3(transform.position.x, groundHeight, transform.position.z);
            particles.transform.position = closestPoint;
            if (Physics.Raycast(transform.position, closestPoint - transform.position, out RaycastHit hit, radius))
            {
                // A blend of 0.2 keeps the direction 80% on the normal and tilts 20% toward the
                // wing's rear.
                particles.transform.up = Vector3.Lerp(hit.normal, -transform.forward, 0.2f);
            }


        }
        else if (!(other is MeshCollider) || ((MeshCollider)other).convex)
        {
            Vector3 closestPoint = other.ClosestPoint(transform.position);
            // Contacts above the wingtip in its local frame are ignored, and the early return also
            // skips Play.
            if (transform.InverseTransformPoint(closestPoint).y > 0f)
            {
                return;
            }
            if (Physics.Raycast(transform.position, closestPoint - transform.position, out RaycastHit hit, radius))
            {
                particles.transform.position = hit.point;
                particles.transform.up = Vector3.Lerp(hit.normal, -transform.forward, 0.2f);
            }
        }
        

        particles.Play();
    }

}
