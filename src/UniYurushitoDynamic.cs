/*
 * Drives a character's two-level movie-clip animation: an outer clip taken from the CharaAnimation
 * component, and inner clips named "Yurushito" or "JumpMC" found on it. Public action methods jump
 * the outer clip to a label, look up the inner clip and play the matching inner label. Some then
 * start a coroutine that polls the inner clip each frame until an "_end" label appears, to return
 * to idling, hold the clip or restart a loop. SetAnimationObject has to run first, since every
 * other method reads the clip it stores. The jump actions store a random label so that endcheck
 * can poll for its end.
 */
#define DEBUG_LOG_OVERWRAP

using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using pumpkin.display;

public class UniYurushitoDynamic : MonoBehaviour
{
	GameObject YurushitoContent;
	/// <summary>
	/// Inner clip shared by all methods: the "Yurushito" child after the P_, M_, R_ and Y_ actions,
	/// and the "JumpMC" child after the jump actions. Watchers and checks that only look it up when
	/// null read whichever was stored last.
	/// </summary>
	MovieClip YurushitoMC;
	MovieClip OshimatsuMC;
	Game.Scripts.Common.Objects.CharaAnimation charaAnimation;
	private WWWMovieClip AnimationMC;
	private GameObject myGameObject;

	/// <summary>
	/// Label chosen by N_Action or F_Action, such as "N3"; endcheck looks for this text plus
	/// "_end".
	/// </summary>
	private string labelnum;

	/// <summary>
	/// Generation counters, one per watcher kind. Each new watcher bumps its counter, so an older
	/// watcher of the same kind sees the mismatch and exits on its next frame. Watchers of
	/// different kinds do not cancel each other.
	/// </summary>
	private int pIdlingWatch;
	private int loopWatch;
	private int mIdlingWatch;
	private int stopWatch;

	public void SetAnimationObject ( GameObject aGameObject )
	{
		myGameObject = aGameObject;
        // Requires a CharaAnimation component on the object; its wwwMovieClip becomes the outer
        // clip that every other method drives.
        charaAnimation = aGameObject.GetComponent<Game.Scripts.Common.Objects.CharaAnimation>();
		AnimationMC = charaAnimation.wwwMovieClip;
	}

		
	void Start()
	{
	}

	void Update()
	{
		
	}

    public void StartAnim(int animnum)
    {
		// Stops on a label built from the number, e.g. 3 gives "Yurushito3".
		AnimationMC.gotoAndStop("Yurushito" + animnum.ToString() );
    }
		
	//この名前のラベルの状態か確認する
	public bool NowLabelCheck( string labelname )
	{
		// Logs on every call, so polling this each frame logs each frame.
		Debug.Log("NowLabelCheck:" + AnimationMC.currentLabel);
		if ( AnimationMC.currentLabel == labelname ) {
			return true;
		}
		return false;
	}

