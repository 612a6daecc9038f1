/*
 * Places the two side frames just outside the UIRoot's manual width: half that width is each
 * frame's inner edge, and each frame extends outward by its own width.
 */
using System;
using UnityEngine;

public class BackgroundFrame : SingletonMonoBehaviour<BackgroundFrame> {
	[SerializeField]
	private UI2DSprite rightFrame;
	[SerializeField]
	private UI2DSprite leftFrame;

	void Start () {
		Int32 middle = this.gameObject.GetComponent<UIRoot> ().manualWidth / 2;
		rightFrame.leftAnchor.absolute  = middle;
		rightFrame.rightAnchor.absolute = middle + (Int32)rightFrame.localSize.x;
		leftFrame.leftAnchor.absolute   = -(middle + (Int32)leftFrame.localSize.x);
		leftFrame.rightAnchor.absolute  = -middle;
	}
}
