using UnityEngine;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Only buttons under this object at Start get the click sound; it plays only while sound
		// is on.
		Button[] buttons = this.gameObject.GetComponentsInChildren<Button>();
		
		foreach (Button button in buttons)
		{
			button.onClick.AddListener(() => {
				if (! GameData.getSharedGamedata().isSoundOff)
				{
					SoundManager.sharedManager.audioSouceButton.Play();
				}
			});
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
}
