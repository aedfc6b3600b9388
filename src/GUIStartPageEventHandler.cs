/*
 * Gives itself an AudioSource in Awake, and playMusic starts or stops that source's clip; Instance
 * is set in Awake.
 */
using UnityEngine;

// The start page's events: its background music.
public class GUIStartPageEventHandler : MonoBehaviour
{
    private AudioSource _music;

    public static GUIStartPageEventHandler Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        _music = gameObject.AddComponent<AudioSource>();
        // A one-sample, one-channel clip made in code and named startPageMusic.
        _music.clip = AudioClip.Create("startPageMusic", 1, 1, 44100, false);
    }

    public void playMusic(bool play)
    {
        if (play)
            _music.Play();
        else
            _music.Stop();
    }
}
