/*
 * Wipes all saved PlayerPrefs, reloads sceneName and clears the in-memory TotalStars and Levels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UI_DeleteAllData : MonoBehaviour {
	public string sceneName;

	public void Trigger () {
		PlayerPrefs.DeleteAll();
		
		// The load finishes on a later frame, so the lookups below still reach objects that are
		// already loaded.
		SceneManager.LoadScene(sceneName);

		TotalStars totalStars = FindObjectOfType<TotalStars>();

		if (totalStars != null) {
			totalStars.Clear();
		}

		Levels levels = FindObjectOfType<Levels>();

		if (levels != null) {
			levels.Clear();
		}
	}
}
