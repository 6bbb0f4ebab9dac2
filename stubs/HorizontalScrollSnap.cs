// Replacement for the third-party UnityEngine.UI.Extensions.HorizontalScrollSnap script: InitScroller
// parents the pages under it, side by side.
namespace UnityEngine.UI.Extensions
{
	public class HorizontalScrollSnap : MonoBehaviour
	{
		public void InitScroller(GameObject[] pages)
		{
			float width = (transform as RectTransform)?.rect.width ?? 0;
			for (int i = 0; i < pages.Length; i++)
			{
				pages[i].transform.SetParent(transform);
				pages[i].transform.localPosition = new Vector3(i * width, 0);
			}
		}
	}
}
