/*
 * Portal that sends the player to a local portal, or to another scene with an autosave, when they
 * walk into it or when Trigger is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomTrigger : MonoBehaviour
{
    public string m_TargetScene;
    public string m_TargetPortalName;
    public Transform m_TargetPortal;

    public bool m_DoorSound = false;

    /// <summary>
    /// Counts up from -10 by one per frame, and entering only fires from 0 on, so entries in the
    /// first ten frames after start or after firing are ignored.
    /// </summary>
    int m_Active = -10;

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.name == "Player" && m_Active >= 0 && !Game.Instance.m_Effects.isFading) {
            Trigger();
        }
    }

    public void Trigger() {
        Debug.Log("ENTERED PLAYER PORTAL " + name + " timer " + m_Active);
        // Reset before loading so the same trigger can't fire again during the next ten frames.
        m_Active = -10;

        if (m_DoorSound) {
            Game.Instance.m_Effects.PlayDoorAudio();
        }

        if (m_TargetPortal != null) {
            Loading.LoadLocal(m_TargetPortal);
        }
        else {
            Loading.LoadRemote(m_TargetScene, m_TargetPortalName, true);
        }
    }

    void Update() {
        if (m_Active < 0) {
            m_Active++;
        }
    }
}
