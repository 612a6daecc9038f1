using UnityEngine;

/// <summary>
/// Clip that flashes the skill icon when the skill goes off.
/// </summary>
public class uniSkillFlush : MonoBehaviour {
	public void DisPlay(){
		this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Display");
	}
}
