// Stand-in for android.content.pm.PackageManager and PackageInfo: the installed package's version name, which the
// title screen and the contact mail show.
namespace Android
{
	public class PackageManager
	{
		public const int GET_ACTIVITIES = 1;

		public PackageInfo getPackageInfo(string packageName, int flags) { return new PackageInfo(); }
	}

	public class PackageInfo
	{
		/// <summary>The installed build's version: the one the natives' app version and the game's AppConfig give.</summary>
		public string versionName = "1.0.0";
	}
}
