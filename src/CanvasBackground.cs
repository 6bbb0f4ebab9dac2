using UnityEngine;

public class CanvasBackground : MonoBehaviour
{
	public RectTransform rectTransform;
	
	private float UIScale = 100f;
	
	// Use this for initialization
	void Start ()
	{
		Bounds bound = Utilities.OrthographicBounds();
		// Sizes the rect to the camera view at 100 UI units per world unit, relative to its
		// anchors. A 17.78 x 10 view gives about 1778 x 1000.
		rectTransform.offsetMax = new Vector2 (bound.size.x * UIScale / 2, bound.size.y * UIScale / 2);
		rectTransform.offsetMin = new Vector2 (-bound.size.x * UIScale / 2, -bound.size.y * UIScale / 2);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
