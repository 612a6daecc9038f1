/*
 * Shows a failure cut-in whose label reads differently for move-limited and time-limited stages,
 * then runs its lifecycle from a delegate table indexed by the base class's Phase. ShowBefore
 * moves on to Showing, ShowAfter to Exit, and Exit invokes the callback stored by
 * CloseFailureCut_In, destroys the object and sets Phase back to None.
 */
using UnityEngine;

public class FailureCut_In : DialogBase
{

	void Awake()
	{
		// Update calls the entry at (int)Phase, so the handler order here must follow the
		// DialogPhase order: None, ShowBefore, Showing, ShowAfter, Exit.
		_phaseEventList = new phaseEventDelegate[]{

			Phase_None
			,Phase_ShowBefore
			,Phase_Showing
			,Phase_ShowAfter
			,Phse_Exit
		};
	}

	#region public methods

	public void ShowFailureCut_In(StageData.StageType type)
	{
        if (type == StageData.StageType.MoveLimit)
        {
            testLabel.text = "Failure - MoveLimit- Test";
        }
        else
        {
            testLabel.text = "Failure - TimeLimit - Test";

        }
		ShowDialog();
	}

	public void CloseFailureCut_In(System.Action closeCallback)
	{
        // The callback is stored before CloseDialog so that it is set when the Exit handler
        // invokes it.
        this.closeCallback = closeCallback;
		CloseDialog();
	}
	#endregion

	#region unity methods

	protected override void Update()
	{
		base.Update();
		if(IsShowDialog)
		{
			IsShowDialog = false;
		}
		_phaseEventList[(int)Phase]();
	}
	#endregion

	#region methods

	#region PhaseEvent

	private void Phase_None()
	{


	}
	private void Phase_ShowBefore()
	{
		Phase = DialogBase.DialogPhase.Showing;
	}

	private void Phase_Showing()
	{
	}

	private void Phase_ShowAfter()
	{
		Phase = DialogBase.DialogPhase.Exit;
	}

	private void Phse_Exit()
	{
        closeCallback.Invoke();
		Destroy(gameObject);
		Phase = DialogBase.DialogPhase.None;
	}

	#endregion
	#endregion


	#region obscured fields

	private delegate void phaseEventDelegate();
	phaseEventDelegate[] _phaseEventList;
    private System.Action closeCallback;

	#region for info
	[SerializeField]
    private UILabel testLabel;

	#endregion
	#endregion

}
