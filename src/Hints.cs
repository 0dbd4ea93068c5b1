/*
 * Shows one child hint at a time: Show hides the previous hint, then looks up id under this
 * transform and activates it if found.
 */
using UnityEngine;

public class Hints : MonoBehaviour
{
    private Transform m_CurrentHint;

    public void Show(string id)
    {
        if (m_CurrentHint != null)
        {
            m_CurrentHint.gameObject.SetActive(false);
        }

        m_CurrentHint = transform.Find(id);
        if (m_CurrentHint == transform)
        {
            m_CurrentHint = null;
        }

        if (m_CurrentHint == null)
        {
            return;
        }

        m_CurrentHint.gameObject.SetActive(true);
    }

}
