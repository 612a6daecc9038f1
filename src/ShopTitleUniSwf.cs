using UnityEngine;

public class ShopTitleUniSwf : MonoBehaviour {

	int _currentFrame;

	// Use this for initialization
	void Start () {
		this._currentFrame = 0;
	}

	// Update is called once per frame
	void Update () {
		this._currentFrame++;

		// Waits 8 frames, likely so the clip exists first, then puts its render queue at 8000 to
		// draw it above the rest.
		if(this._currentFrame == 8) {
			MovieClipBehaviour movieClipBehaviour = this.GetComponent<MovieClipBehaviour>();
			movieClipBehaviour.renderer.material.renderQueue = 8000;
			this.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Display");
		}

	}

}
