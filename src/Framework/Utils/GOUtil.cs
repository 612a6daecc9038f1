using UnityEngine;

namespace Framework.Utils
{
	/// <summary>
	/// GameObject helpers.
	/// </summary>
	public static class GOUtil
	{
		/// <summary>
		/// Sets the alpha of every panel and widget under the object.
		/// </summary>
		public static void SetAlpha(GameObject obj, float alpha)
		{
			foreach (UIPanel panel in obj.GetComponentsInChildren<UIPanel>(true)) panel.alpha = alpha;
			foreach (UIWidget widget in obj.GetComponentsInChildren<UIWidget>(true)) widget.alpha = alpha;
		}

		/// <summary>
		/// The alpha of the object's first panel, else of its first widget; 1 when it has neither.
		/// </summary>
		public static float GetAlpha(GameObject obj)
		{
			UIPanel panel = obj.GetComponentInChildren<UIPanel>();
			if (panel != null) return panel.alpha;
			UIWidget widget = obj.GetComponentInChildren<UIWidget>();
			return widget != null ? widget.alpha : 1f;
		}

		/// <summary>
		/// Puts the child under the parent, keeping its local position, rotation and scale.
		/// </summary>
		public static void AddChild(this Transform parent, Transform child)
		{
			Vector3 position = child.localPosition;
			Quaternion rotation = child.localRotation;
			Vector3 scale = child.localScale;
			child.parent = parent;
			child.localPosition = position;
			child.localRotation = rotation;
			child.localScale = scale;
		}
	}
}
