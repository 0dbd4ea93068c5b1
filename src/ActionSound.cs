/*
 * Quest action that plays the assigned audio source when started.
 */
using UnityEngine;

public class ActionSound : IQuestAction
{
    public AudioSource m_Audio;

    public override void startAction() {
        m_Audio.Play();
    }
}
