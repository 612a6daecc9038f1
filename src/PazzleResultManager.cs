/*
 * Records the player's and their chosen character's state before a puzzle play, and computes the
 * state, score and event points after it. initResult must run first. It resets fields through
 * InitAll, recreates the bonus list and snapshots rank, experience, matsu and character level. In
 * event play it also builds the bonus-character list and the total bonus rate. updateResult then
 * reads those before-values, the difficulty, fever count, items and the ScoreManager score to fill
 * the after-values and, for event play, the event points. updateResultEventPoint comes last,
 * because it reads the event points that updateResult computed and appends to the list that
 * InitAll created.
 */
#define DEBUG_LOG_OVERWRAP

using UnityEngine;
using System;
using System.Collections.Generic;
using Game.Scripts.Common.Data;

public class PazzleResultManager : Singleton<PazzleResultManager>
{

    /// <summary>
    /// Type, rarity, index within rarity and evolution step of the current character, copied in
    /// initResult from its master data; for character ids of 10000 and up, the index comes from the
    /// id itself.
    /// </summary>
    public int _oshimatsuTypeNoForResource;
    public int _oshimatsuRareNoForeResource;
    public int _oshimatsuIndexInRareForeResource;
    public int _oshimatsuEvolutionNoForResource;
    public string _oshimatsuName;
    public string _nickName;

    public int _characterId;

    /// <summary>
    /// Experience at the start of play; updateResult adds this play's gain to it to get
    /// _userExperienceTotalAfter.
    /// </summary>
    public int _userExperienceBefore;

	public int _userRankBefore;

	public int _userMatsuCountBefore;

    public int _userMatsuCountBeforeFree;

	public int _userLifeCountBefore;

	public int _oshimatsuLevelBefore;

	/// <summary>
	/// Level count the character had at start; updateResult adds the count earned this play and
	/// passes the sum to GetLevelDelta.
	/// </summary>
	public int _oshimatsuGetLevelCountBefore;

    public int _userRankBonusBefore;

    public float _oshimatsuSkillValueBefore;

    public float _oshimatsuScoreUpValueBefore;

    /// <summary>
    /// Holds only the experience gained in this play, not a total; the total is in
    /// _userExperienceTotalAfter.
    /// </summary>
    public int _userExperienceAfter;

    public int _userExperienceTotalAfter;

    public int _userExperienceForDispAfter;

	public int _userRankAfter;

	/// <summary>
	/// Matsu given for rank-ups between _userRankBefore and _userRankAfter.
	/// </summary>
	public int _userGetMatsuCountAfter;

    public int _userRankBonusAfter;

	public int _oshimatsuLevelAfter;

	public int _oshimatsuGetLevelCountAfter;

	/// <summary>
	/// Matsu given for level-ups between _oshimatsuLevelBefore and the capped _oshimatsuLevelAfter.
	/// </summary>
	public int _oshimatsuGetMatsuCountAfter;

	public float _oshimatsuSkillValueAfter;

    public float _oshimatsuScoreUpValueAfter;

    public int _rankBonus;

    public int _oshimatsuBonus;

    public int _itemBonus;

    public int _friendBonus;

    public float _rankBonusFloat;

    public float _oshimatsuBonusFloat;

    public float _itemBonusFloat;

    /// <summary>
    /// Raw ScoreManager score; each score bonus below is a percent of this value, truncated to int.
    /// </summary>
    public float _baseScore;

    public int _resultScore;

    public int _scoreByRankBonus;

    public int _scoreByOshimatsuBonus;

    public int _scoreByitemBonus;

    public int _scoreByFriendBonus;

    public int _bestScore;

    /// <summary>
    /// Level-up matsu plus rank-up matsu plus the paid matsu count at start; the free count is not
    /// included.
    /// </summary>
    public int _totalMatsuCountAfter;

    public int _userExperienceForDispBefore;

