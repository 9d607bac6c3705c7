/*
 * Builds the game-over summary from the counters on the Points component and ranks the result into
 * three stored scores. setGameOverGUI turns each counter into whole bonuses, totals them, stores
 * the total under "points", fills the text fields and then calls updateScore.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GameOver : MonoBehaviour {
	public Text totalGui = null;
	public Text speedGui = null;
	public Text moveGui = null;
	public Text overtakeGui = null;
	public Text carPassedGui = null;
	public Transform Score = null;

	public GameOver () {
	}

	public void Start () {
	}

	public void Update () {
	}

	public void setGameOverGUI () {
		// Integer division happens before FloorToInt, so overtake 250 gives 2, closeMove 120 gives
		// 2 and carPass 13 gives 2.
		int overtakeTemp = Mathf.FloorToInt( Score.GetComponent<Points>().overtake/100);
		int moveTemp = Mathf.FloorToInt( Score.GetComponent<Points>().closeMove/50);
		int passTemp = Mathf.FloorToInt( Score.GetComponent<Points>().carPass/5);
		float speedTemp = Mathf.FloorToInt( Score.GetComponent<Points>().speed);
		// For example, 2 overtakes, 2 moves, 2 passes and 30 speed seconds give 200 + 100 + 40 +
		// 60 = 400.
		float point = Mathf.FloorToInt( (overtakeTemp*100) +(moveTemp*50) +(passTemp*20) + (speedTemp*2));
		PlayerPrefs.SetFloat ("points",point);
		totalGui.text = point +" $";
		speedGui.text = "<color='orange'>100+ Speed :  </color> "+speedTemp +" x 2";
		carPassedGui.text = "<color='orange'>Car Passed:  </color> "+passTemp+" x 20";
		moveGui.text = "<color='orange'>Close Move :  </color> "+moveTemp+ " x 50";
		overtakeGui.text = "<color='orange'>Close Overtake :  </color> "+overtakeTemp +" x 100";
		updateScore (point);
	}

	public void updateScore (float total) {
		float first = PlayerPrefs.GetFloat ("score0");
		float second = PlayerPrefs.GetFloat ("score1");
		float third = PlayerPrefs.GetFloat ("score2");
		// Inserts the score into a top-three list. A new best moves the old first and second down
		// one place and drops the old third. Comparisons are strict, so a tie does not displace an
		// existing entry.
		if(first < total) {
			PlayerPrefs.SetFloat ("score0", total);
			PlayerPrefs.SetFloat ("score1", first);
			PlayerPrefs.SetFloat ("score2", second);
		} else if (second < total) {
			PlayerPrefs.SetFloat ("score1", total);
			PlayerPrefs.SetFloat ("score2", second);
		} else if (third < total){
			PlayerPrefs.SetFloat ("score2", total);
		} 
		Debug.Log (PlayerPrefs.GetFloat("score0")+"\t\t"+PlayerPrefs.GetFloat("score1")+"\t\t"+PlayerPrefs.GetFloat("score2"));
	}
}
