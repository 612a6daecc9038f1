using Qualaro.Unity.Base;

namespace Framework.Base
{
	/// <summary>
	/// Base of the game's components; the framework's QUALARO_MonoBehaviour under its game-side name.
	/// </summary>
	public class MonoBehaviourBase : QUALARO_MonoBehaviour
	{
	}
}
