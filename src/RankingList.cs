/*
 * Shows a friend ranking and a nationwide ranking in two NGUI panels, only one of them active at a
 * time. Init looks up the panels, the grids and an invisible LowermostPart marker inside each
 * Lists object, and hooks drag events so the idle timer is reset. It then preloads the row prefab,
 * shows the friend panel and builds the first page of up to ten rows for each list.
 * UpdateFriendList and UpdatePlayerList add up to ten more rows in coroutines that share
 * checkFlag, wait one second and then move the marker below the new last row.
 */
#define DEBUG_LOG_OVERWRAP

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Game.Scripts.Common.Data;
using System;
using Osomatsu.Manager;

/// <summary>
/// 今日のランキングの集合
/// </summary>
public class RankingList : Framework.Base.MonoBehaviourBase
{
    /** 最大ランキング表示数(表示領域一覧の数) */
    const int LISTMAX = 10;

    /** リソース名：ランキングリスト */
    const string RESOURCSE_RANKINGLISTITEM = "Main/RankingListItem";

    /** 取得したフレンドリストデータ */
    List<RankingData> friendRanking;
    /** 取得した全国リストデータ */
    List<RankingData> playerRanking;

    /** 今のフレンドリスト数 */
    int nowFriendListNum;
    /** 今の全国リスト数 */
    int nowPlayerListNum;
    /** フレンドリストの親スクロールView */
    UIPanel panelFriend;
    /** 全国リストの親スクロールView */
    UIPanel panelPlayer;
    /** フレンドリストの一番下の見えないGameObject */
    GameObject friendLowerPart;
    /** 全国リストの一番下の見えないGameObject */
    GameObject playerLowerPart;
    /** フレンドリストのスクロールViewのGrid */
    UIGrid friendGrid;
    /** 全国リストのスクロールViewのGrid */
    UIGrid playerGrid;
    /** 処理が入っていたらtrue入ってなければfalse */
    bool checkFlag = false;
    /** Listの一番下のTransform */
    Transform tm;
    /** Gridの高さ */
    float gridHeight;

    /// <summary>
    /// Set through SetListUpdate; both update methods call ThrowNextEvent on it, so it must be
    /// registered before either one runs.
    /// </summary>
    ListUpdate events;

    bool isConnect = false;

    bool _isDragging = false;

    /// <summary>
    /// Update this instance.
    /// </summary>
    public override void Update()
    {
        // While a drag is in progress, the idle-voice timer is reset on every frame as well as at
        // the drag's start and end.
        if (_isDragging)
        {
            // リセットの放置時間判定カウント
            SingletonMonoBehaviour<Game.Scripts.Common.AppDirector>.Instance.ResetTimeForLeaveVoice();
        }
    }

    #region - Public Methods -

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init()
    {
        panelFriend = transform.Find("FriendList").GetComponent<UIPanel>();
        panelPlayer = transform.Find("PlayerList").GetComponent<UIPanel>();
        var _friendScrollView = transform.Find("FriendList").transform.Find("Lists").GetComponent<UIScrollView>();
        var _playerScrollView = transform.Find("PlayerList").transform.Find("Lists").GetComponent<UIScrollView>();
        // Both scroll views share these handlers, so _isDragging is a single flag for the two
        // lists.
        _friendScrollView.onDragStarted = _OnDragStart;
        _friendScrollView.onDragFinished = _OnDragFinidhed;
        _playerScrollView.onDragStarted = _OnDragStart;
        _playerScrollView.onDragFinished = _OnDragFinidhed;

        // Each marker sits inside the same Lists object that holds the rows, so that object's
        // childCount is the row count plus one.
        friendLowerPart = _friendScrollView.transform.Find("LowermostPart").gameObject;
        playerLowerPart = _playerScrollView.transform.Find("LowermostPart").gameObject;

        friendGrid = panelFriend.transform.Find("Lists").GetComponent<UIGrid>();
        playerGrid = panelPlayer.transform.Find("Lists").GetComponent<UIGrid>();

        tm = friendLowerPart.transform;
        friendLowerPart.transform.localPosition = new Vector3(tm.localPosition.x, friendGrid.cellHeight, tm.localPosition.z);
        tm = playerLowerPart.transform;
        playerLowerPart.transform.localPosition = new Vector3(tm.localPosition.x, playerGrid.cellHeight, tm.localPosition.z);

        // Each marker's ListUpdate component is given this list.
        friendLowerPart.GetComponent<ListUpdate>().SetUp(this);
        playerLowerPart.GetComponent<ListUpdate>().SetUp(this);

        // The markers stay inactive until GetFriendList has built the first page, and it
        // reactivates them at its end.
        friendLowerPart.SetActive(false);
        playerLowerPart.SetActive(false);

        // Clears the loader's cache and then loads the row prefab, which InstatiateObject later
        // clones by name.
        Framework.Objects.ResourcseLoader.ClearObject();
        Framework.Objects.ResourcseLoader.LoadObject(RESOURCSE_RANKINGLISTITEM, typeof(UnityEngine.GameObject));

        // The friend panel is shown first.
        RankingControl(true);

        GetFriendList();
    }

