using UnityEngine;

public class LoadScene : MonoBehaviour {


	void Start () {
		// Hands the catalogue to the store, then goes straight to HomeScene.
		Soomla.Store.SoomlaStore.Initialize(new InAppAssets());
		Application.LoadLevel("HomeScene");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
