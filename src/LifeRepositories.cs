/*
 * Tracks the player's lives, at most 6 with one regained every 600 seconds, by saving a single
 * full-recovery time in PlayerPrefs and working out the count from it. Setup reads that time and
 * computes the count, and Update raises the count as time passes. Add and consume calls change the
 * count and then recompute and save the time through SetRecoverTime. A time equal to the Unix
 * epoch means no recovery is pending, and the current time is taken from AppDirector.
 */
using UnityEngine;
using System;
using LitJson;
using Framework.Utils;
using Game.Scripts.Common;


public class LifeRepositories : Singleton<LifeRepositories>
{
	public const int LIFE_COUNT_MAX = 6;
	public const int RECOVER_TIME_FOR_ONE = 600;		// 回復にかかる時間[秒]

	/// <summary>
	/// Holds the Unix epoch when lives are full; otherwise it is the moment all lives return.
	/// </summary>
	private DateTime _fullRecoveryTime;
	private float _lastTime;
	private int _currentLifeCount = LIFE_COUNT_MAX;

	public LifeRepositories()
	{
		this.init();
	}

	public void init()
	{
	}

	public void Setup()
	{
		string fullRecoverTimeLocal = PlayerPrefs.GetString("__LifeRepositories__full_recover_time__", DateUtil.UNIX_EPOCH_STR);
		_fullRecoveryTime = DateUtil.DateStringToDateTime(fullRecoverTimeLocal);
		_currentLifeCount = this._GetCurrentLifeWithFullRecoverTime();
		this.SetRecoverTime();
		SaveData();
	}

	/// <summary>
	/// Example: a full-recovery time 1500 seconds from now gives ceil(1500 / 600) = 3 missing, so 3
	/// lives. At or after that time the result is 6.
	/// </summary>
	private int _GetCurrentLifeWithFullRecoverTime() {

		long fullRecoverToUnixtime = DateUtil.DateTimeToUnixTime(_fullRecoveryTime);

		DateTime now = SingletonMonoBehaviour<AppDirector>.Instance.GetCurrentDateTime();
		long currentUnixTime = DateUtil.DateTimeToUnixTime(now);

		int resultCount = 0;
		double diff = fullRecoverToUnixtime - currentUnixTime;
		if(diff <= 0) {
			resultCount = LIFE_COUNT_MAX;
		}
		else {
			resultCount = LIFE_COUNT_MAX - (int)Math.Ceiling(diff / RECOVER_TIME_FOR_ONE);
		}
		return(resultCount);
	}

	public void SaveData()
	{
		// Written in the format that Setup parses back with DateStringToDateTime.
		string dateTimeStr = DateUtil.DateTimeToDateString(_fullRecoveryTime, "yyyy-MM-dd HH:mm:ss");
		PlayerPrefs.SetString("__LifeRepositories__full_recover_time__", dateTimeStr);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Only raises the count, never lowers it, so lives consumed are not undone by recomputation.
	/// </summary>
	public void Update()
	{
		int currenLife = _GetCurrentLifeWithFullRecoverTime();

		if(_currentLifeCount < currenLife) {
			this.NotifyAddLife( currenLife - _currentLifeCount );
		}
	}

	public void NotifyAddLife(int count) {
		_currentLifeCount += count;
		if (_currentLifeCount > LIFE_COUNT_MAX) {
			_currentLifeCount = LIFE_COUNT_MAX;
		}

		this.SetRecoverTime();
	}

	
	public void ConsumeLifeCount()
	{
		this.ConsumeLifeCounts(1);
	}

	public void ConsumeLifeCounts(int consumeCount)
	{
		_currentLifeCount -= consumeCount;
		if (_currentLifeCount < 0)
		{
			_currentLifeCount = 0;
		}

		this.SetRecoverTime();
	}

	/// <summary>
	/// Below the maximum with no recovery pending, the time becomes now plus 600 seconds per
	/// missing life; with 4 lives that is now + 1200. Otherwise it computes newCount = current +
	/// ceil(spentTimeInt / 600) and moves the existing time by 600 seconds per life between
	/// newCount and 6. For example, with 3 lives and spentTimeInt 900, newCount is 5 and the time
	/// moves 600 seconds later. At the maximum it resets to the epoch. Every path saves.
	/// </summary>
	private void SetRecoverTime()
	{
		if(_currentLifeCount < LIFE_COUNT_MAX)
		{
			int numFewer = LIFE_COUNT_MAX - _currentLifeCount; // 足りない数.
			DateTime now = SingletonMonoBehaviour<AppDirector>.Instance.GetCurrentDateTime();


			// An exact match with the epoch means no recovery has been scheduled.
			if(_fullRecoveryTime.CompareTo(DateUtil.UNIX_EPOCH) == 0)
			{
				DateTime returnTime = now.AddSeconds(RECOVER_TIME_FOR_ONE * numFewer);
				_fullRecoveryTime = returnTime;
			}
			else
			{
				// 現在時刻からは何秒経ったか.
				double spentTime = DateUtil.GetDiffSeconds(now, _fullRecoveryTime, false);
				int spentTimeInt = (int)spentTime;

				int newCount = _currentLifeCount + (int)Math.Ceiling((double)spentTimeInt / ((double)RECOVER_TIME_FOR_ONE));
				// 全回復になるまで残り何秒かかるか.
				if (LIFE_COUNT_MAX > newCount) {
					_fullRecoveryTime = _fullRecoveryTime.AddSeconds(RECOVER_TIME_FOR_ONE * (LIFE_COUNT_MAX - newCount));
				}
				// すでに全回復している時は、回復完了時刻を現在時刻にしてあげる.
				else {
					_fullRecoveryTime = _fullRecoveryTime.AddSeconds(-(RECOVER_TIME_FOR_ONE * (newCount - LIFE_COUNT_MAX)));
				}
			}
		}
		else
		{
			_fullRecoveryTime = DateUtil.GetDefaultUnixEpoch();
		}
		this.SaveData();
	}
	
	public int GetMaxLifeCount()
	{
		return LIFE_COUNT_MAX;
	}

	public int GetAvailableLifeCount()
	{
		return(_currentLifeCount);
	}
	
	/// <summary>
	/// Negative differences are clamped to 0, so a time already passed reads as full.
	/// </summary>
	public int GetSecondsToFull()
	{
		int remainingSeconds = (int)DateUtil.GetDiffSeconds(SingletonMonoBehaviour<AppDirector>.Instance.GetCurrentDateTime(), _fullRecoveryTime, false);

		if (remainingSeconds < 0)
		{
			remainingSeconds = 0;
		}

		return remainingSeconds;
	}

	/// <summary>
	/// Remainder of the time to full: 1500 seconds to full gives 300; an exact multiple such as
	/// 1200 gives 0.
	/// </summary>
	public int GetSecondsToNext()
	{
		return this.GetSecondsToFull() % RECOVER_TIME_FOR_ONE;
	}
}
