/*
 * Pressing Return or Space destroys the persistent Game object and loads the build's first scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Credits : MonoBehaviour
{
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space))
		{
			Game.Instance.gameObject.SetActive(false);
			Destroy (Game.Instance.gameObject);
			SceneManager.LoadScene (0);
		}
	}
}
