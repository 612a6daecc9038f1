using UnityEngine;

public class LoadingDialog : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// The animator plays only while the "Map" scene is loaded, and the check runs every frame.
		if (Application.loadedLevelName == "Map") {
			gameObject.GetComponentInChildren <Animator> ().enabled = true;
		} else  {
			gameObject.GetComponentInChildren <Animator> ().enabled = false;
		}

	}
}
