using UnityEngine;

/// <summary>
/// Clip of the level-up dialog's background.
/// </summary>
public class UniLevelUp : MonoBehaviour {
	public void Display(){
		this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Display");
	}
}
