/*
 * Holds the run's score counters, which carController's speed timer adds to and GameOver reads;
 * Start sets three bestScore keys to 0 when missing.
 */
using UnityEngine;

[System.Serializable]
public class Points : MonoBehaviour {
	public int overtake = 0;
	public int closeMove = 0;
	public int carPass = 0;
	public float speed = 0.0f;

	public Points () {
	}

	public void Start () {
		if (!PlayerPrefs.HasKey ("bestScore0")) {
			PlayerPrefs.SetFloat ("bestScore0", 0);
		}
		if (!PlayerPrefs.HasKey ("bestScore1")) {
			PlayerPrefs.SetFloat ("bestScore1", 0);
		}
		if (!PlayerPrefs.HasKey ("bestScore2")) {
			PlayerPrefs.SetFloat ("bestScore2", 0);
		}

	}

	public void Update () {
	}
}