    /// <summary>
    /// Derived as the event result's total minus the points gained, e.g. total 1500 and gained 120
    /// give 1380.
    /// </summary>
    public int _eventPointAtStart;

    public int _eventPointGained;



    /// <summary>
    /// Recreated empty by InitAll and filled by updateResultEventPoint.
    /// </summary>
    public List<BonusData> _bonusDataList;

    /// <summary>
    /// One reward line: OSHIMATSU entries set only _oshimatsuId, ITEM entries set the item name,
    /// count and the tier's remuneration name.
    /// </summary>
    public class BonusData
    {
        public enum BonusType
        {
            ITEM,
            OSHIMATSU,
        }

        public BonusType _bonusType;

        public int _oshimatsuId;

        public string _itemName;

        public string _itemDisplayName;

        public string _itemUnitDisplayName;

        public string _remunerationName;

        public int _itemCount;

        // Character shown as a preview for this bonus (type 0: none) and the points it brought.
        public int previewOshimatsuTypeNo;

        public int previewOshimatsuRareNo;

        public int previewOshimatsuRareIndex;

        public int previewOshimatsuEvolutionNo;

        public int points;
    }


    /// <summary>
    /// In event play, one entry per before-evolution event character of the two six-brothers kinds,
    /// whether or not the player has it enabled.
    /// </summary>
    public List<EventCharacterInfo> _sixBrothersEventBonusCharaList;

    /// <summary>
    /// Stays null unless the current character's first master entry has kind Skill or
    /// ParfectBeforeEvolution.
    /// </summary>
    public EventCharacterInfo _skillEventBonusInfo;

    // 合計のトッコボーナス
    public int _bonusPointUpBySkill;
    /// <summary>
    /// Percent added to event points, built with += in SetupBonusValues, so it relies on InitAll
    /// having zeroed it first.
    /// </summary>
    public int _bonusTotalUpPoint;

    // 六つ子トッコボーナス
    public int _bonusPointUpBySixBrothers;
    /// <summary>
    /// Number of listed characters the player has enabled; the six-brothers rate is multiplied by
    /// this.
    /// </summary>
    public int _bonusPointUpBySixBrothersCount;

    // トッコアイテム
    public int _bonusEventPointUpByEventItem300;   // アイテム300でトッコボーナスアップ
    public int _bonusEventPointUpByEventItem500;   // アイテム500でトッコボーナスアップ

    // ----------------------------------
    public int _baseEventBonusPoint;

    /// <summary>
    /// Event points from each bonus, each a truncated percent of _baseEventBonusPoint, set by
    /// CalcEventBonusPoint.
    /// </summary>
    public int _bonusEventPointBySkill;
    public int _bonusEventPointBySixBrothers;
    public int _bonusEventPointByEventItem300;   // アイテム300でトッコボーナスアップ
    public int _bonusEventPointByEventItem500;   // アイテム500でトッコボーナスアップ

    public int _resultEventBonusPoint;




