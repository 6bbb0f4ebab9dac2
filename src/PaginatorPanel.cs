/*
 * Lays out numPage indicator dots side by side, centred on the panel's local origin and kept at
 * the prefab's y. The prefab object itself is used as the first dot; copies are parented here. For
 * example, dots 20 wide with 3 pages sit at x = -20, 0 and 20.
 */
using UnityEngine;

public class PaginatorPanel : MonoBehaviour
{
	public GameObject dotPrefab;
		
	public void AddDots(int numPage)
	{
		RectTransform rect = dotPrefab.GetComponent<RectTransform>();
		float oWidth = rect.rect.size.x * numPage;
		float oX = -oWidth/2;
		
		for(int i = 0; i < numPage; ++i)
		{
			GameObject dot = dotPrefab;
			if (i > 0)
			{
				dot = Instantiate(dotPrefab) as GameObject;
				dot.transform.SetParent(transform);
				dot.transform.localScale = Vector3.one;
			}
			dot.transform.localPosition = new Vector3(oX + rect.rect.size.x * i + rect.rect.size.x/2, dotPrefab.transform.localPosition.y);
		}
	}
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
