/*
 * Maps each GameMode value to its name string and holds static settings shared across the game: a
 * level path prefix and a test switch.
 */
using UnityEngine;

public class Constant : MonoBehaviour{
	public enum GameMode {Normal, Moving, Star}

	public static string LEVEL_PATH = "Levels/";
	public static string MODE_NORMAL = "Normal";
	public static string MODE_MOVING = "Moving";
	public static string MODE_STAR = "Star";

	/// <summary>
	/// Every value other than Moving or Star, including Normal, falls to the default branch and
	/// yields MODE_NORMAL.
	/// </summary>
	public static string GetModeName(GameMode mode)
	{
		switch (mode) {
		case GameMode.Moving:
			return MODE_MOVING;
		case GameMode.Star:
			return MODE_STAR;
		default :
			return MODE_NORMAL;
		}
	}
	/// <summary>
	/// When true, PackagePage treats every package as unlocked.
	/// </summary>
	public static bool RUN_TEST = false;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
