using System.Collections;
using UnityEngine;

// メンテナンス情報を取得
public class MaintenanceRepositories : MonoBehaviour
{
	// サーバーから配布されているメンテナンス情報テキストURL
	const string CONNECT_URL = "http://status.example/maintenance.txt";

	// ステータス
	public enum CurrentStatus
	{
		// 接続中
		IN_CONNECTING = 0x00,

		// エラー
		ERROR = 0x01,

		// たぶんOK
		SUCCESS = 0x02,
	}

	// 現在の状態
	private CurrentStatus _currentStatus;

	// メンテナンス中かどうか
	private bool _isMaintenance;

	// メンテナンス中除外のユーザーIDリスト
	private ArrayList _userIdList;

	// 初期化
	public MaintenanceRepositories()
	{

	}

	// 状態取得
	public CurrentStatus GetStatus()
	{
		return _currentStatus;
	}

	// メンテナンス中かどうか
	public bool IsMaintenance()
	{
		return _isMaintenance;
	}

	// メンテナンス中除外のユーザーIDリスト
	public ArrayList GetUserIdList()
	{
		return _userIdList;
	}

	// Use this for initialization
	void Start()
	{

	}

	// メンテナンステキスト確認
	public void CheckMaintenance()
	{
		// ステータス初期化
		_currentStatus = CurrentStatus.IN_CONNECTING;
		_isMaintenance = false;
		_userIdList = null;

		StartWWW();
	}

	#region WWW

	// WWW開始
	private void StartWWW()
	{
		// 通信を開始
		StartCoroutine(PostId(CONNECT_URL, null));
	}

	// メンテナンステキスト読み込み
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

		// X秒は、レスポンスがなかったらエラー表示にする
		yield return StartCoroutine(ResponceCheckForTimeOutWWW(www, 5.0f));

		// Still not done here means the 5-second wait in ResponceCheckForTimeOutWWW ran out.
		if (!www.isDone)
		{
			_currentStatus = CurrentStatus.ERROR;
			www.Dispose();
			yield break;
		}

		if (www.error == null)
		{
			if (www.text != null)
			{
				if (www.text.Length > 0)
				{
					// Starts as ERROR and is raised to SUCCESS once the flag reads as a number; a
					// non-numeric flag throws into the empty catch and leaves ERROR.
					_currentStatus = CurrentStatus.ERROR;

					try
					{
						string maintenanceString = www.text;

						// とりあえず改行とか無視して
						maintenanceString = maintenanceString.Replace("\n", string.Empty);
						maintenanceString = maintenanceString.Replace("\r", string.Empty);
						// After spaces and line breaks are removed, the text is read as
						// "flag,id,id,...". Example: "1,\n 100,200" gives the flag 1 and the ids
						// "100" and "200".
						maintenanceString = maintenanceString.Replace(" ", string.Empty);

						string[] stringList = maintenanceString.Split(',');

						// 改行を無くしてるので、０番目と１番目の存在確認
						if (stringList.Length > 0)
						{
							int isMaintenance = int.Parse(stringList[0]);
							_currentStatus = CurrentStatus.SUCCESS;

							// メンテナンス中
							if (isMaintenance == 1)
							{
								_isMaintenance = true;
								// Ids are kept as strings. The list stays null when there is no
								// maintenance, and is empty when no id is let in.
								_userIdList = new ArrayList();

								// ユーザーID取得
								if (stringList.Length > 1)
								{
									int idListCount = stringList.Length - 1;
									for (int i = 0; i < idListCount; i++)
									{
										_userIdList.Add(stringList[i+1]);
									}
								}
							}
						}
					}
					catch
					{

					}
				}
				else
				{
					_currentStatus = CurrentStatus.ERROR;
				}
			}
			else
			{
				_currentStatus = CurrentStatus.ERROR;
			}
		}
		else
		{
			_currentStatus = CurrentStatus.ERROR;
		}

		www.Dispose();
	}

	// WWW接続がタイムアウトした時の対策
	private IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout)
	{
		float requestTime = Time.time;

		while (!www.isDone)
		{
			// Time.time is scaled game time, so pausing or slowing time scale also stretches the
			// timeout.
			if (Time.time - requestTime < timeout)
			{
				yield return null;
			}
			else
			{
				_currentStatus = CurrentStatus.ERROR;
				break;
			}
		}

		yield return null;
	}

	#endregion

	// Update is called once per frame
	void Update()
	{

	}
}
