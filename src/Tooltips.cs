/*
 * Stores the current task text, which UITask reads when it shows the phone.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tooltips : MonoBehaviour
{
	public Text m_TextTask;

    public string task { get; set; }

    public void showTask(string taskText) {
        task = taskText;
    }
}
