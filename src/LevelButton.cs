using UnityEngine;
using UnityEngine.UI;

public class LevelButton : MonoBehaviour {

	public Text textName;
	public Image[] imageStars;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
