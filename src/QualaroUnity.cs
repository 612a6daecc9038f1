using Qualaro.Unity.Net;
using Game.Scripts.Common;

/// <summary>
/// Host of the Qualaro layer: the platform name used in asset paths, the app's request queue (AppDirector's)
/// and a runner for the layer's coroutines.
/// </summary>
public class QualaroUnity : QUALARO_SingletonMonoBehaviour<QualaroUnity>
{
	public static string platformName
	{
		get { return "Android"; }
	}

	public static QUALARO_ConnectManager connectManager
	{
		get { return SingletonMonoBehaviour<AppDirector>.Instance.connectManager; }
	}
}
