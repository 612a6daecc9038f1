using UnityEngine;
using System.Diagnostics;

public class ScoreManager : MonoBehaviour
{
    [SerializeField]
    private QuestProgressManager questProgressManager;

    public int Score { get; private set; }
	[SerializeField]
	private UILabel scoreLabel;
	[SerializeField]
	private UI2DSprite[] scoreLabels;
	
	#if _DEBUG
	[SerializeField, Header("Debug")]
	private UILabel debugScoreLabel;
	#endif

    private static ScoreManager _self;

    private ScoreManager()
    {
        _self = this;
    }

    public static int _scoreByPiece = 10;
    public static float _rateByCombo = 0.05f;
    public static int[] _rateByDifficulty = { 1, 2, 4 };
    public static int[] _rateByDifficulty_local = { 1, 2, 4 };
    public static float _rateByFever = 2f;
    public static float _rateBySkill = 2f;
	public static int _rateByItem = 10;

    public static ScoreManager getInstance()
    {
        return _self;
    }

	public static int GetItemBonusByPercent()
	{
		return _rateByItem;
	}
	public static float GetItemBonus()
	{
		return 1f + (_rateByItem / 100f);
	}

    public void Add(int num, int chain, TestGlobalData.GameDifficulty difficulty = TestGlobalData.GameDifficulty.Easy,
                    bool upRateBySkill = false, bool upRateByFever = false)
    {
        int addScore = CalcScore(num, chain, difficulty, upRateBySkill, upRateByFever);
        
        Score += addScore;

        if (Score.ToString().Length < 4)
        {
            scoreLabel.text = Score.ToString(string.Empty);
        }
        else if (Score.ToString().Length < 7)
        {
            scoreLabel.text = (Score / 1000).ToString(string.Empty) + "," + (Score % 1000).ToString("000");
        }
        else if (Score.ToString().Length > 6)
        {
            scoreLabel.text = (Score / 1000000).ToString(string.Empty) + "," + (Score / 1000 % 1000).ToString("000") + "," + (Score % 1000).ToString("000");
        }

        DebugPrint(addScore);
    }

    private int CalcScore(int num, int chain, TestGlobalData.GameDifficulty difficulty, bool upRateBySkill, bool upRateByFever)
    {
        float resultScore = 0; 
        chain--; //2コンボからが計算とする

        resultScore = _scoreByPiece * num * (1 + _rateByCombo * chain) * (_rateByDifficulty[(int)difficulty] / 10f);

        //Upが、重なった場合
        if (upRateBySkill)
        {
            resultScore *= _rateBySkill;
        }
        if (upRateByFever)
        {
            resultScore *= _rateByFever;
        }



        resultScore += 0.5f;

        return (int)resultScore;
    }

    [Conditional("_DEBUG")]
    private void DebugPrint(int addScore)
    {
   
    }

}
