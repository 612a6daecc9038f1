/*
 * Drives the time-limit HUD: a main time gauge, overlay gauges for skill, item and special-skill
 * time, an m:ss label, and the fever gauge or counter. Initialize must run first. It finds the
 * object named TimeGauge, takes its first five children by position and sizes each overlay as a
 * fraction of the starting count. SetCount then receives the remaining time, skips repeated
 * values, switches the BGM at 10 and redraws the gauge and label through delayed Invoke calls.
 * SetFeverCount, FeverOn and FeverOff share feverFlag to choose between filling the gauge and
 * showing a number.
 */
using UnityEngine;
using System.Collections;

public class CounterManager : MonoBehaviour {

	[SerializeField]
	Animator animator;

	[Header("Sprites")]
	[SerializeField]
	Sprite[] sprites;
	[SerializeField]
	UI2DSprite oneSprite;
	[SerializeField]
	UI2DSprite tenSprite;

	[SerializeField]
	GameObject singleGrid;
	[SerializeField]
	GameObject oneGrid;
	[SerializeField]
	GameObject tenGrid;
	[SerializeField]
	GameObject numberBase;
	[SerializeField]
	GameObject numberParent;

	[SerializeField]
	Sprite[] lastFiveTurnSprite;

	[SerializeField]
	UILabel Time_Label;
	[SerializeField]
	UILabel FeverCount_Label;
	[SerializeField]
	UI2DSprite FeverGauge;
	[SerializeField]
	GameObject Item_FeverAddTimeObj;
	[SerializeField]
	GameObject Exp_Sprite;
	[SerializeField]
	GameObject Dear_Sprite;

	/// <summary>
	/// Filled in Initialize from children 0 to 4 of TimeGauge, in that order.
	/// </summary>
	GameObject TimeGaugeParent;
	GameObject TimeGauge;
	GameObject TimeOsomatsu;
	GameObject TimeItem;
	GameObject TimeItem_Osomatsu;
	GameObject TimeKaramatsu;
	GameObject TimeGaugeBack;

	GameObject Subgauge;

	/// <summary>
	/// Selects between gauge and label in SetFeverCount and blocks the 10-second BGM change while
	/// true.
	/// </summary>
	bool feverFlag = false;
	/// <summary>
	/// Ensures SkillFlushOn is called at most once per instance; it is never cleared.
	/// </summary>
	bool SkillFlushFlag = false;

	float yPosDiff = 0;
	/// <summary>
	/// Last count passed to SetCount; delayed gauge and label updates read it when they fire.
	/// </summary>
	int prevCount = 0;
	/// <summary>
	/// Denominator for every gauge fill; a zero value makes the float fills Infinity or NaN rather
	/// than throwing.
	/// </summary>
	int InitCount = 0;
    int _deltaTimeBySkill;
    int _deltaTimeByItem;
    /// <summary>
    /// Time added beyond the original play time; once the count falls below it, the main gauge is
    /// hidden and the active overlay shrinks instead.
    /// </summary>
    int _totalExtendedTime;
    int _karamatsuDoubleScoreTime;

