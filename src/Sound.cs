/*
 * A component whose Start and Update are empty, so it does nothing.
 */
using UnityEngine;

[System.Serializable]
public class Sound : MonoBehaviour {

	public Sound () {
	}

	public void Start () {
	
	}

	public void Update () {
	
	}
}
