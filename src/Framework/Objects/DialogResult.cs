namespace Framework.Objects
{
	/// <summary>
	/// The CommonDialog button that was pressed, in the order CommonDialog.OnClickEvent tests them (the puzzle's
	/// send-error dialog reads the values: 1 cancel, 2 OK).
	/// </summary>
	public enum DialogResult
	{
		SELECT,
		CANCEL,
		OK,
		CLOSE,
		// A Yes/No dialog's Yes is its select button; an OK/Cancel dialog's yes is its OK button.
		YES = SELECT,
		Yes = OK,
		Cancel = CANCEL,
	}
}
