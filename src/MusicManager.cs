/*
 * Plays whichever clip was requested as scene music this frame and applies the requested pitch.
 * Both requests must be set again every frame, because Update resets them after use.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public AudioSource m_AudioSource;
    public AudioClip m_DefaultMusic;

    public float musicPitch = 1;

    private AudioClip m_SceneMusic;
    public AudioClip sceneMusic {
        get { return m_SceneMusic; }
        set {
            m_SceneMusic = value;
        }
    }

    void Update()
    {
        AudioClip clip = this.sceneMusic;
        // Only a different clip restarts playback; with no request the current clip keeps playing.
        if (clip && clip != m_AudioSource.clip) {
            Debug.Log("MUSIC " + clip);
            m_AudioSource.clip = clip;
            m_AudioSource.Play();
        }

        m_AudioSource.pitch = musicPitch;
        
        // Clean up for next
        m_SceneMusic = null;
        musicPitch = 1;
    }
}
