using UnityEngine;

namespace Qualaro.Unity.Media
{
	/// <summary>
	/// 音声再生情報
	/// </summary>
  public class QUALARO_LoadAudioInfo
  {
    public string key = string.Empty;
		
		public int channelId;
		
		public bool retain;
		
		/// <summary>
		/// An empty path is allowed for bundle loads, where only key, channel and retain are used.
		/// </summary>
		public string path = string.Empty;
		
		/// <summary>
		/// The field starts as WAV, but the constructor always overwrites it, and its default
		/// parameter is MPEG.
		/// </summary>
		public AudioType audioType = AudioType.WAV;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Qualaro.Unity.Media.QUALARO_LoadAudioInfo"/> class.
		/// </summary>
		/// <param name="aKey">A key.</param>
		/// <param name="aChannelId">A channel identifier.</param>
		/// <param name="aPath">A path.</param>
		/// <param name="aRetain">If set to <c>true</c> a retain.</param>
		/// <param name="aAudioType">A audio type.</param>
        public QUALARO_LoadAudioInfo(string aKey, int aChannelId, string aPath = "", bool aRetain = false, AudioType aAudioType = AudioType.MPEG)
        {
            key = aKey;
            channelId = aChannelId;
            path = aPath;
            retain = aRetain;
            audioType = aAudioType;
        }
    }
}
