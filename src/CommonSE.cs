/*
 * Plays numbered sound effects 1 to 52 by two separate routes. Update watches the SE option and,
 * when it changes, runs FadeOut, which sets a clip on one of three AudioSources found on the scene
 * object named CommonSE and plays it once if effects are on. ChangeSE and TimeoffsetChangeSE
 * instead look the clip up with getSeNo and play it on a pool of sixteen AudioSources added to
 * this object on first use, taken in turn with a few clips held to fixed slots. CaptureRunStop
 * stops clip 45 wherever it sits in that pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CommonSE : SingletonMonoBehaviour<CommonSE>
{
	/// <summary>
	/// The routing ranges in FadeOut depend on this numeric order, so inserting a value in the
	/// middle shifts which of the three sources plays the later ones.
	/// </summary>
	public const int SE_STAR1 = 1;
	public const int SE_STAR2 = 2;
	public const int SE_STAR3 = 3;
	public const int SE_BTNPUSH = 4;
	public const int SE_BTNRELEASE = 5;
	public const int SE_TOUCHPIECE = 6;
	public const int SE_MOVEPIECE = 7;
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
	public const int SE_LAND = 21;
	public const int SE_ADDEMI = 22;
	public const int SE_ADDSUN = 23;
	public const int SE_ADDROULETTE = 24;
	public const int SE_GOEMI = 25;
	public const int SE_GOSUN = 26;
	public const int SE_GOROULETTE = 27;
	public const int SE_GOIMPACT_IMPACT = 28;
	public const int SE_PUZZLE_BONUS = 29;
	public const int SE_PUZZLE_READYGO = 30;
	public const int SE_PUZZLE_DEVIDE = 31;
	public const int SE_PUZZLE_RANKUPJINGLE = 32;
	public const int SE_DAMAGEBLOCK = 33;
	public const int SE_BREAKBLOCK = 34;
	public const int SE_BREAKAMBER = 35;
	public const int SE_SKILLFLUSH = 36;
	public const int SE_SKILLITEMCUT = 37;
	public const int SE_SKILLCHARACUT = 38;
	public const int SE_CHARGE = 39;
	public const int SE_ATTACK = 40;
	public const int SE_HIT = 41;
	public const int SE_GACHARARE = 42;
	public const int SE_GACHASUPERRARE = 43;
	public const int SE_GACHAULTRARARE = 44;
	public const int SE_GACHA01 = 45;
	public const int SE_GACHA10 = 46;
	public const int SE_GACHAOPEN = 47;
	public const int SE_CAPSTART = 48;
	public const int SE_WEEKHIT = 49;
	public const int SE_ANGELDROP = 50;
	public const int SE_RESULT_JINGLE = 51;
    public const int SE_BTNCANCEL = 52;

	private GameObject _audioObject;
	/// <summary>
	/// Filled in Start with every AudioSource on CommonSE; FadeOut indexes 0 to 2, so the object
	/// needs at least three.
	/// </summary>
	private AudioSource[] _audioSources;
	private bool _isPlaying;
	private bool _isInFade = false;
	/// <summary>
	/// Next pool slot for ChangeSE and TimeoffsetChangeSE; it wraps from 15 back to 0.
	/// </summary>
	private int _currentSourceIndex = 0;
	/// <summary>
	/// Null until the first ChangeSE or TimeoffsetChangeSE call; once set, it marks the pool as
	/// built, so the sixteen sources are added only once.
	/// </summary>
	private GameObject _soundPlayerObj;
	private int _currentSENo = -1;
	/// <summary>
	/// Sixteen pooled sources let up to sixteen effects overlap; every slot stays null until the
	/// pool is built.
	/// </summary>
	private VoiceSource[] _voiceSources = new VoiceSource[16];
	
	/// <summary>
	/// One pool slot, holding the AudioSource that ChangeSE and TimeoffsetChangeSE add to this
	/// object.
	/// </summary>
	public class VoiceSource
	{
		public AudioSource _source;
		public float _lengthForLastPlay = 0f;
	}
	
	public AudioClip _clip1;
	public AudioClip _clip2;
	public AudioClip _clip3;
	public AudioClip _clip4;
	public AudioClip _clip5;
	public AudioClip _clip6;
	public AudioClip _clip7;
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
	public AudioClip _clip21;
	public AudioClip _clip22;
	public AudioClip _clip23;
	public AudioClip _clip24;
	public AudioClip _clip25;
	public AudioClip _clip26;
	public AudioClip _clip27;
	public AudioClip _clip28;
	public AudioClip _clip29;
	public AudioClip _clip30;
	public AudioClip _clip31;
	public AudioClip _clip32;
	public AudioClip _clip33;
	public AudioClip _clip34;
	public AudioClip _clip35;
	public AudioClip _clip36;
	public AudioClip _clip37;
	public AudioClip _clip38;
	public AudioClip _clip39;
	public AudioClip _clip40;
	public AudioClip _clip41;
	public AudioClip _clip42;
	public AudioClip _clip43;
	public AudioClip _clip44;
	public AudioClip _clip45;
	public AudioClip _clip46;
	public AudioClip _clip47;
	public AudioClip _clip48;
	public AudioClip _clip49;
	public AudioClip _clip50;
	public AudioClip _clip51;
    public AudioClip _clip52;

	void Start()
	{
		// The object is looked up by name; if none is named CommonSE, GetComponents fails on null.
		_audioObject = GameObject.Find( "CommonSE" );
		_audioSources = _audioObject.GetComponents< AudioSource >();
	}

	void Update()
	{
		bool seOption = OptionRepositories.Instance.GetSEOption();

		// _isPlaying tracks the SE option as Update last saw it; each change reruns FadeOut, which
		// reads _isPlaying to decide whether to play.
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

	/// <summary>
	/// Maps a level to a group number: 1 gives 1, 2 and 4 to 6 give 2, 7 gives 3, 8 gives 4, and
	/// anything else, including 3, gives -1.
	/// </summary>
	int getBGMNo( int level )
	{
		switch ( level )
		{
		case 1:			return 1;
		case 2:			return 2;
		case 4:			return 2;
		case 5:			return 2;
		case 6:			return 2;
		case 7:			return 3;
		case 8:			return 4;
		default:		return -1;
		}
	}

	/// <summary>
	/// Only _audioObject is checked, and _audioSources is indexed as if it held three sources. The
	/// switch stops only the source it changes, so the other two keep playing.
	/// </summary>
	IEnumerator FadeOut()
	{
		if ( _audioObject == null )
		{
			yield break;
		}

		// Source 0 takes general effects, source 1 combo effects 8 to 20 and source 2 effects 21
		// to 35; numbers above 48 or unknown keep the previous clip.
		switch ( _currentSENo )
		{
		case SE_STAR1:			_audioSources[0].Stop(); _audioSources[0].clip = _clip1;	break;
		case SE_STAR2:			_audioSources[0].Stop(); _audioSources[0].clip = _clip2;	break;
		case SE_STAR3:			_audioSources[0].Stop(); _audioSources[0].clip = _clip3;	break;
		case SE_BTNPUSH:		_audioSources[0].Stop(); _audioSources[0].clip = _clip4;	break;
		case SE_BTNRELEASE:		_audioSources[0].Stop(); _audioSources[0].clip = _clip5;	break;
		case SE_TOUCHPIECE:		_audioSources[0].Stop(); _audioSources[0].clip = _clip6;	break;
		case SE_MOVEPIECE:		_audioSources[0].Stop(); _audioSources[0].clip = _clip7;	break;
		case SE_COMB1:			_audioSources[1].Stop(); _audioSources[1].clip = _clip8;	break;
		case SE_COMB2:			_audioSources[1].Stop(); _audioSources[1].clip = _clip9;	break;
		case SE_COMB3:			_audioSources[1].Stop(); _audioSources[1].clip = _clip10;	break;
		case SE_COMB4:			_audioSources[1].Stop(); _audioSources[1].clip = _clip11;	break;
		case SE_COMB5:			_audioSources[1].Stop(); _audioSources[1].clip = _clip12;	break;
		case SE_COMB6:			_audioSources[1].Stop(); _audioSources[1].clip = _clip13;	break;
		case SE_COMB7:			_audioSources[1].Stop(); _audioSources[1].clip = _clip14;	break;
		case SE_COMB8:			_audioSources[1].Stop(); _audioSources[1].clip = _clip15;	break;
		case SE_COMB9:			_audioSources[1].Stop(); _audioSources[1].clip = _clip16;	break;
		case SE_COMB10:			_audioSources[1].Stop(); _audioSources[1].clip = _clip17;	break;
		case SE_COMB11:			_audioSources[1].Stop(); _audioSources[1].clip = _clip18;	break;
		case SE_COMB12:			_audioSources[1].Stop(); _audioSources[1].clip = _clip19;	break;
		case SE_COMB13:			_audioSources[1].Stop(); _audioSources[1].clip = _clip20;	break;
		case SE_LAND:			_audioSources[2].Stop(); _audioSources[2].clip = _clip21;	break;
		case SE_ADDEMI:			_audioSources[2].Stop(); _audioSources[2].clip = _clip22;	break;
		case SE_ADDSUN:			_audioSources[2].Stop(); _audioSources[2].clip = _clip23;	break;
		case SE_ADDROULETTE:	_audioSources[2].Stop(); _audioSources[2].clip = _clip24;	break;
		case SE_GOEMI:			_audioSources[2].Stop(); _audioSources[2].clip = _clip25;	break;
		case SE_GOSUN:			_audioSources[2].Stop(); _audioSources[2].clip = _clip26;	break;
		case SE_GOROULETTE:		_audioSources[2].Stop(); _audioSources[2].clip = _clip27;	break;
		case SE_GOIMPACT_IMPACT:_audioSources[2].Stop(); _audioSources[2].clip = _clip28;	break;
		case SE_PUZZLE_BONUS:	_audioSources[2].Stop(); _audioSources[2].clip = _clip29;	break;
		case SE_PUZZLE_READYGO:	_audioSources[2].Stop(); _audioSources[2].clip = _clip30;	break;
		// These five stop source 2 and set the clip on source 2.
		case SE_PUZZLE_DEVIDE:	_audioSources[2].Stop(); _audioSources[2].clip = _clip31;	break;
		case SE_PUZZLE_RANKUPJINGLE:
								_audioSources[2].Stop(); _audioSources[2].clip = _clip32;	break;
		case SE_DAMAGEBLOCK:	_audioSources[2].Stop(); _audioSources[2].clip = _clip33;	break;
		case SE_BREAKBLOCK:		_audioSources[2].Stop(); _audioSources[2].clip = _clip34;	break;
		case SE_BREAKAMBER:		_audioSources[2].Stop(); _audioSources[2].clip = _clip35;	break;
		case SE_SKILLFLUSH:		_audioSources[0].Stop(); _audioSources[0].clip = _clip36;	break;
		case SE_SKILLITEMCUT:	_audioSources[0].Stop(); _audioSources[0].clip = _clip37;	break;
		case SE_SKILLCHARACUT:	_audioSources[0].Stop(); _audioSources[0].clip = _clip38;	break;
		case SE_CHARGE:			_audioSources[0].Stop(); _audioSources[0].clip = _clip39;	break;
		case SE_ATTACK:			_audioSources[0].Stop(); _audioSources[0].clip = _clip40;	break;
		case SE_HIT:			_audioSources[0].Stop(); _audioSources[0].clip = _clip41;	break;
		case SE_GACHARARE:		_audioSources[0].Stop(); _audioSources[0].clip = _clip42;	break;
		case SE_GACHASUPERRARE:	_audioSources[0].Stop(); _audioSources[0].clip = _clip43;	break;
		case SE_GACHAULTRARARE:	_audioSources[0].Stop(); _audioSources[0].clip = _clip44;	break;
		case SE_GACHA01:		_audioSources[0].Stop(); _audioSources[0].clip = _clip45;	break;
		case SE_GACHA10:		_audioSources[0].Stop(); _audioSources[0].clip = _clip46;	break;
		case SE_GACHAOPEN:		_audioSources[0].Stop(); _audioSources[0].clip = _clip47;	break;
		case SE_CAPSTART:		_audioSources[0].Stop(); _audioSources[0].clip = _clip48;	break;
		}
		
		if ( _isPlaying )
		{
			// The play routing follows the switch: 5 or 40 plays on source 0, 15 on source 1 and
			// 30 on source 2. Numbers from 49 to 52, and any at or below 7 without a case, such as
			// the starting -1, also pass the first test and replay the clip source 0 already
			// holds.
			if ( _currentSENo <= SE_MOVEPIECE
			    || _currentSENo >= SE_SKILLFLUSH  )
			{
				_audioSources[0].PlayOneShot( _audioSources[0].clip );
			}
			else
			if ( _currentSENo >= SE_COMB1 && _currentSENo <= SE_COMB13 )
			{
				_audioSources[1].PlayOneShot( _audioSources[1].clip );
			}
			else
			if ( _currentSENo >= SE_LAND && _currentSENo <= SE_BREAKAMBER )
			{
				_audioSources[2].PlayOneShot( _audioSources[2].clip );
			}
		}
	}

	private void SetAudioClip()
	{
		StartCoroutine( "FadeOut" );
	}

	/// <summary>
	/// Returns at once when effects are off; otherwise sums frame times and stops the object's
	/// audio once the total reaches PlayTime, so 0.1 with 0.03 s frames stops on the fourth frame,
	/// at 0.12.
	/// </summary>
	IEnumerator PlaySE_Time( float PlayTime, string level )
	{
		if ( !OptionRepositories.Instance.GetSEOption() )
		{
			yield break;
		}

		float timer = 0f;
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

	/// <summary>
	/// Maps each of the 52 numbers to the clip field with the same number; anything else returns
	/// null, and ChangeSE and TimeoffsetChangeSE then return without playing.
	/// </summary>
	AudioClip getSeNo( int seNo )
	{
		switch ( seNo )
		{
		case SE_STAR1:			return _clip1;
		case SE_STAR2:			return _clip2;
		case SE_STAR3:			return _clip3;
		case SE_BTNPUSH:		return _clip4;
		case SE_BTNRELEASE:		return _clip5;
		case SE_TOUCHPIECE:		return _clip6;
		case SE_MOVEPIECE:		return _clip7;
		case SE_COMB1:			return _clip8;
		case SE_COMB2:			return _clip9;
		case SE_COMB3:			return _clip10;
		case SE_COMB4:			return _clip11;
		case SE_COMB5:			return _clip12;
		case SE_COMB6:			return _clip13;
		case SE_COMB7:			return _clip14;
		case SE_COMB8:			return _clip15;
		case SE_COMB9:			return _clip16;
		case SE_COMB10:			return _clip17;
		case SE_COMB11:			return _clip18;
		case SE_COMB12:			return _clip19;
		case SE_COMB13:			return _clip20;
		case SE_LAND:			return _clip21;
		case SE_ADDEMI:			return _clip22;
		case SE_ADDSUN:			return _clip23;
		case SE_ADDROULETTE:	return _clip24;
		case SE_GOEMI:			return _clip25;
		case SE_GOSUN:			return _clip26;
		case SE_GOROULETTE:		return _clip27;
		case SE_GOIMPACT_IMPACT:return _clip28;
		case SE_PUZZLE_BONUS:	return _clip29;
		case SE_PUZZLE_READYGO:	return _clip30;
		case SE_PUZZLE_DEVIDE:	return _clip31;
		case SE_PUZZLE_RANKUPJINGLE:
								return _clip32;
		case SE_DAMAGEBLOCK:	return _clip33;
		case SE_BREAKBLOCK:		return _clip34;
		case SE_BREAKAMBER:		return _clip35;
		case SE_SKILLFLUSH:		return _clip36;
		case SE_SKILLITEMCUT:	return _clip37;
		case SE_SKILLCHARACUT:	return _clip38;
		case SE_CHARGE:			return _clip39;
		case SE_ATTACK:			return _clip40;
		case SE_HIT:			return _clip41;
		case SE_GACHARARE:		return _clip42;
		case SE_GACHASUPERRARE:	return _clip43;
		case SE_GACHAULTRARARE:	return _clip44;
		case SE_GACHA01:		return _clip45;
		case SE_GACHA10:		return _clip46;
		case SE_GACHAOPEN:		return _clip47;
		case SE_CAPSTART:		return _clip48;
		case SE_WEEKHIT:		return _clip49;
		case SE_ANGELDROP:		return _clip50;
		case SE_RESULT_JINGLE:	return _clip51;
        case SE_BTNCANCEL:      return _clip52;
		default:				return null;
		}
	}
	
	/// <summary>
	/// Stops every pooled source that currently holds clip 45; before the pool is built every slot
	/// is null and nothing happens. Both ChangeSE methods send clip 45 to slot 13, so that is the
	/// slot where it is found.
	/// </summary>
	public void CaptureRunStop()
	{
		for( int i = 0; i < _voiceSources.Length; i++)
		{
			if( _voiceSources[i] != null && _voiceSources[i]._source.clip == _clip45 )
			{
				_voiceSources[i]._source.Stop();
			}
		}
	}
	
	/// <summary>
	/// Has an effect only when run through StartCoroutine. The option and clip checks, the slot
	/// choice and the clip assignment all happen at the start; only Play waits timeoffset seconds
	/// of scaled game time. A later call that lands on the same slot during the wait can therefore
	/// replace the clip before this Play runs.
	/// </summary>
	public IEnumerator TimeoffsetChangeSE( int seNo, float timeoffset )
	{
		if ( !OptionRepositories.Instance.GetSEOption() )
		{
			yield break;
		}
		
		AudioClip clip = getSeNo( seNo );
		if ( clip == null )
		{
			yield break;
		}
		
		// The pool is built lazily here as in ChangeSE; whichever of the two runs first adds the
		// sixteen sources.
		if ( _soundPlayerObj == null )
		{
			_soundPlayerObj = this.gameObject;
			for ( int o = 0; o < _voiceSources.Length; o++ )
			{
				_voiceSources[o] = new VoiceSource();
				_voiceSources[o]._source = _soundPlayerObj.AddComponent< AudioSource >();
			}
			_currentSourceIndex = 0;
		}
		AudioSource audioSource = _voiceSources[_currentSourceIndex]._source;
		
		if( clip == _clip21 )
		{
			audioSource = _voiceSources[0]._source;
		}
		
		if( clip == _clip37 || clip == _clip38 || clip == _clip45 )
		{
			audioSource = _voiceSources[SE_COMB6]._source;
		}
		
		audioSource.clip = clip;
		// The index advances even when a fixed slot was used instead, so the slot it pointed at is
		// passed over this time.
		_currentSourceIndex++;
		
		if ( _currentSourceIndex >= _voiceSources.Length )
		{
			_currentSourceIndex = 0;
		}
		
		yield return new WaitForSeconds( timeoffset );
		
		audioSource.Play();
	}
	
	/// <summary>
	/// Plays a numbered clip at once on the next pooled source in rotation, without touching
	/// _currentSENo or FadeOut. Play restarts the slot, so with no fixed-slot clips the seventeenth
	/// call in a row reuses slot 0 and cuts off whatever it was playing.
	/// </summary>
	public void ChangeSE( int seNo )
	{
		if ( !OptionRepositories.Instance.GetSEOption() )
		{
			return;
		}
		
		AudioClip clip = getSeNo( seNo );
		if ( clip == null )
		{
			return;
		}
		
		if ( _soundPlayerObj == null )
		{
			_soundPlayerObj = this.gameObject;
			for ( int o = 0; o < _voiceSources.Length; o++ )
			{
				_voiceSources[o] = new VoiceSource();
				_voiceSources[o]._source = _soundPlayerObj.AddComponent< AudioSource >();
			}
			_currentSourceIndex = 0;
		}
		
		if( _voiceSources == null )
		{
			return;
		}
		AudioSource audioSource = _voiceSources[_currentSourceIndex]._source;
		
		// Clip 21 always goes to slot 0, and clips 37, 38 and 45 go to slot 13, the value of
		// SE_COMB6 used as an index. A repeat of one of these clips cuts off its previous play
		// instead of overlapping it.
		if( clip == _clip21 )
		{
			audioSource = _voiceSources[0]._source;
		}
		
		if( clip == _clip37 || clip == _clip38 || clip == _clip45 )
		{
			audioSource = _voiceSources[SE_COMB6]._source;
		}

		audioSource.clip = clip;
		_currentSourceIndex++;
		
		// With the index at 15, this call uses slot 15, the index becomes 16 and is reset to 0.
		if ( _currentSourceIndex >= _voiceSources.Length )
		{
			_currentSourceIndex = 0;
		}

		audioSource.Play();
	}

}
