namespace Framework.Objects
{
	/// <summary>
	/// The CommonDialog button that was pressed.
	/// </summary>
	public enum DialogResult
	{
		OK,
		SELECT,
		CANCEL,
		CLOSE,
		// A Yes/No dialog's Yes is its select button; an OK/Cancel dialog's yes is its OK button.
		YES = SELECT,
		Yes = OK,
		Cancel = CANCEL,
	}
}
