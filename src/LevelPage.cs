/*
 * Builds one page of level buttons. InitPage walks its levels in order: while unlocked, each gets
 * a playable button numbered by its overall position, with its earned stars lit. The first level
 * without stars switches the rest to the locked prefab, and the final state is returned so the
 * next page continues it. RUN_TEST shows every level unlocked.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LevelPage : MonoBehaviour {

	public Button buttonLevelPrefab;
	public Button buttonLevelLockedPrefab;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public bool InitPage(Level[] levels, int startI, bool locked) {
		bool showingLockedLevels = locked;
		if (Constant.RUN_TEST) {
			showingLockedLevels = false;
		}

		for (int i = 0; i < levels.Length; i++) {
			Level level = levels [i];

			if (!showingLockedLevels) {
				Button newButton = Instantiate (buttonLevelPrefab, Vector3.zero, transform.rotation) as Button;
				newButton.transform.SetParent(transform);
				LevelButton levelBtnCtrl = newButton.GetComponent<LevelButton> ();
				levelBtnCtrl.textName.text = (i + startI + 1).ToString ();
				// A per-iteration copy is needed because the lambda would otherwise capture the
				// shared loop variable and every button would load the same index.
				int iLevel = i + startI;
				newButton.onClick.AddListener (() => PlayLevel (iLevel));

				int numStar = GameData.getSharedGamedata ().GetStarsForLevel (GameController.currentPackage, level.fileName);
				if (numStar > 0) {														
					// At most three star images are lit, whatever count is stored.
					for (int j = 0; j < Mathf.Min (numStar, 3); j++) {
						levelBtnCtrl.imageStars [j].gameObject.SetActive (true);
					}
				} else {
					if (!Constant.RUN_TEST) {
						// The unstarred level itself stays playable; only the levels after it get
						// locked buttons.
						showingLockedLevels = true;
					}
				}
			} else {
				Button newButton = Instantiate (buttonLevelLockedPrefab, Vector3.zero, transform.rotation) as Button;
				newButton.transform.SetParent(transform);
				LevelButton levelBtnCtrl = newButton.GetComponent<LevelButton> ();
				levelBtnCtrl.textName.text = (i + startI + 1).ToString ();
			}
		}		

		return showingLockedLevels;
	}


	private void PlayLevel(int iLevel) {
		GameController.currentLevelIdx = iLevel;
		Application.LoadLevel ("GameScene");
	}
}
