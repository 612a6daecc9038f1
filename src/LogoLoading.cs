using UnityEngine;

/// <summary>
/// Attached to the logo loading object; it has no behaviour of its own.
/// </summary>
public class LogoLoading : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
