/*
 * Handles the settings screen. Start shows the stored fog value as ON or OFF, fog toggles the
 * label and the stored value, level stores a chosen index, and loadLevel loads scene 2.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class changeLevel : MonoBehaviour {

	public Transform loading = null;
	public Text fogText = null;


	public changeLevel () {
	}

	public void Start () {
		if (PlayerPrefs.GetInt ("fog") == 0) {
			fogText.text = "OFF";
		} else {
			fogText.text = "ON";
		}
	}

	public void Update () {
	}

	public void loadLevel (int i) {
		Application.LoadLevel (2);
	}

	public void fog () {
		// The label stands for the current state, so this toggle depends on Start having set it
		// first.
		if (fogText.text == "ON") {
			fogText.text = "OFF";
			PlayerPrefs.SetInt ("fog", 0);
		} else {
			fogText.text = "ON";
			PlayerPrefs.SetInt ("fog", 1);
		}
	}

	public void level (int i) {
		PlayerPrefs.SetInt ("level", i);
	}

	public void show () {
	}
}
