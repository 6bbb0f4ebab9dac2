using UnityEngine;

/// <summary>
/// Base of the popups.
/// </summary>
public class CanvasGame : MonoBehaviour {

	public void HidePanelMain () {
		Destroy (gameObject);
	}
}
