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
        // Applied every frame so a changed setting takes effect at once.
        audioSource.volume = Settings.SeNormVolume;
    }

    /// <summary>
    /// OnValidate runs in the editor, so the reference comes from the AudioSource that
    /// RequireComponent keeps on this object.
    /// </summary>
    private void OnValidate() => audioSource = GetComponent<AudioSource>();

    public void PlayHoverSound() => audioSource.PlayOneShot(hoverAudioClip, Settings.SeNormVolume);

    public void PlayAnyClickSound()
    {
        // The int overload of Random.Range excludes the upper bound, so the index stays within
        // 0..Count-1. An empty list still yields 0 and indexing throws.
        var randomIndexClips = Random.Range(0, clickAudioClip.Count);
        
        audioSource.PlayOneShot(
            clickAudioClip[randomIndexClips],
            Settings.SeNormVolume);
    }
    
    public void PlayAnySelectSound()
    {
        var randomIndexClips = Random.Range(0, selectAudioClip.Count);

        audioSource.PlayOneShot(
            selectAudioClip[randomIndexClips],
            Settings.SeNormVolume);
    }
    
    public void PlayResumeSound() => audioSource.PlayOneShot(resumeAudioClip, Settings.SeNormVolume);
    public void PlayPauseSound() =>  audioSource.PlayOneShot(pauseAudioClip, Settings.SeNormVolume);
    public void PlayExitSound() =>  audioSource.PlayOneShot(exitAudioClip, Settings.SeNormVolume);
}
