/*
 * Popup with a message text whose continue action loads PackageScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasPackageComplete : CanvasGame {

	public Text textMessage;

	public void ButtonContinue () {
		Application.LoadLevel ("PackageScene");
	}
}