    public void _OnDragStart()
    {
        _isDragging = true;

        // リセットの放置時間判定カウント
        SingletonMonoBehaviour<Game.Scripts.Common.AppDirector>.Instance.ResetTimeForLeaveVoice();
    }

    public void _OnDragFinidhed()
    {
        _isDragging = false;

        // リセットの放置時間判定カウント
        SingletonMonoBehaviour<Game.Scripts.Common.AppDirector>.Instance.ResetTimeForLeaveVoice();
    }

    //アップデートするリストの登録
    public void SetListUpdate(ListUpdate events)
    {
        this.events = events;
    }

    private void GetFriendList()
    {
        friendRanking = Singleton<RankingRepositories>.Instance.GetFriendListData();
        playerRanking = Singleton<RankingRepositories>.Instance.GetAllListData();

        // With fewer than three friends, the marker's collider is turned off.
        if (friendRanking.Count < 3)
        {
            friendLowerPart.collider.enabled = false;
        }

        Debug.Log("friendRanking.Count => " + friendRanking.Count);

        //フレンドリストのオブジェクトを生成します
        var friendListObject = panelFriend.transform.Find("Lists").transform;
        // At most LISTMAX rows are placed, 90 units apart; the fourth row (i = 3) lands at y -270.
        for (int i = 0; i < LISTMAX; i++)
        {
            if (i >= friendRanking.Count)
            {
                break;
            }

            GameObject obj = Framework.Objects.ResourcseLoader.InstatiateObject(RESOURCSE_RANKINGLISTITEM, friendListObject);
            obj.transform.localPosition = new Vector3(0, -90 * i, 0);
            obj.GetComponent<RankingItem>().SetParamater(this.friendRanking[i]);
        }

        // The panel's Label is shown only when the friend list is empty.
        if (friendRanking.Count == 0)
        {
            panelFriend.transform.Find("Label").gameObject.SetActive(true);
        }
        else
        {
            panelFriend.transform.Find("Label").gameObject.SetActive(false);
        }

        tm = friendLowerPart.transform;
        // childCount includes the marker. With a cellHeight of 90 and 10 rows, 11 children give
        // -(90 × 10) = -900, one cell below the last row at -810.
        gridHeight = -(friendGrid.cellHeight * (friendListObject.childCount - 1));
        friendLowerPart.transform.localPosition = new Vector3(tm.localPosition.x, gridHeight, tm.localPosition.z);

        //全国リストのオブジェクトを生成します
        if (playerRanking.Count < 3)
        {
            playerLowerPart.collider.enabled = false;
        }

        var playerListObject = panelPlayer.transform.Find("Lists").transform;
        for (int i = 0; i < LISTMAX; i++)
        {
            if (i >= playerRanking.Count)
            {
                break;
            }

            GameObject obj = Framework.Objects.ResourcseLoader.InstatiateObject(RESOURCSE_RANKINGLISTITEM, playerListObject);
            obj.transform.localPosition = new Vector3(0, -90 * i, 0);
            obj.GetComponent<RankingItem>().SetParamater(this.playerRanking[i]);
        }

        tm = playerLowerPart.transform;
        gridHeight = -(friendGrid.cellHeight * (playerListObject.childCount - 1));
        playerLowerPart.transform.localPosition = new Vector3(tm.localPosition.x, gridHeight, tm.localPosition.z);

        // Page counter: 25 friends give 25 / 10 = 2, and fewer than 10 friends give 1.
        if (friendRanking.Count >= LISTMAX)
        {
            nowFriendListNum = friendRanking.Count / LISTMAX;
        }
        else
        {
            nowFriendListNum = 1;
        }

        // For the nationwide list, 25 players give 2, while fewer than 10 players store the count
        // itself, so 7 players give 7.
        if (playerRanking.Count >= LISTMAX)
        {
            nowPlayerListNum = playerRanking.Count / LISTMAX;
        }
        else
        {
            nowPlayerListNum = playerRanking.Count;
        }

        friendLowerPart.SetActive(true);
        playerLowerPart.SetActive(true);
    }

    public void UpdateFriendList()
    {
        Debug.Log("フレンドリスト更新開始");
        // The registered ListUpdate is notified before the coroutine starts, even when checkFlag
        // will make the coroutine return at once.
        this.events.ThrowNextEvent(false);
        StartCoroutine(OnFriendList());
    }

