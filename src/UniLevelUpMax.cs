using UnityEngine;

/// <summary>
/// Clip of the max-level dialog's background.
/// </summary>
public class UniLevelUpMax : MonoBehaviour {
	public void Display(){
		this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Display");
	}
}
