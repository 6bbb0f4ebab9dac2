/*
 * Holds static helpers for camera bounds, building colors and UI animation coroutines.
 * OrthographicBounds measures the main camera's visible area in world units. The color helpers
 * turn 0–255 channels or hex strings into Unity colors. The coroutines change a Text, Image or
 * GameObject once per frame using Time.deltaTime and must be run through StartCoroutine on some
 * MonoBehaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Utilities : MonoBehaviour
{
	
	public Utilities() {}
	
	/// <summary>
	/// Height is twice orthographicSize and width is height times aspect; for example, size 5 on
	/// 1920x1080 gives 17.78 by 10, centred on the camera, with zero depth. Camera.main must exist.
	/// </summary>
	public static Bounds OrthographicBounds() {
		var screenAspect = (float)Screen.width / (float)Screen.height;
		var cameraHeight = Camera.main.orthographicSize * 2;
		var bounds = new Bounds(Camera.main.transform.position,
		                        new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
		return bounds;
	}
	
	public static Color getColorFromRGB(int red,int green,int blue)
	{
		return new Color (red / 255f, green / 255f, blue / 255f);
	}

	public static Color getColorFromRGBA(int red,int green,int blue,int alpha)
	{
		return new Color (red / 255f, green / 255f, blue / 255f, alpha /255f);
	}
	
	/// <summary>
	/// Multiplies r, g and b by 0.7; the three-argument Color constructor sets alpha to 1.
	/// </summary>
	public static Color getLighterColor(Color color)
	{
		return new Color (color.r * 0.7f, color.g * 0.7f, color.b * 0.7f);
	}

	/// <summary>
	/// Accepts RRGGBB or RRGGBBAA with an optional 0x or # prefix, and alpha defaults to 255. Fewer
	/// than six digits makes Substring throw, and non-hex characters make byte.Parse throw.
	/// </summary>
	public static Color hexToColor(string hex)
	{
		hex = hex.Replace ("0x", "");
		hex = hex.Replace ("#", "");
		byte a = 255;
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		if (hex.Length == 8){
			a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
		}
		return new Color32(r,g,b,a);
	}
	
	
	public static IEnumerator CoroutineIncreasePoint (UnityEngine.UI.Text text, float duration, int fromValue, int toValue)
	{	
		float currentTime = 0;
		while (currentTime < duration) {
			// The displayed value moves linearly with elapsed time; for example, counting 0 to 100
			// over 2 seconds shows 50 at 1 second.
			int points = Mathf.RoundToInt(Mathf.Lerp(fromValue, toValue, currentTime/duration));
			text.text = points.ToString();
			currentTime += Time.deltaTime;
			yield return null;
		}
		// Sets the exact end value, because the last frame's interpolation usually stops short; a
		// duration of zero skips the loop and lands here directly.
		text.text = toValue.ToString();
	}
	
	public static IEnumerator CoroutineFadeOutText(UnityEngine.UI.Text text, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		float duration = 1f;
		float currentTime = 0;
		while (currentTime < duration) {
			// Fades alpha from 1 to 0 over one second after the wait, keeping the text's current
			// rgb.
			float alpha = Mathf.Lerp(1, 0, currentTime/duration);
			text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
			
			currentTime += Time.deltaTime;
			yield return null;
		}
		
		text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
	}
	
	public static IEnumerator CoroutineFadeOutImage(UnityEngine.UI.Image image, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		float duration = 1f;
		float currentTime = 0;
		while (currentTime < duration) {
			float alpha = Mathf.Lerp(1, 0, currentTime/duration);
			image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
			
			currentTime += Time.deltaTime;
			yield return null;
		}
		
		image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
	}
	
	public static IEnumerator CoroutineFadeInImage(UnityEngine.UI.Image image, float waitTime)
	{
		// Hides the image right away so it stays invisible during the wait, then raises alpha to 1
		// over 0.2 seconds.
		image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
		
		yield return new WaitForSeconds(waitTime);
		
		float duration = 0.2f;
		float currentTime = 0;
		while (currentTime < duration) {
			float alpha = Mathf.Lerp(0, 1, currentTime/duration);
			image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
			
			currentTime += Time.deltaTime;
			yield return null;
		}
		
		image.color = new Color(image.color.r, image.color.g, image.color.b, 1);
	}
	
	/// <summary>
	/// Never finishes by itself; it stops only when StopCoroutine is called or its runner is
	/// disabled or destroyed.
	/// </summary>
	public static IEnumerator CoroutineRotateForever(GameObject gameObject)
	{	
		float duration = 5f;
		float currentTime = 0;
		while (true) {
			// The angle falls from 360 to 0 about the z axis every 5 seconds, which is 72 degrees
			// per second, then the timer wraps to 0.
			float rotation = Mathf.Lerp(360, 0, currentTime/duration);
			gameObject.transform.rotation = Quaternion.AngleAxis(rotation, Vector3.forward);
			
			currentTime += Time.deltaTime;
			if (currentTime > duration)
				currentTime = 0;
			yield return null;
		}
	}
}
