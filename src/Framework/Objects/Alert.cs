namespace Framework.Objects
{
	/// <summary>
	/// The numbered error dialogs.
	/// </summary>
	public static class Alert
	{
		/// <summary>
		/// 1001: a request to the server failed.
		/// </summary>
		public static void Error1001(CommonDialog.DialogActionResult callback = null)
		{
			CommonDialog.Open(DialogType.SIZE_S_OK, "通信エラーが発生しました。\n(1001)", callback);
		}

		/// <summary>
		/// 1003: the server's time or the user's login could not be had at start-up.
		/// </summary>
		public static void Error1003()
		{
			CommonDialog.Open(DialogType.SIZE_S_OK, "サーバーに接続できませんでした。\n(1003)");
		}

		public static void ErrorDownloadAssets()
		{
			CommonDialog.Open(DialogType.SIZE_S_OK, "データのダウンロードに失敗しました。");
		}
	}
}
