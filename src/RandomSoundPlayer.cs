/*
 * Plays one randomly chosen clip once on the assigned source. The integer Random.Range excludes
 * Length, so every index it returns is valid.
 */
using UnityEngine;

public class RandomSoundPlayer : MonoBehaviour
{
    public AudioClip[] audioClips;
    public AudioSource audioSource;

    public void PlayRandomClip()
    {
        audioSource.clip = audioClips[UnityEngine.Random.Range(0, audioClips.Length)];
        audioSource.loop = false;
        audioSource.Play();
    }
}
