/*
 * Static helpers defer a callback by one frame or by a number of seconds, and animate a
 * GameObject's alpha, local position or local scale. Deferred calls run as coroutines on one
 * hidden host object that is created on first use and kept across scene loads. Each tween adds a
 * fresh tween component to the target, and when it finishes the component removes itself and the
 * optional callback receives the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Qualaro.Unity.Utils
{
	public class QUALARO_Action
	{
		static MonoBehaviour _monoBehaviour;

		private class CoroutineHost : MonoBehaviour
		{
		}

		private static MonoBehaviour GetActionObjct()
		{
			// Unity's null check is also true after the host has been destroyed, so a new host is
			// made in that case.
			if (_monoBehaviour == null)
			{
				GameObject go = new GameObject("CoroutineCommon");
				GameObject.DontDestroyOnLoad(go);

				_monoBehaviour = go.AddComponent<CoroutineHost>();
			}

			return _monoBehaviour;
		}

		public static void CallWaitForOneFrame( Action callback )
		{
			GetActionObjct().StartCoroutine(_CallWaitForOneFrame(callback));
		}

		private static IEnumerator _CallWaitForOneFrame( Action callback )
		{
			// Yielding any value such as 0 resumes on the next frame.
			yield return 0;
			callback();
		}

		public static void CallWaitForSeconds( float seconds, Action callback )
		{
			GetActionObjct().StartCoroutine(_CallWaitForSeconds(seconds, callback));
		}

		private static IEnumerator _CallWaitForSeconds( float seconds, Action callback )
		{
			// WaitForSeconds uses scaled game time, so a time scale of zero holds the callback
			// back.
			yield return new WaitForSeconds(seconds);
			callback();
		}

		#region TWEEN
		public static void FadeTo(GameObject target, float duration, float toAlpha, float fromAlpha, float delay = 0f, System.Action<GameObject> callback = null)
		{
			if( target == null )
			{
				// A null target skips the tween but still calls back at once, with null.
				if( callback != null )
				{
					callback(target);
				}
				return;
			}

			TweenAlpha tw = target.AddComponent<TweenAlpha>();

			tw.duration = duration;
			tw.from = fromAlpha;
			tw.to = toAlpha;
			tw.delay = delay;

			EventDelegate.Set(tw.onFinished, ()=>
				{
					GameObject.Destroy(tw);
					if( callback != null )
					{
						callback(target);
					}
				});

			tw.ResetToBeginning();
			tw.enabled = true;
		}

		public static void MoveTo(GameObject target, float duration, Vector3 from, Vector3 to, float delay = 0f, System.Action<GameObject> callback = null)
		{
			if( target == null )
			{
				if( callback != null )
				{
					callback(target);
				}
				return;
			}

			// Placing the target at the start point first keeps it from showing at its old
			// position during the delay.
			target.transform.localPosition = from;

			TweenPosition tw = target.AddComponent<TweenPosition>();

			tw.duration = duration;
			tw.from = from;
			tw.to = to;
			tw.delay = delay;

			EventDelegate.Set(tw.onFinished, ()=>
				{
					GameObject.Destroy(tw);
					if( callback != null )
					{
						callback(target);
					}
				});

			tw.ResetToBeginning();
			tw.enabled = true;
		}

		public static void ScaleTo(GameObject target, float duration, Vector3 from, Vector3 to, float delay = 0f, System.Action<GameObject> callback = null)
		{
			if( target == null )
			{
				if( callback != null )
				{
					callback(target);
				}
				return;
			}

			target.transform.localScale = from;

			TweenScale tw = target.AddComponent<TweenScale>();

			tw.duration = duration;
			tw.from = from;
			tw.to = to;
			tw.delay = delay;

			EventDelegate.Set(tw.onFinished, ()=>
				{
					GameObject.Destroy(tw);
					if( callback != null )
					{
						callback(target);
					}
				});

			tw.ResetToBeginning();
			tw.enabled = true;
		}

		#endregion TWEEN
	}
}
