using UnityEngine;
using UnityEngine.UI;

public class TileStart : Tile {

	public Text textCountDown;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
