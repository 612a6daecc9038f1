/*
 * Advances the dialog's phase once per frame: ShowBefore becomes Showing, ShowAfter becomes Exit,
 * and Exit destroys the GameObject and resets Phase to None. Unknown phases are logged as errors.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Framework;

// おすそ分け
public class ScroungeDialog : DialogBase
{
	protected override void Update()
	{
		base.Update();
		switch(Phase)
		{
		case DialogPhase.None: 
			break;
		case DialogPhase.ShowBefore:
			Phase	= DialogPhase.Showing;  // イントロ状態解除
			break;
		case DialogPhase.Showing:
			break;
		case DialogPhase.ShowAfter:
			Phase	= DialogPhase.Exit;     // アウトロ開始
			break;
		case DialogPhase.Exit:
			UnityEngine.Object.Destroy(this.gameObject);
            Phase   = DialogPhase.None;
			break;
		default:
			Debug.LogError("StageSelect / Unknown Phase : " + this.Phase);
			break;
		}
	}
}
