// Stand-in for the Android player side that the code reaches through AndroidJavaClass("com.unity3d.player.UnityPlayer"):
// UnityPlayer.currentActivity, the game's player activity (context, package manager, files folder, starting other
// activities, the billing service) and java.io.File for its files folder.
using UnityEngine;

namespace Android
{
	[JavaClass("com.unity3d.player.UnityPlayer")]
	public class UnityPlayer
	{
		public static readonly UnityPlayerActivity currentActivity = new UnityPlayerActivity();
	}

	/// <summary>The game's player activity; it is its own application context.</summary>
	public class UnityPlayerActivity
	{
		BillingService service;

		public UnityPlayerActivity getApplicationContext() { return this; }
		public PackageManager getPackageManager() { return new PackageManager(); }
		public string getPackageName() { return "com.example.puzzle"; }
		public File getFilesDir() { return new File(Application.filesDir); }

		/// <summary>Another app's activity (the mail app for a SENDTO intent): only recorded.</summary>
		public void startActivity(Intent intent) { Player.Record("start activity " + intent); }

		public void init() { service = new BillingService(); }
		public BillingService getService() { return service; }
		public void release() { service = null; }
	}

	/// <summary>java.io.File</summary>
	public class File
	{
		readonly string path;

		public File(string path) { this.path = path; }

		public string getCanonicalPath() { return path; }
		public string getAbsolutePath() { return path; }
	}
}
