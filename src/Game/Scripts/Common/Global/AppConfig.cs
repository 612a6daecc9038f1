namespace Game.Scripts.Common.Global
{
	/// <summary>
	/// Build settings and feature switches.
	/// </summary>
	public static class AppConfig
	{
		/// <summary>
		/// In-app purchase is open (false once the service ends).
		/// </summary>
		public static bool purchaseEnable = true;

		/// <summary>
		/// 1: the title screen shows the publicity dialog.
		/// </summary>
		public static int showMatsu2Dialog = 1;

		/// <summary>
		/// This build's version, "major.minor.patch".
		/// </summary>
		public static string getBundleVersionCode()
		{
			return "1.0.0";
		}
	}
}
