/*
 * Fades a full-screen image to or from black by stepping its alpha toward a target each frame,
 * then runs an optional callback on arrival. The public fade calls only set target, speed and
 * callback, and each call replaces any pending callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class Effects : MonoBehaviour
{
    public delegate void OnFadeCompleted();

    private OnFadeCompleted m_OnFadeCompleted;
    private float m_TargetAlpha;
    private float m_FadeSpeed = 3f;
    public Image m_TravelFade;
    public AudioSource m_AudioDoor;
    
    public void FadeToBlack(OnFadeCompleted onFadeCompleted = null, float fadeSpeed = 3f)
    {
        m_FadeSpeed = fadeSpeed;
        m_OnFadeCompleted = onFadeCompleted;
        m_TargetAlpha = 1f;
        // Update only steps while isFading, so when the screen is already black the callback has
        // to run here.
        if (!isFading && onFadeCompleted != null)
        {
            onFadeCompleted();
        }
    }

    public void PlayDoorAudio()
    {
        m_AudioDoor.Play();
    }

    public void FadeFromBlack(OnFadeCompleted onFadeCompleted = null, float fadeSpeed = 3f)
    {
        m_FadeSpeed = fadeSpeed;
        // Forces full black first, so this fade always starts from alpha 1.
        setAlpha(1f);
        m_OnFadeCompleted = onFadeCompleted;
        m_TargetAlpha = 0f;
    }

    public bool isFading
    {
        get { return alpha != m_TargetAlpha; }
    }

    void Update()
    {
        if(isFading)
        {
            // At the default speed of 3, a full fade takes a third of a second.
            setAlpha(Mathf.MoveTowards(alpha, m_TargetAlpha, Time.deltaTime*m_FadeSpeed));
            
            // Only draw if we're in black. Saves overdraw.
            if ((alpha > 0) != m_TravelFade.gameObject.activeSelf)
            {
                m_TravelFade.gameObject.SetActive(alpha > 0);
            }
            
            if(!isFading && m_OnFadeCompleted != null)
            {
                m_OnFadeCompleted();
            }
        }
    }

    private void setAlpha(float alpha)
    {
        Color color = m_TravelFade.color;
        color.a = alpha;
        m_TravelFade.color = color;
        m_TravelFade.SetAllDirty();
    }

    private float alpha
    {
        get
        {
            return m_TravelFade.color.a;
        }
    }

}
