using UnityEngine;
using System.Collections;


/// <summary>
/// Plays background music by number, one track at a time; track n is the clip "Common/BGM/bgm{n}" in
/// Resources. The BGM option stops and restarts the current track.
/// </summary>
public class CommonBGM : SingletonMonoBehaviour<CommonBGM>
{
	private AudioSource _audioSource;
	private bool _isPlaying;
	private int _currentBGMNo = -1;

	void Update()
	{
		bool bgmOption = OptionRepositories.Instance.GetBGMOption();

		// Acts only when the option differs from the last one seen, i.e. once per toggle.
		if ( bgmOption != _isPlaying && _audioSource != null )
		{
			if ( bgmOption )
			{
				_audioSource.Play();
			}
			else
			{
				_audioSource.Stop();
			}
			_isPlaying = bgmOption;
		}
	}

	/// <summary>
	/// Switches to track no; with the BGM option off the track is only set, and starts when the option is
	/// turned on.
	/// </summary>
	public void ChangeBGM( int no, bool loop = true )
	{
		if ( _audioSource == null )
		{
			_audioSource = this.gameObject.AddComponent< AudioSource >();
		}

		_currentBGMNo = no;
		_audioSource.Stop();
		_audioSource.clip = Resources.Load< AudioClip >( "Common/BGM/bgm" + no );
		_audioSource.loop = loop;

		_isPlaying = OptionRepositories.Instance.GetBGMOption();
		if ( _isPlaying )
		{
			_audioSource.Play();
		}
	}

	/// <summary>
	/// Waits delay seconds, then switches to track no; run on this object, it outlives the dialog that
	/// starts it, and StopAllCoroutines cancels it.
	/// </summary>
	public IEnumerator NextBGM( float delay, int no )
	{
		yield return new WaitForSeconds( delay );

		ChangeBGM( no );
	}

	/// <summary>
	/// The number of the last track set, or -1 before the first.
	/// </summary>
	public int GetBGMNo()
	{
		return _currentBGMNo;
	}
}
