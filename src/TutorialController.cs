/*
 * Keeps tutorial progress in static fields. The setters of nowStage, mymode and each flag write
 * the value to its own PlayerPrefs key and save at once. The static constructor reads back only
 * the finished flag, starting at STAGE1 when it is 0. The is… queries compare mymode against one
 * step, or against TUTORIAL_END. FinTutorial marks the tutorial finished and resets the stage.
 */
#define DEBUG_LOG_OVERWRAP
using UnityEngine;
using Game.Scripts.Common.Global;
using System.Collections.Generic;

public class TutorialController : Singleton<TutorialController>
{
		
	/// <summary>
	/// STAGE2 to STAGE17 follow STAGE1 = 1, so STAGE17 is 17, while STAGE31 and STAGE51 are set
	/// explicitly. T_PAUSE, FIN and DROP_TUTORIAL_START equal NONE, so converting that value to a
	/// string may give any of the four names.
	/// </summary>
	public enum TutorialStage
	{
        NONE = 0,
         STAGE1 = 1,
        STAGE2,  //2
		STAGE3,
		STAGE4,  //4
		STAGE5,
		STAGE6,  //6
		STAGE7,
		STAGE8,   //8
        STAGE9,
        STAGE10,   //10
        STAGE11,
        STAGE12,   //12
        STAGE13,
        STAGE14,    //14
        STAGE15,
        STAGE16,
        STAGE17,
        STAGE31 = 31,
        STAGE51 = 51,
        // Names the puzzle scene gives the no-tutorial state: normal play (pause button, timer,
        // counter display, hints) runs when the stage is one of them.
        T_PAUSE = NONE,
        FIN = NONE,
        DROP_TUTORIAL_START = NONE,
    }

    private static TutorialStage _nowStage;
    private List<GameObject> hintlist;
    /// <summary>
    /// NONE starts at 1, so the default value 0 matches no named step. Each step is followed by its
    /// _END step.
    /// </summary>
    public enum Tutorialmode
	{
        NONE = 1,
         POST ,
         POST_END ,
		STAGESELECT,
		STAGESELECT_END,  //5
		GO_YURUSHITO,
		GO_YURUSHITO_END, //7
		YURUSHITO_BRINGSTAR,
		YURUSHITO_BRINGSTAR_END , //9
		 
		YURUSHITO_POWERUP,
		YURUSHITO_POWERUP_END , //11
		
		YURUSHITO_LEVELUP,
		YURUSHITO_LEVELUP_END , //13
		YURUSHITO_CANCEL,
		YURUSHITO_CANCEL_END,
		GO_MAP,
		GO_MAP_END ,//17
        TUTORIAL_END//18
    }

    /// <summary>
    /// The static constructor does not restore this, so it holds 0 until first set.
    /// </summary>
    private static Tutorialmode _mymode;

    private bool ischange;
    private Vector3 DialogPos;

    /// <summary>
    /// Every set writes and saves PlayerPrefs immediately.
    /// </summary>
    public static TutorialStage nowStage
    {

        set
        {
            _nowStage = value;
            PlayerPrefs.SetInt("__TestGlobalData__NowStage__", ((int)_nowStage));
            PlayerPrefs.Save();
        }
        get
        {
            return _nowStage;
        }
    }

    public static Tutorialmode mymode
    {

        set
        {
            _mymode = value;
            PlayerPrefs.SetInt("__TestGlobalData__Tutorialmode__", (int)_mymode);
            PlayerPrefs.Save();
        }
        get
        {
            return _mymode;
        }
    }

    private static int _Tutorial6EndFlag;

    /// <summary>
    /// The setter stores the value under its own PlayerPrefs key and saves at once; the flags below
    /// follow the same pattern.
    /// </summary>
    public static int Tutorial6EndFlag
    {

        set
        {
            _Tutorial6EndFlag = value;
            PlayerPrefs.SetInt("__TestGlobalData__Tutorial6EndFlag__", _Tutorial6EndFlag);
            PlayerPrefs.Save();
        }
        get
        {
            return 0;
        }
    }
    private static int _Tutorial1EndFlag;

    public static int Tutorial1EndFlag
    {

        set
        {
            _Tutorial1EndFlag = value;
            PlayerPrefs.SetInt("__TestGlobalData__Tutorial1EndFlag__", _Tutorial1EndFlag);
            PlayerPrefs.Save();
        }
        get
        {
            return 0;
        }
    }

    private static int _Tutorial1EndBonusflag;

    public static int Tutorial1EndBonusflag
    {

        set
        {
            _Tutorial1EndBonusflag = value;
            PlayerPrefs.SetInt("__TestGlobalData__Tutorial1EndBonusflag__", _Tutorial1EndBonusflag);
            PlayerPrefs.Save();
        }
        get
        {
            return 0;
        }
    }
    
