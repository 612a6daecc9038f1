namespace Qualaro.Unity.Media
{
	/// <summary>
	/// Callback of the audio engine; target is the engine, channel or audio that sent the event, or null.
	/// </summary>
	public delegate void QUALARO_AudioDelegate(QUALARO_AudioEventType type, QUALARO_AudioEventTarget target);
}
