/*
 * Fades a full-screen UI Image over two seconds: FadeOut takes its alpha from 1 to 0 and then
 * hides it, while FadeIn takes it from 0 to 1 and leaves it shown. Each fade calls onFinish when
 * it is done. Awake starts a fade out, so every scene opens behind the image and then clears.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCamera : MonoBehaviour 
{
	public Image FadeImage;
	void Awake()
	{
		FadeOut(null);
	}
	private float FadeTime = 2;

	public void FadeOut(System.Action onFinish)
	{
		StartCoroutine(FadeOutCoroutine(onFinish));
	}

	public void FadeIn(System.Action onFinish)
	{
		StartCoroutine(FadeInCoroutine(onFinish));
	}

	private IEnumerator FadeOutCoroutine(System.Action onFinish)
	{
		FadeImage.gameObject.SetActive(true);
		Color startColor = FadeImage.color;
		Color endColor = FadeImage.color;

		FadeImage.color = startColor;

		startColor.a = 1f;
		endColor.a = 0f;

		float currentTime = 0f;
		while(currentTime < FadeTime)
		{
			// t is computed after adding deltaTime, so the final frame reaches t of 1 or more and
			// the image ends at the target alpha.
			currentTime += Time.deltaTime;
			float t = currentTime / FadeTime;

			FadeImage.color = Color.Lerp(startColor, endColor, t);

			yield return null;
		}

		onFinish.ActionSafeCall();

		FadeImage.gameObject.SetActive(false);
	}

	private IEnumerator FadeInCoroutine(System.Action onFinish)
	{
		FadeImage.gameObject.SetActive(true);

		Color startColor = FadeImage.color;
		Color endColor = FadeImage.color;
		startColor.a = 0f;
		endColor.a = 1f;

		FadeImage.color = startColor;

		float currentTime = 0f;
		while(currentTime < FadeTime)
		{
			currentTime += Time.deltaTime;
			float t = currentTime / FadeTime;

			FadeImage.color = Color.Lerp(startColor, endColor, t);

			yield return null;
		}

		onFinish.ActionSafeCall();
	}
}
