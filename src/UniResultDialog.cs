using UnityEngine;
using pumpkin.display;

/// <summary>
/// Clip of the clear result dialogs' background: it plays its Display animation, and its child
/// clips Telop, Halo01, Halo02, Back and Oshimatsu show the frame (label or character type) they
/// are set to.
/// </summary>
public class UniResultDialog : MonoBehaviour {
	public void Display(){
		this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Display");
	}

	public void Telop(string label){
		SetChild("Telop", label);
	}

	public void Halo01(string label){
		SetChild("Halo01", label);
	}

	public void Halo02(string label){
		SetChild("Halo02", label);
	}

	public void Back(string label){
		SetChild("Back", label);
	}

	/// <summary>Shows the character of the type number (1 to 6).</summary>
	public void SetOshimatsu(int typeNo){
		SetChild("Oshimatsu", typeNo);
	}

	/// <summary>Shows the character of the type number on the bonus result.</summary>
	public void SetOshimatsuForBonus(int typeNo){
		SetChild("Oshimatsu", "Bonus" + typeNo);
	}

	private void SetChild(string childName, object frame){
		MovieClip child = this.gameObject.GetComponent<MovieClipBehaviour>().movieClip.getChildByName(childName) as MovieClip;
		child.gotoAndStop(frame);
	}
}
