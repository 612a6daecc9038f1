/*
 * Fetches the current time from the app server's GetNowTime API in a coroutine. It reports the
 * time to an optional callback as six integers, together with a Success or Failure result.
 */
using System.Collections;
using UnityEngine;

public class NTPClient : SingletonMonoBehaviour<NTPClient>
{
	public enum NTPClientResult
	{
		Success,
		Failure
	}

	public delegate void ResultCallback(NTPClient.NTPClientResult result, int yy, int mm, int dd, int hour, int minute, int sec);

	public static string Url_TimeServer = Game.Scripts.Common.Global.URL.API_URL + "?mode=GetNowTime";

	private NTPClient.ResultCallback _delegateFunc;

	public void GetTime(NTPClient.ResultCallback delegateFunc)
	{
		base.StartCoroutine(this.connectServer(NTPClient.Url_TimeServer, delegateFunc));
	}

	private IEnumerator connectServer(string url, NTPClient.ResultCallback delegateFunc)
	{
		WWW www = new WWW(url);
		// Waits at most 10 seconds of Time.time, which follows the game's time scale; a request
		// still unfinished after that is treated as a failure.
		yield return base.StartCoroutine(this.ResponceCheckForTimeOutWWW(www, 10f));
		if (!www.isDone)
		{
			if (delegateFunc != null)
			{
				delegateFunc(NTPClient.NTPClientResult.Failure, 0, 0, 0, 0, 0, 0);
			}
			www.Dispose();
			yield break;
		}
		if (www.error == null)
		{
			Debug.LogError("www.error == null:" + www.text);
			if (www.text.Length > 0)
			{
				// The body is read by fixed positions: characters 0-3 are the year, 4-5 the month,
				// 6-7 the day, 8-9 the hour, 10-11 the minute and 12-13 the second. A non-empty
				// body shorter than 14 characters, or one containing non-digits, throws here and
				// ends the coroutine without a callback.
				int yy = int.Parse(www.text.Substring(0, 4));
				int mm = int.Parse(www.text.Substring(4, 2));
				int dd = int.Parse(www.text.Substring(6, 2));
				int hour = int.Parse(www.text.Substring(8, 2));
				int minute = int.Parse(www.text.Substring(10, 2));
				int sec = int.Parse(www.text.Substring(12, 2));
				if (delegateFunc != null)
				{
					delegateFunc(NTPClient.NTPClientResult.Success, yy, mm, dd, hour, minute, sec);
				}
			}
			else if (delegateFunc != null)
			{
				delegateFunc(NTPClient.NTPClientResult.Failure, 0, 0, 0, 0, 0, 0);
			}
		}
		else
		{
			Debug.LogError("www.error != null");
			if (delegateFunc != null)
			{
				delegateFunc(NTPClient.NTPClientResult.Failure, 0, 0, 0, 0, 0, 0);
			}
		}
		www.Dispose();
	}

	private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout)
	{
		float requestTime = Time.time;
		while (!www.isDone)
		{
			if (Time.time - requestTime >= timeout)
			{
				break;
			}
			yield return null;
		}
		// One more frame is yielded after the loop ends, whether it ended by completion or by
		// timeout.
		yield return null;
	}
}
