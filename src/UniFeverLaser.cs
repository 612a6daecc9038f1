/*
 * Plays the attached movie clip's Display and Out labels; Out_end lets callers poll until the clip
 * reaches Out_end.
 */
using UnityEngine;

public class UniFeverLaser : MonoBehaviour {

	public void Display(){
		this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Display");
	}
	public void Out(){
		this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Out");
	}

	public bool Out_end(){
		if (this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "Out_end") {
			return true;
		}
		return false;
	}
}
