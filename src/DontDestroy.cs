using UnityEngine;

public class DontDestroy : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	}
	
	void Awake() {
		// Keeps this object alive across scene loads.
		DontDestroyOnLoad(this);
	}
	
	
	// Update is called once per frame
	void Update () {
	}
}
