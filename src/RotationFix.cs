/*
 * Each frame, resets the local rotation to identity whenever its quaternion z component is
 * nonzero.
 */
using UnityEngine;

public class RotationFix : MonoBehaviour {
	void Update () {
		if (gameObject.transform.localRotation.z != 0.0f) {
			gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
		}
	}
	
	public RotationFix()
	{
	}
}
