/*
 * Handles the menu screen. Start writes defaults for the fog, sound and steering preferences when
 * they are missing, then shows the three stored scores with two decimals. The other public methods
 * are UI callbacks that load a scene, show or hide the high-score panel, or open an external link.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GUIEvents : MonoBehaviour {
	public Text first = null;
	public Text second = null;
	public Text third = null;
	public Transform highscorePanel = null;

	public GUIEvents () {
	}

	public void Start () {
		if (!PlayerPrefs.HasKey ("fog")) {
			PlayerPrefs.SetInt ("fog", 0);
		}
		if (!PlayerPrefs.HasKey ("sound")) {
			PlayerPrefs.SetInt ("sound", 1);
		}
		if (!PlayerPrefs.HasKey ("steering")) {
			PlayerPrefs.SetInt ("steering", 0);
		}
		// These keys are the ranked scores that GameOver.updateScore writes; GetFloat returns 0
		// for a missing key, so a fresh install shows 0.00.
		first.text = "1. "+PlayerPrefs.GetFloat ("score0").ToString("F2");
		second.text = "2. "+PlayerPrefs.GetFloat ("score1").ToString("F2");
		third.text = "3. "+PlayerPrefs.GetFloat ("score2").ToString("F2");
	}

	public void Update () {
	}

	public void changeLevel (int index) {
		Application.LoadLevel (index);
	}

	public void closeHighscore () {
		highscorePanel.gameObject.SetActiveRecursively (false);
	}

	public void openHighscore () {
		highscorePanel.gameObject.SetActiveRecursively (true);
	}

	public void Rateus () {
		Application.OpenURL ("market://details?id=com.veldatro.wrongwayracer");
	}
}
