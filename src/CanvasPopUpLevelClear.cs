/*
 * The level-cleared popup: LoadData shows stars, moves and the new-record mark; each button calls
 * the shared GameController, Next after an interstitial.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasPopUpLevelClear : CanvasGame {

	public Image[] imageStars;
	public Text textMoves;
	public Text textTarget;
	public Text textBest;
	public GameObject newRecordMark;

	/// <summary>
	/// best is the record before this play, 0 when there was none.
	/// </summary>
	public void LoadData (int stars, int moves, int target, int best, bool newRecord) {
		for (int i = 0; i < imageStars.Length; i++) {
			imageStars [i].gameObject.SetActive (i < stars);
		}
		textMoves.text = "Moves " + moves;
		textTarget.text = "Target " + target;
		// Best shows the lower of record and moves, e.g. best 12, moves 9 gives Best 9; with no
		// record, moves.
		textBest.text = "Best " + (best > 0 ? Mathf.Min (best, moves) : moves);
		newRecordMark.SetActive (newRecord);
	}

	public void ButtonNext () {
		GameController.sharedGameController.ShowInterstitial ();
		GameController.sharedGameController.NextLevel ();
	}

	public void ButtonReplay () {
		GameController.sharedGameController.RestartGameScene ();
	}

	public void ButtonLevels () {
		GameController.sharedGameController.BackToLevelScene ();
	}
}
