/*
 * Slides the object by moveDirection over timeToAnimate seconds, easing along the curve, then
 * snaps to the end and disables itself.
 */
using UnityEngine;

public class DoorOpen : MonoBehaviour
{
    [SerializeField] private Vector3 moveDirection;
    [SerializeField] private float timeToAnimate = 1.5f;
    private Vector3 startPosition, finalPosition;
    private float timer = 0;
    [SerializeField] private AnimationCurve curve;

    void Start()
    {
        startPosition = transform.position;
        finalPosition = startPosition + moveDirection;
    }

    void Update()
    {
        //Turn off component
        if (timer > timeToAnimate)
        {
            transform.position = finalPosition;
            enabled = false;
            return;
        }

        //Lerp from start to final with custom curve
        transform.position = Vector3.Lerp(startPosition, finalPosition, curve.Evaluate(timer / timeToAnimate));

        // Advancing the timer after positioning means the first frame samples the curve at 0.
        timer += Time.deltaTime;
    }
}
