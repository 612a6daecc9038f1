namespace Qualaro.Unity.Media
{
	/// <summary>
	/// QUALARO オーディオ関連クラスの基底クラス.
	/// 
	/// Engine , Chanel , Audio 用.
	/// </summary>
	public class QUALARO_AudioEventTarget
	{
        /// <summary>
        /// Shared base type so engine, channel and audio can all be passed as the sender in audio
        /// callbacks.
        /// </summary>
        public QUALARO_AudioEventTarget () {}
	}
}
