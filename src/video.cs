/*
 * Holds a RenderTexture reference; its Start and Update are empty.
 */
using UnityEngine;

[System.Serializable]
public class video : MonoBehaviour {
	public RenderTexture target = null;

	public video () {
	}

	public void Start () {
	
	}

	public void Update () {
	
	}
}
