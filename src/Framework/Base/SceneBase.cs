using Qualaro.Unity.Base;

namespace Framework.Base
{
	/// <summary>
	/// Base of the scene roots; the framework's QUALARO_Scene under its game-side name.
	/// </summary>
	public class SceneBase : QUALARO_Scene
	{
	}
}
