/*
 * Static sound service: the first instance to be enabled registers itself, and Play and GetLenght
 * look up clips by asset name in that instance's list, with Play sending them through its single
 * AudioSource. If a second instance is enabled, it throws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AudioScript : MonoBehaviour
{
    [SerializeField] private List<AudioClip> audioClips = null;

    [SerializeField] private AudioSource audioSource = null;

    private static AudioScript Instance;

    private static AudioClip GetClip(string name)
    {
        // Find returns null when no clip has that name.
        return Instance.audioClips.Find(i => i.name == name);
    }

    void OnEnable()
    {
        if (Instance == null) Instance = this;
        else if (Instance != this) throw new System.Exception("AudioScript already set");
    }

    public static void Play(string name)
    {
        Instance.audioSource.PlayOneShot(GetClip(name));
    }

    public static float GetLenght(string name)
    {
        return GetClip(name).length;
    }

    /// <summary>
    /// Meant to be wired to a UI slider; it copies the slider's current value straight into the
    /// source volume.
    /// </summary>
    public void SetVolume(Slider slider)
    {
        audioSource.volume = slider.value;
    }
}
