/*
 * Each mode button stores the mode and its display name in GameController's static fields and then
 * loads PackageScene, where PackageListController uses gameModeName to choose the package group.
 */
using UnityEngine;

public class HomeController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GoogleAnalyticsManager.GA ().LogScreen ("Home");
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void ButtonPlayModeNormal() {
		PlayWithMode (Constant.GameMode.Normal);
	}

	public void ButtonPlayModeMoving() {
		PlayWithMode (Constant.GameMode.Moving);
	}

	public void ButtonPlayModeStar() {
		PlayWithMode (Constant.GameMode.Star);
	}

	private void PlayWithMode(Constant.GameMode gameMode ) {
		GameController.gameMode = gameMode;
		GameController.gameModeName = Constant.GetModeName (gameMode);
		Application.LoadLevel ("PackageScene");
	}
}
