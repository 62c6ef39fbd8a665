using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;


#if UNITY_4_3 || UNITY_4_4 || UNITY_4_5
#error Old version Unity. You must use version Unity 4.6
#endif

public class WorldMapLogic : MonoBehaviour
{
    private static WorldMapLogic instance;
	public UIButton Close;
	public UIButton PlayButton;

	public WorldMapSimpleScript worldMapSimpleScript;
	public CampaignMapLevelListener campaignMapLevelListener;

    [Outdated("Remove also GAMEOBJECTS on scene!")]
    public UIScrollBar verticalScrollBar;
    [Outdated("Remove also GAMEOBJECTS on scene!")]
    public UIScrollBar horizontalScrollBar;

    [Required("Or use: Engine/GUI/StandartGuiSet/MapFaceUnitySample.prefab")]
	public FriendButtonUnity MapFriendPrefab;
    [Required("Or use: Engine/GUI/StandartGuiSet/MapFaceUnityMySample.prefab")]
	public FriendButtonUnity MapMePrefab;
	internal Campaign currentCampaign;

    [Outdated("Now we must use PopupManager and MusicManager in GuiSetttings Prefab")]
    public List<PrefabConfig> prefabConfig;
    public bool scrollToLevelOnClick;
    internal bool ignoreCallbacks;

    private bool firstRun = true;

    CampaignMapUnity CampaignsMap
    {
        get
        {
            return CampaignMapUnity.GetInstance();
        }
    }

    public static void SetInstance(WorldMapLogic newInstance)
    {
        instance = newInstance;

    }

    public static WorldMapLogic GetInstance()
    {
        return instance;
    }

    void OnDestroy()
    {
        if (GetInstance() == this)
        {
            SetInstance(null);
        }
    }

	void Awake()
	{
        GlobalLogic.CheckGameKind();
		GlobalLogic.ResetPause();

		SetInstance(this);
        PrefabLibrary.Add(prefabConfig);
        AllLevels.InitializeLevels();
		Music.Play (MusicTrackKind.Map);
        LevelButtonNew.ClearFriendsOnMap();
		IntegrationCallbacks.OnProgressReady = OnAuthorizationSuccessSaveReady;
		IntegrationCallbacks.OnLoginFailed = OnLoginFailed;
		IntegrationCallbacks.OnConnectionFailed = OnConnectionFailed;
        IntegrationCallbacks.OnRubiesChanged = delegate()
        {
            GuiBase.UpdateResourceListeners(ResourceType.Ruby, "IntegrationCallbacks.OnRubiesChanged - WorldMapLogic");
        };
        IntegrationCallbacks.OnLoadFromBackup = OnLoadFromBackup;
		IntegrationCallbacks.OnFriendsReceived = OnFriendsReceived;
		IntegrationCallbacks.OnPaymentSystemInit = OnPaymentSystemInit;
        IntegrationCallbacks.ShowGiftsAndBonusesPopup = GlobalLogic.ShowGiftsAndBonusesPopup;

		Integration.Init();

        
		GlobalLogic.ClearTempBoosters();
        Saves.LoadSaveOrCreateNew();



		EventDelegate.Set(Close.onClick, The.scenesLogic.LoadMenu);
		if (PlayButton != null)
		{
			AutoFocusButton.Set(PlayButton.gameObject);
			EventDelegate.Set(PlayButton.onClick, () =>
			{
				Debug.Log("Dolzhna bitj zagruzka novogo urovnja!");
				The.scenesLogic.LoadNextUnlockedLevel();
			});
		} else
		{
			Debug.LogError("No play button for autoFocus!");
		}

		if (The.levelAbstract == null)
		{
			The.levelAbstract = ProgressLogic.GetNextUnlockedLevel();
		}

        SetCurrentCampaign(The.scenesLogic.GetCurrentWorldmapCampaign());
        GuiBase.screenManager.onScreenSizeChanged += ResizeScreen;
	}

    void SetVerticalScrollBarEnabled(bool newEnabled)
    {
        var scrollBar = verticalScrollBar;
        if (scrollBar != null)
        {
            NGUITools.SetActiveSelf(scrollBar.gameObject, newEnabled);
        }
    }

