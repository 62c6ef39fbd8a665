/*
 * Shows a one-time splash logo at startup and then fades it away. Awake deactivates the object if
 * the current partner kind is not Nopay or if the static shown flag is already set. Start sets the
 * flag, hooks screen resizing and starts a coroutine that loads the logo image from a file near
 * the game data. A loaded image, or fallbackTexture on error, fades in, holds and fades out before
 * StartTweeners shrinks the loader and hides the scene. Without either texture, StartTweeners runs
 * at once.
 */
using UnityEngine;
using System.Collections;

public class LogoScene : Script
{
	public UITexture Logo;
	public UITweener afterTweenerStart1;
	public AudioClip afterSound;
	public GameObject loader;
	public Texture2D fallbackTexture;
	static bool shown = false;
	
	public void ResizeScreen ()
	{
		GuiBase.UpdateResizeKoef();
	}
	
	void LogoSceneManualStart()
	{
		if (GuiBase.screenManager != null)
		{
			GuiBase.screenManager.onScreenSizeChanged += ResizeScreen;
			GuiBase.CheckOrAddUIRoot();
			GuiBase.screenManager.ResizeScreen();
		}
	}

	void Awake()
	{
		if	(Auth.GetCurrentPartnerKind() != PartnerKind.Nopay)
		{
			NGUITools.SetActiveSelf(gameObject, false);
		}
		if (shown)
		{
			NGUITools.SetActiveSelf(gameObject, false);
		}
		Logo.color = Color.black;
	}

	/// <summary>
	/// Unity does not call Start on an object deactivated in Awake, so shown is only set once a
	/// logo is actually attempted.
	/// </summary>
	void Start()
	{
		if (!shown)
		{
			shown = true;
			LogoSceneManualStart();
			
			string url;
			string path = Application.dataPath;
			// Application.dataPath points inside the app bundle on macOS and into the data folder
			// on Windows, so these steps climb to the folder holding the player.
			if (Application.platform == RuntimePlatform.OSXPlayer)
			{
				path += "/../../";
			}
			else if (Application.platform == RuntimePlatform.WindowsPlayer)
			{
				path += "/../";
			}
			if (Application.isEditor)
			{
				url = "file://" + path + "/SplashScreens/iPadHighResPortraitSplashScreen1536x2048.png";
			}
			else
			{
				url = "file://" +  path + "/logo/logo.jpg";
			}

			Debug.Log("LogoScene: " + url);
			StartCoroutine(StartDownload(url));
		}
	}

	IEnumerator StartDownload(string photo)
	{
		Debug.Log("StartDownload: " + photo);

		WWW www = new WWW(photo);
		yield return www;

		Debug.Log("FiishDownload: " + photo + " " + www.error);

		if (www.error != null)
		{
			Debug.Log(www.error);
			if (fallbackTexture != null)
			{
				SetTexture(fallbackTexture);
			}
			else
			{
				StartTweeners();
			}
		}
		else 
		{
			Texture2D mTex = www.texture;  
			if (mTex != null )
			{		
				SetTexture(mTex);
			}
			www.Dispose();
		}
	}

	void SetTexture(Texture2D mTex)
	{
		Logo.mainTexture = mTex;
		
		TweenColor tweenColor = TweenColor.Begin(Logo.gameObject, 1.0f, Color.white);
		tweenColor.from = Color.black;
		// The texture fades from black to white over 1 s. After a 5 s delay it fades back to black
		// over 1 s, so StartTweeners begins about 7 s after the texture is set.
		EventDelegate.Set(tweenColor.onFinished, delegate() 
		{
			TweenColor t = TweenColor.Begin(Logo.gameObject, 1.0f, Color.black);
			t.delay = 5.0f;
			EventDelegate.Set(t.onFinished, StartTweeners, true);
		}, true);
	}

	void StartTweeners()
	{
		TweenScale tweenScale = TweenScale.Begin(loader, 2.0f, Vector3.zero);
		tweenScale.method = UITweener.Method.EaseIn;
		
		TweenAlpha tweenAlpha = TweenAlpha.Begin(Logo.gameObject, 1.0f, 0);
		tweenAlpha.delay = 1.0f;
		EventDelegate.Set(tweenAlpha.onFinished, delegate() 
		{
			NGUITools.SetActiveSelf(gameObject, false);	
		}, true);

		if (afterTweenerStart1 != null)
		{
			afterTweenerStart1.ResetToBeginning();
			afterTweenerStart1.PlayForward();
		}
		if (afterSound != null)
		{
			UIUtils.SetTimeout(delegate()
			{
				NGUITools.PlaySound(afterSound);
			}, 2000, "StartTweenersLogoScene");
		}
	}
}
