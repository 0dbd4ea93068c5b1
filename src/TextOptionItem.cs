/*
 * Holds references to a menu option's text and rect transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextOptionItem : MonoBehaviour
{
    public Text m_Text;
    public RectTransform m_RectTransform;
}