    void SetHorizontalScrollBarEnabled(bool newEnabled)
    {
        var scrollBar = horizontalScrollBar;
        if (scrollBar != null)
        {
            NGUITools.SetActiveSelf(scrollBar.gameObject, newEnabled);
        }
    }

    void Start()
    {
        if (CampaignsMap != null)
        {
            CampaignsMap.SetCollider();
            switch (CampaignsMap.mapScrollType)
            {
                case MapScrollType.None:
                    SetVerticalScrollBarEnabled(false);
                    SetHorizontalScrollBarEnabled(false);
                    break;
                case MapScrollType.Fill:
                    SetVerticalScrollBarEnabled(false);
                    SetHorizontalScrollBarEnabled(false);
                    break;
                case MapScrollType.Horizontal:
                    SetVerticalScrollBarEnabled(false);
                    break;
                case MapScrollType.Vertical:
                    SetHorizontalScrollBarEnabled(false);
                    break;
                case MapScrollType.Both:
                    break;
                case MapScrollType.BothVertical:
                    break;
                default:
                    break;
            }
        }

        ResizeScreen();

        ScrollToNextLevel();

        AddFriendsToMap();

        if (!shownInviteFriends)
        {
            UIUtils.SetTimeout(delegate
            {

                shownInviteFriends = true;


                if (Auth.CanLogin())
                {
                    LoginPopup.ShowPopup(delegate
                    {
                        InviteFriendsPopup.ShowPopup(null, false);
                    }, false);
                }
                else
                {
                    InviteFriendsPopup.ShowPopup(null, false);
                }
            },
            1500, "AutoShownInviteFriends", true, false);
        }
    }

    public void SetCurrentCampaign(Campaign campaign)
    {

        if (campaign == Campaign.None)
        {
            campaign = ProgressLogic.GetMaxUnlockedCampaign();
            Debug.LogError("Have to search for max level in the worldmap");
        }

        this.currentCampaign = campaign;

		if (worldMapSimpleScript != null)
		{
			worldMapSimpleScript.Init();
			worldMapSimpleScript.SetCampaign(this.currentCampaign);
		}

        Debug.Log("Current worldmap campaign (retro):" + currentCampaign);
    }

    void ScrollToNextLevel()
    {
        if (The.progress != null)
        {
            var cur = ProgressLogic.GetCurrentLevelAndCampaign();

            if (ProgressLogic.IsCampaignCompleted(cur.campaign) || ProgressLogic.IsGameCompleted())
            {
                // ok not found bacause campaign completed, scroll to final dot
                var final = CampaignsMap.FinalDot;
                var prevLevel = CampaignLevelIndex.GetPrevLevelIndex(cur.campaign, cur.levelIndex);
                if (final == null)
                {
                    ScrollToLevel(prevLevel, true);
                }
                else
                {
                    CampaignsMap.SetScrollAbsolute(final.transform.position, true);
                }
                if (campaignMapLevelListener != null)
                {
                    campaignMapLevelListener.SetCurrentLevelIndex(prevLevel);
                }
            }
            else
            {
                ScrollToLevel(cur, true);
                if (campaignMapLevelListener != null)
                {
                    campaignMapLevelListener.SetCurrentLevelIndex(cur);
                }
            }
        }
    }

    internal LevelButtonNew GetLevelButton(CampaignLevelIndex campaignLevelIndex, int subIndex = 0)
    {
        return LevelButtonNew.FindButtonByClosestIndex(campaignLevelIndex, subIndex, CampaignsMap.GetLevelButtonList());
    }


    internal float GetCurrentMapXOffset()
    {
        return CampaignsMap.GetCurrentMapXOffset();
    }

    internal float GetCurrentMapYOffset()
    {
        return CampaignsMap.GetCurrentMapYOffset();
    }

    internal float GetCurrentMapWidth()
    {
        return CampaignsMap.GetCurrentMapWidth();
    }

    internal float GetCurrentMapHeight()
    {
        return CampaignsMap.GetCurrentMapHeight();
    }

    static Dictionary<Campaign, Dictionary<string, int>> friendsPositions = new Dictionary<Campaign, Dictionary<string, int>>();

