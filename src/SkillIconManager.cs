/*
 * Shows the chosen character's remaining skill stock in one of two windows: a seconds-based one
 * for resource type numbers up to 3 and a count-based one for 4 and above. Initialize must run
 * first. It reads the stock from PazzleSkillManager, picks and positions the window, sets the
 * sprite by skill type and fills both labels. After that, each assignment to SkillStockCount
 * rewrites only the active window's label through IconUpdate. SkillFlushOn plays the flash effect
 * and sound on that window.
 */
using UnityEngine;

public class SkillIconManager : SingletonMonoBehaviour<SkillIconManager> {

	private GameObject SkillStockIcon;//アイコンのルートオブジェクト
    private float _SkillStockCount = 0;//0以下ならアイコン封印
    public float SkillStockCount//残り使用回数クラス変数
    {
        get { return _SkillStockCount; }
        set
        {
            _SkillStockCount = value;
            // Every assignment refreshes the label at once, but until Initialize has set
            // MainSkillWindow this does nothing.
            IconUpdate();
        }
    }
	
	void Awake () {
	
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	GameObject MainSkillWindow;//現在の指名スキルにより、表示するプラグのルートオブジェクト
	GameObject SkillWindow_Piece;//枚数表示するスキルウインドウプラグのゲームオブジェクト(バーグラっぽけ用)
	GameObject SkillWindow_Time;//時間表示するスキルプラグゲームオブジェクト(ヌーヌーっぽけ用)
	public void Initialize ()
    {
        // The stock is assigned before MainSkillWindow is chosen, so on the first call IconUpdate
        // skips the label and the labels are written explicitly further down.
        SkillStockCount = PazzleSkillManager.Instance.GetOshimatsuSkillValue(PazzleResultManager.Instance._oshimatsuTypeNoForResource);
		SkillWindow_Piece = transform.Find("SkillWindow_Piece").gameObject;
		SkillWindow_Time = transform.Find("SkillWindow_Time").gameObject;
        // Types 3 and below use the time window and 4 and above use the piece window; together the
        // two tests cover every int, so MainSkillWindow is set on every path.
        if (PazzleResultManager.Instance._oshimatsuTypeNoForResource <= 3 )
        {
            transform.Find("SkillWindow_Time").gameObject.SetActive(true);
            transform.Find("SkillWindow_Piece").gameObject.SetActive(false);
            MainSkillWindow = transform.Find("SkillWindow_Time").gameObject;
        }
        else if (PazzleResultManager.Instance._oshimatsuTypeNoForResource >=4 )
        {
            transform.Find("SkillWindow_Time").gameObject.SetActive(false);
            transform.Find("SkillWindow_Piece").gameObject.SetActive(true);
            MainSkillWindow = transform.Find("SkillWindow_Piece").gameObject;
        }
		//トド松は図柄の場所が他の松たちと異なるため補正
		if (PazzleResultManager.Instance._oshimatsuTypeNoForResource == (int)PAZZLE_SKILL_TYPE.ALTERNATION) {
			MainSkillWindow.transform.Find("SkillFlush").transform.localPosition = new Vector3 (-113, 0, 0);
		} else {
			MainSkillWindow.transform.Find("SkillFlush").transform.localPosition = Vector3.zero;
			//バーグラっぽけのスキルはLastBonusがないのは補正
			if(transform.Find ("SkillWindow_Piece").gameObject.activeSelf){
				MainSkillWindow.transform.Find("LastBonus").gameObject.SetActive(false);
			}
		}
        string SkillPrefix  = string.Empty;
        if (PazzleResultManager.Instance._oshimatsuTypeNoForResource == (int)PAZZLE_SKILL_TYPE.THUNDER_BALL)
         {
            SkillPrefix = "osomatsu";
        }
        else if (PazzleResultManager.Instance._oshimatsuTypeNoForResource == (int)PAZZLE_SKILL_TYPE.SQUARE)
        {
            SkillPrefix = "karamatsu";
        }
        else if (PazzleResultManager.Instance._oshimatsuTypeNoForResource == (int)PAZZLE_SKILL_TYPE.DOUBLE_POINT)
        {
            SkillPrefix = "choromatsu";
        }
        else if (PazzleResultManager.Instance._oshimatsuTypeNoForResource == (int)PAZZLE_SKILL_TYPE.REVICE)
        {
            SkillPrefix = "itimatsu";
        }
        else if (PazzleResultManager.Instance._oshimatsuTypeNoForResource == (int)PAZZLE_SKILL_TYPE.ATTACK)
        {
            SkillPrefix = "zyuushimatsu";
        }
        else if (PazzleResultManager.Instance._oshimatsuTypeNoForResource == (int)PAZZLE_SKILL_TYPE.ALTERNATION)
        {
            SkillPrefix = "todomatsu";
        }

        // For example, the SQUARE type gives the sprite name "karamatsu_skill".
        MainSkillWindow.GetComponent<UISprite>().spriteName = SkillPrefix+"_skill";
        //スキル内容の更新
		if (SkillStockCount == 0) {
			SkillWindow_Piece.gameObject.SetActive (false);
			SkillWindow_Time.gameObject.SetActive (false);
		}
		SkillWindow_Piece.transform.Find("SkillCount_Label").GetComponent<UILabel>().text = SkillStockCount.ToString();
		SkillWindow_Time.transform.Find("SkillCount_Label").GetComponent<UILabel>().text = SkillStockCount.ToString()+"秒";
		//チョロ松は図柄フラッシュの時間補正
		if (PazzleResultManager.Instance._oshimatsuTypeNoForResource == (int)PAZZLE_SKILL_TYPE.DOUBLE_POINT)
			SkillWindow_Time.transform.Find("SkillCount_Label").GetComponent<UILabel>().text = (3+SkillStockCount).ToString()+"秒";
	}

	void IconUpdate ()
    {
		if(MainSkillWindow != null)
		{
			string countText = SkillStockCount.ToString();
			// Only the time window gets the seconds suffix; for DOUBLE_POINT three seconds are
			// added, so a stock of 5 reads "8秒".
			if (MainSkillWindow == SkillWindow_Time)
			{
				//チョロ松は図柄フラッシュの時間補正
				if (PazzleResultManager.Instance._oshimatsuTypeNoForResource == (int)PAZZLE_SKILL_TYPE.DOUBLE_POINT)
					countText = (3+SkillStockCount).ToString();
				countText += "秒";
			}
	        MainSkillWindow.transform.Find("SkillCount_Label").GetComponent<UILabel>().text = countText;
		}
    }

	//発動演出表示
	public void SkillFlushOn ()
    {
		//発動演出
		MainSkillWindow.transform.Find("SkillFlush").GetComponent<uniSkillFlush>().DisPlay();
        CommonSE.Instance.ChangeSE(CommonSE.SE_SKILLFLUSH);//任意スキル発動
	}

	public bool IsSkillCount ()
    {
        // The test is strictly above zero, so a fractional stock such as 0.5 still counts as
        // available.
        if (SkillStockCount > 0)
            return true;
        else
            return false;
    }
}