	void Start()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="deltaTimeBySkill">
	/// 残り時間に加算されるスキルによる時間.
	/// スキル又はアイテムのどちらかを渡す。
	/// </param>
	/// <param name="deltaTimeByItem">
	/// 残り時間に加算されるアイテムによる時間.
    /// スキル又はアイテムのどちらかを渡す。
	/// </param>
	public void Initialize(StageData.StageType stageType, int count, int deltaTimeBySkill, int deltaTimeByItem, int expup = 0, int fevertimeup = 0, int oshipoint = 0)
	{
		// Positions use this UIRoot; with no UIRoot parent, a nonzero expup or oshipoint throws.
		// With width 640 and height 1136, the exp sprite lands at (180, 240).
		var parent = gameObject.GetComponentInParent<UIRoot>();

		this._deltaTimeBySkill = deltaTimeBySkill;
		this._deltaTimeByItem = deltaTimeByItem;

		if (expup != 0)
		{
			Exp_Sprite.transform.localPosition = new Vector3(parent.manualWidth / 2 - 140, parent.activeHeight / 2 - 328, 0);
			Exp_Sprite.SetActive(true);
		}
		if (fevertimeup != 0)
		{
			Item_FeverAddTimeObj.SetActive(true);
		}
		if (oshipoint != 0)
		{
			Dear_Sprite.transform.localPosition = new Vector3(parent.manualWidth / 2 - 140, parent.activeHeight / 2 - 358, 0);
			Dear_Sprite.SetActive(true);
		}

		InitCount = count;
		TimeGaugeParent = GameObject.Find("TimeGauge");
		TimeGaugeBack = TimeGaugeParent.transform.GetChild(0).gameObject;
		TimeGauge = TimeGaugeParent.transform.GetChild(1).gameObject;
		TimeOsomatsu = TimeGaugeParent.transform.GetChild(2).gameObject;
		TimeItem = TimeGaugeParent.transform.GetChild(3).gameObject;
		TimeKaramatsu = TimeGaugeParent.transform.GetChild(4).gameObject;

		TimeGauge.GetComponent<UI2DSprite>().fillAmount = 1f;

		TimeOsomatsu.SetActive(false);
		TimeItem.SetActive(false);
		TimeKaramatsu.SetActive(false);
		// Skill time takes precedence, so at most one of the skill and item overlays is shown.
		// With count 90, original time 60 and InitCount 90, the overlay fills 30/90.
		if (_deltaTimeBySkill != 0)
		{

			TimeOsomatsu.SetActive(true);
			TimeOsomatsu.GetComponent<UI2DSprite>().fillAmount = (float)(count - Singleton<PazzleItemManager>.Instance._orgPlayTime) / (float)InitCount;
		}

		else if (_deltaTimeByItem != 0)
		{
			TimeItem.SetActive(true);
			TimeItem.GetComponent<UI2DSprite>().fillAmount = (float)(count - Singleton<PazzleItemManager>.Instance._orgPlayTime) / (float)InitCount;
		}

        _totalExtendedTime = count - Singleton<PazzleItemManager>.Instance._orgPlayTime;

        if (Singleton<PazzleSkillManager>.Instance.GetScoreUpTimeBySpecialSkill() != 0)
        {
            TimeKaramatsu.SetActive(true);
            TimeKaramatsu.GetComponent<UI2DSprite>().fillAmount = (float)(Singleton<PazzleSkillManager>.Instance.GetScoreUpTimeBySpecialSkill()) / (float)InitCount;
        }

		_karamatsuDoubleScoreTime = (Singleton<PazzleSkillManager>.Instance.GetScoreUpTimeBySpecialSkill());

		TimeGauge.GetComponent<UI2DSprite>().fillAmount = 1f;

		//TimeLabel
		Time_Label.text = (count / 60) + ":" + (count % 60).ToString("00");

		SetFeverCount(0);
		singleGrid.GetComponent<UIGrid>().Reposition();
	}

	void UpdateTimeGauge()
	{
		TimeGauge.GetComponent<UI2DSprite>().fillAmount = (float)prevCount / (float)InitCount;
	}

	void UpdateTimeLabel()
	{
		Time_Label.text = (prevCount / 60) + ":" + (prevCount % 60).ToString("00");
	}

