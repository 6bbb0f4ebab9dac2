/*
 * Popup holding a title text and a message text.
 */
using UnityEngine.UI;

public class CanvasPackageLocked : CanvasGame {

	public Text textTitle;
	public Text textMessage;
}