	private void AddFriendsToMap()
    {
        if (GlobalSetup.cheats && firstRun && PlayerPrefs.GetInt("FakeFriends") == 1)
        {
            firstRun = false;
            StartCoroutine(Integration.FakeAuth());
        }

        if (CampaignsMap == null)
		{
            Debug.Log("Not adding friends to map!");
            return;
		}

        if (The.config.HasFlag(Flag.MapLog)) Debug.Log("Add Friends To Map");
        if (The.progress != null && Friends.IsFriendsSupported())
		{
			var me = Friends.GetMyInfo();
			CampaignLevelIndex meFriendIndex = ProgressLogic.GetMaxUnlockedLevelAndCampaign();

			if (me == null)
			{
				Debug.LogError("My info is null!");

			} else
			{
				AddFriendToLevel (me, meFriendIndex, true);
			}

            if (The.config.HasFlag(Flag.MapLog)) Debug.Log("trying to add " + Friends.GetFriends().Count + " friends on map");

			foreach (FriendInfo friendInfo in Friends.GetFriends())
			{
				if (friendInfo == null)
				{
					Debug.Log("Friendinfo from friends is null!");
				} else
				{

                    if (The.config.HasFlag(Flag.MapLog)) Debug.Log("Friend: " + friendInfo.name);
                    if (me == null || friendInfo.uid != me.uid)
					{
						friendInfo.GetAdditionalData (delegate(FriendInfoResponse response, FriendInfo thisFriendInfo)
						{
                            if (response != null)
                            {
                                Debug.Log("Got friend info response! for " + thisFriendInfo.name + " uid: " + thisFriendInfo.uid + " " + response.campaigns);

                                if (response.campaigns != null)
                                {
                                    if (The.config.HasFlag(Flag.MapLog)) Debug.Log("Got friend info response:" + response);
                                    var campaigns = response.campaigns.levels;

                                    Campaign maxCampaign = The.campaigns.GetMaxCampaignFromListWithLevels(campaigns);

                                    if (campaigns.ContainsKey(maxCampaign))
                                    {
                                        var curCampaignFriend = campaigns[maxCampaign];
                                        if (curCampaignFriend != null)
                                        {
											CampaignLevelIndex lastLevel = CampaignLevelIndex.GetNextLevelConfig(maxCampaign, curCampaignFriend.lastLevel);

                                            AddFriendToLevel(thisFriendInfo, lastLevel);
                                        }
                                        else
                                        {
                                            Debug.LogError("campaignInfo = null");
                                        }
                                    }
                                }
                            }
						    else
						    {
							    Debug.LogError("response = null");
						    }
						}, false, false);
					} else
					{
						if (The.config.HasFlag(Flag.MapLog)) Debug.Log("Not adding Friend: "+friendInfo.name+" because its MY ID: "+friendInfo.uid);
						if (The.config.HasFlag(Flag.MapLog)) Debug.Log(me);
					}
				}
			}
		}
	}


	static CampaignLevelIndex GetFriendLastKnownPosition(FriendInfo thisFriendInfo)
	{
        var campaigns = new List<Campaign>(friendsPositions.Keys);
        Campaign maxCampaign = The.campaigns.GetMaxCampaignFromList(campaigns);
        

		if (friendsPositions.ContainsKey(maxCampaign) && (friendsPositions[maxCampaign].ContainsKey(thisFriendInfo.uid)))
		{
			int index = friendsPositions[maxCampaign][thisFriendInfo.uid];
			return CampaignLevelIndex.ConstructValidLevelIndex(maxCampaign, index);
		}

		return null;
	}



	static void SetFriendLastKnownPosition(FriendInfo thisFriendInfo, CampaignLevelIndex position)
	{
		Campaign campaign = position.campaign;

		if (friendsPositions == null)
		{
            Debug.Log("Friend position " + campaign + " = null");
            friendsPositions = new Dictionary<Campaign, Dictionary<string, int>>();
		}

		if (!friendsPositions.ContainsKey(campaign))
		{
			friendsPositions.Add(campaign, new Dictionary<string, int>());
		}
		
		if (friendsPositions[campaign] == null)
		{
            Debug.Log("Friend position campaign " + campaign + " = null");
            friendsPositions[campaign] = new Dictionary<string, int>();
		}
		
		if (!string.IsNullOrEmpty(thisFriendInfo.uid))
		{
			if (friendsPositions[campaign].ContainsKey(thisFriendInfo.uid))
			{
				friendsPositions[campaign][thisFriendInfo.uid] = position.levelIndex;
			} else
			{
				friendsPositions[campaign].Add(thisFriendInfo.uid, position.levelIndex);
			}
		} else {
			Debug.LogError("FriendInfo uid is null or empty while setting last known friend position!");
			Debug.LogError(thisFriendInfo);
		}
	}

