/*
 * Moves a ball along a quarter circle around center. UpdateStartPoint must run first to set the
 * radius from center to point1, the rotation in radians from the z Euler angle, and the starting
 * angle. Entering at point1, the angle goes from π/2 + rotation up to π + rotation; entering at
 * point2, it goes back down. With no rotation and Board.ballSpeed = π/2, the quarter turn takes
 * one second.
 */
using UnityEngine;

public class PipeCirlce : Pipe {

	public Transform[] path;
	public Transform center;

	private float radius = 0f;
	private float rotation = 0f;
	private float angle = 0f;

	public override Vector3 UpdateBallPosition(float dt, ref bool didEnd) {
		Vector3 pos = Vector3.zero;
		// The position is taken at the current angle before the angle advances, so the first call
		// returns the entry point itself.
		if (ContinueToUpdate ()) {
			float dX = radius * Mathf.Cos (angle);
			float dY = radius * Mathf.Sin (angle);

			pos = new Vector3 (dX, dY) + center.position;

			UpdateAngle (dt);
			didEnd = false;
		} else {
			// Once past the arc, the far end is returned exactly, so the ball leaves from the
			// joint and not an overshoot.
			if (startPoint == point1) {
				pos = point2.position;
			} else {
				pos = point1.position;
			}
			didEnd = true;
		}

		return pos;
	}

	private bool ContinueToUpdate() {
		// Without a start point, the arc is treated as finished.
		if (startPoint == null)
			return false;
		
		if (startPoint.Equals (point1)) {
			return angle < Mathf.PI + rotation;
		} else {
			return angle > Mathf.PI / 2 + rotation;
		}
	}

	private void UpdateAngle(float dt) {
		if (startPoint.Equals (point1)) {
			angle += Board.ballSpeed * dt;
		} else {
			angle -= Board.ballSpeed * dt;
		}
	}

	public override void UpdateStartPoint(Transform point) {
		radius = Vector3.Distance (center.position, point1.position);
		rotation = Mathf.PI * transform.rotation.eulerAngles.z / 180;

		if (point) {
			startPoint = point;
		}

		if (startPoint) {
			angle = startPoint.Equals (point1) ? Mathf.PI / 2 + rotation : Mathf.PI + rotation;
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void OnDrawGizmos() {
	}

}
