/*
 * Plays UI sound effects through the AudioSource on the same object, with one public method per
 * event. Click and select pick a random clip from a list, while the others play one fixed clip.
 * Each play is a one-shot, so overlapping sounds don't cut each other off.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class UiSoundController : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;

    [SerializeField] private AudioClip hoverAudioClip;
    [SerializeField] private List<AudioClip> clickAudioClip;
    [SerializeField] private List<AudioClip> selectAudioClip;
    [SerializeField] private AudioClip resumeAudioClip;
    [SerializeField] private AudioClip pauseAudioClip;
    [SerializeField] private AudioClip exitAudioClip;

    private void Update()
    {
        // Applied every frame so a changed setting takes effect at once; the one-shots below add
        // no scale of their own, so they play at this volume.
        audioSource.volume = Settings.SeNormVolume;
    }

    /// <summary>
    /// RequireComponent guarantees an AudioSource exists, and the editor calls this on load or edit
    /// to fill the reference.
    /// </summary>
    private void OnValidate() => audioSource = GetComponent<AudioSource>();

    public void PlayHoverSound() => audioSource.PlayOneShot(hoverAudioClip);

    public void PlayAnyClickSound()
    {
        // The integer Random.Range excludes its upper bound, so three clips give index 0, 1 or 2.
        // An empty list gives 0, and the lookup then throws.
        var randomIndexClips = Random.Range(0, clickAudioClip.Count);
        
        audioSource.PlayOneShot(
            clickAudioClip[randomIndexClips]);
    }
    
    public void PlayAnySelectSound()
    {
        var randomIndexClips = Random.Range(0, selectAudioClip.Count);

        audioSource.PlayOneShot(
            selectAudioClip[randomIndexClips]);
    }
    
    public void PlayResumeSound() => audioSource.PlayOneShot(resumeAudioClip);
    public void PlayPauseSound() =>  audioSource.PlayOneShot(pauseAudioClip);
    public void PlayExitSound() =>  audioSource.PlayOneShot(exitAudioClip);
}