    /// <summary>
    /// Zeroes the per-play values and gives the bonus list a fresh empty instance. Fields not set
    /// here, such as _bestScore, _nickName and the event point results, keep their old values until
    /// initResult or updateResult overwrite them.
    /// </summary>
    public void InitAll()
	{
        _bonusDataList = new List<BonusData>();

		_scoreByRankBonus = 0;

		_scoreByOshimatsuBonus = 0;

		_scoreByitemBonus = 0;

		_scoreByFriendBonus = 0;


        _oshimatsuTypeNoForResource = 0;

        _oshimatsuRareNoForeResource = 0;

        _oshimatsuIndexInRareForeResource = 0;

        _oshimatsuEvolutionNoForResource = 0;

		_userExperienceBefore = 0;

		_userRankBefore = 0;

		_userMatsuCountBefore = 0;

        _userMatsuCountBeforeFree = 0;

		_userLifeCountBefore = 0;

		_oshimatsuLevelBefore = 0;

		_oshimatsuGetLevelCountBefore = 0;

		_userExperienceAfter = 0;

        _userExperienceForDispAfter = 0;

		_userRankAfter = 0;

		_userGetMatsuCountAfter = 0;

		_oshimatsuLevelAfter = 0;

		_oshimatsuGetLevelCountAfter = 0;

		_oshimatsuGetMatsuCountAfter = 0;

		_rankBonus = 0;

		_oshimatsuBonus = 0;

		_itemBonus = 0;

        _rankBonusFloat = 0.0f;

        _oshimatsuBonusFloat = 0.0f;

        _itemBonusFloat = 0.0f;

        _baseScore = 0.0f;

        _resultScore = 0;

        _userRankBonusBefore = 0;

        _userRankBonusAfter = 0;

        _oshimatsuSkillValueBefore = 0.0f;

        _oshimatsuSkillValueAfter = 0.0f;

        _oshimatsuScoreUpValueBefore = 0.0f;

        _oshimatsuScoreUpValueAfter = 0.0f;

        _userExperienceTotalAfter = 0;

        _totalMatsuCountAfter = 0;

        _userExperienceForDispBefore = 0;

        _bonusPointUpBySkill = 0;

        _bonusTotalUpPoint = 0;

        _bonusPointUpBySixBrothers = 0;

        _bonusPointUpBySixBrothersCount = 0;

        _bonusEventPointUpByEventItem300 = 0;

        _bonusEventPointUpByEventItem500 = 0;
    }

