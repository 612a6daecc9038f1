/*
 * Asset that holds the application's version number as an int.
 */
using UnityEngine;

public class ApplicationSettings : ScriptableObject
{
	public int AppVersion;
}
