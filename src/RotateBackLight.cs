/*
 * Spins about z by rotatespeed degrees each frame; zero until setspeed.
 */
using UnityEngine;

public class RotateBackLight : MonoBehaviour {

	private int rotatespeed; //回転速度

	void Update ()
	{
		transform.Rotate (Vector3.forward * rotatespeed);
	}

	public void setspeed(int setspeed)
	{
		rotatespeed = setspeed;
	}
}
