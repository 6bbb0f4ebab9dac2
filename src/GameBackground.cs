/*
 * Pins four corner images to the corners of the orthographic camera's visible area and stretches a
 * top line between the top two corners. All of this happens once, at start.
 */
using UnityEngine;

public class GameBackground : MonoBehaviour
{
    public RectTransform cornerTopLeftRT;
    public RectTransform cornerTopRightRT;
    public RectTransform cornerBottomLeftRT;
    public RectTransform cornerBottomRightRT;

    public RectTransform lineTopRT;

    void Start()
    {
        Bounds ob = Utilities.OrthographicBounds();

        float halfUpScreenPos = ob.size.y / 2;
        float halfLeftScreenPos = -ob.size.x / 2;
        float halfDownScreenPos = -ob.size.y / 2;
        float halfRightScreenPos = ob.size.x / 2;

        // The top-left corner's width is used for all four corners and for both axes, so each
        // corner is inset by half that width from both screen edges.
        float cwidth = cornerTopLeftRT.rect.size.x;
        float halfWidth = cornerTopLeftRT.rect.size.x / 2;

        // Set position for 4 corner
        cornerTopLeftRT.transform.position = new Vector3(halfLeftScreenPos + halfWidth, halfUpScreenPos - halfWidth);
        cornerTopRightRT.transform.position = new Vector3(halfRightScreenPos - halfWidth, halfUpScreenPos - halfWidth);
        cornerBottomLeftRT.transform.position = new Vector3(halfLeftScreenPos + halfWidth, halfDownScreenPos + halfWidth);
        cornerBottomRightRT.transform.position = new Vector3(halfRightScreenPos - halfWidth, halfDownScreenPos + halfWidth);

        // Set size for line top
        Rect rt = lineTopRT.rect;
        rt.width = ob.size.x - cwidth * 2;
        // The line runs from the inner edge of the left corner to the inner edge of the right
        // corner and is one corner-width tall, measured down from the top edge.
        lineTopRT.offsetMax = new Vector2(halfRightScreenPos - cwidth, halfUpScreenPos);
        lineTopRT.offsetMin = new Vector2(halfLeftScreenPos + cwidth, halfUpScreenPos - cwidth);
    }

    void Update()
    {
    }
}
