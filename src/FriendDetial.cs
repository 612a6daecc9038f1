/*
 * Drives a friend detail dialog that asks the player to confirm a friend action and then calls the
 * server. One of the three SetFriend methods fills the thumbnail and labels, records the target
 * playerId, the action type and the callbacks, and shows the panel after 0.2 s. OK, Approve or
 * Deny then sends API.ExecFriend. When the reply arrives, the caller's callback receives an action
 * that hides the panel and shows a result message; for approve and deny, the message appears only
 * on success. Init must run first, and isEnded ignores further taps until the panel is shown
 * again.
 */
using UnityEngine;
using Game.Scripts.Common.Global;
using Framework.Action;
using Framework.Base;
using Framework.Objects;
using System;
using LitJson;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Objects;

public class FriendDetial : MonoBehaviourBase
{
    /// <summary>
    /// Selects the confirmation text and the ExecFriend type that OK sends: REQUEST sends REQUEST,
    /// REMOVE sends REMOVE, and any other value (CANCEL or OK) sends CANCEL.
    /// </summary>
    public enum dialogType
    {
        REQUEST = 0,
        REMOVE,
        CANCEL,
        OK
    };

    /// <summary>
    /// The caller receives the dialog's follow-up step (hide and show the result) and decides when,
    /// or whether, to run it.
    /// </summary>
    public delegate void CallBack(System.Action callback);
    
    dialogType type;
    CallBack detialCallBack;
    CallBack cancelCallBack;

    string playerId = string.Empty;
    
    OsomatsuThumbnail thumbnail;
    UILabel rankLabel;
    UILabel nameLabel;
    UILabel levelLabel;
    
    UILabel label;
    GameObject approvalObj;
    GameObject denialObj;
    GameObject okObj;
    GameObject cancelObj;
    GameObject backObj;

    /// <summary>
    /// Set when a server button fires and cleared only in Init and in the delayed show of
    /// Hidden(true), so repeat taps are ignored until the dialog is set up again.
    /// </summary>
    bool isEnded;
    /// <summary>
    /// Incremented by every Hidden call; a delayed show moves the panel only if no other Hidden
    /// call came in between.
    /// </summary>
    int hiddenVersion;

    IdPetitionDialog parent;
    
    public void Init()
    {
        GameObject detial = transform.Find("FriendDetial").gameObject;
        
        nameLabel = detial.transform.Find("NameLabel").GetComponent<UILabel>();
        levelLabel = detial.transform.Find("LevelLabel").GetComponent<UILabel>();
        thumbnail = detial.transform.Find("Thumbnail").GetComponent<OsomatsuThumbnail>();
        
        label = transform.Find("Label").GetComponent<UILabel>();
        approvalObj = transform.Find("ApprovalBtn").gameObject;
        denialObj = transform.Find("DenialBtn").gameObject;
        okObj = transform.Find("OKBtn").gameObject;
        cancelObj = transform.Find("CancelBtn").gameObject;
        backObj = transform.Find("BackBtn").gameObject;

        // イベント情報をセットアップ
        var triggerList = transform.GetComponentsInChildren<UIEventTrigger>();
        foreach(var trigger in triggerList)
        {
            // Each trigger gets its own delegate whose parameter is the trigger's GameObject, so
            // OnClickEvent can branch on that object's name.
            var onClick = new EventDelegate(this, "OnClickEvent");
            EventDelegate.Parameter param = onClick.parameters[0];
            param.obj = trigger.gameObject;

            // Only triggers that have no onClick entries get the handler, so calling Init again
            // adds no duplicates, and triggers already wired elsewhere keep their own handler.
            if(trigger.onClick.Count == 0)
            {
                trigger.onClick.Add(onClick);
            }
        }
        isEnded = false;
    }

    /// <summary>
    /// Shows the confirm-before-request layout with only OK and Cancel visible; no cancel callback
    /// is kept, so Cancel falls back to detialCallBack. character_id goes through int.Parse, which
    /// throws on a non-numeric value.
    /// </summary>
    public void SetFriendPetition(JsonData data, CallBack callback, System.Action onEnter = null) {
        approvalObj.SetActive(false);
        denialObj.SetActive(false);
        okObj.SetActive(true);
        cancelObj.SetActive(true);
        backObj.SetActive(false);
        this.detialCallBack = callback;
        this.cancelCallBack = null;
        thumbnail.SetCharacterImage(
            int.Parse(data["character_id"].ToString()),
            OsomatsuThumbnail.ImageType.THUMBNAIL
        );
        thumbnail.SetCharaResize(0.55f);
        this.playerId = data["user_id"].ToString();
        nameLabel.text = data["nickname"].ToString();
        levelLabel.text = data["level"].ToString();
        this.type = dialogType.REQUEST;
        this.setLabel(string.Empty);
        Hidden(true, onEnter);
    }

