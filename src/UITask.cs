/*
 * Shows the task on a phone panel. The text from Tooltips is typed out one character every 0.03
 * seconds with a letter sound while the phone character talks, and the character returns to idle
 * when it is done. Show and Hide animate the phone and stop any reveal in progress; the corner
 * reactions mark a task received or completed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UITask : MonoBehaviour
{
    public Animation m_Phone;
    public AnimatedSprite m_MochiCorner;
	public Animation m_MochiCornerAnimated;
    public AnimatedSprite m_MochiPhone;
	public Text m_TaskText;
    public AudioSource m_AudioLetter;
    public AudioSource m_AudioTask;
	
	private bool m_Visible = false;
    public bool visible
    {
        get { return m_Visible; }
    }

    public void Show()
    {
		m_Phone.Play("taskPhoneShow");
        m_Visible = true;

        // Stops a reveal that is still running so two coroutines don't write the text at once.
        if (m_RevealCoroutine != null) {
            StopCoroutine(m_RevealCoroutine);
        }
		
		m_TaskText.text = string.Empty;
        m_Text = Game.Instance.m_Tooltips.task;
        m_CharactersShown = 0;
        // A null task leaves the text empty and the phone character in its current animation.
        if (m_Text != null) {
			m_CharactersTotal = m_Text.Length;
            m_RevealCoroutine = StartCoroutine(RevealText());
            m_MochiPhone.Play("talk");
		}
    }

    public void Hide()
    {
		m_Phone.Play("taskPhoneHide");
        m_Visible = false;
        if (m_RevealCoroutine != null) {
            StopCoroutine(m_RevealCoroutine);
            m_RevealCoroutine = null;
        }
    }
	
	public void OnTaskReceived()
    {
        m_MochiCorner.Play("shake");
		m_MochiCornerAnimated.Play("mochiRock");
        m_AudioTask.Play();
    }
	
	public void OnTaskCompleted()
    {
        m_MochiCorner.Play("idle");
    }
	
	void Update()
    {

    }

    private Coroutine m_RevealCoroutine;
    private int m_CharactersTotal;
    private int m_CharactersShown;

    /// <summary>
    /// Shows one more character per step, so a 40-character task takes about 1.2 seconds.
    /// </summary>
    IEnumerator RevealText()
    {
        while (m_CharactersShown < m_CharactersTotal) {
			float delay = 0.03f;
			m_CharactersShown++;
            string text = getMessageRichText(m_Text, m_CharactersShown);
            m_AudioLetter.Play();
			m_TaskText.text = text;
			
			yield return new WaitForSeconds(delay);
		}
		
		m_MochiPhone.Play("idle");
    }

    private string m_Text;
	
	string getMessageRichText(string message, int length) {
		// Keeps the whole string laid out by drawing the unrevealed tail in fully transparent
		// color, so words don't shift as letters appear; e.g. length 2 of "Hello" gives
		// "He<color=#00000000>llo</color>".
		return string.Format("{0}<color=#00000000>{1}</color>", message.Substring(0, length), message.Substring(length));
	}
}
