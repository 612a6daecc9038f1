namespace Framework.Utils
{
	/// <summary>
	/// Input lock held while requests and animations run. Lock and Unlock are counted; an absolute lock
	/// holds until UnlockAbsolute, whatever the count; Release clears both. (The full-screen blocker that
	/// stops taps in the device build has no counterpart here: taps come from the host.)
	/// </summary>
	public static class TouchInterceptor
	{
		private static int _lockCount = 0;
		private static bool _isAbsolute = false;

		public static void Lock()
		{
			_lockCount++;
		}

		public static void Unlock()
		{
			if (_lockCount > 0) _lockCount--;
		}

		public static void LockAbsolute()
		{
			_isAbsolute = true;
		}

		public static void UnlockAbsolute()
		{
			_isAbsolute = false;
		}

		public static void Release()
		{
			_lockCount = 0;
			_isAbsolute = false;
		}
	}
}