    /// <summary>
    /// True when the id's last digit is 0, e.g. 1230 gives true and 1231 gives false.
    /// </summary>
    private bool IsBeforeEvolutionCharacter(EventCharacterMst charData)
    {
        var tail = charData.characterId % 10;
        if( tail == 0 )
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Appends, without clearing dstChars, only entries of the two before-evolution kinds whose id
    /// ends in 0.
    /// </summary>
    private void CollectOrgCharacters(List<EventCharacterMst> dstChars, List<EventCharacterMst> srcChars)
    {
        for (int i = 0; i < srcChars.Count; i++ )
        {
            if (srcChars[i].kind == (int)EventCharacterInfo.BonusKind.EveningBeforeEvolution ||
               srcChars[i].kind == (int)EventCharacterInfo.BonusKind.ParfectBeforeEvolution)
            {
                if (IsBeforeEvolutionCharacter(srcChars[i]))
                {
                    dstChars.Add(srcChars[i]);
                }
            }
        }
    }
    /// <summary>
    /// Returns -1 when the player's copy of the character is not enabled, 1 when its level is at or
    /// above the skill-up level, else 0; e.g. with skill-up level 50, level 60 gives 1 and level 40
    /// gives 0.
    /// </summary>
    private int GetStepNo(EventCharacterMst mstData)
    {
        var osomatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuInfoAtId(mstData.characterId);
        if (!osomatsu.enabled)
        {
            return -1;
        }
        if( osomatsu.level >= Singleton<PazzleOshimatsuLevelManager>.Instance.GetSkillupLevel() )
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Wraps each source entry, marks it available unless its step is -1, and counts each available
    /// one into _bonusPointUpBySixBrothersCount, which only InitAll resets.
    /// </summary>
    public void SetupSixBrothersBonusCharacter(List<EventCharacterInfo> dstChars, List<EventCharacterMst> srcChars)
    {
        for (int i = 0; i < srcChars.Count; i++)
        {
            var data = new EventCharacterInfo(srcChars[i]);
            var stepNo = GetStepNo(srcChars[i]);
            if( stepNo == -1 )
            {
                data._isAvailable = false;
            }
            else
            {
                _bonusPointUpBySixBrothersCount++;
                data._isAvailable = true;
            }
            // At or above the skill-up level the id is raised by one, so 1230 becomes 1231.
            if ( stepNo == 1 )
            {
                // 進化前は値が－１になってる
                data._characterId++;
            }
            dstChars.Add(data);
        }        
    }


    /// <summary>
    /// Rebuilds the six-brothers list from the event character master on each call.
    /// </summary>
    private void SetupSixBrothersBonus()
    {
        var charList = new List<EventCharacterMst>();
        var list = Singleton<EventRepositories>.Instance.GetEventCharacterMst();
        CollectOrgCharacters(charList, list);

        _sixBrothersEventBonusCharaList = new List<EventCharacterInfo>();
        SetupSixBrothersBonusCharacter(_sixBrothersEventBonusCharaList, charList);
    }

    /// <summary>
    /// Only the first master entry matching the current character id is checked; if its kind does
    /// not qualify, the loop still stops and the info stays null.
    /// </summary>
    private void SetupSkillEventBonus()
    {
        _skillEventBonusInfo = null;

        OsomatsuInfo myChar = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetMyOshimatsu();
        List<EventCharacterMst> list = Singleton<EventRepositories>.Instance.GetEventCharacterMst();
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].characterId == myChar.characterId)
            {
                if (list[i].kind == (int)EventCharacterInfo.BonusKind.Skill ||
                    list[i].kind == (int)EventCharacterInfo.BonusKind.ParfectBeforeEvolution)
                {
                    _skillEventBonusInfo = new EventCharacterInfo( list[i] );
                    _skillEventBonusInfo._isAvailable = true;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Example: skill rate 20 plus six-brothers rate 10 with 3 available characters adds 20 + 30 =
    /// 50 to the total. The rate comes from the first list entry alone, whether or not that entry
    /// is available.
    /// </summary>
    private void SetupBonusValues()
    {
        _bonusPointUpBySkill = 0;
        if (Singleton<PazzleResultManager>.Instance._skillEventBonusInfo != null)
        {
            _bonusPointUpBySkill = Singleton<PazzleResultManager>.Instance._skillEventBonusInfo._skillRate;
            _bonusTotalUpPoint += _bonusPointUpBySkill;
        }

        if (Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList.Count > 0)
        {
            _bonusPointUpBySixBrothers = Singleton<PazzleResultManager>.Instance._sixBrothersEventBonusCharaList[0]._rate;
            _bonusTotalUpPoint += (_bonusPointUpBySixBrothers * _bonusPointUpBySixBrothersCount);
        }
    }

    /// <summary>
    /// SetupBonusValues runs last because it reads the list and info built by the two calls before
    /// it.
    /// </summary>
    private void SetupTokkoEventInfos()
    {
        SetupSixBrothersBonus();

        SetupSkillEventBonus();

        SetupBonusValues();
    }


    /// <summary>
    /// Snapshots the state before play. isEvent picks the best-score source (score-attack info or
    /// the player's own max score) and triggers the event bonus setup.
    /// </summary>
    public void initResult(bool isEvent)
	{
        InitAll();

		var playerRepositories = Singleton<PlayerRepositories>.Instance;
		var osomatsuRepositories = SingletonMonoBehaviour<OsomatsuRepositories>.Instance;



		//プレイヤー情報
		var playerInfo = playerRepositories.GetMyPlayerInfo();


        _nickName = playerInfo.nickname;												//プレイヤー名
		_userExperienceBefore 	= playerInfo.exp;												//プレイヤー経験値before
		_userRankBefore = playerInfo.level;													//プレイヤーランクbefore
        // Only the display experience from the out parameter is kept; the returned rank is ignored
        // here.
        Singleton<PazzleRankManager>.Instance.GetRankAndExperienceForDisp(_userExperienceBefore, out _userExperienceForDispBefore);
		_userMatsuCountBefore = Singleton<PlayerRepositories>.Instance.matsuCount;								//プレイヤーMatsuMatsuMatsuBefore
        _userMatsuCountBeforeFree = Singleton<PlayerRepositories>.Instance.matsuFreeCount;
		_userLifeCountBefore = Singleton<LifeRepositories>.Instance.GetAvailableLifeCount();					//プレイヤーマツBefore

        _userRankBonusBefore = Singleton<PazzleRankManager>.Instance.GetRankBonusByPercent(_userRankBefore);
        if (isEvent)
        {
            _bestScore = Singleton<EventRepositories>.Instance.GetScoreAttackPlayerInfo().maxscore;
        }
        else
        {
            _bestScore = playerInfo.maxScore;
        }


		//おしまつ情報
		var oshimatsuInfo = osomatsuRepositories.GetMyOshimatsu();


        _oshimatsuLevelBefore = oshimatsuInfo.level;										//プレイヤーレベルBefore
		_oshimatsuGetLevelCountBefore = oshimatsuInfo.getCount;									//レベルを取得したカウント
		_characterId = oshimatsuInfo.characterId;												//キャラクターID

        var masterData = oshimatsuInfo.masterData;

		
		//おしまつ情報（マスターデータ）
		

		_oshimatsuTypeNoForResource = masterData.type;											//おしまつのタイプリソース用名称の組み立て
		_oshimatsuRareNoForeResource = masterData.rarity;												//おしまつの希少性リソース用
        _oshimatsuEvolutionNoForResource = masterData.step;										//おしまつの進化リソース用

        // Example: id 12345 gives (12345 / 10) % 100 = 1234 % 100 = 34.
        if (oshimatsuInfo.characterId >= 10000)
        {
            // 新キャラの場合はマスターIDの１の位が希少性になっている為、とりあえずこれで何とかする
            _oshimatsuIndexInRareForeResource = (oshimatsuInfo.characterId / 10) % 100;              // おしまつ番号（マスターのナンバー　connectDataの2-3桁目）
        }
        else
        {
            _oshimatsuIndexInRareForeResource = masterData.no;              // おしまつ番号（マスターのナンバー　connectDataの2-3桁目）
        }

		// Both before-values use the character's level at the start of play.
		_oshimatsuScoreUpValueBefore = Singleton<PazzleSkillManager>.Instance.GetScoreUpValueByPercent(masterData, oshimatsuInfo.level);					    //プレイヤーがプレイを始める前のスコアアップのBefore
		_oshimatsuSkillValueBefore = Singleton<PazzleSkillManager>.Instance.GetSkillValue(masterData, oshimatsuInfo.level);						//プレイヤーがプレイを始める前のスキルレベルBefore
		_oshimatsuName = oshimatsuInfo.masterData.name;											//おしまつ名


        if( isEvent )
        {
            SetupTokkoEventInfos();
        }
	}

	
	/// <summary>
	/// Does nothing outside event play. Runs after updateResult, since _resultEventBonusPoint is
	/// set there, and after InitAll, since it appends to _bonusDataList.
	/// </summary>
	public void updateResultEventPoint(Dictionary<string, string> items , TestGlobalData.GameDifficulty difficult , int feverCount, int friendCount, bool isEventGame)
	{
		if ( isEventGame )
		{
            var eventpuzzleResult = Singleton<TestGlobalData>.Instance.eventPuzzleResult;

            _eventPointGained = _resultEventBonusPoint;
            _eventPointAtStart = eventpuzzleResult.totalPoint - _eventPointGained;

            foreach (RemunerationPointData data in eventpuzzleResult.remunerations)
            {
                var charIdList = data.characterIds;
                var remunerationList = data.remunerations;

                // Each character id in a tier gets its own OSHIMATSU entry.
                if (charIdList != null && charIdList.Count > 0)
                {
                    foreach (var charId in charIdList)
                    {
                        BonusData bonusData = new BonusData();
                        bonusData._bonusType = BonusData.BonusType.OSHIMATSU;
                        bonusData._oshimatsuId = charId;
                        _bonusDataList.Add(bonusData);
                    }
                }

                if (remunerationList != null && remunerationList.Count > 0)
                {
                    foreach( var rem in remunerationList )
                    {
                        BonusData bonusData = new BonusData();
                        bonusData._bonusType = BonusData.BonusType.ITEM;
                        bonusData._itemName = rem.name;
                        bonusData._itemCount = rem.num;
                        bonusData._remunerationName = data.remunerationName;
                        _bonusDataList.Add(bonusData);
                        // The break keeps only the first item of each tier's remuneration list.
                        break;
                    }
                }
            }
		}
	}

    /// <summary>
    /// Base points are the result score divided by 1000 with integer division, and each bonus is a
    /// truncated percent of that base. Example: score 123456 gives base 123; skill 20% gives
    /// (int)24.6 = 24; six brothers 10% times 3 gives (int)36.9 = 36; no item gives 0; the total is
    /// 183.
    /// </summary>
    private void CalcEventBonusPoint()
    {
        _baseEventBonusPoint = _resultScore / 1000;

        _bonusEventPointBySkill = (int)((float)_baseEventBonusPoint * (float)_bonusPointUpBySkill / 100f);
        _bonusEventPointBySixBrothers = (int)((float)_baseEventBonusPoint * (float)(_bonusPointUpBySixBrothers * _bonusPointUpBySixBrothersCount) / 100f);
        _bonusEventPointByEventItem300 = (int)((float)_baseEventBonusPoint * (float)_bonusEventPointUpByEventItem300 / 100f);
        _bonusEventPointByEventItem500 = (int)((float)_baseEventBonusPoint * (float)_bonusEventPointUpByEventItem500 / 100f);

        _resultEventBonusPoint = _baseEventBonusPoint + _bonusEventPointBySkill + _bonusEventPointBySixBrothers
            + _bonusEventPointByEventItem300 + _bonusEventPointByEventItem500;

        _eventPointGained = _resultEventBonusPoint;
    }

	
	/// <summary>
	/// Computes the after-play state in order: level count, level, level gift, experience, rank,
	/// rank gift, score bonuses, final score, total matsu and, in event play, event points.
	/// </summary>
	public void updateResult(Dictionary<string, string> items, TestGlobalData.GameDifficulty difficult , int feverCount, int friendCount, bool isEventGame)
	{
        // Multipliers of 1.0 are used when the matching item is absent, zero, negative or
        // unparsable.
        float itemBonusOshimatsu = 1.0f;
        float itemBonusUserExperience = 1.0f;

        if (items != null)
        {
            if (items.ContainsKey(TestGlobalData.OSHI_POINT_UP))
            {
                string value = items[TestGlobalData.OSHI_POINT_UP];
                // int.Parse throws on non-numeric or overflowing text; the empty catch then keeps
                // the default.
                try
                {
                    int nValue = int.Parse(value);
                    if (nValue > 0)
                    {
                        itemBonusOshimatsu = Singleton<PazzleItemManager>.Instance._oshiPointUp;
                    }
                }
                catch
                {
                }

            }

            if (items.ContainsKey(TestGlobalData.EXPERIENCE_POINT_UP))
            {
                string value = items[TestGlobalData.EXPERIENCE_POINT_UP];
                try
                {
                    int nValue = int.Parse(value);
                    if (nValue > 0)
                    {
                        itemBonusUserExperience = Singleton<PazzleItemManager>.Instance._experiencePointUp;
                    }
                }
                catch
                {
                }
            }

            // The event item percents go into fields, not locals, because CalcEventBonusPoint
            // reads them later.
            if (items.ContainsKey(TestGlobalData.EVENT_BONUS_UP_ITEM3))
            {
                string value = items[TestGlobalData.EVENT_BONUS_UP_ITEM3];
                try
                {
                    int nValue = int.Parse(value);
                    if (nValue > 0)
                    {
                        _bonusEventPointUpByEventItem300 = Singleton<PazzleItemManager>.Instance._bonusEventPointByEventItem300;
                    }
                }
                catch
                {
                }
            }
            if (items.ContainsKey(TestGlobalData.EVENT_BONUS_UP_ITEM5))
            {
                string value = items[TestGlobalData.EVENT_BONUS_UP_ITEM5];
                try
                {
                    int nValue = int.Parse(value);
                    if (nValue > 0)
                    {
                        _bonusEventPointUpByEventItem500 = Singleton<PazzleItemManager>.Instance._bonusEventPointByEventItem500;
                    }
                }
                catch
                {
                }
            }
        }

        // おしまつレベル取得カウントのアフター＝取得カウントのビフォー＋今回のプレイで取得したカウント
		_oshimatsuGetLevelCountAfter = _oshimatsuGetLevelCountBefore + Singleton<PazzleOshimatsuLevelManager>.Instance.GetLevelCount(difficult,feverCount);
		// おしまつレベル （マツコインとこのゲームのスコアをもとに算出）
        int oshimatsuLevelDelta = Singleton<PazzleOshimatsuLevelManager>.Instance.GetLevelDelta(difficult,feverCount ,  _oshimatsuGetLevelCountAfter, itemBonusOshimatsu);
        // Example: level 98 plus a delta of 5 gives 103, which the next line caps to 100, so the
        // gift count covers levels 98 to 100.
        _oshimatsuLevelAfter = _oshimatsuLevelBefore + oshimatsuLevelDelta;

        if (_oshimatsuLevelAfter > 100) { _oshimatsuLevelAfter = 100; }
		// おしまつレベル取得したマツカウント
        _oshimatsuGetMatsuCountAfter = Singleton<PazzleOshimatsuLevelManager>.Instance.GetGiftMatsuCount(_oshimatsuLevelBefore, _oshimatsuLevelAfter);


        // プレイヤーの経験値アフター（差分）
        _userExperienceAfter = Singleton<PazzleRankManager>.Instance.GetExperienceForThisPlay(difficult, feverCount, itemBonusUserExperience);
        // プレイヤーの経験値のAfter
        _userExperienceTotalAfter = _userExperienceBefore + _userExperienceAfter;

        // プレイヤーランクAfter
        _userRankAfter = Singleton<PazzleRankManager>.Instance.GetRankAndExperienceForDisp(_userExperienceTotalAfter, out _userExperienceForDispAfter);

        _userGetMatsuCountAfter = Singleton<PazzleRankManager>.Instance.GetGiftMatsuCount(_userRankBefore, _userRankAfter);

		//スコアに対する各ボーナス値を算出
		
		//ランクボーナス:プレイヤーのランクボーナス
        _rankBonus = Singleton<PazzleRankManager>.Instance.GetRankBonusByPercent(_userRankBefore);
        _rankBonusFloat = Singleton<PazzleRankManager>.Instance.GetRankBonus( _userRankBefore );

		//おしまつ情報_
        var oshimatsuInfo = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetMyOshimatsu();
        var oshimatsuData = oshimatsuInfo.masterData;

        _userRankBonusAfter = Singleton<PazzleRankManager>.Instance.GetRankBonusByPercent(_userRankAfter);
		//おしまつボーナス：現在のレベルのスコアアップ率
        _oshimatsuBonus = Singleton<PazzleSkillManager>.Instance.GetScoreUpValueByPercent(oshimatsuData, _oshimatsuLevelBefore);
        _oshimatsuBonusFloat = Singleton<PazzleSkillManager>.Instance.GetScoreUpValue(oshimatsuData, _oshimatsuLevelBefore);

		//おしまつスキルボーナス（スキルの強さ）
		_oshimatsuSkillValueAfter = Singleton<PazzleSkillManager>.Instance.GetSkillValue(oshimatsuData , _oshimatsuLevelAfter);
        _oshimatsuScoreUpValueAfter = Singleton<PazzleSkillManager>.Instance.GetScoreUpValueByPercent(oshimatsuData, _oshimatsuLevelAfter);

		
		// The friend count is used directly as a percent in event scoring.
		_friendBonus = friendCount;
		
		
		ScoreManager manage = ScoreManager.getInstance();
		
		_baseScore = manage.Score;


        //アイテムボーナス
        _itemBonus = 0;
        _itemBonusFloat = 1.0f;
        // The item bonus stays 0% with a 1.0 factor unless the items contain a score-up item.
        if (items != null && Singleton<PazzleItemManager>.Instance.HasScoreUpItem(items))
        {
            _itemBonus = ScoreManager.GetItemBonusByPercent();
            _itemBonusFloat = ScoreManager.GetItemBonus();
        }

        // Event play drops the rank bonus and adds friendCount percent; normal play adds the rank
        // bonus and no friend bonus. Example with base 10000, character 15%, item 10%: event with
        // 3 friends gives 10000 + 1500 + 1000 + 300 = 12800; normal with rank 5% gives 10000 + 500
        // + 1500 + 1000 = 13000.
        if (isEventGame)
        {
            _scoreByRankBonus = 0;
            _scoreByOshimatsuBonus = (int)(_baseScore * _oshimatsuBonus / 100f);
            _scoreByitemBonus = (int)(_baseScore * _itemBonus / 100f);
            _scoreByFriendBonus = (int)(_baseScore * friendCount / 100f);
            _resultScore = (int)((float)_baseScore) + _scoreByRankBonus + _scoreByOshimatsuBonus + _scoreByitemBonus + _scoreByFriendBonus;
		}
        else
        {
            _scoreByRankBonus = (int)(_baseScore * _rankBonus / 100f);
            _scoreByOshimatsuBonus = (int)(_baseScore * _oshimatsuBonus / 100f);
            _scoreByitemBonus = (int)(_baseScore * _itemBonus / 100f);
            _scoreByFriendBonus = 0;
            _resultScore = (int)((float)_baseScore) + _scoreByRankBonus + _scoreByOshimatsuBonus + _scoreByitemBonus + _scoreByFriendBonus;
		}


        _totalMatsuCountAfter = _oshimatsuGetMatsuCountAfter + _userGetMatsuCountAfter + _userMatsuCountBefore;

        // Event points are computed last because they derive from _resultScore.
        if (isEventGame)
        {
            CalcEventBonusPoint();
        }
	}


    /// <summary>
    /// Asks the event result for the points still needed to reach the next reward tier from point,
    /// and logs the answer through Debug.LogError on every call.
    /// </summary>
    public int GetNextBonusPoint(int point)
    {
        var eventpuzzleResult = Singleton<TestGlobalData>.Instance.eventPuzzleResult;
        int diff = eventpuzzleResult.GetNecessaryNextRemunerationPoint(point);
        Debug.LogError("nextBonusPoint!: " + diff + "　:　" + point);

        return diff;
    }
    /// <summary>
    /// Names the next tier's reward: first the character of its first character id, then, if that
    /// is missing or has no data, the tier's remuneration name when it has items; otherwise null,
    /// as also when no next tier exists.
    /// </summary>
    public string GetNextBonus(int point)
    {
        var eventpuzzleResult = Singleton<TestGlobalData>.Instance.eventPuzzleResult;
        var cur = eventpuzzleResult.GetNextRemuneration(point);
        if (cur != null)
        {
            // おしまつのボーナスがあるかを優先して見る

            if (cur.characterIds != null && cur.characterIds.Count > 0)
            {
                var charId = cur.characterIds[0];
                var matsuData = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId(charId);
                if (matsuData != null)
                {
                    return matsuData.name;
                }
            }

            // おしまつのマテリアルがあればそれをみる
            if ( cur.remunerations == null || cur.remunerations.Count < 1 )
            {
                return null;
            }

            return cur.remunerationName;
        }
        return null;
    }
}