    private void AddFriendToLevel(FriendInfo friendInfo, CampaignLevelIndex levelIndex, bool me = false)
	{
        if (The.config.HasFlag(Flag.MapLog)) Debug.Log("Add Friend To Level:" + levelIndex + " -> " + friendInfo.GetName());
		if (levelIndex == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(friendInfo.uid))
		{
			Debug.LogError("friendInfo uid is null or empty while AddFriendToLevel: "+levelIndex + " "+me);
			Debug.LogError(friendInfo);
			return;
		}

		CampaignLevelIndex lastPos = GetFriendLastKnownPosition(friendInfo);
		
		LevelButtonNew oldButton = null;
		if (lastPos != null)
		{
            oldButton = GetLevelButton(lastPos);
		}

        LevelButtonNew newButton = GetLevelButton(levelIndex);

        FriendButtonUnity newPrefab = MapFriendPrefab;
		if (me)
		{
			newPrefab = MapMePrefab;
		}



		if (newButton != null)
		{
			SetFriendLastKnownPosition(friendInfo, levelIndex);
			if ((oldButton != null) && (oldButton != newButton))
			{
                if (The.config.HasFlag(Flag.MapLog)) Debug.Log("Moving friend " + friendInfo.GetName() + " from button Old to button New");
                oldButton.AddFriend(newPrefab, friendInfo, true, me);
                newButton.AddFriend(newPrefab, friendInfo, false, me);
        	} else
			{
                if (The.config.HasFlag(Flag.MapLog)) Debug.Log("Setting friend " + friendInfo.GetName() + " to button");
                newButton.AddFriend(newPrefab, friendInfo, true, me);
			}
		} else
		{
            if (The.config.HasFlag(Flag.MapLog)) Debug.Log("Not found buttonNew for friend  " + friendInfo.GetName() + " for level:" + levelIndex + "/" + lastPos);
		}
	}

    public void ResizeScreen()
	{
        GuiBase.UpdateResizeKoef();

        if (CampaignsMap != null)
        {
            CampaignsMap.SetCollider();
            CampaignsMap.Resize();
            Vector2 screenSizePercent = CampaignsMap.GetScreenSizePercent();

            var verticalBar = verticalScrollBar;
            var horizontalBar = horizontalScrollBar;

            if (verticalBar != null)
            {
                verticalBar.barSize = screenSizePercent.y;
            }
            if (horizontalBar != null)
            {
                horizontalBar.barSize = screenSizePercent.x;
            }
        }
	}

	public void OnLoginFailed(string message)
	{
		Debug.Log("OnConnectionFailed");
	}

	public void OnConnectionFailed(string errorMessage)
	{
		Debug.Log("OnConnectionFailed");
	}



	public void OnAuthorizationSuccessSaveReady()
	{
		if(The.setup.fakeFriends) Debug.Log("Sending friends");
		AddFriendsToMap();
	}

	public void OnLoadFromBackup()
	{
        Debug.Log("OnLoadFromBackup");
	}

	public void OnFriendsReceived()
	{
        GuiBase.UpdateResourceListeners(ResourceType.Friends, "OnFriendsReceived - WorldMapLogic");
		AddFriendsToMap();
	}

	public void OnPaymentSystemInit()
	{
        Debug.Log("OnPaymentSystemInit");
	}

    static public bool shownInviteFriends = true;

    void Update()
	{
		Cheats();
	}

