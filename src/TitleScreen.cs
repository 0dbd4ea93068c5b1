/*
 * Types out intro lines one at a time, then waits for Enter or Space. Each line shows one more
 * character every 0.05 s, uppercased and framed in brackets, with a letter sound each time it
 * grows, and a '|' marks a pause. Lines advance every 5.5 s; after the last one the start prompt
 * blinks. On confirm it plays the enter sounds, waits 2.5 s, then loads the save if one exists,
 * otherwise scene index 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class TitleScreen : MonoBehaviour {
    public Animation m_Animation;
    public Text m_Label;
    public AudioSource m_LetterSound;
    public AudioSource[] m_EnterSound;
    public Text m_PressLabel;
    public Text m_EraseLabel;
    [TextArea]
    public string[] m_Lines;
    float m_TimePerCharacter = 0.05f;
    int m_CurrentLine;
    float m_LineTimer;
    bool m_StartEnabled;
    int m_CharactersShown;
    float m_EnterTimer = -1;
    void Awake() {
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_Animation.isPlaying && m_CurrentLine < m_Lines.Length) {
            m_LineTimer += Time.deltaTime;
            string line = m_Lines[m_CurrentLine];
            int lengthShown = Mathf.FloorToInt(m_LineTimer / m_TimePerCharacter);
            // At a '|' at index p, the count holds at p for 20 characters' time (1 s), then goes
            // on 20 behind. For example, with p=10 it shows 10 characters from 0.5 s to 1.5 s, and
            // at 1.55 s shows 31-20=11.
            if (line.Contains("|") && lengthShown >= line.IndexOf('|')) {
                if(lengthShown < line.IndexOf('|') + 20) {
                    lengthShown = line.IndexOf('|');
                } else {
                    lengthShown -= 20;
                }
            }
            // The clamp keeps the full line on screen once typing has passed its end.
            lengthShown = Mathf.Clamp(lengthShown, 0, line.Length);
            // The sound plays only when the count grows, at most once per frame.
            if(lengthShown > m_CharactersShown) {
                m_CharactersShown = lengthShown;
                m_LetterSound.Play();
            }
            string text = "[   " + line.Substring(0, lengthShown).ToUpper() + "   ]";
            // Each newline closes and reopens the brackets so that every row is framed.
            text = text.Replace("\n", "   ]\n[   ");
            text = text.Replace("|", string.Empty);
            m_Label.text = text;

            // Lines change on a fixed 5.5 s whatever their length, so a long line can be cut
            // short.
            if(m_LineTimer > 5.5f) {
                m_LineTimer = 0;
                m_CharactersShown = 0;
                m_CurrentLine++ ;
            }
            if (m_CurrentLine >= m_Lines.Length) {
                m_StartEnabled = true;
                m_Animation.Play("titleStartBlink");
            }
        }

        if(m_StartEnabled) {
            if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space)) {
                for(int n = 0; n < m_EnterSound.Length; n++) {
                    m_EnterSound[n].Play();
                }
                m_EnterTimer = 0;
                m_StartEnabled = false;
            }
        }

        // -1 means the countdown to leaving the title is not running.
        if(m_EnterTimer >= 0) {
            m_EnterTimer += Time.deltaTime;
            if(m_EnterTimer > 2.5f) {
                m_EnterTimer = -1;
                if (SaveGame.HasSave()) {
                    Loading.LoadFromSave();
                } else {
                    SceneManager.LoadScene(1);
                }
            }
        }
    }
}
