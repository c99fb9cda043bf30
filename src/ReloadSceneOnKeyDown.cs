/*
 * Reloads the active scene by its build index whenever reloadKey is pressed, which requires that
 * scene to be listed in the build settings.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadSceneOnKeyDown : MonoBehaviour {

	public KeyCode reloadKey = KeyCode.R;

	void Update () {
		if (Input.GetKeyDown(reloadKey)) {
			SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
		}
	}
}
