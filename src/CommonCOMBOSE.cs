/*
 * Plays one of thirteen clips, numbered 8 to 20, through the single AudioSource of the scene
 * object named CommonCOMBOSE. ChangeSE stores the number and starts FadeOut, which stops the
 * source, restores full volume, assigns the matching clip and plays it once when _isPlaying is
 * set. Update compares the SE option from OptionRepositories with _isPlaying every frame and, on a
 * change, runs the same FadeOut path before storing the new value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CommonCOMBOSE : SingletonMonoBehaviour<CommonCOMBOSE>
{
	public const int SE_COMB1 = 8;
	public const int SE_COMB2 = 9;
	public const int SE_COMB3 = 10;
	public const int SE_COMB4 = 11;
	public const int SE_COMB5 = 12;
	public const int SE_COMB6 = 13;
	public const int SE_COMB7 = 14;
	public const int SE_COMB8 = 15;
	public const int SE_COMB9 = 16;
	public const int SE_COMB10 = 17;
	public const int SE_COMB11 = 18;
	public const int SE_COMB12 = 19;
	public const int SE_COMB13 = 20;

	private GameObject _audioObject;
	private AudioSource _audioSource;
	public AudioClip _clip8;
	public AudioClip _clip9;
	public AudioClip _clip10;
	public AudioClip _clip11;
	public AudioClip _clip12;
	public AudioClip _clip13;
	public AudioClip _clip14;
	public AudioClip _clip15;
	public AudioClip _clip16;
	public AudioClip _clip17;
	public AudioClip _clip18;
	public AudioClip _clip19;
	public AudioClip _clip20;
	private bool _isPlaying;
	private bool _isInFade = false;
	/// <summary>
	/// Starts at -1, which matches no case in FadeOut, so until ChangeSE is called the source keeps
	/// whatever clip it already holds.
	/// </summary>
	private int _currentSENo = -1;

	void Start()
	{
		// The object is looked up by name, so one named CommonCOMBOSE must exist or the
		// GetComponent call below fails on null.
		_audioObject = GameObject.Find( "CommonCOMBOSE" );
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

		_audioSource.volume = 1f;

		switch ( _currentSENo )
		{
		case SE_COMB1:			_audioSource.clip = _clip8;		break;
		case SE_COMB2:			_audioSource.clip = _clip9;		break;
		case SE_COMB3:			_audioSource.clip = _clip10;		break;
		case SE_COMB4:			_audioSource.clip = _clip11;		break;
		case SE_COMB5:			_audioSource.clip = _clip12;		break;
		case SE_COMB6:			_audioSource.clip = _clip13;		break;
		case SE_COMB7:			_audioSource.clip = _clip14;		break;
		case SE_COMB8:			_audioSource.clip = _clip15;		break;
		case SE_COMB9:			_audioSource.clip = _clip16;		break;
		case SE_COMB10:			_audioSource.clip = _clip17;		break;
		case SE_COMB11:			_audioSource.clip = _clip18;		break;
		case SE_COMB12:			_audioSource.clip = _clip19;		break;
		case SE_COMB13:			_audioSource.clip = _clip20;		break;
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
		// Sums frame time until it reaches PlayTime and stops the object's audio on that frame;
		// with PlayTime 0.05 and 0.02 s frames the stop comes on the third frame, at 0.06.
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