    private IEnumerator OnFriendList()
    {
        //処理が入ってたらここで止まる
        if (checkFlag)
        {
            yield break;
        }

        checkFlag = true;
        Debug.Log("OnFriendList");

        //取得したデータ
        friendRanking = Singleton<RankingRepositories>.Instance.GetFriendListData();
        int maxCount = friendRanking.Count;

        // Friend rows are capped at 101 (LISTMAX × 10 + 1); nationwide rows are capped at 100.
        if (maxCount > (LISTMAX * 10) + 1) {
            maxCount = (LISTMAX * 10) + 1;
        }

        //大本となるオブジェクト
        var friendListObject = panelFriend.transform.Find("Lists").transform;
        // Subtracting one for the marker gives the rows already shown. With 10 rows plus the
        // marker, startIndex is 10, so indices 10 to 19 are added.
        int startIndex = friendListObject.childCount - 1;
        for (int i = startIndex; i < startIndex + LISTMAX; i++)
        {
            if (i >= maxCount) {
                break;
            }
            //Listのオブジェクトを生成します
            GameObject obj = Framework.Objects.ResourcseLoader.InstatiateObject(RESOURCSE_RANKINGLISTITEM, panelFriend.transform.Find("Lists").transform);
            // New rows get no explicit position; the grid is enabled just after the loop, and rows
            // are placed in order from the data.
            obj.GetComponent<RankingItem>().SetParamater(this.friendRanking[i]);
        }
            //１秒待つ
            friendGrid.enabled = true;
            // After the one-second wait, the marker's y is recomputed from the new child count, so
            // it sits below the last added row.
            yield return new WaitForSeconds(1f);
            tm = friendLowerPart.transform;
            gridHeight = -(this.friendGrid.cellHeight * (friendListObject.childCount - 1));
            friendLowerPart.transform.localPosition = new Vector3(tm.localPosition.x, gridHeight, tm.localPosition.z);
        friendLowerPart.SetActive(true);
        nowFriendListNum++;
        // The flag is cleared only here at the end, so a second request is ignored for at least
        // the one-second wait.
        checkFlag = false;
    }


    public void UpdatePlayerList()
    {
        Debug.Log("全国リスト更新開始");
        this.events.ThrowNextEvent(false);
        StartCoroutine(OnAllPlayer());
    }

    private IEnumerator OnAllPlayer()
    {
        //処理が入ってたらここで止まる
        if (checkFlag)
        {
            yield break;
        }

        checkFlag = true;

        playerRanking = Singleton<RankingRepositories>.Instance.GetAllListData();
        int maxCount = playerRanking.Count;

        if (maxCount > (LISTMAX * 10)) {
            maxCount = LISTMAX * 10;
        }
        //大本となるオブジェクト
        var playerListObject = panelPlayer.transform.Find("Lists").transform;
        // Same row count as in the friend list: childCount minus the marker.
        int startIndex = playerListObject.childCount - 1;
        for (int i = startIndex; i < startIndex + LISTMAX; i++)
        {
            if (i >= maxCount) {
                break;
            }
            //Listのオブジェクトを生成します
            GameObject obj = Framework.Objects.ResourcseLoader.InstatiateObject(RESOURCSE_RANKINGLISTITEM, playerListObject.transform);
            obj.GetComponent<RankingItem>().SetParamater(this.playerRanking[i]);
        }

            //１秒待つ
            this.playerGrid.enabled = true;
            yield return new WaitForSeconds(1f);
            tm = playerLowerPart.transform;
            // Same formula as the friend list: 20 rows plus the marker with a cellHeight of 90
            // give a marker y of -1800.
            gridHeight = -(playerGrid.cellHeight * (playerListObject.childCount - 1));
            playerLowerPart.transform.localPosition = new Vector3(tm.localPosition.x, gridHeight, tm.localPosition.z);
        playerLowerPart.SetActive(true);
        this.nowPlayerListNum++;
        checkFlag = false;

    }

    /// <summary>
    /// When flag is true, the friend panel gets depth 2 and its rows and drag collider are enabled,
    /// while the nationwide panel's rows and collider are disabled; false does the reverse.
    /// </summary>
    public void RankingControl(bool flag)
    {
        if (flag)
        {
            //リストの表示非表示を切り替えます
            this.panelFriend.GetComponent<UIPanel>().depth = 2;

            this.panelFriend.transform.Find("FriendDragScroll").transform.collider.enabled = true;
            this.panelFriend.transform.Find("Lists").GetComponent<UIPanel>().gameObject.SetActive(true);

            this.panelPlayer.GetComponent<UIPanel>().depth = 1;

            this.panelPlayer.transform.Find("Lists").GetComponent<UIPanel>().gameObject.SetActive(false);
            this.panelPlayer.transform.Find("PlayerDragScroll").transform.collider.enabled = false;

        }
        else
        {
            //リストの表示非表示を切り替えます
            this.panelFriend.GetComponent<UIPanel>().depth = 1;

            this.panelFriend.transform.Find("Lists").GetComponent<UIPanel>().gameObject.SetActive(false);
            this.panelFriend.transform.Find("FriendDragScroll").transform.collider.enabled = false;

            this.panelPlayer.GetComponent<UIPanel>().depth = 2;

            this.panelPlayer.transform.Find("Lists").GetComponent<UIPanel>().gameObject.SetActive(true);
            this.panelPlayer.transform.Find("PlayerDragScroll").transform.collider.enabled = true;

        }
    }

    public void Hidden(bool flag)
    {
        // The flag goes straight to SetActive, so Hidden(true) shows the object and Hidden(false)
        // hides it.
        this.gameObject.SetActive(flag);
    }

    #endregion
}
