/*
 * Reports the screen resolution as a Vector3 with z set to 0.
 */
using UnityEngine;
namespace Framework.Utils
{
	public static class AppUtil
	{
		public static Vector3 GetResolutionSize()
		{
			Vector3 data = new Vector3(Screen.width, Screen.height);
			return data;
		}
	}
}
