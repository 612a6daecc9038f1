/*
 * Forwards delayed calls and tweens to the framework's static QUALARO_Action methods with every
 * argument unchanged, so screens reach them through the CustomAction singleton instead of the
 * framework class.
 */
using System;
using UnityEngine;
using Qualaro.Unity.Utils;

namespace Framework.Action
{
	/// <summary>
	/// Delayed calls and simple tweens for the game's screens; the framework's QUALARO_Action does the work.
	/// </summary>
	public class CustomAction : Singleton<CustomAction>
	{
		public void CallWaitForOneFrame(System.Action callback)
		{
			QUALARO_Action.CallWaitForOneFrame(callback);
		}

		public void CallWaitForSeconds(float seconds, System.Action callback)
		{
			QUALARO_Action.CallWaitForSeconds(seconds, callback);
		}

		/// <summary>
		/// The target alpha comes before the starting alpha here, the reverse of MoveTo's
		/// from-then-to order, so callers must keep that argument order.
		/// </summary>
		public void FadeTo(GameObject target, float duration, float toAlpha, float fromAlpha, float delay = 0f, Action<GameObject> callback = null)
		{
			QUALARO_Action.FadeTo(target, duration, toAlpha, fromAlpha, delay, callback);
		}

		public void MoveTo(GameObject target, float duration, Vector3 from, Vector3 to, float delay = 0f, Action<GameObject> callback = null)
		{
			QUALARO_Action.MoveTo(target, duration, from, to, delay, callback);
		}
	}
}
