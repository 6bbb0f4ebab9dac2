using UnityEngine;

public class SaveLoadManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	void Awake () 
	{
		DontDestroyOnLoad (this); 
	}
	
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnApplicationQuit()
	{
	SaveLoad.SaveGame();
}

void OnApplicationPause(bool pauseStatus) 
{
    if (pauseStatus == true)
    {
		SaveLoad.SaveGame();
    }
    else
    {
    }
}

}
