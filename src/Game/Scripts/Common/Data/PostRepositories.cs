/*
 * Keeps the player's mailbox posts in a singleton list keyed by the pair (id, present_id). It also
 * tracks which posts were received, in a JSON list saved in PlayerPrefs under
 * "POST_RECEIVED_DATA", where each entry's key is id + "_" + present_id. SetPostMasterWithJsonData
 * merges a server array into the list, drops posts the server no longer sends, and then sets
 * receiveFlg from the saved history. Receive and ReceiveById mark a post received both in memory
 * and in that history. RestoreRecievedPostDataWithJsonData overwrites the history wholesale.
 */
using UnityEngine;
using System; 
using System.Collections.Generic;
using System.Text;
using System.Linq;
using LitJson;

namespace Game.Scripts.Common.Data
{
public class PostRepositories : Singleton<PostRepositories>
{		
    public const string PRIMARY_KEY = "FinalAcquisitionId";
    private List<PostData> _posts;
    private SpecialPresentData _specialPresent;
	public PostRepositories()
	{
		this._posts = new List<PostData>();
        this._specialPresent = new SpecialPresentData();
	}

    /// <summary>
    /// Adds only posts whose (id, present_id) pair is not held yet; a post that already exists is
    /// kept as it is and is not refreshed from the new data. Both passes compare every incoming
    /// element with every stored post.
    /// </summary>
    public void SetPostMasterWithJsonData(JsonData data)
	{		
		int count = data.Count;
        for (int i = 0; i < count; i++)
		{		
			bool exist = false;
			int count2 = _posts.Count;
			for (int j = 0; j < count2; j++)
			{
				if (int.Parse((string)data[i]["id"]) == _posts[j].id && int.Parse((string)data[i]["present_id"]) == _posts[j].present_id)
				{
					exist = true;
					break;
				}
			}
			
			if (exist == false)
			{
				PostData postData = new PostData();
				postData.SetData(data[i]);
				this._posts.Add(postData);
			}
		}
		
		// Jsonに無いものを破棄する
        for (int j = 0; j < this._posts.Count; j++)
        {		
            bool exist = false;
            for (int i = 0; i < count; i++)
            {
                if (int.Parse((string)data[i]["id"]) == _posts[j].id && int.Parse((string)data[i]["present_id"]) == _posts[j].present_id)
                {
                    exist = true;
                    break;
                }
            }

            if (exist == false)
            {
                this._posts.Remove(this._posts[j]);
                // Stepping j back after Remove makes the loop revisit slot j, so the element that
                // shifted into it is not skipped.
                j--;
            }
        }

        // If the history parses to null, receiveFlg is left untouched. Otherwise each post is
        // reset to 0 and set to 1 only when its key is in the history; for example, post 5 with
        // present 2 looks for "5_2".
        string __getReceivedData = PlayerPrefs.GetString("POST_RECEIVED_DATA", string.Empty);
        List<PostReceive> __pr = JsonMapper.ToObject<List<PostReceive>>(__getReceivedData);
        if (__pr != null)
        {
            for (int i = 0; i < this._posts.Count; i++)
            {
                this._posts[i].receiveFlg = 0;
                for (int j = 0; j < __pr.Count; j++)
                {
                    if(__pr[j].present_id == _posts[i].id + "_" + _posts[i].present_id)
                    {
                        this._posts[i].receiveFlg = 1;
                        break;
                    }
                }
            }
        }
    }

    public List<PostData> GetPostMasterWithJsonData()
    {
        return this._posts;
    }

    public void SetSpecialPresentMasterWithJsonData(string csv)
    {
        this._specialPresent.SetData(csv);
    }

    /// <summary>
    /// Replaces the stored post that has the same (id, present_id) with the given object. Nothing
    /// is added when no post matches.
    /// </summary>
    public void Save(PostData data)
    {
        for(int i = this._posts.Count, j = 0;j < i;j++)
        {
            if (data.id == this._posts[j].id && data.present_id == this._posts[j].present_id)
            {
                this._posts[j] = data;
                break;
            }
        }
    }

