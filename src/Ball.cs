/*
 * Runs Utilities.CoroutineRotateForever on the ball while started; starting again replaces any
 * running coroutine.
 */
using UnityEngine;

public class Ball : MonoBehaviour {

	public void StartEffect () {
		StopAllCoroutines ();
		StartCoroutine (Utilities.CoroutineRotateForever (gameObject));
	}

	public void StopEffect () {
		StopAllCoroutines ();
	}
}
