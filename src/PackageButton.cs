using UnityEngine;
using UnityEngine.UI;

public class PackageButton : MonoBehaviour {

	public Text textName;
	public Text textStars;
	public Image imageFinished;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
