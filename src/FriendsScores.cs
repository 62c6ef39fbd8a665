/*
 * Builds a per-level leaderboard of friends' scores on an NGUI scroll view. SetLevelConfig stores
 * the level and calls AddPlayers. AddPlayers clears the panel, adds the local player's row if
 * their score is positive, then adds friends, either from local fake data or from a server reply.
 * Each added row triggers RearrangeButtons, which sorts and lays out the rows. Once
 * friendsLeftToLoad reaches zero, RearrangeButtons also assigns 1-based places. The static scores
 * and places caches are keyed by uid, then campaign, then level index, and they outlive any single
 * instance.
 */
using Boomlagoon.JSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FriendsScores : MonoBehaviour
{
    public bool vertical = true;
    public int friendsDistance = 130;
    public FriendScore friendScorePrefab;
    public UIScrollView friendListPanel;
    public bool InviteButtonAtBeginning = true;
    public UnityEngine.GameObject loadingFriends;

    /// <summary>
    /// Rows to rank, keyed by uid; RearrangeButtons sorts these values to order and place the rows.
    /// </summary>
    private Dictionary<string, FriendInfo> friendInfosOnPanel = new Dictionary<string, FriendInfo>();
    /// <summary>
    /// Spawned row widgets, keyed by uid; AddPlayers destroys them before rebuilding.
    /// </summary>
    private Dictionary<string, FriendScore> friendsScoresOnPanel = new Dictionary<string, FriendScore>();
    private LevelConfigAbstract levelConfig;
    /// <summary>
    /// Static, so it is shared by every instance; it is reset in AddPlayers and incremented once
    /// per row added.
    /// </summary>
    private static int friendScoresButtonCount = 0;
    private static Dictionary<string, Dictionary<Campaign, Dictionary<int, int>>> scores = new Dictionary<string, Dictionary<Campaign, Dictionary<int, int>>>();
    private static Dictionary<string, Dictionary<Campaign, Dictionary<int, int>>> places = new Dictionary<string, Dictionary<Campaign, Dictionary<int, int>>>();

    public UILabel noFriendsLabel;
    public InviteButtons inviteButtons;

    public bool moveInviteButtonToScrollView;

    private FriendInfo myInfo;
    /// <summary>
    /// Counts down from the friend count as friends are processed; places are only assigned while
    /// it equals zero.
    /// </summary>
    private int friendsLeftToLoad;


    public void InviteFriends( )
    {
        Debug.Log( "Inviting friends - showing popup!" );
        InviteFriendsPopup.ShowPopup( null, false );
    }

    /// <summary>
    /// The invite button callback is wired before the rebuild, so it is in place even if no friends
    /// load.
    /// </summary>
    internal void SetLevelConfig( LevelConfigAbstract newlevelConfig )
    {
        if ( inviteButtons != null )
        {
            inviteButtons.SyncInviteButton( () => this.InviteFriends( ) );
        }
        else
        {
            Debug.LogWarning( "No inviteButtons found!" );
        }

        this.levelConfig = newlevelConfig;
        this.AddPlayers();
    }

    /// <summary>
    /// Orders friends for the ranking. Entries with no score for the current campaign and level
    /// sort first, and the rest follow by descending score.
    /// </summary>
    public class FriendComparable : IComparer<FriendInfo>
    {
        public Campaign currentCampaign;
        public int currentLevelIndex;

        public FriendComparable( Campaign currentCampaign, int currentLevelIndex )
        {
            this.currentCampaign = currentCampaign;
            this.currentLevelIndex = currentLevelIndex;
        }

        public int Compare( FriendInfo x, FriendInfo y )
        {
            // A friend counts as locked when any link in the friendInfoResponse chain is null or
            // lacks this campaign or level.
            bool xLocked =
                    ( x.friendInfoResponse == null || x.friendInfoResponse.campaigns == null || x.friendInfoResponse.campaigns.levels == null || !x.friendInfoResponse.campaigns.levels.ContainsKey( currentCampaign ) ) ||
                    ( x.friendInfoResponse.campaigns.levels[currentCampaign].levelScores == null || !x.friendInfoResponse.campaigns.levels[currentCampaign].levelScores.ContainsKey( currentLevelIndex ) );

            bool yLocked =
                    ( y.friendInfoResponse == null || y.friendInfoResponse.campaigns == null || y.friendInfoResponse.campaigns.levels == null || !y.friendInfoResponse.campaigns.levels.ContainsKey( currentCampaign ) ) ||
                    ( y.friendInfoResponse.campaigns.levels[currentCampaign].levelScores == null || !y.friendInfoResponse.campaigns.levels[currentCampaign].levelScores.ContainsKey( currentLevelIndex ) );

            if ( xLocked && yLocked )
            {
                return 0;
            }

            if ( xLocked )
            {
                return -1;
            }
            else if ( yLocked )
            {
                return 1;
            }
            // Descending order: if x has 500 and y has 300, this gives -200, so x comes first.
            return y.friendInfoResponse.campaigns.levels[currentCampaign].levelScores[currentLevelIndex] - x.friendInfoResponse.campaigns.levels[currentCampaign].levelScores[currentLevelIndex];
        }
    }

    /// <summary>
    /// Clears all state and rebuilds the list. If The.progress is null or friends are unsupported,
    /// it stops after showing the loading object (or the no-friends label when there is no loading
    /// object).
    /// </summary>
    void AddPlayers()
    {
        this.friendInfosOnPanel = new Dictionary<string, FriendInfo>();
        foreach ( FriendScore oldScore in friendsScoresOnPanel.Values )
        {
            NGUITools.Destroy( oldScore.gameObject );
        }
        this.friendsScoresOnPanel = new Dictionary<string, FriendScore>();
        friendScoresButtonCount = 0;
        if ( noFriendsLabel != null )
        {
            NGUITools.SetActiveSelf( noFriendsLabel.gameObject, false );
        }
        if ( loadingFriends != null )
        {
            NGUITools.SetActiveSelf( loadingFriends, true );
        }
        else if ( noFriendsLabel != null )
        {
            NGUITools.SetActiveSelf( noFriendsLabel.gameObject, true );
        }
        if( The.progress != null && Friends.IsFriendsSupported() )
        {
            myInfo = Friends.GetMyInfo();
            int myScore = ProgressLogic.GetScore( myInfo, levelConfig );
            // Reads the cached score from an earlier build; it is only logged here.
            int previousScore = FriendsScores.GetScore( myInfo, levelConfig );
            Debug.Log( "My player score:" + myScore );
            Debug.Log( "My previous player score:" + previousScore );

            friendsLeftToLoad = Friends.GetFriendsCount();
            Debug.Log( "trying to add " + friendsLeftToLoad + " friends on scores" );

            // The local player is added before any friend, so their row exists when matching
            // friend entries reuse it by uid.
            if ( myScore > 0 )
            {
                myInfo.AddScore( levelConfig.Campaign, levelConfig.Index, myScore );
                this.AddFriendToList( myInfo, myScore );
            }

            if ( friendsLeftToLoad > 0)
            {
                if( The.setup.fakeFriends  )
                {
                    foreach( FriendInfo thisFriendInfo in Friends.GetFriends() )
                    {
                        this.AddToFriendsPanel( thisFriendInfo.friendInfoResponse, thisFriendInfo );
                    }
                }
                else
                {
                    // The reply lists scores by uid; each one that matches a friend is stored on
                    // that FriendInfo and added to the panel.
                    Server.SendPostRequest( LevelFriendScoresRequest.CreateRequest( this.levelConfig.Campaign, this.levelConfig.Index ), delegate( WWWRequest request )
                    {
                        LevelFriendScoresResponse response = WWWRequestEncoder.DecodeResponse< LevelFriendScoresResponse >( request, LevelFriendScoresResponse.Deserialize );
                        foreach( KeyValuePair< string, int > playerScore in response.scores )
                        {
                            foreach( FriendInfo thisFriendInfo in Friends.GetFriends() )
                            {
                                if( thisFriendInfo.uid == playerScore.Key )
                                {
                                    thisFriendInfo.AddScore( this.levelConfig.Campaign, this.levelConfig.Index, playerScore.Value );
                                    this.AddToFriendsPanel( thisFriendInfo.friendInfoResponse, thisFriendInfo );
                                }
                            }
                        }

                        // Forced to zero after the reply, because the reply may cover fewer
                        // friends than the count. This ensures the final rearrange assigns places.
                        this.friendsLeftToLoad = 0;
                        this.RearrangeButtons();
                    } );
                }
            }
            else
            {
                // With no friends, only the local player's row (if any) is laid out here.
                this.RearrangeButtons();
            }

        }
    }

    /// <summary>
    /// Processes one friend and counts it as loaded. An empty uid returns before the decrement, so
    /// the counter then stays above zero.
    /// </summary>
    void AddToFriendsPanel( FriendInfoResponse response, FriendInfo thisFriendInfo )
    {
        if ( string.IsNullOrEmpty( thisFriendInfo.uid ) )
        {
            Debug.LogError( "FriendInfo uid is null or empty while AddToFriendsPanel!" );
            Debug.LogError( thisFriendInfo );
            Debug.LogError( response );
            Debug.LogError( levelConfig );
            return;
        }

        int playerScore = ProgressLogic.GetScore( thisFriendInfo, levelConfig );
        // Decremented before the score check, so friends with no score still count toward
        // completion.
        this.friendsLeftToLoad--;
        Debug.Log( "--" + this.friendsLeftToLoad );
        if ( playerScore > 0 )
        {
            this.AddFriendToList( thisFriendInfo, playerScore );
        }
        else
        {
            // A positive score reaches RearrangeButtons through AddFriendToList, so only the
            // zero-score path needs this explicit call when the last friend is processed.
            if ( this.friendsLeftToLoad == 0 )
            {
                RearrangeButtons();
            }
        }
    }

    /// <summary>
    /// Adds or refreshes one row, caches its score, then re-lays out the whole list. It requires
    /// myInfo to be set by AddPlayers first.
    /// </summary>
    private void AddFriendToList( FriendInfo thisFriendInfo, int playerScore )
    {
        if ( string.IsNullOrEmpty( thisFriendInfo.uid ) )
        {
            Debug.LogError( "FriendInfo uid is null or empty while AddFriendToList: " + playerScore );
            Debug.LogError( thisFriendInfo );
            Debug.LogError( levelConfig );
            return;
        }
        if ( GetFriendScorePrefab() == null || this.friendListPanel == null )
        {
            Debug.LogWarning( "No friend score prefab found!!" );
            return;
        }

        if ( !friendInfosOnPanel.ContainsKey( thisFriendInfo.uid ) )
        {
            friendInfosOnPanel.Add( thisFriendInfo.uid, thisFriendInfo );
        }
        else
        {
            Debug.Log( "Sorted friend list already contains key" + thisFriendInfo.GetFullName());
        }

        FriendScore script;

        // A uid already on the panel, such as the local player, reuses its existing widget instead
        // of creating a second one.
        if (!friendsScoresOnPanel.ContainsKey(thisFriendInfo.uid))
        {
            var item = NGUITools.AddChild( this.friendListPanel.gameObject, GetFriendScorePrefab() );
            script = item.GetComponent<FriendScore>();
            friendsScoresOnPanel.Add( thisFriendInfo.uid, script );
        }
        else
        {
            Debug.LogWarning( "Friend list on panel already contains value" + thisFriendInfo.GetFullName() );
            script = friendsScoresOnPanel[ thisFriendInfo.uid ];
        }

        FriendsScores.SaveScore( thisFriendInfo, this.levelConfig );

        script.SetFriendInfo( thisFriendInfo );
        script.dragScroll.scrollView = this.friendListPanel;
        script.SetScore( playerScore );

        if ( thisFriendInfo.uid == myInfo.uid )
        {
            script.SetMe();
        }

        // Layout happens before the scroll view is updated and reset, so the scroll bounds reflect
        // the new row positions.
        RearrangeButtons();

        script.dragScroll.scrollView.UpdatePosition();
        script.dragScroll.scrollView.ResetPosition();
        friendScoresButtonCount++;
    }

    /// <summary>
    /// The inspector prefab takes priority, and GuiSettings supplies the fallback.
    /// </summary>
    private UnityEngine.GameObject GetFriendScorePrefab()
    {
        if ( friendScorePrefab != null )
        {
            return friendScorePrefab.gameObject;
        }
        else
        {
            return GuiSettings.GetFriendScorePrefab();
        }
    }

    /// <summary>
    /// Slot i maps to a fixed spacing. With i = 2 and friendsDistance = 130, it gives (0, -260, 0)
    /// vertically or (260, 0, 0) horizontally.
    /// </summary>
    Vector3 GetPosition( int i )
    {
        if ( vertical )
        {
            return new Vector3( 0, -i * friendsDistance, 0 );
        }
        else
        {
            return new Vector3( i * friendsDistance, 0, 0 );
        }
    }

    /// <summary>
    /// Sorts the listed friends and places the rows in consecutive slots. The invite button takes
    /// the first or last slot when moveInviteButtonToScrollView is set, in which case inviteButtons
    /// must be assigned.
    /// </summary>
    private void RearrangeButtons()
    {
        Debug.Log( "Rearange friends:" + friendsLeftToLoad );
        int i = 0;
        if ( InviteButtonAtBeginning && moveInviteButtonToScrollView)
        {
            inviteButtons.SetButtonPositionAndEnable(GetPosition(i));
            i = i + 1;
        }

        List<FriendInfo> sortedFriendInfos = new List<FriendInfo>(friendInfosOnPanel.Values);
        sortedFriendInfos.Sort(new FriendComparable(levelConfig.Campaign, levelConfig.Index));

        foreach ( FriendInfo thisFriendInfo in sortedFriendInfos )
        {
            FriendScore thisFriendScore;
            if ( friendsScoresOnPanel.TryGetValue( thisFriendInfo.uid, out thisFriendScore ) )
            {
                if ( thisFriendScore != null )
                {
                    thisFriendScore.transform.localPosition = GetPosition( i );
                    i = i + 1;
                }
            }
        }
        if ( !InviteButtonAtBeginning && moveInviteButtonToScrollView)
        {
            inviteButtons.SetButtonPositionAndEnable(GetPosition(i));
            i = i + 1;
        }


        // The no-friends label shows exactly when the sorted list is empty, and the loading object
        // is hidden after any layout pass.
        if ( noFriendsLabel != null )
        {
            if ( sortedFriendInfos.Count > 0 )
            {
                NGUITools.SetActiveSelf( noFriendsLabel.gameObject, false );
            }
            else
            {
                NGUITools.SetActiveSelf( noFriendsLabel.gameObject, true );
            }
        }
        else
        {
            Debug.LogWarning( "noFriendsLabel found for friends scores! Using old diff-popup-selector?" );
        }
        if ( loadingFriends != null )
        {
            NGUITools.SetActiveSelf( loadingFriends, false );
        }

        // Places are assigned only once all friends are processed, so partial layouts during
        // loading show no places.
        if( friendsLeftToLoad == 0 )
        {
            Debug.Log( "Setting places");
            int thisPlace = 0;

            foreach ( FriendInfo thisFriendInfo in sortedFriendInfos )
            {
                Debug.Log( "Friend:" + thisFriendInfo );
                // Places follow the sorted order, starting at 1: scores of 900 and 400 get places
                // 1 and 2.
                thisPlace++;
                if( thisFriendInfo.uid == myInfo.uid )
                {
                    int savedPlace = GetPlace( thisFriendInfo, this.levelConfig);
                    Debug.Log( "All friends loaded! My place: " + savedPlace + " => " + thisPlace );
                }

                FriendsScores.SavePlace( thisFriendInfo, this.levelConfig, thisPlace );

                FriendScore thisFriendScore;
                if ( this.friendsScoresOnPanel.TryGetValue( thisFriendInfo.uid, out thisFriendScore ) )
                {
                    thisFriendScore.SetPlace( thisPlace );
                }
            }

            AnimatePlace();
        }
    }

    private void AnimatePlace()
    {
        Debug.Log( "My new place is: " + GetPlace( myInfo, this.levelConfig ) );
    }

    /// <summary>
    /// Stores a place under uid, campaign and level, creating the nested dictionaries as needed and
    /// overwriting any earlier value. A null levelConfig stores nothing.
    /// </summary>
    private static void SavePlace( FriendInfo friendInfo, LevelConfigAbstract levelConfig, int place )
    {
        Debug.Log( "Saving place for " + friendInfo + " " + place );
        if ( levelConfig == null )
        {
            return;
        }
        int levelIndex = levelConfig.Index;
        Campaign campaign = levelConfig.Campaign;
        if ( !places.ContainsKey( friendInfo.uid ) )
        {
            places.Add( friendInfo.uid, new Dictionary<Campaign, Dictionary<int, int>>() );
        }
        if ( !places[ friendInfo.uid ].ContainsKey( campaign ) )
        {
            places[ friendInfo.uid ].Add( campaign, new Dictionary<int, int>() );
        }
        if ( !places[ friendInfo.uid ][ campaign ].ContainsKey( levelIndex ) )
        {
            places[ friendInfo.uid ][ campaign ].Add( levelIndex, 0 );
        }
        places[ friendInfo.uid ][ campaign ][ levelIndex ] = place;
    }

    /// <summary>
    /// Returns 0 when nothing is stored, which can't be confused with a real place because places
    /// start at 1.
    /// </summary>
    private static int GetPlace( FriendInfo friendInfo, LevelConfigAbstract levelConfig )
    {
        if ( levelConfig == null )
        {
            return 0;
        }
        int levelIndex = levelConfig.Index;
        Campaign campaign = levelConfig.Campaign;
        if ( friendInfo != null && friendInfo.uid != null && places.ContainsKey( friendInfo.uid ) && places[ friendInfo.uid ].ContainsKey( campaign ) && places[ friendInfo.uid ][ campaign ].ContainsKey( levelIndex ) )
        {
            int place = places[ friendInfo.uid ][ campaign ][ levelIndex ];
            Debug.Log( "Place for " + friendInfo + " is " + place );
            return place;
        }
        return 0;
    }

    /// <summary>
    /// Caches the score from friendInfoResponse only when the full chain holds a value for this
    /// level; otherwise any earlier cached score is left as it was.
    /// </summary>
    private static void SaveScore( FriendInfo friendInfo, LevelConfigAbstract levelConfig )
    {
        if ( levelConfig == null )
        {
            return;
        }
        int levelIndex = levelConfig.Index;
        Campaign campaign = levelConfig.Campaign;
        if ( friendInfo.friendInfoResponse != null && friendInfo.friendInfoResponse.campaigns != null && friendInfo.friendInfoResponse.campaigns.levels != null && friendInfo.friendInfoResponse.campaigns.levels.ContainsKey( campaign ) && friendInfo.friendInfoResponse.campaigns.levels[ campaign ].levelScores != null && friendInfo.friendInfoResponse.campaigns.levels[ campaign ].levelScores.ContainsKey( levelIndex ) )
        {
            if ( !FriendsScores.scores.ContainsKey( friendInfo.uid ) )
            {
                FriendsScores.scores.Add( friendInfo.uid, new Dictionary<Campaign, Dictionary<int, int>>() );
            }
            if ( !FriendsScores.scores[ friendInfo.uid ].ContainsKey( campaign ) )
            {
                FriendsScores.scores[ friendInfo.uid ].Add( campaign, new Dictionary<int, int>() );
            }
            if ( !FriendsScores.scores[ friendInfo.uid ][ campaign ].ContainsKey( levelIndex ) )
            {
                FriendsScores.scores[ friendInfo.uid ][ campaign ].Add( levelIndex, 0 );
            }
            FriendsScores.scores[ friendInfo.uid ][ campaign ][ levelIndex ] = friendInfo.friendInfoResponse.campaigns.levels[ campaign ].levelScores[ levelIndex ];
        }
    }

    /// <summary>
    /// Returns the cached score, or 0 for a null friend, null level, empty uid or no entry.
    /// </summary>
    private static int GetScore( FriendInfo friendInfo, LevelConfigAbstract levelConfig )
    {
        if ( friendInfo == null )
        {
            Debug.LogWarning( "Friend info is null!" );
            return 0;
        }
        if ( levelConfig == null )
        {
            return 0;
        }

        string uid = friendInfo.uid;

        if ( string.IsNullOrEmpty( uid ) )
        {
            Debug.LogError( "FriendInfo uid is null or empty while GetScore!" );
            Debug.LogError( friendInfo );
            Debug.LogError( levelConfig );
            return 0;
        }

        int levelIndex = levelConfig.Index;
        Campaign campaign = levelConfig.Campaign;
        if ( FriendsScores.scores.ContainsKey( uid ) && FriendsScores.scores[ uid ].ContainsKey( campaign ) && FriendsScores.scores[ uid ][ campaign ].ContainsKey( levelIndex ) )
        {
            return FriendsScores.scores[ uid ][ campaign ][ levelIndex ];
        }
        return 0;
    }
}
