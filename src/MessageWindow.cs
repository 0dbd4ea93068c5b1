/*
 * Shows one line of dialogue at a time. show splits an optional name prefix off the message, picks
 * and animates a talking portrait, strips inline markup, and starts a coroutine that reveals the
 * text letter by letter. parseTags records the positions of *color:text* spans as ColorSegments
 * and of () pause marks in m_Pauses. getMessageRichText rebuilds color tags from those positions
 * for the visible prefix. Update uses Space to skip the reveal or, once the text is complete, to
 * close the window two frames later, and uses the arrow keys to move the option highlight.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class MessageWindow : MonoBehaviour
{
    public RectTransform m_TextPanel;
    public Text m_Label;

    public TextOptionItem m_OptionTemplate;
    public RectTransform m_OptionFocus;
    public RectTransform m_OptionsPanel;

    public RectTransform m_CharacterNamePanel;
    public Text m_CharacterName;
    public RectTransform m_Portrait;

    public AudioSource m_AudioLetter;
    public RectTransform m_More;
    public RectTransform m_BlackBottom;

    public List<AnimatedSprite> m_TalkingPortraits;

    private PoolGameObjects<TextOptionItem> m_Options;

    /// <summary>
    /// Vertical distance between option rows, also used to place the focus marker.
    /// </summary>
    private float m_OptionStride = 30;

    private int m_OptionCount;
    private int m_SelectedOption = -1;
    /// <summary>
    /// Counts frames, not seconds: Update lowers it by one per frame and hides the window when it
    /// reaches 0.
    /// </summary>
    private int m_CloseTimer;

    private Coroutine m_RevealCoroutine;
    private int m_CharactersTotal;
    private int m_CharactersShown;
    private string m_Text;
    private AnimatedSprite m_CurrentPortrait;

    /// <summary>
    /// Covers characters from index from up to but not including to, counted in the text after tags
    /// are stripped.
    /// </summary>
    public class ColorSegment
    {
        public string color;
        public int from;
        public int to;
    }

    private List<ColorSegment> m_ColoredSegments;

    private List<int> m_Pauses;

    /// <summary>
    /// Group 2 is a speaker name without spaces or colons and group 3 is the rest: Tris: Hi gives
    /// Tris and Hi, while Hi there gives an empty name and the whole text. Singleline keeps
    /// multi-line messages in group 3.
    /// </summary>
    private Regex m_CharacterNameRE = new Regex(@"^(([^: ]+): )?(.*)$", RegexOptions.Singleline);
    /// <summary>
    /// A color span is written *color:text*, and its text cannot contain an asterisk.
    /// </summary>
    private Regex m_ColorRE = new Regex(@"\*(yellow|red|blue|pink):([^\*]+)\*");
    private Regex m_PauseRE = new Regex(@"\(\)");
    private Regex m_REthink = new Regex(@"^\*(.+)\*$", RegexOptions.Singleline);

    private void Awake()
    {
        m_Options = new PoolGameObjects<TextOptionItem>(m_OptionTemplate);
    }

    public bool showingMessage
    {
        get { return gameObject.activeSelf && m_CloseTimer == 0; }
    }

    public void show(string message, List<string> options = null, bool topText = false, string portraitName = null)
    {
        // Resetting the close timer keeps a close still pending from the previous message from
        // hiding this one.
        m_CloseTimer = 0;

        gameObject.SetActive(true);
        // Stops an earlier reveal so that only one coroutine writes the label.
        if (m_RevealCoroutine != null)
        {
            StopCoroutine(m_RevealCoroutine);
        }

        Match match = m_CharacterNameRE.Match(message);
        string characterName = match.Groups[2].Value;
        // Names can't contain spaces, so underscores stand in for them.
        characterName = characterName.Replace("_", " ");
        message = match.Groups[3].Value;

        m_TextPanel.anchoredPosition = new Vector2(m_TextPanel.anchoredPosition.x,
            topText ? 36 : -48);

        m_Portrait.anchoredPosition = topText
            ? new Vector2(-13.8f, 44.45f) 
            : new Vector2(58f, 44.45f);

        m_Portrait.localScale = topText
            ? new Vector3(0.04299048f, 0.04299048f, 1)
            : new Vector3(0.1664872f, 0.1664872f, 1);

        if (m_CurrentPortrait != null)
        {
            m_CurrentPortrait.gameObject.SetActive(false);
        }

        if (string.IsNullOrEmpty(characterName))
        {
            m_CharacterNamePanel.gameObject.SetActive(false);
            m_Portrait.gameObject.SetActive(false);
        }
        else
        {
            m_CharacterNamePanel.gameObject.SetActive(true);
            m_CharacterName.text = getCharacterFullName(characterName);

            // When Tris speaks a message wrapped entirely in asterisks and no portrait is given,
            // the Brain portrait is used.
            if (characterName == "Tris" && m_REthink.IsMatch(message.Trim()) && string.IsNullOrEmpty(portraitName))
            {
                portraitName = "Brain";
            }

            if (portraitName == null)
            {
                portraitName = characterName;
            }
            if (portraitName == "Tris" && Game.player.isPartyDress)
            {
                portraitName = "TrisParty";
            }
            if (portraitName == "TrisWhisper" && Game.player.isPartyDress)
            {
                portraitName = "TrisPartyWhisper";
            }

            m_CurrentPortrait = m_TalkingPortraits.Find(x => x.name == portraitName);
            // The portrait only shows for plain messages; when options are given it is hidden and
            // m_CurrentPortrait is cleared.
            if (m_CurrentPortrait != null && options == null)
            {
                m_Portrait.gameObject.SetActive(true);
                m_CurrentPortrait.gameObject.SetActive(true);
                m_CurrentPortrait.Play("talk");
            }
            else
            {
                m_Portrait.gameObject.SetActive(false);
                m_CurrentPortrait = null;
            }
        }

        // Tags are stripped before m_Text and the total are set, so the reveal counts only visible
        // characters.
        message = parseTags(message);

        m_More.gameObject.SetActive(false);
        m_CharactersShown = 0;
        m_CharactersTotal = 0;
        m_Label.gameObject.SetActive(true);
        m_Label.text = string.Empty;
        m_Text = message;
        m_CharactersTotal = m_Text.Length;
        m_RevealCoroutine = StartCoroutine(RevealText());
        m_Options.hideAll();
        m_SelectedOption = -1;
        if (options != null)
        {
            m_OptionCount = options.Count;
            for (int i = 0; i < options.Count; i++)
            {
                TextOptionItem item = m_Options.getItem(i);
                item.gameObject.SetActive(true);
                item.m_Text.text = getMessageRichColors(options[i]);
                // Rows step down from the template's y: the third option, index 2, sits 60 units
                // below it.
                item.m_RectTransform.anchoredPosition = new Vector2(item.m_RectTransform.anchoredPosition.x,
                    m_OptionTemplate.m_RectTransform.anchoredPosition.y - i * m_OptionStride);
            }
            m_OptionFocus.gameObject.SetActive(true);
            m_OptionsPanel.gameObject.SetActive(true);
            selectOption(0);
            if (m_CurrentPortrait != null)
            {
                m_CurrentPortrait.Play("idle");
            }
        }
        else
        {
            m_OptionCount = 0;
            m_OptionFocus.gameObject.SetActive(false);
            m_OptionsPanel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Each pass handles the leftmost tag and then rescans, so the recorded indexes match the
    /// string as already edited. For a()*red:hi*, the pause is stored at 1, leaving a*red:hi*; then
    /// a red segment from 1 to 3 is stored, leaving ahi.
    /// </summary>
    string parseTags(string message)
    {
        Match colorMatch = m_ColorRE.Match(message);
        Match pauseMatch = m_PauseRE.Match(message);

        m_ColoredSegments = new List<ColorSegment>();
        m_Pauses = new List<int>();

        while (pauseMatch.Success || colorMatch.Success)
        {
            if (colorMatch.Success && (!pauseMatch.Success || colorMatch.Index < pauseMatch.Index))
            {
                ColorSegment segment = new ColorSegment();
                segment.color = colorMatch.Groups[1].Value;
                segment.from = colorMatch.Index;
                segment.to = colorMatch.Index + colorMatch.Groups[2].Length;
                // blue becomes cyan and pink becomes a hex color string before the name goes into
                // a color tag.
                segment.color = segment.color.Replace("blue", "cyan");
                segment.color = segment.color.Replace("pink", "#ff69b4ff");
                m_ColoredSegments.Add(segment);
                message = message.Remove(colorMatch.Index, colorMatch.Length).Insert(colorMatch.Index, colorMatch.Groups[2].Value);
            }
            else
            {
                m_Pauses.Add(pauseMatch.Index);
                message = message.Remove(pauseMatch.Index, pauseMatch.Length);
            }

            colorMatch = m_ColorRE.Match(message);
            pauseMatch = m_PauseRE.Match(message);
        }

        return message;
    }

    /// <summary>
    /// Used for option rows, which appear at once: each color span becomes a full color tag, with
    /// no reveal or pause handling.
    /// </summary>
    string getMessageRichColors(string message)
    {
        Match colorMatch = m_ColorRE.Match(message);
        while (colorMatch.Success)
        {
            string color = colorMatch.Groups[1].Value;
            color = color.Replace("blue", "cyan");
            color = color.Replace("pink", "#ff69b4ff");
            message = message.Replace(colorMatch.Groups[0].Value, "<color=" + color + ">" + colorMatch.Groups[2].Value + "</color>");
            colorMatch = m_ColorRE.Match(message);
        }
        return message;
    }

    /// <summary>
    /// Builds the label for a reveal of length characters. The visible prefix gets color tags
    /// opened and closed at segment borders, and the rest is appended in fully transparent color,
    /// so the whole text is laid out from the first letter.
    /// </summary>
    private string getMessageRichText(string message, int length)
    {
        string words;

        if (m_ColoredSegments.Count > 0)
        {
            words = string.Empty;
            ColorSegment active = null;
            ColorSegment activeLast = null;
            for (int i = 0; i < length; i++)
            {
                active = m_ColoredSegments.Find(x => x.from <= i && i < x.to);
                if (active != activeLast)
                {
                    if (activeLast != null)
                    {
                        words += "</color>";
                    }

                    if (active != null)
                    {
                        words += "<color=" + active.color + ">";
                    }
                    activeLast = active;
                }
                words += message.Substring(i, 1);
            }
            // Closes a tag left open when the prefix ends inside a segment.
            if (active != null)
            {
                words += "</color>";
            }

            words = string.Format("{0}<color=#00000000>{1}</color>",
                words, message.Substring(length));
        }
        else
        {
            words = string.Format("{0}<color=#00000000>{1}</color>", 
                message.Substring(0, length),
                message.Substring(length));
        }


        return words;
    }

    /// <summary>
    /// Maps speaker keys to display names; any other key is returned unchanged.
    /// </summary>
    public string getCharacterFullName(string characterName)
    {
        switch (characterName)
        {
            case "Robber":
                return "McRobberson";
            case "Ryne":
                return "???";
            case "Customer":
                return "Ted Tantrums";
        }
        return characterName;
    }

    void selectOption(int index)
    {
        m_SelectedOption = index;

        m_OptionFocus.anchoredPosition = new Vector2(m_OptionFocus.anchoredPosition.x,
            m_OptionTemplate.m_RectTransform.anchoredPosition.y - m_SelectedOption * m_OptionStride);
    }

    public void hide()
    {
        gameObject.SetActive(false);
        m_CloseTimer = 0;
    }

    public bool isVisible
    {
        get { return gameObject.activeSelf; }
    }

    void stepOption(int step)
    {
        // Clamped to the rows present: with 3 options, the selection stays between 0 and 2.
        m_SelectedOption = Mathf.Clamp(m_SelectedOption + step, 0, m_OptionCount - 1);
        selectOption(m_SelectedOption);
    }

    public int selectedOption
    {
        get { return m_SelectedOption; }
    }

    void Update()
    {
        if (m_CloseTimer > 0)
        {
            m_CloseTimer -= 1;
            if (m_CloseTimer == 0)
            {
                hide();
            }
        }

        bool debugFastForward = Game.debugMode && Input.GetKey(KeyCode.LeftAlt);

        // Holding LeftAlt in debug mode counts as a confirm every frame. The full-text check runs
        // before the reveal skip, so a single press either finishes the reveal or schedules the
        // close, never both.
        bool confirmed = Input.GetKeyDown(KeyCode.Space) || debugFastForward;
        if (shownFullText() && confirmed && isVisible)
        {
            // showingMessage turns false at once, two frames before hide actually runs.
            m_CloseTimer = 2;
        }

        if (!shownFullText() && confirmed && isVisible)
        {
            showFullText();
        }

        if (isVisible && m_OptionCount > 0)
        {
            if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
            {
                stepOption(-1);
            }
            if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
            {
                stepOption(1);
            }
        }

        m_More.gameObject.SetActive(shownFullText());

        // Once the text is complete, a talking portrait falls back to idle.
        if (shownFullText() && m_CurrentPortrait != null && m_CurrentPortrait.currentAnimation.m_Name == "talk")
        {
            m_CurrentPortrait.Play("idle");
        }
    }

    /// <summary>
    /// Adds one character every 0.03 seconds and plays the letter sound each time. A pause stored
    /// at n holds for 0.4 seconds after the nth character. A 10 character message without pauses
    /// shows its last letter after about 0.27 seconds.
    /// </summary>
    IEnumerator RevealText()
    {
        while (m_CharactersShown < m_CharactersTotal)
        {
            float delay = 0.03f;
            ++m_CharactersShown;

            if (m_Pauses.Contains(m_CharactersShown))
            {
                delay = 0.4f;
            }
            string words = getMessageRichText(m_Text, m_CharactersShown);
            m_AudioLetter.Play();
            m_Label.text = words;

            yield return new WaitForSeconds(delay);
        }
    }

    /// <summary>
    /// An empty message counts as fully shown at once, since both counts are 0.
    /// </summary>
    bool shownFullText()
    {
        return m_CharactersShown == m_CharactersTotal;
    }
    /// <summary>
    /// Jumps to the complete text and stops the reveal so that it can't overwrite the label
    /// afterwards.
    /// </summary>
    public void showFullText()
    {
        m_CharactersShown = m_CharactersTotal;
        m_Label.text = getMessageRichText(m_Text, m_CharactersShown);
        m_More.gameObject.SetActive(true);
        if (m_RevealCoroutine != null)
        {
            StopCoroutine(m_RevealCoroutine);
            m_RevealCoroutine = null;
        }
    }
}
