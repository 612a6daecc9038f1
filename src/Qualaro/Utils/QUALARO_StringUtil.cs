namespace Qualaro.Utils
{
	public static class QUALARO_StringUtil
	{
		/// <summary>
		/// True when the second dot-separated version ("1.2.3") is newer than the first.
		/// </summary>
		public static bool CompareVersion(string current, string target)
		{
			string[] a = current.Split('.');
			string[] b = target.Split('.');
			for (int i = 0; i < a.Length || i < b.Length; i++) {
				int x = i < a.Length ? int.Parse(a[i]) : 0;
				int y = i < b.Length ? int.Parse(b[i]) : 0;
				if (x != y) return y > x;
			}
			return false;
		}

		/// <summary>
		/// The folder part of a path: everything before its last '/'.
		/// </summary>
		public static string DeleteFilenameInPath(string path)
		{
			int index = path.LastIndexOf('/');
			return index < 0 ? string.Empty : path.Substring(0, index);
		}
	}
}
