using UnityEngine;

public class ChangeScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Unity calls this after a new scene loads; here it only logs.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		Debug.Log("OnLevelWasLoaded");
	}

	void OnExit()
	{
	}
}