    /// <summary>
    /// Shows a received request with Approve, Deny and Back visible; Back uses callback2 when it is
    /// non-null.
    /// </summary>
    public void SetFriendPost(JsonData data, CallBack callback, CallBack callback2, System.Action onEnter = null) {
        approvalObj.SetActive(true);
        denialObj.SetActive(true);
        okObj.SetActive(false);
        cancelObj.SetActive(false);
        backObj.SetActive(true);
        this.detialCallBack = callback;
        this.cancelCallBack = callback2;
        thumbnail.SetCharacterImage(
            int.Parse(data["character_id"].ToString()),
            OsomatsuThumbnail.ImageType.THUMBNAIL
        );
        thumbnail.SetCharaResize(0.55f);
        this.playerId = data["user_id"].ToString();
        nameLabel.text = data["nickname"].ToString();
        levelLabel.text = data["level"].ToString();
        this.type = dialogType.OK;
        this.setLabel(string.Empty);
        Hidden(true, onEnter);
    }

    /// <summary>
    /// The caller picks the type; REMOVE and CANCEL select the remove and withdraw texts and API
    /// calls.
    /// </summary>
    public void SetFriendList(FriendInfo info, dialogType dt, CallBack callback, System.Action onEnter = null) {
        approvalObj.SetActive(false);
        denialObj.SetActive(false);
        okObj.SetActive(true);
        cancelObj.SetActive(true);
        backObj.SetActive(false);
        this.playerId = info.playerId;
        this.detialCallBack = callback;
        this.cancelCallBack = null;
        // This first show is superseded by the later Hidden(true, onEnter), because the version
        // bump makes its delayed move a no-op; its timer still clears isEnded.
        Hidden(true);
        thumbnail.SetCharacterImage(
            info.characterId,
            OsomatsuThumbnail.ImageType.THUMBNAIL
        );
        thumbnail.SetCharaResize(0.55f);
        nameLabel.text = info.nickname;
        levelLabel.text = info.level.ToString();
        this.type = dt;
        this.setLabel(string.Empty);
        Hidden(true, onEnter);
    }
    
    public void Hidden(bool flag, System.Action callback = null) {
        int version = ++hiddenVersion;
        if (flag) {
            // After 0.2 s, isEnded is cleared and the callback runs even when a newer Hidden call
            // has taken over; only the move is skipped.
            CustomAction.Instance.CallWaitForSeconds(0.2f, () => {
                if (version == hiddenVersion) {
                    transform.localPosition = new Vector3(0, 0);
                }
                isEnded = false;
                if(callback != null)
                {
                    callback();
                }
            });
        } else {
            // Hiding is immediate, leaves the object active, and cancels any pending show through
            // the version bump.
            transform.localPosition = new Vector3(10000, 10000);
        }
    }

