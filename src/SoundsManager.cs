/*
 * Holds one AudioSource and five clips and plays each clip as a one-shot through it; Awake stores
 * itself in the static instance and sets the volume from Preferences, so the source and clips must
 * be assigned before it runs.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds through one AudioSource at the Preferences sound volume.
/// </summary>
public class SoundsManager : MonoBehaviour {

    public static SoundsManager instance;

    public AudioSource audioSource;
    public AudioClip hitSound;
    public AudioClip destroySound;
    public AudioClip failSound;
    public AudioClip goalSound;
    public AudioClip perfectSound;

    private void Awake()
    {
        instance = this;
        audioSource.volume = Preferences.Instance.Sound;
    }

    public void PlayHitSound()
    {
        audioSource.PlayOneShot(hitSound);
    }

    public void DestroySound()
    {
        audioSource.PlayOneShot(destroySound);
    }

    public void FailSound()
    {
        audioSource.PlayOneShot(failSound);
    }

    public void GoalSound()
    {
        audioSource.PlayOneShot(goalSound);
    }

    public void PerfectSound()
    {
        audioSource.PlayOneShot(perfectSound);
    }
}
