/*
 * Base for a pipe segment with two ends, point1 and point2, and the end the ball enters from,
 * startPoint. Subclasses override UpdateStartPoint to prepare a run and UpdateBallPosition to
 * advance the ball and report through didEnd when it is out.
 */
using UnityEngine;

public class Pipe : MonoBehaviour {
	public Transform point1;
	public Transform point2;
	public Transform startPoint;

	public enum PipeType
	{
		None,
		PipeLineV,
		PipeLineH,
		PipeCircle1,
		PipeCircle2,
		PipeCircle3,
		PipeCircle4
	}

	protected Transform endPoint;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public virtual bool IsHalfWay() {
		return false;
	}

	public virtual Vector3 UpdateBallPosition(float dt, ref bool didEnd) {
		return Vector3.zero;
	}

	public virtual Transform FindEndPoint() {
		return FindEndPointFromStartPoint (startPoint);
	}

	/// <summary>
	/// Returns the end opposite the given point, falling back to startPoint when given null. Any
	/// point other than point1, including a null startPoint, yields point1.
	/// </summary>
	public Transform FindEndPointFromStartPoint(Transform sPoint)  {
		Transform point = sPoint;

		if (point == null) {
			point = startPoint;
		}

		if (point == point1) {
			return point2;
		} else {
			return point1;
		}
	}

	public virtual void UpdateStartPoint(Transform point) {
	}


}
