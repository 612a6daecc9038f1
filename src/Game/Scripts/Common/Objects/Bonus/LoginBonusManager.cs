/*
 * Runs the login bonus scene as a state machine that Update polls. Initialize shows the stored
 * login count, then after a short delay links one bag object to each of today's reward entries and
 * loads the voices. Once OnEnter opens the sequence, the background slides in and lands. A tap on
 * a bag draws a weighted reward and reports it to the server. Later states wait for bag timeline
 * labels before they turn up the other bags, enlarge the chosen one, show the reward and the next
 * special reward, fill the 15-day calendar and, after a final press, load the main scene. The
 * touch handler, Update and the display helpers share getitem, _selectedBonusItem and _bonusItems.
 */
using System.Collections.Generic;

using UnityEngine;

using Framework.Action;
using Game.Scripts.Common;
using Game.Scripts.Common.Base;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Objects.Bonus;

using LitJson;

using Framework.UI;

using MovieClip = pumpkin.display.MovieClip;
using DisplayObjectContainer = pumpkin.display.DisplayObjectContainer;
using DisplayObject = pumpkin.display.DisplayObject;
using UnityEngine.UI;

namespace Game.Scripts.Common.Objects.Bonus
{
    /// <summary>
    /// ログインボーナス管理クラス
    /// </summary>
    /// <remarks>
    /// 日付の設定や表示するガチャボーナスなど、
    /// ログインボーナスシーンで使用することを目的とした情報を保有する
    /// </remarks>
    /// 
    public class LoginBonusManager : MtSceneBase
    {
        [SerializeField]
            GameObject ItemParent;
        [SerializeField]
            GameObject LoginBG;
        [SerializeField]
            GameObject CalendarParent;
        [SerializeField]
            GameObject serifu;

        /// <summary>
        /// Current step of the scene flow. Update, the touch handler, tween callbacks and the
        /// server reply all advance it.
        /// </summary>
        CurrentStatus _currentStatus;
        List<GameObject> _bonusItems;
        GameObject _selectedBonusItem;
        GameObject _todayCalendarItem;

        LoginBonusData _todayLoginBonus;

        /// <summary>
        /// Sum of all entry weights for today, built by SetBonus; it is the exclusive upper bound
        /// of the draw.
        /// </summary>
        int RateMax = 0;

        TweenPosition BackPos;

        private float timer;

        /// <summary>
        /// Reward list of the drawn entry. The SELECTED state compares it by reference with each
        /// entry's list to find the winner.
        /// </summary>
        private List<Dictionary<string, int>> getitem;

        /// <summary>
        /// Stored login count; it reads as 1 when no value was ever saved.
        /// </summary>
        int _loginCount;
        /// <summary>
        /// Update does nothing until OnEnter sets this, even after initialization has finished.
        /// </summary>
        bool _startSequence;

        // ------
        // 
        //  メソッド
        // 
        // ------

        /// MonoBehaviour
        public override void Start()
        {
            base.Start();
            Initialize();
        }

        /// Initialize for 初期化用処理
        public override bool Initialize()
        {
            if (!base.Initialize())
            {
                return false;
            }
            timer = 0.0f;
            _bonusItems = new List<GameObject>();
            _currentStatus = CurrentStatus.MOVINGBEFORE;
            _startSequence = false;

            // 変数の初期化
            _loginCount = PlayerPrefs.GetInt("__Pref_LoginCount__", 1);
            _todayLoginBonus = LoginBonusRepositories.Instance.GetTodayLoginBonusData();

            // 累計ログイン数表示
            string logincount = _loginCount.ToString();
            GameObject totalDateLabelContainerObj = GameObject.Find("TotalDateLabelContainer");
            // Leading digit slots are hidden and the rest show the digits. For 37, padNum is 2, so
            // slots 1 and 2 are hidden, slot 3 shows "07_Num5_3" and slot 4 shows "07_Num5_7".
            // With five digits padNum is -1, and the slots show the last four digits.
            int padNum = 4 - logincount.Length;
            for (int i = 0; i < 4; i++)
            {
                Transform numTransForm = totalDateLabelContainerObj.transform.Find("MtBMFontTex" + (i + 1));
                if (padNum > i)
                {
                    numTransForm.gameObject.SetActive(false);
                    continue;
                }
                string num = logincount.Substring(i - padNum, 1);
                numTransForm.gameObject.GetComponent<UISprite>().spriteName = string.Format("07_Num5_{0}", num);
            }
            // Runs 0.5 seconds later. SetBonus needs _todayLoginBonus, which was loaded above.
            Singleton<CustomAction>.Instance.CallWaitForSeconds(0.5f, () =>
            {
                SetBonus();
                // ボイスロード
                AppSound.SetupLoginbonusVoices((name) =>
                {
                    // ボーナス表示準備
                    finishInitialize();
                });
            });
            return true;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            // ボーナス表示シーケンス
            _startSequence = true;
        }