    // !!! Action1 受け取ったポストが表示され続けてしまう対応
    // レスポンスで受け取るのではなく、こちらで勝手に受取扱いにする
    public void Receive(PostData data)
    {
        // クライアントで持っている受け取り済みレコードに受け取ったものを記録
        for (int i = this._posts.Count, j = 0; j < i; j++)
        {
            if (data.id == this._posts[j].id && data.present_id == this._posts[j].present_id)
            {
                this._posts[j].receiveFlg = 1;
                break;
            }
        }
        // Rewrites the saved history in full. An existing entry with the same key is replaced by a
        // fresh received entry; otherwise a new one is appended, so receiving the same post again
        // adds no second entry.
        string __getReceivedData = PlayerPrefs.GetString("POST_RECEIVED_DATA", string.Empty);
        List<PostReceive> __pr = JsonMapper.ToObject<List<PostReceive>>(__getReceivedData);
        if(__pr == null)
        {
            __pr = new List<PostReceive>();
        }

        bool __isAdd = true;
        for(int i = 0; i < __pr.Count; i++)
        {
            if(__pr[i].present_id == data.id + "_" + data.present_id)
            {
                __pr[i] = new PostReceive();
                __pr[i].present_id = data.id + "_" + data.present_id;
                __pr[i].received = 1;
                __isAdd = false;
                break;
            }
        }

        // ローカルで管理している受け取り履歴データに受け取ったポストのIDを記録する
        if(__isAdd == true)
        {
            __pr.Add(new PostReceive());
            __pr[__pr.Count - 1].present_id = data.id + "_" + data.present_id;
            __pr[__pr.Count - 1].received = 1;
        }

        string _temJson = JsonMapper.ToJson(__pr);
        PlayerPrefs.SetString("POST_RECEIVED_DATA", _temJson);
    }

    // 主キー(id,present_id)で受け取り済みを記録する
	public void ReceiveById(int postId, int presentId)
	{
        // クライアントで持っている受け取り済みレコードに受け取ったものを記録
        for (int i = this._posts.Count, j = 0; j < i; j++)
        {
            // As in Receive, the history below is updated even when no post in the list matches
            // the pair.
            if ((postId == this._posts[j].id) && (presentId == this._posts[j].present_id))
            {
                this._posts[j].receiveFlg = 1;
                break;
            }
        }
        string __getReceivedData = PlayerPrefs.GetString("POST_RECEIVED_DATA", string.Empty);
        List<PostReceive> __pr = JsonMapper.ToObject<List<PostReceive>>(__getReceivedData);
        if(__pr == null)
        {
            __pr = new List<PostReceive>();
        }

        bool __isAdd = true;
        for(int i = 0; i < __pr.Count; i++)
        {
            string key = postId + "_" + presentId;
            if(__pr[i].present_id == key)
            {
                __pr[i] = new PostReceive();
                __pr[i].present_id = key;
                __pr[i].received = 1;
                __isAdd = false;
                break;
            }
        }

        // ローカルで管理している受け取り履歴データに受け取ったポストのIDを記録する
        if(__isAdd == true)
        {
			PostReceive post = new PostReceive();
			post.present_id = postId +"_"+ presentId;
			post.received = 1;
            __pr.Add(post);
        }

        string _temJson = JsonMapper.ToJson(__pr);
        PlayerPrefs.SetString("POST_RECEIVED_DATA", _temJson);
	}

    /// <summary>
    /// ポストの内容をAPIで投げて貰う分をローカルに持たせる
    /// </summary>
    public void GetPostData(Action<List<PostDialog.PostInformation>> callback)
    {
        // Loads the JSON from a Resources text asset and invokes callback synchronously, before
        // this method returns.
        string _text = null;
        TextAsset __textAsset = (TextAsset)Resources.Load("Tests/Map/TestPostData", typeof(TextAsset));
        _text = __textAsset.text;
        __textAsset = null;

        List<PostDialog.PostInformation> __postData = JsonMapper.ToObject<List<PostDialog.PostInformation>>(_text);
        callback(__postData);
    }

    /// <summary>
    /// Drops the post list but leaves the saved receive history in PlayerPrefs untouched.
    /// </summary>
    public void ResetPostData()
    {
        _posts = new List<PostData>();
    }

    /// <summary>
    /// Counts the posts whose receiveFlg is 0 and skips null entries. For example, three posts
    /// flagged 0, 1 and 0 give 2.
    /// </summary>
    public int GetNoRecievePostCount()
    {
        int __count = 0;
        for (int i = this._posts.Count, j = 0; j < i; j++)
        {
            if (this._posts[j] == null) continue;
            if (this._posts[j].receiveFlg == 0)
            {
                __count++;
            }
        }
        return __count;
    }

    /// <summary>
    /// Replaces the saved history with the server's copy. data must be an object or an array, and
    /// each element needs a string present_id and an int received, which is cast directly rather
    /// than parsed.
    /// </summary>
    public void RestoreRecievedPostDataWithJsonData(JsonData data)
    {
        if (data == null) return;
        if (data.IsObject == false && data.IsArray == false) return;

        List<PostReceive> __pr = new List<PostReceive>();
        int _cnt = data.Count;
        for(int i = 0; i < _cnt; i++ )
        {
            PostReceive __rec = new PostReceive();
            __rec.present_id = (string)data[i]["present_id"];
            __rec.received = (int)data[i]["received"];
            __pr.Add(__rec);
        }
        string _temJson = JsonMapper.ToJson(__pr);
        PlayerPrefs.SetString("POST_RECEIVED_DATA", _temJson);
    }
}
}