	void Cheats()
	{
		GlobalLogic.Cheats();

		if (!GlobalSetup.cheats)
		{
			return;
		}

		if (Utils.GetKeyDown(KeyCode.F4))
		{
			The.progress = The.setup.CreateDefaultSave();
			The.scenesLogic.LoadWorldMapScene();
		}

		if (Utils.GetKeyDown(KeyCode.F6))
		{
            Saves.SaveProgress();
		}

		if (Input.GetKeyUp(KeyCode.F10)) //show fake friends hardcore
		{
            if (PlayerPrefs.GetInt("FakeFriends") == 0)
            {
                PlayerPrefs.SetInt("FakeFriends", 1);
                StartCoroutine(Integration.FakeAuth());
            }
            else
            {
                Integration.StartCoroutine(Integration.FakeFriends());
            }
		}

		if (Utils.GetKeyDown(KeyCode.F11))
		{
			CompleteAllLevels();
			The.scenesLogic.LoadWorldMapScene();
		}

		if (Utils.GetKeyDown(KeyCode.F12))
		{
			ResetAllLevels();
			The.scenesLogic.LoadWorldMapScene();
		}
	}

    public static void CompleteAllLevels()
	{
        List<LevelConfigAbstract> allLevels = new List<LevelConfigAbstract>(The.campaigns.GetAllLevels().ToArray());

        foreach (LevelConfigAbstract currentLevel in allLevels)
        {
            var totalIndex = currentLevel.IndexTotal;

            if (totalIndex <= 999)
            {
                var rndScore = 14723 + UnityEngine.Random.Range(0, 10000);
                ProgressLogic.SetLevelCompleted(currentLevel.Campaign, currentLevel.Index, rndScore);
            }
        }
    }
    
	public static void ResetAllLevels()
	{
		foreach (LevelConfigAbstract level in The.campaigns.GetAllLevels())
		{
			ProgressLogic.GetCampaignProgress(level.Campaign).levelProgress.Remove(level.Index);
		}
		ProgressLogic.UnlockLevel(Campaign.FirstCampaign, 1);
		Saves.SaveProgressToServer();
		Debug.Log("CHEAT reset all levels");
	}
	
	public void VerticalScroll()
	{
		if (!ignoreCallbacks)
		{
			CampaignsMap.SetScrollPercent(null, 1-UIProgressBar.current.value);
		}
	}

	public void HorizonatalScroll()
	{
		if (!ignoreCallbacks)
		{
			CampaignsMap.SetScrollPercent(UIProgressBar.current.value);
		}
	}

    void ScrollToLevel(CampaignLevelIndex index, bool instant = false)
	{
		if (CampaignsMap != null)
        {
            foreach (var levelButtonNew in CampaignsMap.GetLevelButtonList())
            {
                if (levelButtonNew.levelIndex == index.levelIndex && levelButtonNew.campaign == index.campaign)
                {
                    if (instant)
                    {
                        CampaignsMap.SetScrollAbsolute(levelButtonNew.transform.position, true);
                    }
                    else
                    {
                        CampaignsMap.ScrollToObject(levelButtonNew.gameObject);
                    }
                    break;
                }
            }
        }
	}

	public static void SetHorizontalScrollValue(float f)
	{
		if (instance == null)
		{
			return;
		}
        var scrollBar = instance.horizontalScrollBar;
        if (scrollBar != null)
        {
            scrollBar.value = f;
		}
	}

	public static void SetVerticalScrollValue(float f)
	{
		if (instance == null)
		{
			return;
		}
        var scrollBar = instance.verticalScrollBar;
        if (scrollBar != null)
        {
            scrollBar.value = f;
		}
	}

	public static void Pause()
	{
		if (The.config.HasFlag (Flag.GUI_BOUNCE_BUTTONS) && instance != null)
		{
			TweenScale ts = TweenScale.Begin (instance.gameObject, 0.2f, Vector3.one * 1.5f);
			ts.method = UITweener.Method.EaseOut;
		}
	}

	public static void Unpause()
	{
		if (The.config.HasFlag (Flag.GUI_BOUNCE_BUTTONS) && instance != null)
		{
			TweenScale ts = TweenScale.Begin (instance.gameObject, 0.2f, Vector3.one);
			ts.method = UITweener.Method.EaseOut;
		}
	}

	public void OpenShopPopup()
	{
        GuiBase.ShowPopup(PopupKind.BuyScreenNew);
	}

    public void OpenCampaignPopup()
    {
        CampaignSelectionScreen.ShowPopup(The.scenesLogic.GetCurrentWorldmapCampaign(), null, null);
    }
}
