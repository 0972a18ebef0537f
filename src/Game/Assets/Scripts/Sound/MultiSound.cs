/*
 * Plays one randomly chosen clip from the list on the attached AudioSource, with a random pitch,
 * each time Play is called.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MultiSound : MonoBehaviour
{
    [SerializeField] private AudioClip[] clips = null;

    [SerializeField] private float pitchRandomizeMin = 1;
    [SerializeField] private float pitchRandomizeMax = 1;

    private AudioSource source;

    private void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    public void Play()
    {
        // The integer Random.Range excludes its maximum, so the index runs from 0 to Length - 1.
        source.clip = clips[Random.Range(0, clips.Length)];
        // The float Random.Range includes both ends, and the default bounds of 1 and 1 leave the
        // pitch unchanged.
        source.pitch = Random.Range(pitchRandomizeMin, pitchRandomizeMax);

        source.Play();
    }
}
