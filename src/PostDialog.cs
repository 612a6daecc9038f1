using System;
using System.Collections.Generic;
using Framework.Action;
using Framework.Objects;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using LitJson;
using UnityEngine;

/// <summary>
/// The menu's present box: one row (PostItem) for each friend request received and each present not yet received,
/// and a row that receives every present. A present's row opens its detail (PostDetial), whose receive button takes
/// it; a request's row opens the friend detail to approve or refuse it.
/// </summary>
public class PostDialog : DialogBase
{
	const string RESOURCSE_POSTLISTITEM = "Menu/PostListItem";

	/// <summary>
	/// A post as the local test data lists it (PostRepositories.GetPostData).
	/// </summary>
	public class PostInformation
	{
	}

	GameObject listObj;
	WindowBase windowBase;
	PostDetial postDetial;
	FriendDetial friendDetial;
	Dictionary<GameObject, PostData> posts = new Dictionary<GameObject, PostData>();
	Dictionary<GameObject, FriendInfo> requests = new Dictionary<GameObject, FriendInfo>();
	int hiddenVersion;

	public void Init()
	{
		GameObject window = GameObject.Find("DetialRoot").transform.Find("WindowBase").gameObject;
		windowBase = window.GetComponent<WindowBase>();
		GameObject contentRoot = window.transform.Find("Camera").transform.Find("ContentRoot").gameObject;
		friendDetial = contentRoot.transform.Find("Panel_FriendDetial").gameObject.GetComponent<FriendDetial>();
		if (friendDetial == null) {
			friendDetial = contentRoot.transform.Find("Panel_FriendDetial").gameObject.AddComponent<FriendDetial>();
		}
		friendDetial.Init();
		postDetial = contentRoot.transform.Find("Panel_PostDetial").gameObject.AddComponent<PostDetial>();
		postDetial.Init();
		listObj = transform.Find("Lists").gameObject;

		this.Hidden(false);
	}

	/// <summary>
	/// Fetches the friend requests and the presents, rebuilds the rows, shows the box and then runs the callback.
	/// </summary>
	public void SetUp(Action callback)
	{
		this.Hidden(false);
		foreach (Transform child in listObj.transform) {
			Destroy(child.gameObject);
		}
		posts.Clear();
		requests.Clear();
		API.GetFriendList((result, data) => {
			if (result != API.Result.OK) return;
			API.GetPostList((result2, data2) => {
				if (result2 != API.Result.OK) return;
				_CreateList();
				this.Hidden(true);
				if (callback != null) {
					callback();
				}
			});
		}, API.GetFriendListType.ALL);
	}

	private void _CreateList()
	{
		ResourcseLoader.ClearObject();
		ResourcseLoader.LoadObject(RESOURCSE_POSTLISTITEM, typeof(GameObject));
		foreach (FriendInfo info in Singleton<PlayerRepositories>.Instance.GetApprovalFriendInfoWithJsonData()) {
			PostData data = new PostData();
			data.userId = info.playerId;
			data.from = info.nickname;
			data.text = string.Empty;
			requests[_AddRow(data)] = info;
		}
		foreach (PostData data in Singleton<PostRepositories>.Instance.GetPostMasterWithJsonData()) {
			if (data.receiveFlg == 0) {
				posts[_AddRow(data)] = data;
			}
		}
		// 一括受け取り
		if (posts.Count > 0) {
			_AddRow(null);
		}
		listObj.GetComponent<UIGrid>().enabled = true;
	}

	private GameObject _AddRow(PostData data)
	{
		GameObject obj = ResourcseLoader.InstatiateObject(RESOURCSE_POSTLISTITEM, listObj.transform);
		obj.GetComponent<PostItem>().SetUp(this, data);
		return obj;
	}

	public void Hidden(bool flag)
	{
		int version = ++hiddenVersion;
		if (flag) {
			base.gameObject.SetActive(true);
			Singleton<CustomAction>.Instance.CallWaitForSeconds(0.2f, () => {
				if (version == hiddenVersion) {
					this.transform.localPosition = new Vector3(0f, 0f);
				}
			});
		} else {
			this.transform.localPosition = new Vector3(10000f, 10000f);
		}
	}

	/// <summary>
	/// A row's button: obj is the row.
	/// </summary>
	public void OnClickEvent(GameObject obj)
	{
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
		FriendInfo info;
		if (requests.TryGetValue(obj, out info)) {
			JsonData user = new JsonData();
			user["user_id"] = info.playerId;
			user["nickname"] = info.nickname;
			user["level"] = info.level.ToString();
			user["character_id"] = info.characterId.ToString();
			friendDetial.SetFriendPost(user, this.CloseEvent, this.CloseEvent, () => {
				windowBase.ShowWithFadeUp(0.4f, 1f);
			});
			return;
		}
		PostData post;
		if (!posts.TryGetValue(obj, out post)) return;
		windowBase.ShowWithFadeUp(0.4f, 1f);
		postDetial.SetUp(post, (text) => {
			API.ReceivePost((result, data) => {
				this.CloseEvent(() => {
					postDetial.Hidden(false);
					if (result == API.Result.OK) {
						CommonDialog.Open(DialogType.SIZE_S_OK, text, null);
					}
				});
			}, post);
		}, (text) => {
			windowBase.CloseWithFadeDown(() => {
				postDetial.Hidden(false);
			});
		});
	}

	/// <summary>
	/// The receive-all row: every present listed is received, then the rows are rebuilt.
	/// </summary>
	public void OnClickEventAll(GameObject obj)
	{
		SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
		int rest = posts.Count;
		foreach (PostData post in new List<PostData>(posts.Values)) {
			API.ReceivePost((result, data) => {
				if (--rest == 0) {
					this.SetUp(null);
				}
			}, post);
		}
	}

	/// <summary>
	/// Closes the detail window, runs the detail's own close, and rebuilds the rows.
	/// </summary>
	private void CloseEvent(Action callback)
	{
		windowBase.CloseWithFadeDown(() => {
			if (callback != null) {
				callback();
			}
			this.SetUp(null);
		});
	}
}