    private static int _Tutorial10EndFlag;

    public static int Tutorial10EndFlag
    {

        set
        {
            _Tutorial10EndFlag = value;
            PlayerPrefs.SetInt("__TestGlobalData__Tutorial10EndFlag__", _Tutorial10EndFlag);
            PlayerPrefs.Save();
        }
        get
        {
            return 0;
        }
    }
   
    private static int _postFlag;

    public static int postFlag
    {

        set
        {
            _postFlag = value;
            PlayerPrefs.SetInt("__TestGlobalData__postFlag__", _postFlag);
            PlayerPrefs.Save();
        }
        get
        {
            return 0;
        }
    }

    private static int _FirstStage41Flag;

    public static int FirstStage41Flag
    {

        set
        {
            _FirstStage41Flag = value;
            PlayerPrefs.SetInt("__TestGlobalData__FirstStage41Flag__", _FirstStage41Flag);
            PlayerPrefs.Save();
        }
        get
        {
            return 0;
        }
    }

    private static int _isTotorialFin;

    /// <summary>
    /// Runs once, before the type is first used. If the tutorial is not finished, the stage starts
    /// at STAGE1; otherwise it keeps the default NONE.
    /// </summary>
    static TutorialController()
    {
		_isTotorialFin = PlayerPrefs.GetInt("__TestGlobalData__IsTutorialFin__",0);
		Debug.LogError("TutorialController:" + _isTotorialFin); 
		if(_isTotorialFin==0){
        	_nowStage = TutorialStage.STAGE1;
		}
    }

	public bool isTotorialFin
	{
		get{
			return false;
		}
		// Stores true as 1 and false as 0 under the finished key, then saves.
		set{
			if(value){
				_isTotorialFin = 1;
			}else{
				_isTotorialFin = 0;
			}
			Debug.LogError("TutorialController :" + _isTotorialFin);
			PlayerPrefs.SetInt("__TestGlobalData__IsTutorialFin__",_isTotorialFin);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Sets _nowStage directly, bypassing the nowStage setter, so the stored stage key is left
	/// unchanged.
	/// </summary>
	public static void FinTutorial()
	{
		PlayerPrefs.SetInt("__TestGlobalData__IsTutorialFin__",1);
		_nowStage = TutorialStage.NONE;
	}


    /// <summary>
    /// Gives the same answer as isTutorialEnd.
    /// </summary>
    public bool isPowerUp()
    {
        if (mymode == Tutorialmode.TUTORIAL_END)
        {
            return (true);
        }
        return (false);
	}
	public bool isTutorialEnd()
	{
		if (mymode == Tutorialmode.TUTORIAL_END)
		{
			return(true);	
		}
		return(false);
	}

	/// <summary>
	/// Closes the AlertDialog only at STAGESELECT_END, and only when an object tagged
	/// AlertDialogTutorial exists.
	/// </summary>
	public void StageSelectDialogDelete(){
		if (mymode == Tutorialmode.STAGESELECT_END) {
			if(GameObject.FindGameObjectWithTag("AlertDialogTutorial")!=null)
				SingletonMonoBehaviour<AlertDialog>.Instance.CloseDialog();
		}
	}
	/// <summary>
	/// This one is true at the YURUSHITO_BRINGSTAR step itself, while the checks below are true at
	/// their _END steps. All of them are true after TUTORIAL_END.
	/// </summary>
	public bool isYurushito()
	{
		if (mymode == Tutorialmode.YURUSHITO_BRINGSTAR || isTutorialEnd()  )
		{
			return(true);	
		}
		return(false);
	}
	public bool isYurushitoBring()
	{
		if (mymode == Tutorialmode.YURUSHITO_BRINGSTAR_END || isTutorialEnd() )
		{
			return(true);	
		}
		return(false);
	}
	public bool isYurushitoPowerUp()
	{
		if (mymode == Tutorialmode.YURUSHITO_POWERUP_END || isTutorialEnd() )
		{
			return(true);	
		}
		return(false);
	}
	public bool isYurushitoLevelUp()
	{
		if (mymode == Tutorialmode.YURUSHITO_LEVELUP_END || isTutorialEnd() )
		{
			return(true);	
		}
		return(false);
	}
	public bool isYurushitoGoMap()
	{
		if (mymode == Tutorialmode.GO_MAP_END || isTutorialEnd() )
		{
			return(true);	
		}
		return(false);
	}

	/// <summary>
	/// Matches the AlertDialog callback parameters and returns true whatever the status or button
	/// index.
	/// </summary>
	private bool yurushitoopenDialog(AlertDialog.CurrentStatus sts, int buttonIndex)
	{
		return true;
	}
}
