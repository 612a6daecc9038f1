namespace Qualaro.Unity.Media
{
	/// <summary>
	/// Events the audio engine reports: a batch of files loaded, a sound started, a sound ended.
	/// </summary>
	public enum QUALARO_AudioEventType
	{
		LOAD_COMPLETE,
		PLAY,
		ENDED,
	}
}
