/*
 * Floating text that rises 20 units per second and fades out over one second after Reset, then
 * deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{
    public Text m_Text;
    public RectTransform m_RectTransform;

    private float m_Timer;
    private float m_FadeDelay = 1;

    /// <summary>
    /// Restores full opacity and the one-second timer so the popup can be shown again.
    /// </summary>
    public void Reset() {
        m_Timer = m_FadeDelay;
        Color c = m_Text.color;
        c.a = 1;
        m_Text.color = c;
    }

    void Update()
    {
        m_Timer -= Time.deltaTime;
        if (m_Timer <= 0) {
            gameObject.SetActive(false);
        }

        m_RectTransform.anchoredPosition = new Vector2(m_RectTransform.anchoredPosition.x, m_RectTransform.anchoredPosition.y + Time.deltaTime * 20);
        Color c = m_Text.color;
        // Alpha is the remaining fraction of the delay, e.g. 0.25 seconds left gives 0.25 opacity;
        // on the frame it deactivates the value can dip below zero.
        c.a = m_Timer / m_FadeDelay;
        m_Text.color = c;
    }
}
