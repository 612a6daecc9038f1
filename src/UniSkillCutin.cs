using UnityEngine;

/// <summary>
/// Clip of the skill and item cut-ins.
/// </summary>
public class UniSkillCutin : MonoBehaviour {
	public void Display(){
		this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Display");
	}
	public void Out(){
		this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Out");
	}
}
