/*
 * Runs an endless train cycle from OnEnable. Doors close and portals hide, the train arrives,
 * doors open and portals show for boarding, then the doors close, the portals hide and the train
 * leaves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Train : MonoBehaviour
{
    public Animation[] m_DoorAnimations;
    public Animation m_TrainAnimation;
    public GameObject[] m_Portals;
    public AudioSource m_DoorAudio;
    void OnEnable() {
        StartCoroutine(trainRide());
    }

    void setPortalsActive(bool active) {
        for(int n = 0; n < m_Portals.Length; n++) {
            m_Portals[n].gameObject.SetActive(active);
        }
        Debug.Log("PORTALS " + active);
    }
    IEnumerator trainRide() {
        while(true) {
            for(int n = 0; n < m_DoorAnimations.Length; n++) {
                m_DoorAnimations[n].Play("trainDoorClose");
            }
            setPortalsActive(false);

            Debug.Log("train wait come ");

            // Only this wait uses real time, so it ignores Time.timeScale; the later waits follow
            // scaled time.
            yield return new WaitForSecondsRealtime(1);
            Debug.Log("train coming");
            m_TrainAnimation.Play("trainTopCome");
            yield return new WaitForSeconds(5);
            m_DoorAudio.Play();
            for (int n = 0; n < m_DoorAnimations.Length; n++) {
                m_DoorAnimations[n].Play("trainDoorOpen");
            }

            // Portals show 0.3 s after the doors start opening and hide 1 s after they start
            // closing.
            yield return new WaitForSeconds(.3f);
            setPortalsActive(true);

            yield return new WaitForSeconds(4);
            for (int n = 0; n < m_DoorAnimations.Length; n++) {
                m_DoorAnimations[n].Play("trainDoorClose");
            }
            yield return new WaitForSeconds(1);
            setPortalsActive(false);
            yield return new WaitForSeconds(2);
            Debug.Log("train leaving");
            m_TrainAnimation.Play("trainTopLeave");
            yield return new WaitForSeconds(4);

        }

    }
}
