using UnityEngine;

/// <summary>
/// Base of the in-game dialogs. The dialog moves through its phases in the subclass's Update:
/// None, ShowBefore (intro), ShowAnim, Showing, ShowAfter (outro), Exit.
/// </summary>
public abstract class DialogBase : MonoBehaviour
{
	public enum DialogPhase
	{
		None,
		ShowBefore,
		ShowAnim,
		Showing,
		ShowAfter,
		Exit,
	}

	public DialogPhase Phase { get; set; }

	/// <summary>
	/// Set when the dialog opens; subclasses clear it once they have seen it.
	/// </summary>
	public bool IsShowDialog { get; set; }

	protected virtual void Update()
	{
	}

	/// <summary>
	/// Opens the dialog: its object becomes active and the intro starts.
	/// </summary>
	public void ShowDialog()
	{
		gameObject.SetActive(true);
		IsShowDialog = true;
		Phase = DialogPhase.ShowBefore;
	}

	/// <summary>
	/// Starts the outro; the subclass ends it in Exit.
	/// </summary>
	public void CloseDialog()
	{
		Phase = DialogPhase.ShowAfter;
	}
}
