using UnityEngine;

public class LoadScene : MonoBehaviour {


	void Start () {
		// Goes straight to HomeScene on start, so this scene only serves as an entry point.
		Application.LoadLevel("HomeScene");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
