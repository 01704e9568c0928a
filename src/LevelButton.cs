/*
 * Level select button that disables and fades itself unless its level is unlocked, and lights its
 * glow once the saved best stars reach the level's total.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelButton : MonoBehaviour {

	public string LEVEL_NAME;
	public GameObject glow;

	// Use this for initialization
	void Start () {
		// Level 0-00 is always playable; a text alpha of 0.6 marks a locked level.
		if (!LEVEL_NAME.Equals ("Level 0-00") && PlayerPrefs.GetInt(LEVEL_NAME + "_unlocked") != 1) {
			GetComponent<Button>().interactable = false;
			Color textColor = GetComponentInChildren<Text>().color;
			GetComponentInChildren<Text>().color = new Color(textColor.r, textColor.g, textColor.b, 0.6f);
		}
		LevelInfo levelInfo = null;
		LevelInfo.LEVEL_INFO.TryGetValue(LEVEL_NAME, out levelInfo);
		if(PlayerPrefs.GetInt(LEVEL_NAME + "_stars") >= levelInfo.NUM_STARS) {
			glow.SetActive(true);
		}
	}

	public void OnClick ()
	{
		SceneManager.LoadScene (LEVEL_NAME);
	}
}
