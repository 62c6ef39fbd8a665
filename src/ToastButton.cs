/*
 * Toast button that stays hidden until an image loads from a URL, reached through a single static
 * instance, and forwards clicks to the Kakao payment service when that service is active.
 */
using System.Collections;
using UnityEngine;

public class ToastButton : SimpleButton
{
	private static ToastButton instance;

	public UITexture buttonTexture;

	private Texture2D mTex;

	private void Awake()
	{
		instance = this;
		Disable();
	}

	private void OnDestroy()
	{
		// Clears the static only if it still points here, so a newer button is not unregistered.
		if (instance == this)
		{
			instance = null;
		}
	}

	private void OnClick()
	{
		KakaoPaymentServiceUnity kakaoPaymentServiceUnity = The.paymentService as KakaoPaymentServiceUnity;
		if (kakaoPaymentServiceUnity != null)
		{
			kakaoPaymentServiceUnity.OnToastButtonPressed();
		}
	}

	private IEnumerator StartDownload(string imagePath)
	{
		if (UIUtils.CorrectUrl(imagePath))
		{
			WWW www = new WWW(imagePath);
			yield return www;
			// A download error, a bad URL or a null texture all leave the button hidden.
			if (www.error != null)
			{
				Debug.Log(www.error);
				Disable();
			}
			else
			{
				mTex = www.texture;
				if (mTex != null)
				{
					SetTexture();
				}
				else
				{
					Disable();
				}
				www.Dispose();
			}
		}
		else
		{
			Debug.Log("Wrong texture for toast: " + imagePath);
			Disable();
		}
	}

	private void SetTexture()
	{
		NGUITools.SetActive(gameObject, true);
		buttonTexture.mainTexture = mTex;
		buttonTexture.MakePixelPerfect();
	}

	private void Disable()
	{
		NGUITools.SetActive(gameObject, false);
	}

	/// <summary>
	/// Runs the download through Integration because the button is inactive after Awake, and an
	/// inactive object cannot start coroutines itself; with no live instance the call does nothing.
	/// </summary>
	public static void SetUrl(string imagePath)
	{
		if (instance != null)
		{
			Integration.StartCoroutine(instance.StartDownload(imagePath));
		}
	}
}
