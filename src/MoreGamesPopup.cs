/*
 * Collects up to three house-ad games, then shows one button for each game that is not installed.
 * Init starts a chain of VgHouseAdsManager.LoadBannerAndProcess calls at index 0, and each
 * FetchGameInfo callback asks for the next index. The chain ends on a null info or once three
 * games are held, and that last callback animates the popup in and builds the buttons. The static
 * MoreGamesPopupButton.totalCount is reset in Init and counts grid slots, so skipped installed
 * games leave no gaps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoreGamesPopup : IngamePopup
{

    public MoreGamesPopupButton gameButtonPrefab;

    public GameObject loading;

    List<KeyValuePair<HouseAdInfo, int>> games;

    public static bool PopupExists()
    {
        return PrefabLibrary.PopupExists(typeof(MoreGamesPopup));
    }

    public static void ShowPopup()
    {
        if (PopupExists())
        {
            MoreGamesPopup moreGamesPopup = PrefabLibrary.GetPreloadedPopup(typeof(MoreGamesPopup)) as MoreGamesPopup;
            moreGamesPopup.Init();
            Debug.Log("MoreGamesPopup");
        }
        else
        {
            Debug.LogWarning("MoreGamesPopup not found!");
        }
    }

    void Init()
    {
        MoreGamesPopupButton.totalCount = 0;

        games = new List<KeyValuePair<HouseAdInfo, int>>();
        VgHouseAdsManager.LoadBannerAndProcess(0, FetchGameInfo);
    }

    /// <summary>
    /// Example: games at indexes 0, 1 and 2 are added. The callback for index 3 then finds the
    /// count at 3, does not add its info, and triggers the display.
    /// </summary>
    void FetchGameInfo(HouseAdInfo info, int index)
    {
        if (info != null && games.Count < 3)
        {
            games.Add(new KeyValuePair<HouseAdInfo, int>(info, index));
            VgHouseAdsManager.LoadBannerAndProcess(index + 1, FetchGameInfo);
        }
        else
        {
            this.StartAnimation();

            foreach(KeyValuePair<HouseAdInfo, int> pair in games) {
                LoadNextGame(pair.Key, pair.Value);
            }
        }
    }

    void LoadNextGame(HouseAdInfo info, int i)
    {
        if (info == null)
        {
            return;
        }

        // Installed games get no button and take no grid slot.
        if (!info.isInstalled)
            {
                MoreGamesPopupButton.totalCount++;

                // The template button is cloned under its own parent, so the clones share the
                // template's layout container.
                MoreGamesPopupButton moreGamesButton = NGUITools.AddChild(gameButtonPrefab.gameObject.transform.parent.gameObject, gameButtonPrefab.gameObject).GetComponent<MoreGamesPopupButton>();
                moreGamesButton.Init(info, MoreGamesPopupButton.totalCount - 1);
            }
    }

}
