/*
 * A grid cell holding a Pipe, with pointInEdge listing the pipe end on each of four edges, where
 * index 0 to 3 matches Edge1 to Edge4. The exit edge comes from the pipe's opposite end;
 * GetNextTileInfoFromStartPoint turns it into a grid step and the entry edge of the neighbour,
 * which is the opposite side (1 and 3, 2 and 4). SetStartEdge and UpdatePipeStart pass a start
 * point on to the pipe.
 */
using UnityEngine;

public class Tile : MonoBehaviour {

	public SpriteRenderer spriteRenderPipe;
	public Pipe pipe;		
	public Transform[] pointInEdge;
	public bool isLocked = false;
	public AudioSource audioSource;

	// Use this for initialization
	void Start () {
		// The AudioSource is created at Start with the "Sounds/slide" clip and playOnAwake off, so
		// it sounds only when played explicitly.
		audioSource = gameObject.AddComponent<AudioSource> ();
		audioSource.playOnAwake = false;
		audioSource.clip = Resources.Load<AudioClip> ("Sounds/slide");
	}
	
	// Update is called once per frame
	void Update () {
	}

	public enum Edge
	{
		None = -1,
		Edge1 = 0,
		Edge2 = 1,
		Edge3 = 2,
		Edge4 = 3
	}

	public virtual void Test() {

	}

	public virtual Edge FindEndEdge() {
		return FindEndEdgeFromStartPoint (null);
	}

	public virtual Edge FindEndEdgeFromStartPoint(Transform sPoint) {
		Transform endPoint = pipe.FindEndPointFromStartPoint (sPoint);
		// An end point missing from pointInEdge gives -1, which casts to Edge.None and takes the
		// default branch below.
		int idx =  System.Array.FindIndex (pointInEdge, item => item == endPoint);
		return (Edge)idx;

	}

	public virtual void GetNextTileInfoFromStartPoint(Transform sPoint, out GridPos delta, out Edge startEdge) {
		Edge endEdge = FindEndEdgeFromStartPoint (sPoint);
		// An exit on Edge1 moves one column right, (0, 1), into a tile entered at Edge3. Edge.None
		// gives a zero step.
		switch (endEdge) {
		case Edge.Edge1:
			delta = new GridPos (0, 1);
			startEdge = Edge.Edge3;
			break;
		case Edge.Edge2:
			delta = new GridPos (1, 0);
			startEdge = Edge.Edge4;
			break;
		case Edge.Edge3:
			delta = new GridPos (0, -1);
			startEdge = Edge.Edge1;
			break;
		case Edge.Edge4:
			delta = new GridPos (-1, 0);
			startEdge = Edge.Edge2;
			break;
		default:
			delta = new GridPos (0, 0);
			startEdge = Edge.None;
			break;
		}
	}

	public virtual void GetNextTileInfo(out GridPos delta, out Edge startEdge) {
		GetNextTileInfoFromStartPoint (null, out delta, out startEdge);
	}

	public virtual bool SetStartEdge(Edge startEdge) {
		int numEdge = (int)startEdge;
		// Edge.None (-1), an index past the array or an empty slot, meaning no pipe end on that
		// edge, returns false and leaves the pipe unchanged.
		if (numEdge < 0 || numEdge >= pointInEdge.Length) {
			return false;
		}

		Transform point = pointInEdge [numEdge];
		if (point == null) {
			return false;
		}

		pipe.UpdateStartPoint (point);
		return true;
	}

	public virtual bool UpdatePipeStart() {
		// Null keeps the pipe's current startPoint but still recomputes its run data from it.
		pipe.UpdateStartPoint (null);
		return true;
	}

	/// <summary>
	/// The pipe sprite moves to the "Tile Removed" layer only when a pipe is present; the tile's
	/// own sprite always does.
	/// </summary>
	public virtual void UpdateSortingToRemovedTile() {		
		GetComponent<SpriteRenderer> ().sortingLayerName = "Tile Removed";
		if (pipe != null) {
			spriteRenderPipe.sortingLayerName = "Tile Removed";
		}
	}
}