	//攻撃のアニメーションが終了したら返すよ
	public bool P_Attack_end()
	{
		if ( YurushitoMC.currentLabel == "P_Attack_end" ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Ends the P idling.
	/// </summary>
	/// <returns>The P idling.</returns>
	/// <param name="label">Label.</param>
	IEnumerator End_P_Idling(string label)
	{
		// Taking the incremented counter makes this the current watcher of its kind; the loop ends
		// once a later End_P_Idling call bumps the counter again.
		int watch = ++pIdlingWatch;
		// Looks the child up only when none is stored; a stored JumpMC child would be used as it
		// is.
		if(YurushitoMC == null){
			YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
		}
		while (watch == pIdlingWatch) {
			// Polled once per frame. On reaching the label it switches to P_Idling, which also
			// replaces YurushitoMC.
			if ( YurushitoMC.currentLabel == label ) {
				P_Idling();
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Ends the M idling.
	/// </summary>
	/// <returns>The M idling.</returns>
	/// <param name="label">Label.</param>
	IEnumerator End_M_Idling(string label)
	{
		// Same pattern as End_P_Idling with its own counter, ending in M_Idling.
		int watch = ++mIdlingWatch;
		if(YurushitoMC == null){
			YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
		}
		while (watch == mIdlingWatch) {
			if ( YurushitoMC.currentLabel == label ) {
				M_Idling();
				yield break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// 繰り返しのやつを止める
	/// </summary>
	/// <returns>The loop.</returns>
	IEnumerator EndLoop()
	{
		int watch = ++loopWatch;
		if(YurushitoMC == null){
			YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
		}
		// Runs until a newer EndLoop call bumps the counter or the inner clip reports no label;
		// otherwise it does not finish on its own.
		while ( watch == loopWatch && YurushitoMC.currentLabel != null ) {
			if ( YurushitoMC.currentLabel == "Loop_end" ) {
				// Each time the clip reaches "Loop_end" it jumps back to "Loop", so the section
				// between the two labels repeats.
				YurushitoMC.gotoAndPlay("Loop");
				yield return null;

			}
			yield return null;
		}
	}

	/// <summary>
	/// Ends the stop.
	/// </summary>
	/// <returns>The stop.</returns>
	/// <param name="label">Label.</param>
	IEnumerator EndStop(string label)
	{
		int watch = ++stopWatch;
		if(YurushitoMC == null){
			YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
		}
		while (watch == stopWatch) {
			if (YurushitoMC.currentLabel == label ) {
				// Holds the inner clip on the end label instead of letting it play on.
				YurushitoMC.stop();
				yield break;
			}
			yield return null;
		}
	}

	public void StartMeatedAnim(int animnum)
	{
		// Variant label, e.g. 3 gives "Yurushito3_2".
		AnimationMC.gotoAndStop("Yurushito"+animnum.ToString()+"_2");
	}

	public void UnknownAnim()
	{
		AnimationMC.gotoAndStop("Unknown");
	}

	public void alphacut()
	{
		AnimationMC.alpha = 0.2f;
	}

    /// <summary>
    /// 指定したユルシトをセット
    /// </summary>
    /// <param name="id"></param>
    public void SetYurushito(int id)
    {
        AnimationMC.gotoAndStop("SetYurushito");
    }


    public void M_Idling()
    {
        // The outer clip stops on the frame holding the child, then the child is looked up and
        // played. The lookup follows the jump so that it finds the child on the newly shown frame.
        AnimationMC.gotoAndStop("M_Idling");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("M_Idling");
    }

    public void M_Walk()
    {

	    Debug.Log("M_Walkよびだし");
        AnimationMC.gotoAndStop("M_Walk");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("M_Walk");

        // The loop watcher starts only when maxstage is not a multiple of ten: 23 starts it, 20
        // does not.
        if (Singleton<TestGlobalData>.Instance.maxstage % 10 != 0)
        {
            StartCoroutine(EndLoop());
        }

    }

    public void M_Release()
    {
        AnimationMC.gotoAndStop("M_Release");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("M_Release");
        StartCoroutine (EndLoop ());
    }
        
    public void Y_LevelUP()
    {
        // Unlike most actions, the outer clip keeps playing here. Once the inner clip reaches
        // "Y_LevelUP_end", the watcher switches to M_Idling.
        AnimationMC.gotoAndPlay("Y_LevelUP");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("Y_LevelUP");
        StartCoroutine(End_M_Idling("Y_LevelUP_end"));
    }

    public void P_Idling()
    {
        AnimationMC.gotoAndStop("P_Idling");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("P_Idling");

    }

    public void P_Attack()
    {
        AnimationMC.gotoAndStop("P_Attack");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("P_Attack");
        // When the inner clip reaches "P_Attack_end", the watcher returns to P_Idling. A P_Attack,
        // P_Damage or P_Catch_Miss call before then replaces this watcher, because all three share
        // one counter.
        StartCoroutine(End_P_Idling("P_Attack_end"));
    }

    public void P_Damage()
    {
        AnimationMC.gotoAndStop("P_Damage");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("P_Damage");
        StartCoroutine(End_P_Idling("P_Damage_end"));

    }

    public void P_Clear()
    {
        AnimationMC.gotoAndStop("P_Clear");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("P_Clear");
        StartCoroutine(EndStop("P_Clear_end"));
    }

    public void P_Catch()
    {
        // Only the outer clip moves; the stored inner clip is left unchanged.
        AnimationMC.gotoAndStop("P_Catch");
    }

    public void P_Catch_Success()
    {
        AnimationMC.gotoAndStop("P_Catch_Success");
    }

    public void P_Catch_Miss()
    {
        AnimationMC.gotoAndPlay("P_Catch_Miss");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("P_Catch_Miss");
        StartCoroutine(End_P_Idling("P_Catch_Miss_end"));
    }

    public void P_Fever()
    {
        AnimationMC.gotoAndStop("P_Fever");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("P_Fever");
    }

    public void R_Idling()
    {
        AnimationMC.gotoAndPlay("R_Idling");
    }

    public void R_Clear01()
    {
        AnimationMC.gotoAndPlay("R_Clear01");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("R_Clear01");
        // Plays the clear once and holds it on "R_Clear01_end"; R_Clear02 and R_Clear03 follow the
        // same pattern with their own labels.
        StartCoroutine(EndStop("R_Clear01_end"));
    }

    public void R_Clear02()
    {
        AnimationMC.gotoAndPlay("R_Clear02");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("R_Clear02");
        StartCoroutine(EndStop("R_Clear02_end"));
    }

    public void R_Clear03()
    {
        AnimationMC.gotoAndPlay("R_Clear03");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("R_Clear03");
        StartCoroutine(EndStop("R_Clear03_end"));
    }

    public void R_Fail01()
    {
        AnimationMC.gotoAndPlay("R_Fail01");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("R_Fail01");
        StartCoroutine(EndStop("R_Fail01_end"));
    }

    public void R_Fail02()
    {
        AnimationMC.gotoAndPlay("R_Fail02");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("R_Fail02");
        // Unlike the other results, this one repeats through EndLoop instead of holding on an end
        // label.
        StartCoroutine(EndLoop());
    }

    //----------------------------------//
    public IEnumerator SetYurushitoPlayer(YurushitoData.YurushitoMotion motion)
    {
        // Ends at once without changing any animation.
        yield break;
    }

    public IEnumerator SetYurushitoEnemy(YurushitoData.YurushitoMotion motion)
    {
        yield break;
    }

   
    //ーーーーーーーー 冬用 ーーーーーーーー//
    //ーーーーーーーー Type.2	走者着地 ーーーーーーーー//

    //通常ときの行動セット
    public void NormalAction()
    {
        AnimationMC.gotoAndPlay("NormalAction");
		// The outer clip plays "NormalAction" and the JumpMC child gets a random variant.
		// NormalAction_end later checks the outer clip's end label.
		N_Action();
    }

    //フィーバーの行動セット
    public void FeverAction()
    {        
        AnimationMC.gotoAndPlay("FeverAction");
        F_Action();
    }

    public void N_Action()
    {
        YurushitoMC = AnimationMC.getChildByName("JumpMC") as MovieClip;
		// Returns without choosing a label when the outer frame has no JumpMC child; YurushitoMC
		// is then null and labelnum keeps its earlier value.
		if (YurushitoMC == null) {
			return;
		}
			
        // Unity's integer Random.Range excludes the upper bound, so this picks 1 to 4. For
        // example, 3 plays "N3" and stores it for endcheck.
        int normalNo = Random.Range(1, 5);
        YurushitoMC.gotoAndPlay("N" + normalNo.ToString());

		labelnum = "N" + normalNo.ToString();

    }

    public void F_Action()
    {
        YurushitoMC = AnimationMC.getChildByName("JumpMC") as MovieClip;
        int feverNo = Random.Range(1, 5);
        // Same as N_Action with "F" labels, e.g. 2 plays "F2".
        YurushitoMC.gotoAndPlay("F" + feverNo.ToString());

		labelnum = "F" + feverNo.ToString();

    }

    public bool NormalAction_end()
    {

		// The result reads only the outer clip's label; the lookup just refills YurushitoMC when
		// it is empty.
		if(YurushitoMC == null){
			YurushitoMC = AnimationMC.getChildByName("JumpMC") as MovieClip;
		}

        if (AnimationMC.currentLabel == "NormalAction_end")
        {
            return true;
        }
        return false;
    }


    public bool FeverAction_end()
    {
		if(YurushitoMC == null){
			YurushitoMC = AnimationMC.getChildByName("JumpMC") as MovieClip;
		}


        if (AnimationMC.currentLabel == "FeverAction_end")
        {
            return true;
        }
        return false;
    }

	public bool endcheck()
	{
		if(YurushitoMC == null){
			YurushitoMC = AnimationMC.getChildByName("JumpMC") as MovieClip;
		}
		if (labelnum == string.Empty){
			return false;
		}
		// True once the inner clip reaches the stored label plus "_end", e.g. "N3_end".
		if (YurushitoMC.currentLabel == labelnum+"_end")
		{
			return true;
		}
		return false;
	}

    //-------------------------//
    //うまれるユルシトのセット
    //-------------------------//
    /// <summary>
    /// 孵化した時のセット
    /// </summary>
    /// <param name="evolvenum">0=進化前				1=進化済み		2=進化しない</param>
    public void SetOshimatsu( int evolvenum = 1)
    {
        // The outer jump comes first so that the JumpMC lookup reads the newly shown frame;
        // OshimatsuMC is then found inside that child.
        AnimationMC.gotoAndPlay("NormalAction");
        YurushitoMC = AnimationMC.getChildByName("JumpMC") as MovieClip;
        OshimatsuMC = YurushitoMC.getChildByName("OshimatsuMC") as MovieClip;
        // 0 stops on "Before", 1 (the default) stops on "After", and 2 or any other value leaves
        // the inner clip's frame as it is.
        if (evolvenum == 0)
            OshimatsuMC.gotoAndStop("Before");
        else if (evolvenum == 1)
            OshimatsuMC.gotoAndStop("After");
        else if (evolvenum == 2)
        {
        }
    }
    //-------------------------//

    IEnumerator P_Fever_Time()
    {
        AnimationMC.gotoAndStop("P_Fever");
        YurushitoMC = AnimationMC.getChildByName("Yurushito") as MovieClip;
        YurushitoMC.gotoAndPlay("P_Fever");
        while (true)
        {

            break;
        }
        P_Idling();
        yield return null;
    }
    //--------------------------------------//
}
