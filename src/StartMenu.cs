/*
 * Menu that resumes from the scene name stored under "next_level", writing "Level 0-00" and
 * loading it when the key is missing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartMenu : MonoBehaviour {

    private void Awake() {
        // Without a saved level the menu is skipped and the first level loads at once.
        if (!PlayerPrefs.HasKey("next_level")) {
            PlayerPrefs.SetString("next_level", "Level 0-00");
            SceneManager.LoadScene("Level 0-00");
        }
    }

    public void PlayLevel() {
        if (PlayerPrefs.HasKey("next_level")) {
            SceneManager.LoadScene(PlayerPrefs.GetString("next_level"));
        } else {
            PlayerPrefs.SetString("next_level", "Level 0-00");
            SceneManager.LoadScene("Level 0-00");
        }
    }

    public void LevelSelect() {
        SceneManager.LoadScene("LevelSelect");
    }
}