        // MonoBehavior
        public override void Update()
        {
            base.Update();

            if (!_startSequence)
            {
                return;
            }
            switch (_currentStatus)
            {
                case CurrentStatus.MOVINGBEFORE:    // 移動前
                    Vector3 frompos = LoginBG.transform.localPosition;
                    Vector3 topos = LoginBG.transform.localPosition;
                    // Subtracting y + 380 from y always puts the target at y = -380. A start at
                    // 100 gives 100 - 480 = -380.
                    topos.y -= LoginBG.transform.localPosition.y + 380;
                    Singleton<CustomAction>.Instance.MoveTo(LoginBG, 0.8f, frompos, topos,
                                        0.0f, (GameObject obj) =>
                    {
                        TweenLandingAnim();
                    });
                    // Switches away from MOVINGBEFORE at once so the slide starts only one time.
                    // The landing tween's finish callback later sets SELECT.
                    _currentStatus = CurrentStatus.MOVING;
                    break;
                case CurrentStatus.MOVING:
                    break;
                // SELECT waits for OnTouchLoginBonusItem, and SELECT_WAIT waits for the server
                // reply to set SELECTED or return to SELECT.
                case CurrentStatus.SELECT:
                    break;
                case CurrentStatus.SELECT_WAIT:
                    break;
                case CurrentStatus.SELECTED:
                    {
                        LoginBonusItemBag _itembagstatus;
                        _itembagstatus = _selectedBonusItem.GetComponent<LoginBonusItemBag>();
                        // When the chosen bag finishes turning up, every other bag is paired in
                        // order with an entry other than the drawn one. With three bags and
                        // entries A, B and C, bag 0 tapped and B drawn: A skips bag 0 and goes to
                        // bag 1, B is skipped, and C goes to bag 2.
                        if (_itembagstatus.CheckGetAnim("TurnUp_Get_end"))
                        {
                            int i = 0;
                            serifu.SetActive(false);
                            foreach (LoginBonusOneData one in _todayLoginBonus.item)
                            {
                                if (_bonusItems.Count == i)
                                {
                                    break;
                                }
                                if (_selectedBonusItem == _bonusItems[i])
                                {
                                    i++;
                                }
                                // Reference comparison: only the exact list object stored as
                                // getitem is recognised as the drawn entry.
                                if (getitem == one.items)
                                {
                                    continue;
                                }
                                else
                                {
                                    _bonusItems[i].GetComponent<LoginBonusItemBag>().NotGetAnim(one.items, one.items.Count);
                                    i++;
                                }
                            }
                            _currentStatus = CurrentStatus.SELECT_ALL;
                        }
                        break;
                    }
                case CurrentStatus.SELECT_ALL:
                    // Changes the state before scheduling the delay, so that later frames do not
                    // queue the 0.5-second callback again.
                    _currentStatus = CurrentStatus.SELECT_ALL_WAIT;
                    Singleton<CustomAction>.Instance.CallWaitForSeconds(0.5f, () =>
                    {
                        _currentStatus = CurrentStatus.RESULT;
                        for (int i = 0; i < _bonusItems.Count; i++)
                        {
                            // Bags are matched by object name, so every bag except the chosen one
                            // plays EndAnim.
                            if (_bonusItems[i].name == _selectedBonusItem.name)
                            {
                                continue;
                            }
                            _bonusItems[i].GetComponent<LoginBonusItemBag>().EndAnim();
                        }
                    });
                    break;
                case CurrentStatus.SELECT_ALL_WAIT:
                    break;
                case CurrentStatus.RESULT:
                    bool checkScaleMotion = false;
                    foreach (var item in _bonusItems)
                    {
                        // Waits until any bag reaches "Go_ScaleMotion", then moves the chosen bag
                        // forward and starts its enlarging animation.
                        if (item.GetComponent<LoginBonusItemBag>().CheckGetAnim("Go_ScaleMotion"))
                        {
                            checkScaleMotion = true;
                            break;
                        }
                    }

                    if (checkScaleMotion)
                    {
                        // Vector3.back * 8 lowers z by 8, and the move goes from there to (0, 34,
                        // -10) over 0.35 seconds.
                        frompos = _selectedBonusItem.transform.localPosition + Vector3.back * 8;
                        topos = new Vector3(0, 34, -10);
                        Singleton<CustomAction>.Instance.MoveTo(_selectedBonusItem, 0.35f, frompos, topos,
                                            0.0f, (GameObject obj) =>
                        {
                        });

                        _currentStatus = CurrentStatus.SCALEMOTION;
                        _selectedBonusItem.GetComponent<LoginBonusItemBag>().ScaleAnim();
                    }
                    break;
                case CurrentStatus.SCALEMOTION:
                    // When the chosen bag reaches "Dialog_Get", the voice plays and the result
                    // panel lists the drawn reward.
                    if (_selectedBonusItem.GetComponent<LoginBonusItemBag>().CheckGetAnim("Dialog_Get"))
                    {
                        AppSound.PlayVoiceForLoginbonus();
                        GetItemDisp(getitem);

                        _currentStatus = CurrentStatus.CALENDER;
                        LoginBG.transform.Find("TouchText").gameObject.SetActive(true);
                    }

                    break;
                case CurrentStatus.CALENDER:
                    // When the chosen bag reaches "Dialog_Calendar", the result panel gives way to
                    // the next special reward and the calendar.
                    if (_selectedBonusItem.GetComponent<LoginBonusItemBag>().CheckGetAnim("Dialog_Calendar"))
                    {
                        LoginBG.transform.Find("TouchText").gameObject.SetActive(true);

                        // 次の特別ボーナスの日
                        int nSpecialBonusDay = _GetNextSpecialBonusDay();

                        // 次のアイテム表示準備
                        GameObject resultObj = LoginBG.transform.Find("ResultObject").gameObject;
                        resultObj.SetActive(false);
                        LoginBG.transform.Find("TouchText").gameObject.SetActive(true);
                        NextItemDisp(_todayLoginBonus.spItem.item);

                        // カレンダー
                        _SetCalendar();

                        GameObject stampContainerObj = GameObject.Find("StampContainer");
                        frompos = _selectedBonusItem.transform.localPosition;
                        // _SetCalendar, just above, must run first because it assigns
                        // _todayCalendarItem, which the chosen bag then moves to.
                        topos = _todayCalendarItem.transform.localPosition;
                        Singleton<CustomAction>.Instance.MoveTo(_selectedBonusItem, 0.4f, frompos, topos,
                                            0.0f, (GameObject obj) =>
                        {
                        });
                        _currentStatus = CurrentStatus.CLOSING;
                    }
                    break;
                case CurrentStatus.CLOSING:
                    // Leaving the scene requires both the chosen bag reaching "ScaleMotion_end"
                    // and a new left-button or touch press in the same frame.
                    if (_selectedBonusItem.GetComponent<LoginBonusItemBag>().CheckGetAnim("ScaleMotion_end"))
                    {
                        if (Input.GetMouseButtonDown(0))
                        {
                            SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart(SN_MAIN, SceneLoadManager.AnimMode.Normal, false, true);
                            gameObject.SetActive(false);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps the login count onto 1 to 30: 45 gives 15, and 60 gives 30 instead of 0.
        /// </summary>
        private int _GetPlayerContinueDayInMonth()
        {
            int ret = _loginCount % 30;
            if (ret == 0)
            {
                ret = 30;
            }
            return ret;
        }

        private int _GetNextSpecialBonusDay()
        {
            // Next multiple of 5 strictly above the count: 12 gives 15, and 15 gives 20.
            return _loginCount + (5 - (_loginCount % 5));
        }

        private void _SetCalendar()
        {
            GameObject itembagobj;

            // The calendar shows the 15-day half of the 30-day cycle that contains today. For a
            // login count of 18, the day is 18, the start date is 16, the history base is 16,
            // nDate is 3, and every cell's nRoleDay is i + 1.
            int nPlayerContinueDayInMonth = _GetPlayerContinueDayInMonth();
            int nStartDate = nPlayerContinueDayInMonth < 16 ? 1 : 16;

            // First login count of the current 15-login block: 18 gives (17 / 15) * 15 + 1 = 16.
            int nHistoryDay = (Mathf.Abs(_loginCount - 1) / 15) * 15 + 1;   // 履歴データ取得用 

            for (int i = 0; i < 15; ++i)
            {
                itembagobj = GameObject.Find("CalendarItem" + (i + 1));
                string day = (nStartDate + i).ToString();

                // カレンダーに表示された日付範囲取得
                int nRoleDay = (nStartDate > 15) ? (nStartDate - 15) + i : nStartDate + i;
                // 月まで何ある取得
                int nDate = (nPlayerContinueDayInMonth % 15 == 0) ? 15 : nPlayerContinueDayInMonth % 15;

                // Cells from today onward show silhouettes, with today's cell remembered for the
                // final move. Positions 5, 10 and 15 of the half get the three special
                // silhouettes, and the cell's date string sets the digits.
                if (nRoleDay >= nDate)
                {
                    if (nRoleDay == nDate)
                    {
                        _todayCalendarItem = itembagobj;
                    }
                    if (nRoleDay == 5)
                    {
                        itembagobj.GetComponent<LoginBonusItemBag>().ItemBagsilhouette("Special01", day);
                    }
                    else if (nRoleDay == 10)
                    {
                        itembagobj.GetComponent<LoginBonusItemBag>().ItemBagsilhouette("Special02", day);
                    }
                    else if (nRoleDay == 15)
                    {
                        itembagobj.GetComponent<LoginBonusItemBag>().ItemBagsilhouette("Special03", day);
                    }
                    else
                    {
                        itembagobj.GetComponent<LoginBonusItemBag>().ItemBagsilhouette("Normal", day);
                    }
                }
                else
                {

                    // Earlier cells show the reward stored for that login count (16 + i in the
                    // example), and only when a selection with items exists.
                    LoginBonusHistoryData nHistoryLogin = LoginBonusRepositories.Instance.GetLoginBonusHistoryByDay(nHistoryDay + i);
                    if (nHistoryLogin != null)
                    {
                        if (nHistoryLogin.selectedData != null && nHistoryLogin.selectedData.items != default(List<Dictionary<string, int>>))
                        {
                            itembagobj.GetComponent<LoginBonusItemBag>().Idling2Anim(nHistoryLogin.selectedData.items, nHistoryLogin.selectedData.items.Count);
                        }
                    }
                }
                // Five columns and three rows spaced 100 apart: i = 7 sits at (0, 41).
                itembagobj.transform.localPosition = new Vector3(-200 + 100 * (i % 5), 141 - 100 * (i / 5), 0);
                itembagobj.transform.Find("Label").GetComponent<UILabel>().text = (nStartDate + i).ToString();
            }
        }

        private void SetBonus()
        {
            GameObject logingbonusitem;
            foreach (LoginBonusOneData one in _todayLoginBonus.item)
            {
                // Adds to RateMax without resetting it, so the total is correct only if SetBonus
                // runs once.
                RateMax += (int)one.itemrate;
            }

            int count = _todayLoginBonus.item.Count;
            for (int i = 0; i < count; ++i)
            {
                
                // Bags are found as LoginBonusItem0, LoginBonusItem1 and so on, one per entry.
                // List order is what SELECTED later pairs with the entry order.
                logingbonusitem = GameObject.Find("LoginBonusItem" + i);
                logingbonusitem.GetComponent<LoginBonusItemBag>().IdlingAnim();
                _bonusItems.Add(logingbonusitem);
            }
        }

        // ボタン関連
        public void CloseAnim()
        {
            
        }

        public void OnTouchLoginBonusItem(GameObject obj)
        {
            // The draw is in [0, RateMax). The check below is <, so an entry wins only below its
            // cumulative weight. With weights 10 and 20, values 0 to 9 give the first entry and
            // 10 to 29 give the second.
            int rate = UnityEngine.Random.Range(0, RateMax);

            // Taps are accepted only in SELECT. Moving to SELECT_WAIT straight away makes repeated
            // taps do nothing while the request is pending.
            if (_currentStatus != CurrentStatus.SELECT)
            {
                return;
            }

            _currentStatus = CurrentStatus.SELECT_WAIT;

            int buffRate = 0;
            foreach (var item in _bonusItems)
            {
                // The tapped bag is found by name. Entries are walked in order with a running
                // weight total, and the first entry whose total exceeds the draw wins.
                if (item.name == obj.name)
                {
                    _selectedBonusItem = item;
                    foreach (LoginBonusOneData one in _todayLoginBonus.item)
                    {
                        buffRate += (int)one.itemrate;
                        if (rate < buffRate)
                        {
                            getitem = one.items;
                            // Sends the login count and the drawn entry id. If no total exceeds
                            // the draw, as with RateMax at 0, no request is sent and the state
                            // stays SELECT_WAIT.
                            API.UpdateLoginBonus(_loginCount, one.loginBonusOneId, (API.Result result, JsonData data) =>
                            {
                                if (result == API.Result.SUCCESS)
                                {
                                    _currentStatus = CurrentStatus.SELECTED;

                                    _selectedBonusItem.GetComponent<LoginBonusItemBag>().GetAnim(getitem, getitem.Count);
                                }
                                else if (result == API.Result.ERROR)
                                {
                                    // An error reopens selection. Any result other than success or
                                    // error leaves the state at SELECT_WAIT.
                                    _currentStatus = CurrentStatus.SELECT;
                                }
                            });
                            break;
                        }
                    }
                }
            }
        }

        // 獲得したアイテム一覧表示
        private void GetItemDisp(List<Dictionary<string, int>> getitem)
        {
            // 表示用のアイテム生成
            int num = 0;
            string[] labelname = new string[4];
            int[] labelnum = new int[4];

            // Flattens keys across all dictionaries in order and keeps the first four key and
            // count pairs; any further keys are not shown.
            foreach (Dictionary<string, int> dic in getitem)
            {
                foreach (string key in dic.Keys)
                {
                    num++;
                    if (num == 1)
                    {
                        labelname[0] = key;
                        labelnum[0] = dic[key];
                    }
                    else if (num == 2)
                    {
                        labelname[1] = key;
                        labelnum[1] = dic[key];
                    }
                    else if (num == 3)
                    {
                        labelname[2] = key;
                        labelnum[2] = dic[key];
                    }
                    else if (num == 4)
                    {
                        labelname[3] = key;
                        labelnum[3] = dic[key];
                    }
                }
            }

            GameObject resultObj = LoginBG.transform.Find("ResultObject").gameObject;
            resultObj.SetActive(true);

            // Restarts the panel's scale tween from zero to full size each time the panel is
            // shown.
            TweenScale tmpTransScale = resultObj.GetComponent<TweenScale>();
            tmpTransScale.from = new Vector3(0, 0, 1);
            tmpTransScale.to = new Vector3(1, 1, 1);
            tmpTransScale.ResetToBeginning();
            tmpTransScale.enabled = true;

            for (int i = 0; i < 4; ++i)
            {
                GameObject gridObj = LoginBG.transform.Find("ResultObject/ItemGrid" + (i + 1).ToString()).gameObject;
                // Slots are hidden by dictionary count, not key count, so the number of visible
                // slots matches getitem.Count.
                if (i >= getitem.Count)
                {
                    gridObj.SetActive(false);
                    continue;
                }

                UISprite tmpSpr = gridObj.transform.Find("ItemIcon").GetComponent<UISprite>();
                tmpSpr.spriteName = "07_" + _GetItemName(labelname[i]);
                tmpSpr.MakePixelPerfect();
                gridObj.transform.Find("ItemIcon").transform.localScale = Vector3.one;

                if (i == 0)
                {
                    gridObj.transform.localPosition = Grid1pos;
                }
                else if (i == 1)
                {
                    gridObj.transform.localPosition = Grid2pos;
                }
                else if (i == 2)
                {
                    gridObj.transform.localPosition = Grid3pos;
                }
                else if (i == 3)
                {
                    gridObj.transform.localPosition = Grid4pos;
                }

                // Draws the "x" plus count text, then shifts it right by 40% of the icon's atlas
                // width before halving the icon's scale.
                GameObject obj = MtBMFont.CreateByPrefab(gridObj, "x" + labelnum[i], "07_Num_{0}", "GetItemNum", 20);
                Vector3 v = new Vector3(obj.transform.localPosition.x + tmpSpr.GetAtlasSprite().width * 0.4f, 0, 0);
                obj.transform.localPosition = v;
                tmpSpr.gameObject.transform.localScale = new Vector2(0.5f, 0.5f);

            }
        }

        /// <summary>
        /// Slot positions depend on how many dictionaries were drawn. Grid2pos and Grid3pos also
        /// change with that count, while Grid4pos stays fixed.
        /// </summary>
        public Vector3 Grid1pos
        {
            get
            {
                switch (getitem.Count)
                {
                    case 1:
                        return new Vector3(-46, 60, 0);

                    case 2:
                        return new Vector3(-136, 6, 0);

                    case 3:
                        return new Vector3(-136, 27, 0);

                    case 4:
                        return new Vector3(-136, 27, 0);
                    default:
                        return new Vector3(-150, -80, 0);
                }

            }
            set
            {
            }
        }

        public Vector3 Grid2pos
        {
            get
            {
                switch (getitem.Count)
                {
                    case 2:
                        return new Vector3(40, -5, 0);

                    default:
                        return new Vector3(40, 39, 0);

                }
            }
        }

        public Vector3 Grid3pos
        {
            get
            {
                switch (getitem.Count)
                {
                    case 3:
                        return new Vector3(-46, -4, 0);

                    case 4:
                        return new Vector3(-136, -16, 0);

                    default:
                        return new Vector3(-40, -27, 0);

                }
            }
        }

        public Vector3 Grid4pos
        {
            get
            {
                return new Vector3(40, -16, 0);
            }
        }

        // 次のアイテム一覧表示
        private void NextItemDisp(Dictionary<string,int> nextitem)
        { 
            int num = 0;
            string itemname = string.Empty;
            int itemnum = 0;

            // Keeps the last key and value the loop visits; for a one-entry dictionary that is its
            // only pair.
            foreach (string key in nextitem.Keys)
            {
                itemname = key;
                itemnum = nextitem[key];
            }

            GameObject nextobj = LoginBG.transform.Find("NextPresentObject").gameObject;
            nextobj.SetActive(true);

            TweenScale tmpTransScale = nextobj.GetComponent<TweenScale>();
            tmpTransScale.from = new Vector3(0, 0, 1);
            tmpTransScale.to = new Vector3(1, 1, 1);
            tmpTransScale.ResetToBeginning();
            tmpTransScale.enabled = true;

            // Days until the next special bonus: a count of 12 gives 15 - 12 = 3, and 33 gives 35
            // - 3 = 32, which becomes 2. For positive counts the difference is at least 1, so only
            // the > 30 branch changes it.
            int nextspecialday = _GetNextSpecialBonusDay() - _GetPlayerContinueDayInMonth();
            if (nextspecialday < 0)
            {
                nextspecialday += 15;
            }
            else if (nextspecialday == 0)
            {
                nextspecialday += 5;
            }
            else if (nextspecialday > 30)
            {
                nextspecialday = nextspecialday % 30;
            }

            UILabel Label = LoginBG.transform.Find("NextPresentObject/NextDayLabel").gameObject.GetComponent<UILabel>();
            // Uses the label's current text as the format string, filling its placeholder with the
            // day count.
            Label.text = string.Format(Label.text, nextspecialday);

            GameObject gridObj = LoginBG.transform.Find("NextPresentObject/ItemGrid1").gameObject; ;
            UISprite tmpSpr = gridObj.transform.Find("ItemIcon").GetComponent<UISprite>();
            tmpSpr.spriteName = "07_" + _GetItemName(itemname);
            tmpSpr.MakePixelPerfect();
            gridObj.transform.Find("ItemIcon").transform.localScale = Vector3.one;

            // The count text is created only for a nonzero amount, and only then is the icon
            // halved in scale.
            if (itemnum != 0)
            {
                GameObject obj = MtBMFont.CreateByPrefab(gridObj, "x" + itemnum, "07_Num_{0}", "nextGetItemNum", 20);
                Vector3 v = new Vector3(obj.transform.localPosition.x + tmpSpr.GetAtlasSprite().width * 0.3f, 0, 0);
                obj.transform.localPosition = v;
                tmpSpr.gameObject.transform.localScale = new Vector2(0.5f, 0.5f);
            }
        }

        /// <summary>
        /// Same key-to-label mapping as in the bag class. The sprite name is "07_" followed by the
        /// result, and unknown keys pass through unchanged.
        /// </summary>
        private string _GetItemName(string itemName)
        {
            string itemlabel = itemName;
            switch (itemName)
            {
                case "add_time":
                    itemlabel = "EXTEND_TIME";
                    break;
                case "up_score":
                    itemlabel = "SCORE_POINT_UP";
                    break;
                case "heal_life":
                    itemlabel = "LIFE";
                    break;
                case "add_fever":
                    itemlabel = "EXTEND_FEVER_TIME";
                    break;
                case "up_point":
                    itemlabel = "OSHI_POINT_UP";
                    break;
                case "up_exp":
                    itemlabel = "EXPERIENCE_POINT_UP";
                    break;
                case "special_block":
                    itemlabel = "USE_SPECIAL_BLOCK";
                    break;
                case "matsu":
                    itemlabel = "MATSU";
                    break;
            }
            return itemlabel;
        }

        private void TweenLandingAnim()
        {
            // Squashes the background from 0.8 to full height after the slide. Its finish callback
            // opens selection by setting SELECT.
            TweenScale tmpTransScale = LoginBG.GetComponent<TweenScale>();
            tmpTransScale.SetOnFinished(() =>
            {
                _currentStatus = CurrentStatus.SELECT;
                });
            tmpTransScale.from = new Vector3(1, 0.8f, 1);
            tmpTransScale.to = new Vector3(1, 1, 1);
            tmpTransScale.ResetToBeginning();
            tmpTransScale.enabled = true;
        }

        /// <summary>
        /// States are only compared for equality, so the declaration order does not set the flow;
        /// for example, RESULT comes before SCALEMOTION and CALENDER at run time.
        /// </summary>
        private enum CurrentStatus
        {
            NONE = 0,
            MOVINGBEFORE,
            MOVING,
            SELECT,
            SELECT_WAIT,
            SELECTED,
            SELECT_ALL,
            SELECT_ALL_WAIT,
            SCALEMOTION,
            CALENDER,
            RESULT,
            CLOSING,
        }
    }
}
