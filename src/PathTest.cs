/*
 * Moves a character along a chain of PipeCirlce pieces. Start selects the first pipe; each Update
 * places the character at the position that pipe's UpdateBallPosition returns and moves to the
 * next pipe when it reports the end. Update stops once the list is used up. complete() is a
 * separate chain that moves along each pipe's path points with iTween and calls itself on finish.
 */
using UnityEngine;

public class PathTest : MonoBehaviour {

	private float radius = 1.8f;
	private float stepSize = 1f;
	public GameObject testTile;
	public PipeCirlce[] pipes;
	public GameObject character;

	private int i = 0;
	private Vector3 oldPos = Vector3.zero;
	private float angle = 0f;
	private int iPipe;
	private PipeCirlce currentPipe;

	void OnDrawGizmos() {
		foreach (PipeCirlce p in pipes) {
		}
	}

	// Use this for initialization
	void Start () {
		MoveBall ();
	}

	void MoveBall() {
		iPipe = 0;
		currentPipe = pipes [iPipe];
	}

	void complete() {
		i++;
		if (i < pipes.Length) {
			iTween.MoveTo (character, iTween.Hash ("path", pipes [i].path, "time", 1, 
				"easetype", iTween.EaseType.linear,
				"oncompletetarget", gameObject, "oncomplete", "complete"));
		}
		
	}

	// Combine arrays by copying the individual elements over one by one:
	public static T[] CreateCombinedArrayFrom<T>(T[] first, T[] second) {
		// Produces the elements of first followed by those of second.
		T[] output = new T[first.Length + second.Length];
		System.Array.Copy(first, 0, output, 0, first.Length);
		System.Array.Copy(second, 0, output, first.Length, second.Length);
		return output;
	}

	// Update is called once per frame
	void Update () {

		if (currentPipe == null) 
			return;

		bool didEnd = false;
		character.transform.position = currentPipe.UpdateBallPosition (Time.deltaTime, ref didEnd);
		if (didEnd) {
			iPipe++;
			currentPipe = null;
			if (iPipe < pipes.Length) {
				currentPipe = pipes [iPipe];	
			} 
			// Runs the next pipe in the same frame with the same deltaTime, so the character never
			// rests a frame on the joint. The recursion ends when currentPipe becomes null.
			Update ();
		}
	
	}
}
