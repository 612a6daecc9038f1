namespace Framework.Objects
{
	/// <summary>
	/// Size (S or L) and buttons of a CommonDialog: OK, OK and Cancel (OC), or Yes and No (YN).
	/// </summary>
	public enum DialogType
	{
		SIZE_S_OK,
		SIZE_S_OC,
		SIZE_S_YN,
		SIZE_L_OK,
		SIZE_L_OC,
		SIZE_L_YN,
	}
}
