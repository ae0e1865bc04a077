/*
 * Plays randomly chosen one-shot player sound effects for walking, fast walking, jumping, landing
 * and death at the saved sound-effect volume from Settings. Each method picks one clip from its
 * serialized list and plays it without cutting off sounds already playing. Landing sounds go
 * through a second audio source whose pitch is randomized per call.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSoundController : MonoBehaviour
{
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioSource audioPitchSource;
    [SerializeField]
    private List<AudioClip> walkAudioClip;
    [SerializeField]
    private List<AudioClip> speedWalkAudioClip;
    [SerializeField]
    private List<AudioClip> jumpAudioClip;
    [SerializeField]
    private List<AudioClip> landAudioClip;
    [SerializeField]
    private List<AudioClip> deathAudioClip;

    public void PlayAnyWalkSound()
    {
        // The integer overload excludes the maximum, so the index runs from 0 to Count-1; an empty
        // list yields 0 and the lookup throws.
        int index = Random.Range(0, walkAudioClip.Count);
        audioSource.PlayOneShot(walkAudioClip[index], Settings.SeNormVolume);
    }
    public void PlayAnySpeedWalkSound()
    {
        int index = Random.Range(0, speedWalkAudioClip.Count);
        audioSource.PlayOneShot(speedWalkAudioClip[index], Settings.SeNormVolume);
    }
    public void PlayAnyJumpSound()
    {
        int index = Random.Range(0, jumpAudioClip.Count);
        audioSource.PlayOneShot(jumpAudioClip[index], Settings.SeNormVolume);
    }
    public void PlayAnyLandSound()
    {
        int index = Random.Range(0, landAudioClip.Count);
        // The float overload includes both ends; the pitch is set on the separate source so other
        // sounds keep normal pitch, and it stays at this value until the next landing.
        audioPitchSource.pitch =  Random.Range(0.75f, 1.25f);
        audioPitchSource.PlayOneShot(landAudioClip[index], Settings.SeNormVolume);
    }
    public void PlayAnyDeathSound()
    {
        int index = Random.Range(0, deathAudioClip.Count);
        audioSource.PlayOneShot(deathAudioClip[index], Settings.SeNormVolume);
    }
}
