/*
 * Plays one of eight clips, numbered 21 to 28, through the single AudioSource of the scene object
 * named CommonPIECECHANGE. ChangeSE records the number and starts FadeOut, which stops the source,
 * resets its volume, assigns the matching clip and plays it once if _isPlaying is true. Update
 * reruns FadeOut whenever the SE option from OptionRepositories differs from _isPlaying, then
 * stores the option.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommonPIECECHANGE : SingletonMonoBehaviour<CommonPIECECHANGE>
{
	public const int SE_LAND = 21;
	public const int SE_ADDBEAM = 22;
	public const int SE_ADDAT = 23;
	public const int SE_ADDIMPACT = 24;
	public const int SE_GOBEAM = 25;
	public const int SE_GOAT = 26;
	public const int SE_GOIMPACT = 27;
	public const int SE_GOIMPACT_IMPACT = 28;
	
	public AudioClip _clip21;
	public AudioClip _clip22;
	public AudioClip _clip23;
	public AudioClip _clip24;
	public AudioClip _clip25;
	public AudioClip _clip26;
	public AudioClip _clip27;
	public AudioClip _clip28;
	
	private GameObject _audioObject;
	private AudioSource _audioSource;
	private bool _isPlaying;
	private bool _isInFade = false;
	private int _currentSENo = -1;

	void Start()
	{
		_audioObject = GameObject.Find( "CommonPIECECHANGE" );
		_audioSource = _audioObject.GetComponent< AudioSource >();
	}

	void Update()
	{
		bool seOption = OptionRepositories.Instance.GetSEOption();

		if ( seOption != _isPlaying )
		{
			if ( OptionRepositories.Instance.GetSEOption() )
			{
				SetAudioClip();
				_isPlaying = true;
			}
			else
			{
				SetAudioClip();
				_isPlaying = false;
			}
		}
	}

	IEnumerator FadeOut()
	{
		if ( _audioObject == null )
		{
			yield break;
		}

		if ( _audioSource == null ){
			yield break;
		}

		_audioSource.Stop();

		// Volume goes back to 1 before every play here, whatever value earlier code left on the
		// source.
		_audioSource.volume = 1f;

		// A number outside 21 to 28, including the starting -1, leaves the previous clip in place,
		// and that clip is what plays.
		switch ( _currentSENo )
		{
		case SE_LAND:			_audioSource.clip = _clip21;		break;
		case SE_ADDBEAM:		_audioSource.clip = _clip22;		break;
		case SE_ADDAT:			_audioSource.clip = _clip23;		break;
		case SE_ADDIMPACT:		_audioSource.clip = _clip24;		break;
		case SE_GOBEAM:			_audioSource.clip = _clip25;		break;
		case SE_GOAT:			_audioSource.clip = _clip26;		break;
		case SE_GOIMPACT:		_audioSource.clip = _clip27;		break;
		case SE_GOIMPACT_IMPACT:_audioSource.clip = _clip28;		break;
		}
		
		if ( _isPlaying )
		{
			_audioSource.PlayOneShot( _audioSource.clip );
		}
	}

	private void SetAudioClip()
	{
		StartCoroutine( "FadeOut" );
	}

	public void ChangeSE( int se )
	{
		_currentSENo = se;

		SetAudioClip();
	}

	IEnumerator PlaySE_Time( float PlayTime, string level )
	{
		float timer = 0f;
		// Adds Time.deltaTime each frame; on the frame the total first reaches PlayTime the
		// object's audio is stopped, and the loop ends at the next check.
		while ( timer <= PlayTime )
		{
			timer += Time.deltaTime;

			if ( timer >= PlayTime )
			{
				_audioObject.audio.Stop();
			}

			yield return null;
		}
	}

	void PlaySE( string filename )
	{
	}
}
