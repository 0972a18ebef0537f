/*
 * Moves the explosion to a given point and plays its sound there, if it has one.
 */
using UnityEngine;


public class Explosion : MonoBehaviour
{
    private MultiSound sound;
    private float defaultIntensity;

    private void Start()
    {
        // A Play before Start runs finds no sound and stays silent.
        sound = GetComponent<MultiSound>();
    }

    public void Play(Vector3 position)
    {
        transform.position = position;
        if (sound != null) sound.Play();
    }
}
