/*
 * Button behaviour driven by a pumpkin MovieClip. Press and release play "Over" and "Out" frames
 * with sound effects. On release, the button's click handlers are detached for 0.25 seconds, which
 * suppresses clicks during that time, but only while TestGlobalData marks buttons as enabled. The
 * clip is found lazily from the MovieClipBehaviour the first time an animation needs it. Digit
 * sub-clips on the buy button can show one decimal digit each.
 */
using System.Collections.Generic;
using Framework.Action;
using UnityEngine;
using Framework.Base;
using Framework.Utils;
using Game.Scripts.Common;

public class UniBtn : MonoBehaviourBase
{
	protected MovieClipBehaviour _movieClipBehaviour;
	public pumpkin.display.MovieClip _movieClip;
	private List<EventDelegate> clickEvents;


	public override void Awake(){}

	public override void Start(){}

	protected void _InitMc()
	{
		if(this._movieClipBehaviour == null)
		{
			this._movieClipBehaviour = gameObject.GetComponent<MovieClipBehaviour>();
		}

		if(this._movieClip == null)
		{
			// Requires a MovieClipBehaviour on this GameObject when no clip was assigned in the
			// Inspector.
			this._movieClip = this._movieClipBehaviour.movieClip;
		}
	}

	public void OverAnim()
	{
		if(this._movieClip == null) _InitMc();
		AppDirector.Instance.ResetTimeForLeaveVoice();
		CommonSE.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
		this._movieClip.gotoAndPlay("Over");
	}
	
	public void OutAnim()
	{
		if (TestGlobalData.Instance.isButtonEnabled)
		{
			// A non-null stash means a detach is already pending; skipping it here avoids saving a
			// null handler list over the real one.
			if (null == clickEvents)
			{
				UIEventTrigger evTrigger = gameObject.GetComponent<UIEventTrigger>();
				if (evTrigger)
				{
					this.clickEvents = evTrigger.onClick;
					evTrigger.onClick = null;
					CustomAction.Instance.CallWaitForSeconds(0.25f, ()=>
                    {
                        // The trigger is fetched again here, so the handlers are restored to
                        // whatever UIEventTrigger is present when the timer fires.
                        gameObject.GetComponent<UIEventTrigger>().onClick = clickEvents;
                        clickEvents = null;
						
					});
				}
			}
		}
		else
		{
			// When the flag is false, this release only re-enables it; the handlers are not
			// detached.
			TestGlobalData.Instance.isButtonEnabled = true;
		}

        if(this._movieClip == null) _InitMc();
        CommonSE.Instance.ChangeSE(CommonSE.SE_BTNRELEASE);
        this._movieClip.gotoAndPlay("Out");

	}
    public void ClickAnim()
    {
    }
	
	public void IdlingAnim()
	{
		if(this._movieClip == null) _InitMc();
		this._movieClip.gotoAndStop("Idling");
	}

	public void AddItemButtonValue(int num , int nummath)
	{
		// Unlike the animation methods, this one does not initialise the clip lazily, so
		// _movieClip must already be set.
		pumpkin.display.MovieClip btnMain = this._movieClip.getChildByName("BtnMain") as pumpkin.display.MovieClip;
		pumpkin.display.MovieClip buyBtn = btnMain.getChildByName("BuyBtn") as pumpkin.display.MovieClip;
		pumpkin.display.MovieClip numMc = buyBtn.getChildByName("NumMC" + num.ToString()) as pumpkin.display.MovieClip;
		// num is a 1-based digit position counted from the right. For example, nummath 345 with
		// num 2 shows "Num4", and with num 4 shows "NoNum".
		if (nummath.ToString().Length < num)
		{
			numMc.gotoAndStop("NoNum");
		}
		else
		{
			numMc.gotoAndStop("Num" + nummath.ToString().Substring(nummath.ToString().Length - num , 1));
		}
		
	}

	public void SetActive(bool value)
	{
		// The hit-area child is toggled first, so it matches the button's state even when a parent
		// is inactive.
		Transform hitTransform = transform.Find("HitArea");
		if (hitTransform != null)
		{
			hitTransform.gameObject.SetActive(value);
		}
		
		gameObject.SetActive(value);
	}
}
