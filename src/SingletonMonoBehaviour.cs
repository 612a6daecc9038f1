using Framework.Base;
using Qualaro.Unity.Base;

/// <summary>
/// Component singleton: the one in the scene, else one made on a new object kept across scenes (the framework's
/// QUALARO_SingletonMonoBehaviour finds or makes it). Unlike that class, a scene's own instance is not kept.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviourBase where T : QUALARO_MonoBehaviour
{
	public static T Instance
	{
		get { return QUALARO_SingletonMonoBehaviour<T>.instance; }
	}
}