	public void SetCount(int count, PazzleManager pazzleManager)
	{
		if (prevCount == count)
			return;

		// Fires only when the count is exactly 10 and fever is off; event games get a different
		// track.
		if (count == 10 && feverFlag == false)
        {
            if (pazzleManager.isEventGame())
            {
                SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM((int)BGM.Last10Seconds_k, true);
            }
            else
            {
                SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM((int)BGM.TimeUp10Seconds, true);
            }
        }

		prevCount = count;

        // With InitCount 90 and 30 extended, count 45 fills the main gauge to 0.5. Count 20 hides
        // it, and the overlay then fills 20/90.
        if (count >= _totalExtendedTime)
        {
            Invoke("UpdateTimeGauge", 0.0f);
        }
        else
        {
            TimeGauge.SetActive(false);
        }

        if (_deltaTimeBySkill != 0)
        {

            if (count >= 60)
            {
                if (SkillFlushFlag == false)
                {
                    SkillFlushFlag = true;
                    SingletonMonoBehaviour<SkillIconManager>.Instance.SkillFlushOn();
                }
            }

        }

        if (_deltaTimeBySkill != 0)
        {
            if (count < _totalExtendedTime)
            {
                TimeOsomatsu.GetComponent<UI2DSprite>().fillAmount = (float)(count) / (float)InitCount;
            }
		}
        else if (_deltaTimeByItem != 0)
        {
            if (count < _totalExtendedTime)
            {
                TimeItem.GetComponent<UI2DSprite>().fillAmount = (float)(count) / (float)InitCount;
            }
		}

        if (_karamatsuDoubleScoreTime != 0)
        {
            if (count < _karamatsuDoubleScoreTime)
            {
                TimeKaramatsu.GetComponent<UI2DSprite>().fillAmount = (float)(count) / (float)InitCount;

                if (SkillFlushFlag == false)
                {
                    SkillFlushFlag = true;
                    SingletonMonoBehaviour<SkillIconManager>.Instance.SkillFlushOn();
                }
            }
        }
        //TimeLabel
		Invoke("UpdateTimeLabel", 0.1f);
	}

	/// <summary>
	/// Outside fever, the gauge fills a tenth per count, so 4 gives 0.4; during fever the number
	/// goes to the label instead.
	/// </summary>
	public void SetFeverCount(int count)
	{
		if (feverFlag == false)
		{
			FeverGauge.fillAmount = count / 10.0f;
		}
		else
		{
			FeverCount_Label.text = count.ToString();
		}
	}

	public void FeverOn(int count)
	{
		feverFlag = true;

		FeverCount_Label.text = count.ToString();
		FeverCount_Label.gameObject.SetActive(true);
	}

	public void FeverOff(int count)
	{
		feverFlag = false;

		FeverGauge.fillAmount = 0.0f;
		FeverCount_Label.text = count.ToString();
		FeverCount_Label.gameObject.SetActive(false);
	}

	/// <summary>
	/// plusCount starts at the target minus count and grows by max(1, count/5) every 0.1 seconds
	/// until it reaches the target. With target 30 and count 12, it steps 20, 22 and so on up to
	/// 30, over six passes.
	/// </summary>
	public IEnumerator AddCount(int count, PazzleManager pManager = null)
	{
		//単純に数をあげるだけ
		int plusCount = count;
		if (pManager != null)
		{
			// pManager supplies the target count; without it the loop ends after the first
			// pass.
			plusCount = pManager.GetCount() - count;
		}
		while (true)
		{
			plusCount += Mathf.Max(1, count / 5);
			prevCount = count;

			if (pManager == null || plusCount >= pManager.GetCount())
			{
				yield break;
			}
			yield return new WaitForSeconds(0.1f);
		}
	}
	#region AnimatorController

	/// <summary>
	/// アニメーションコントローラーを初期化
	/// </summary>
	void SetInitTrigger(StageData.StageType stageType)
	{
		string typeTrigger = null;
		switch (stageType)
		{
			case StageData.StageType.MoveLimit:
				typeTrigger = "SetType_Turn";
				break;
			case StageData.StageType.TimeLimit:
				typeTrigger = "SetType_Time";
				break;

			default:
				break;
		}

		animator.SetTrigger("IsInit");
		animator.SetTrigger(typeTrigger);
	}

	/// <summary>
	/// Sets the Count integer together with the trigger so the animator can read both in the same
	/// update.
	/// </summary>
	void SetTrigger(string trigger, int count)
	{
		animator.SetTrigger(trigger);
		animator.SetInteger("Count", count);
	}
	#endregion

	void SetSprites(int count)
	{
		if (count > 99)
		{
			count = 99;
		}
		else if (count < 0)
		{
			count = 0;
		}
	}

	IEnumerator GridChange()
	{
		yield return new WaitForSeconds(0.5f);
	}

	void Update()
	{
	}
}
