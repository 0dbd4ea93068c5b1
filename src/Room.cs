/*
 * Holds a room's portals, camera bounds, music, quest and walk sound. Each LateUpdate it gives the
 * music player this room's clip, unless the cutscene has set music, which then wins along with its
 * pitch.
 */
using UnityEngine;

public class Room : MonoBehaviour {
    public Transform[] m_Portals;
    public BoxCollider2D m_CameraLimit;
    public AudioClip m_Music;
    public Dialogue m_Quest;
    public AudioSource m_WalkSound;

    // Start is called before the first frame update
    void Start() {
        if (m_CameraLimit != null) {
            m_CameraLimit.enabled = false;

        }
    }
    void LateUpdate() {
        AudioClip clip = m_Music;
        if(Game.Instance.m_Cutscene.currentMusic != null) {
            clip = Game.Instance.m_Cutscene.currentMusic;
            Game.Instance.m_Music.musicPitch = Game.Instance.m_Cutscene.currentMusicPitch;
        } 

        Game.Instance.m_Music.sceneMusic = clip;
    }
}
