/*
 * Fetches a version string over HTTP once, when Unity calls Start, and exposes the outcome through
 * GetStatus and GetVersion for other code to poll. The status starts as IN_CONNECTING while the
 * request coroutine waits on a second coroutine that gives up after 10 seconds. It ends in ERROR
 * on timeout, an HTTP error, or a null or empty body, and in SUCCESS with the body text otherwise.
 * The version stays empty unless the request succeeds.
 */
using System.Collections;
using UnityEngine;

public class VersionRepositories : MonoBehaviour
{
    private const string CONNECT_URL = "http://app.versioncheck.example/version.txt";

    public enum CurrentStatus
    {
        IN_CONNECTING = 0,
        ERROR,
        SUCCESS
    }

    private CurrentStatus _currentStatus;
    private string _versionString;



    public CurrentStatus GetStatus()
    {
        return this._currentStatus;
    }

    public string GetVersion()
    {
        return this._versionString;
    }

    void Start()
    {
        this._versionString = string.Empty;
        this._currentStatus = CurrentStatus.IN_CONNECTING;

        this.StartWWW();
    }

    private void StartWWW()
    {
        this.StartCoroutine(this.PostId(CONNECT_URL, null));
    }

    private IEnumerator PostId(string url, WWWForm wwwForm)
    {
        WWW www = null;

        if (wwwForm != null)
        {
            www = new WWW(url, wwwForm);
        }
        else
        {
            www = new WWW(url);
        }

        // After this wait, isDone is what separates a finished request from a timed-out one.
        yield return this.StartCoroutine(this.ResponceCheckForTimeOutWWW(www, 10.0f));

        if (!www.isDone)
        { // 通信中にタイムアウト
            this._currentStatus = CurrentStatus.ERROR;
            www.Dispose();
            yield break;
        }

        else if (www.error != null)
        { // 失敗 (404 not foundなど)

            this._currentStatus = CurrentStatus.ERROR;
        }
        else
        {   // 成功
            if (www.text == null)
            {
                this._currentStatus = CurrentStatus.ERROR;
            }
            else
            {
                // An empty body is treated as an error.
                if (www.text.Length > 0)
                {
                    this._versionString = www.text;
                    this._currentStatus = CurrentStatus.SUCCESS;
                }
                else
                {
                    this._currentStatus = CurrentStatus.ERROR;
                }
            }
        }

        www.Dispose();
    }

    private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout)
    {
        // Time.time is scaled game time, so the 10-second limit does not advance while
        // Time.timeScale is 0.
        float requestTime = Time.time;

        while (!www.isDone)
        {
            if (Time.time - requestTime < timeout)
            {
                yield return null;
            }
            else
            {
                // Sets ERROR here too, but the caller's isDone check is what ends the request.
                this._currentStatus = CurrentStatus.ERROR;
                break;
            }
        }

        yield return null;

    }

    void Update()
    {

    }

}
