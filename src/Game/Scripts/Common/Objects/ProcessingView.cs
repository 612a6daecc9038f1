/*
 * Shows a loading overlay as a single static instance: Show destroys any previous one first, and
 * Hide destroys the tracked one.
 */
using UnityEngine;

namespace Game.Scripts.Common.Objects
{
	public class ProcessingView : Framework.Objects.CommonDialog
	{
		public static GameObject self;

		[SerializeField]
		private GameObject _animationObject;

		/// <summary>
		/// 表示。
		/// </summary>
		public static GameObject Show()
		{
			Hide();
			self = (GameObject)GameObject.Instantiate(Resources.Load("LoadAssets/ProcessingView"));
			return self;
		}

		/// <summary>
		/// 非表示。
		/// </summary>
		public static void Hide()
		{
			if (self != null)
				GameObject.Destroy(self);
		}
	}
}
