/*
 * Slides a ball in a straight line from startPoint to the opposite end by adding to deltaPos each
 * call. UpdateStartPoint must run first to choose the end and the direction, and it also records
 * half the length so IsHalfWay can report the middle.
 */
using UnityEngine;

public class PipeLine : Pipe {

	private Vector3 normalizeVector;
	private float midDelta;
	private bool isHalfWay = false;
	private Vector3 deltaPos = Vector3.zero;

	public override bool IsHalfWay() {
		return isHalfWay;
	}

	public override Vector3 UpdateBallPosition(float dt, ref bool didEnd) {						
		// Matches the arc speed in PipeCirlce: a quarter turn of π/2 radians at speed s takes π /
		// (2s), the same time as a line of length 1 here.
		float dA = dt * Board.ballSpeed * 2 / Mathf.PI;
		deltaPos.x += dA * normalizeVector.x;
		deltaPos.y += dA * normalizeVector.y;

		// deltaPos has already moved, so the check sees the new position. Once past the end, the
		// exact end position is returned.
		if (ContinueToUpdate()) {
			didEnd = false;
		} else {
			didEnd = true;
			return endPoint.position;
		}

		Vector3 pos = startPoint.position + deltaPos;

		// Check is half way here
		float dDelta = Mathf.Abs(deltaPos.x) + Mathf.Abs(deltaPos.y);
		// True while the distance travelled (|x| + |y|) is within 95% to 110% of half the length;
		// for v = (2, 0) that is from 0.95 to 1.1.
		isHalfWay = (dDelta >= midDelta * 0.95f) && (dDelta <= midDelta * 1.1f);

		return pos;
	}


	public override void UpdateStartPoint(Transform point) {
		if (point) {
			startPoint = point;
		}

		if (startPoint) {
			endPoint = startPoint.Equals(point1)? point2 : point1;

			Vector3 v = endPoint.position - startPoint.position;
			// Tuning
			if (Mathf.Abs (v.x) < 0.001f) {			
				v.x = 0f;
			} else if (Mathf.Abs (v.y) < 0.001f) {
				v.y = 0f;
			}

			// Calculate normalize vector and mid delta positions
			normalizeVector = Vector3.Normalize(v);
			midDelta = (Mathf.Abs (v.x) + Mathf.Abs (v.y))/2;
		}
	}

	// Private functions
	private bool ContinueToUpdate() {		
		Vector3 pos = startPoint.position + deltaPos;
		if (normalizeVector.x > 0) {		
			return pos.x < endPoint.position.x;
		} else if (normalizeVector.x < 0) {			
			return pos.x > endPoint.position.x;
		} else if (normalizeVector.y > 0) {			
			return pos.y < endPoint.position.y;
		} else {			
			return pos.y > endPoint.position.y;
		}
	}

	// Update is called once per frame
	void Update () {
	}
}
