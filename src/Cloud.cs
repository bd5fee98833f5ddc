/*
 * Moves a sprite in a straight line at a set speed while fading it in, then fades it out and
 * deactivates it. The caller activates the object before starting the animation.
 */
using UnityEngine;
using System.Collections;

public class Cloud : MonoBehaviour {

	private SpriteRenderer spriteRenderer;
	private const float cloudAlpha = 0.3f;

	private void Awake ()
	{
		spriteRenderer = GetComponent<SpriteRenderer> ();
	} 

	public void StartAnimation (Vector2 startPoint, Vector2 endPoint, float speed)
	{
		// Stops any earlier move or fade, so restarting the cloud leaves only one run changing its
		// position and alpha.
		StopAllCoroutines ();
		StartCoroutine (AnimationCoroutine (startPoint,endPoint,speed));
	}

	private IEnumerator AnimationCoroutine (Vector2 startPoint, Vector2 endPoint, float speed)
	{
		StartCoroutine (FadeCoroutine (true));

		float timer = 0;

		transform.position = startPoint;
		// Duration is distance divided by speed; for example, 10 units at speed 2 takes 5 s.
		float travelTime = Vector2.Distance (startPoint, endPoint) / speed;
		while (timer < travelTime)
		{
			yield return null;
			timer += Time.deltaTime;
			timer = Mathf.Clamp (timer, 0, travelTime);
			transform.position = Vector2.Lerp (startPoint, endPoint, timer / travelTime);
		}

		StartCoroutine (FadeCoroutine (false));
		// The 1.25 s wait is longer than the 1 s fade, so the cloud is nearly invisible before it
		// is deactivated.
		yield return new WaitForSeconds (1.25f);
		gameObject.SetActive (false);
	}

	private IEnumerator FadeCoroutine (bool isRevealing)
	{
		const float fadeTime = 1.0f;
		float fadeTimer = 0;
		while (fadeTimer < fadeTime)
		{
			fadeTimer += Time.deltaTime;

			float alpha = isRevealing ? fadeTimer : fadeTime - fadeTimer;
			SetColourAlpha (alpha);

			yield return null;
		}
	}

	private void SetColourAlpha (float alpha)
	{
		Color c = spriteRenderer.color;
		// Scales the fade so that a full reveal reaches only 0.3 opacity.
		c.a = alpha * cloudAlpha;
		spriteRenderer.color = c;
	}
}