    public void OnClickEvent(GameObject obj)
    {
        switch(obj.name)
        {
        case "OKBtn":
            if (type == dialogType.REQUEST)
            {
                // Every button that sends a request is guarded by isEnded.
                if(isEnded) return;

                isEnded = true;
                // The reply's reason picks the message: 0 appends the request-sent text to the
                // name, 201 replaces it with the player's own friend-limit text, and any other
                // code uses the other user's limit text.
                API.ExecFriend (delegate (API.Result result, LitJson.JsonData data) {
                    detialCallBack(delegate() {
                        Hidden(false);
                        if(parent != null)
                        {
                            // Runs only when setIdPetitionDialog has supplied a parent.
                            parent.clearFriendIdLabel();
                        }
                            string msg = nameLabel.text.ToString();
                            
                            if ((int)data["reason"] == 0) 
                            {
                                msg += "さんに\nフレンド申請を送りました";
                            }
                            else if ((int)data["reason"] == 201) {
                                msg = "あなたのフレンド数は上限に達しています\nこれ以上申請を行う事はできません";
                            }
                            else {
                                msg += "さんの\nフレンド数が上限に達しています";
                            }
                            CommonDialog.Open(DialogType.SIZE_S_OK,
                                              msg,
                                              null);
                    });
                }, playerId, API.ExecFriendType.REQUEST);
            }
            else if(type == dialogType.REMOVE)
            {
                if(isEnded) return;

                isEnded = true;
                API.ExecFriend (delegate (API.Result result, LitJson.JsonData data) {
                    detialCallBack(delegate() {
                        Hidden(false);
                        string msg = nameLabel.text.ToString();
                        msg = "フレンドを解除しました。";
                        CommonDialog.Open(DialogType.SIZE_S_OK,
                                          msg,
                                          delegate(DialogResult result2) {});
                    });
                }, playerId, API.ExecFriendType.REMOVE);
            }
            else
            {
                if(isEnded) return;

                isEnded = true;
                API.ExecFriend (delegate (API.Result result, LitJson.JsonData data) {
                    detialCallBack(delegate() {
                        Hidden(false);
                        string msg = nameLabel.text.ToString();
                        msg = "フレンド申請を取り消しました。";
                        CommonDialog.Open(DialogType.SIZE_S_OK,
                                          msg,
                                          delegate(DialogResult result2) {});
                    });
                }, playerId, API.ExecFriendType.CANCEL);
            }
            break;
        case "ApprovalBtn":
            if(isEnded) return;

            isEnded = true;
            API.ExecFriend (delegate (API.Result result, LitJson.JsonData data) {
                detialCallBack(delegate() {
                    Hidden(false);
                    string msg = nameLabel.text.ToString();
                    // On failure no dialog opens, but the panel still hides.
                    if (result == API.Result.SUCCESS ) 
                    {
                        if ((int)data["reason"] == 0) 
                        {
                            msg += "さんと\nフレンドになりました。";
                        }
                        else if ((int)data["reason"] == 201) 
                        {
                            msg = "あなたのフレンド数は上限に達しています\nこれ以上承認を行う事はできません";
                        }
                        else 
                        {
                            msg += "さんの\nフレンド数が上限に達しています";
                        }
                        CommonDialog.Open(DialogType.SIZE_S_OK, msg, delegate(DialogResult result2) {});
                    } 
                    else 
                    {
                        msg += string.Empty;
                    }
                });
            }, playerId, API.ExecFriendType.APPROVAL);
            break;
        case "DenialBtn":
            if(isEnded) return;

            isEnded = true;
            API.ExecFriend (delegate (API.Result result, LitJson.JsonData data) {
                detialCallBack(delegate() {
                    Hidden(false);
                        string msg = nameLabel.text.ToString();
                    if (result == API.Result.SUCCESS) 
                    {
                        msg += "さんの\nフレンド申請を拒否しました。";
                        CommonDialog.Open(DialogType.SIZE_S_OK, msg, delegate(DialogResult result2) {});
                    } 
                });
            }, playerId, API.ExecFriendType.REFUSE);
            break;
        case "CancelBtn":
        case "BackBtn":
            // Cancel and Back make no server call. The hide action is passed to cancelCallBack if
            // it is set, otherwise to detialCallBack, and runs at once when neither is set.
            System.Action action = () => 
            {
                Hidden(false);
            };
            if(cancelCallBack != null) 
            {
                cancelCallBack(action);
            }
            else if (detialCallBack != null)
            {
                detialCallBack(action);
            }
            else
            {
                action();
            }
            break;
        }
    }
    
    /// <summary>
    /// The passed text is always replaced by one chosen from type, and any type other than REQUEST,
    /// REMOVE or OK gets the withdraw-request text.
    /// </summary>
    public void setLabel(string label_work) {
        if (type == dialogType.REQUEST) 
        {
            label_work = "このユーザーにフレンド申請を送ります。\n本当によろしいですか？";
        } 
        else if (type == dialogType.REMOVE) 
        {
            label_work = "フレンドを解除します。\n本当によろしいですか？";
        } 
        else if (type == dialogType.OK) 
        {
            label_work = "フレンド申請が届いています。\nフレンドになりますか？";
        } 
        else 
        {
            label_work = "フレンド申請を取り消します。\n本当によろしいですか？";
        }

        label.text = label_work;

        label.MakePixelPerfect();
    }

    /// <summary>
    /// Optional: without it, the request path skips clearing the ID label.
    /// </summary>
    public void setIdPetitionDialog(IdPetitionDialog parent)
    {
        this.parent = parent;
    }
}
