/*
 * Runs the play scene for the level chosen in earlier scenes, which pass the mode, package group,
 * package and level index through static fields that survive scene loads. Start fills the labels
 * and the stored best moves and stars, stretches the background to the camera bounds, scales the
 * main panel into a 9:16 area and sizes the Board to it. The public methods update labels, grade
 * and save a cleared level, and open popups, some of them after an Invoke delay. Most button
 * handlers do nothing while disableAllButtons is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
	/// <summary>
	/// Static so that the value HomeController stores before loading a scene is still here after
	/// Application.LoadLevel.
	/// </summary>
	public static Constant.GameMode gameMode;
	public static PackageGroup currentPackageGroup;
	public static Package currentPackage;
	public static int currentLevelIdx;
	public static Level currentLevel;
	public Image imgBgr;
	public RectTransform gameBoardRT;
	public Text textLevelName;
	public Text textPackName;
	public Text textBestMove;
	public Text textMoveTarget;
	public Text textMove;
	public Text textNumHint;
	public Button buttonUndo;
	public Button buttonFaster;
	public Image[] imageStars;
	public GameObject pathCleared;
	public bool disableAllButtons = false;
	/// <summary>
	/// Converts world-space camera bounds into RectTransform offsets; PackageListController uses
	/// the same factor.
	/// </summary>
	public static float UIScale = 100f; 
	private GameData gameData;
	private int numStars;
	private int numMoves;
	private int numMoveTarget;
	private int numBestMoves;
	private bool newRecord;
	public Canvas canvasLevelClearedPrefab;
	public Canvas canvasTutorialPrefab;
	public Canvas canvasPackageCompletedPrefab;
	public Canvas canvasPausedPrefab;
	public Canvas canvasGameOverPrefab;
	public Canvas canvasGoTextPrefab;
	public Canvas canvasLoadingPrefab;
	private Canvas canvasLoading;
	public RectTransform mainPanelRT;
	public static string gameModeName = "Normal";
	public static int nShowAdmob = 1;
	public enum GameStatus
	{
		Playing,
		Paused,
		Hint,
		GameOver
	}
	public static GameStatus gameStatus;
	/// <summary>
	/// Set in Start, so each reload of GameScene replaces it with the new instance.
	/// </summary>
	public static GameController sharedGameController; 


	// Use this for initialization
	void Start () {
		GoogleAnalyticsManager.GA ().LogScreen ("Play Game");
		GoogleAnalyticsManager.GA ().LogEvent ("Game", GameController.currentPackage.displayName, 
			(GameController.currentLevelIdx+1).ToString(), 0);

		// Paired with RemoveObserver in OnDestroy; while registered, an "OnUpdateNumHint" post
		// refreshes the hint label.
		NotificationCenter.DefaultCenter.AddObserver(this, "OnUpdateNumHint");

		// The tutorial opens only in Normal mode, in the package named "Basic A", at its first
		// level (index 0).
		if (gameMode == Constant.GameMode.Normal) {			
			if (string.Compare (GameController.currentPackage.name, "Basic A") == 0) {
				// Show tutorial
				if (GameController.currentLevelIdx == 0) {
					Canvas newCanvas = GameObject.Instantiate (canvasTutorialPrefab) as Canvas;
				}
			}
		}
	
		sharedGameController = this;

		gameData = GameData.getSharedGamedata ();
		UpdateTextNumHint ();
		gameStatus = GameStatus.Playing;
		// Must come before GetLevelDataForLevel below, which looks up the stored record by this
		// level's fileName.
		currentLevel = currentPackage.GetLevel (currentLevelIdx);
		textPackName.text = currentPackage.name;
		textLevelName.text = "Level " + (currentLevelIdx + 1);
		LevelUserData levelData = gameData.GetLevelDataForLevel (currentPackage, currentLevel.fileName);
		// A null record means the level was never cleared: the label shows "Best -", numBestMoves
		// stays 0 and no stars are lit. Otherwise numStars is used as a count of star images to
		// switch on.
		if (levelData != null) {
			numBestMoves = levelData.bestMove;
			textBestMove.text = "Best " + levelData.bestMove;
			for (int i = 0; i < levelData.numStars; i++) {
				imageStars [i].gameObject.SetActive (true);
			}
		} else {
			textBestMove.text = "Best -";
		}

		Bounds b = Utilities.OrthographicBounds ();
		// The offsets are half the bounds size times UIScale on each side; bounds of 10 by 16 give
		// offsetMax (500, 800) and offsetMin (-500, -800).
		imgBgr.rectTransform.offsetMax = new Vector2 (b.size.x * UIScale / 2, b.size.y * UIScale / 2);
		imgBgr.rectTransform.offsetMin = new Vector2 (-b.size.x * UIScale / 2, -b.size.y * UIScale / 2);

		// Make main panel 9:16 = 0.5625
		float viewportMargin = b.size.x * 0.05f;
		float viewportWidth = b.size.x;
		float viewportHeight = b.size.y;
		float minAspect = 0.5625f;
		float viewportAspect = viewportHeight * minAspect;		
		// Bounds of 10 by 16 give 16 * 0.5625 = 9, which is no more than 10, so the width becomes
		// 9 and the height stays 16. Subtracting the 0.5 margin on each side leaves 8 by 15.
		if (viewportAspect <= viewportWidth) {
			viewportWidth = viewportAspect;
		} else {
			viewportHeight = viewportWidth / minAspect;
		}
		viewportWidth -= (viewportMargin * 2);
		viewportHeight -= (viewportMargin * 2);

		// Uniform scaling, so the panel's design width fills the clamped width and its height
		// follows.
		float scaleNum = viewportWidth / mainPanelRT.rect.width;
		mainPanelRT.gameObject.transform.localScale = Vector3.one * scaleNum;


		// Init gameboard
		gameBoardRT.gameObject.GetComponent<Board>().InitBoard(viewportWidth * 0.95f);
	}

	void OnUpdateNumHint()
	{
		UpdateTextNumHint ();
	}

	void UpdateTextNumHint()
	{
		textNumHint.text = "Hint (" + gameData.numHint + ")";
	}

	// Update is called once per frame
	void Update () {
	}

	public void UpdateTextMove(int numMove) {
		textMove.text = "Move " + numMove;
	}

	public void UpdateTextMoveTarget(int target) {
		textMoveTarget.text = "Target " + target;
	}

	public void DidFindPathCleared() {
		pathCleared.SetActive (true);
		iTween.FadeFrom (pathCleared, 0f, 0.2f);
	}

	/// <summary>
	/// Stars are 3 when moves are at or under the target, 2 up to target * 1.505, otherwise 1; with
	/// a target of 10, 15 moves give 2 and 16 give 1. The total for the package group is posted
	/// only when the save reports a new record.
	/// </summary>
	public void UpdateCurrentLevelData(int moves, int moveTarget) {
		numMoves = moves;
		numMoveTarget = moveTarget;
		numStars = 1;
		if (numMoves <= moveTarget) {
			numStars = 3;
		}
		else if (numMoves <= moveTarget * 1.505f) {
			numStars = 2;
		}

		LevelUserData levelData = new LevelUserData ();
		levelData.numStars = numStars;
		levelData.bestMove = numMoves;
		newRecord = GameData.getSharedGamedata ().SetLevelDataForLevel (currentPackage, currentLevel.fileName, levelData);
		if (newRecord) {
			int totalStars = GameData.getSharedGamedata().GetTotalStarsOfPackageGroup(currentPackageGroup);
			if (!Constant.RUN_TEST) {
				GooglePlayManager.PostTotalScoresToLeaderboard (totalStars);
			}
		}

		// Invoke looks the method up by name, so renaming ShowLevelCleardPopUp needs this string
		// changed too.
		Invoke ("ShowLevelCleardPopUp", 0.3f);
	}

	public void ShowLevelCleardPopUp() {
		Canvas newCanvas = GameObject.Instantiate (canvasLevelClearedPrefab) as Canvas;
		CanvasPopUpLevelClear clearedCtrl = newCanvas.GetComponent<CanvasPopUpLevelClear>();
		// numBestMoves is the best value loaded in Start, from before this result was saved.
		clearedCtrl.LoadData (numStars, numMoves, numMoveTarget, numBestMoves, newRecord);
	}

	public void ShowInterstitial() {
		// Starting from 1, the fourth call shows an ad and resets the counter to 0; the increment
		// then makes it 1, so later ads come every third call.
		if (nShowAdmob == 4) {
			nShowAdmob = 0;
			GoogleMobileAdsDemoScript.sharedAdmob.ShowInterstitial ();
		}

		nShowAdmob++;
	}

	public void GameOver() {
		// The popup opens one second later, also through an Invoke by method name.
		Invoke ("ShowGameOverPopUp", 1f);
	}

	public void ShowGameOverPopUp() {
		Canvas newCanvas = GameObject.Instantiate (canvasGameOverPrefab) as Canvas;
	}

	public void ButtonBackToLevelScene() {
		if (disableAllButtons)
			return;

		GoogleAnalyticsManager.GA ().LogEvent ("Game", "Click", "Back to select level", 0);
		BackToLevelScene ();
	}

	public void BackToLevelScene () {
		Application.LoadLevel ("LevelScene");
	}

	public void ButtonRestartGameScene() {
		if (disableAllButtons)
			return;

		GoogleAnalyticsManager.GA ().LogEvent ("Game", "Click", "Restart game", 0);
		RestartGameScene ();
	}

	public void RestartGameScene () {
		// Reloading the scene with currentLevelIdx unchanged makes Start rebuild the same level.
		Application.LoadLevel ("GameScene");
	}

	public void NextLevel() {
		GoogleAnalyticsManager.GA ().LogEvent ("Game", "Click", "Next level", 0);

		// On the last level, CheckClearPackage decides the outcome: the completion popup if it
		// returns true, otherwise a return to PackageScene. Any other level increments the index
		// and reloads GameScene.
		if (currentLevelIdx == currentPackage.levels.Length-1) {
			// Last level
			// Check to unlock a new packagae
			bool packageCleared = GameData.getSharedGamedata().CheckClearPackage (currentPackage);
			if (packageCleared) {
				Canvas newCanvas = GameObject.Instantiate (canvasPackageCompletedPrefab) as Canvas;

				CanvasPackageComplete packageCompletedCtrl = newCanvas.GetComponent<CanvasPackageComplete>();
				packageCompletedCtrl.textMessage.text = currentPackage.displayName + " completed!";
			}
			else {
				Application.LoadLevel ("PackageScene");
			}
		} else {
			currentLevelIdx++;
			Application.LoadLevel ("GameScene");
		}
	}

	public void ButtonUndo() {
		if (disableAllButtons)
			return;

		GoogleAnalyticsManager.GA ().LogEvent ("Game", "Click", "Undo", 0);
		gameBoardRT.gameObject.GetComponent<Board> ().UndoOneStep ();
	}

	public void ButtonFasterStart() {
		if (disableAllButtons)
			return;

		GoogleAnalyticsManager.GA ().LogEvent ("Game", "Click", "Start Faster", 0);
		// The press starts the ball at standard speed, and the release below sets the static
		// Board.ballSpeed to slow. Both pipe types read that field every frame, so a change
		// affects a ball already inside a pipe.
		gameBoardRT.gameObject.GetComponent<Board> ().StartRunningBall (Board.ballSpeedStandard);
	}

	public void ButtonFasterStop() {
		if (disableAllButtons)
			return;

		GoogleAnalyticsManager.GA ().LogEvent ("Game", "Click", "Stop Faster", 0);
		Board.ballSpeed = Board.ballSpeedSlow;
	}

	public void ButtonPause() {
		if (disableAllButtons)
			return;

		GoogleAnalyticsManager.GA ().LogEvent ("Game", "Click", "Pause Game", 0);
		// ButtonResume has no disableAllButtons check, so resuming from the pause popup always
		// works.
		gameStatus = GameStatus.Paused;
		Canvas newCanvas = GameObject.Instantiate (canvasPausedPrefab) as Canvas;
	}

	public void ButtonResume() {
		gameStatus = GameStatus.Playing;
	}

	public void ButtonHint() {
		if (disableAllButtons)
			return;

		// Each use costs one hint and refreshes the label before Board.UseHint runs. At zero
		// hints, the shop popup is loaded from Resources by path.
		if (gameData.numHint > 0) {
			gameData.numHint--;
			UpdateTextNumHint ();
			gameBoardRT.gameObject.GetComponent<Board>().UseHint ();
		} else {
			Canvas canvasStore = Resources.Load<Canvas> ("Prefabs/Canvas/Canvas Popup Shop");
			Canvas newCanvas = GameObject.Instantiate (canvasStore) as Canvas;
		}
	}

	public void ShowHintLoading() {
		// canvasLoading is set only here, so ShowHintLoading has to run before HideHintLoading.
		canvasLoading = GameObject.Instantiate (canvasLoadingPrefab) as Canvas;
	}

	public void HideHintLoading() {
		canvasLoading.GetComponent<CanvasGame> ().HidePanelMain ();
	}

	void OnDestroy() {
		NotificationCenter.DefaultCenter.RemoveObserver(this, "OnUpdateNumHint");
	}
}
