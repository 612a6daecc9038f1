/*
 * Shows a single present-box entry: its title, its explanation text and up to ten item rewards,
 * with a Receive and a Back button. Init caches the lists and the ten PostItemNN slots, wires both
 * buttons to OnClickEvent and deactivates the panel. SetUp then reactivates it, fills the labels
 * and slots from a PostData, and configures the item scroll view. Receive hands the explanation
 * text to the detail callback and Back passes an empty string to the close callback; neither hides
 * the panel itself. Drags on either scroll view call AppDirector.ResetTimeForLeaveVoice.
 */
using UnityEngine;
using Game.Scripts.Common;
using Game.Scripts.Common.Global;
using Framework.Action;
using Framework.Base;
using System;
using LitJson;
using Game.Scripts.Common.Data;

public class PostDetial : MonoBehaviourBase
{
    public delegate void CallBack(string str);

    GameObject itemList;
    GameObject textList;
    GameObject itemScrollBar;
    GameObject textScrollBar;
    GameObject leftArrowObj;
    GameObject rightArrowObj;

    CallBack detialCallBack;
    CallBack closeCallBack;
    PostData postData;
    Transform[] items;
    UILabel itemLabel;
    UILabel titleLabel;
    /// <summary>
    /// Explanation text with escaped newlines converted; kept so Receive can pass it on.
    /// </summary>
    string itemGetText = string.Empty;
    
    public void Init()
    {
        itemList = transform.Find("ItemList").transform.Find("List").gameObject;

        textList = transform.Find("TextList").transform.Find("List").gameObject;

        itemLabel = textList.GetComponentInChildren<UILabel>();

        titleLabel = transform.Find("Label").GetComponentInChildren<UILabel>();
        
        // Exactly ten slots, PostItem01 to PostItem10, pairing with the ten presentType fields; (i
        // + 1).ToString("00") gives "01" for i = 0 and "10" for i = 9.
        items = new Transform[10];
        for(int i=0; i<10; i++)
        {
            items[i] = itemList.transform.Find("PostItem" + (i + 1).ToString("00")).transform;
            items[i].gameObject.SetActive(false);
        }
        
        // The delegate's single parameter is set to the button object, so OnClickEvent can branch
        // on its name.
        var onClick = new EventDelegate(this, "OnClickEvent");
        EventDelegate.Parameter param = onClick.parameters[0];
        param.obj = transform.Find("ReceiveBtn").gameObject;
        transform.Find("ReceiveBtn").GetComponent<UIEventTrigger>().onClick.Add(onClick);

        leftArrowObj = transform.Find("LeftArrow").gameObject;
        rightArrowObj = transform.Find("RightArrow").gameObject;

        var onClick2 = new EventDelegate(this, "OnClickEvent");
        EventDelegate.Parameter param2 = onClick2.parameters[0];
        param2.obj = transform.Find("BackBtn").gameObject;
        transform.Find("BackBtn").GetComponent<UIEventTrigger>().onClick.Add(onClick2);

        // Starts inactive; SetUp reactivates it through Hidden(true).
        gameObject.SetActive(false);
    }
    
    public void SetUp(PostData data, CallBack callBack, CallBack closeCallBack)
    {
        this.detialCallBack = callBack;
        this.closeCallBack = closeCallBack;

        // Activates the panel before the labels are filled; the move back to the origin happens
        // 0.5 s later.
        Hidden(true);

        this.postData = data;

        titleLabel.text = postData.text;
        // Turns the two-character sequence backslash followed by n into a real line break, so
        // "A\\nB" in the data shows on two lines.
        itemGetText = postData.explain.Replace("\\n", "\n");
        itemLabel.text = itemGetText;

        titleLabel.MakePixelPerfect();
        itemLabel.MakePixelPerfect();

        // Counts only the slots that end up shown; the count decides the arrows and the scrolling
        // mode below.
        int itemCount = 0;
        
        // A slot is shown only when its type is non-empty and contains no "CHARA_"; a null type
        // passes the first check and throws at IndexOf. Slots keep fixed positions, so if only
        // types 1 and 3 qualify, slot 2 stays inactive between them.
        if(postData.presentType1 != string.Empty && postData.presentType1.IndexOf("CHARA_") == -1)
        {
            items[0].gameObject.SetActive(true);
            UISprite icon = items[0].GetComponentInChildren<UISprite>();
            // Types missing from GetItemSprite get an empty sprite name, yet the slot is still
            // shown with its count.
            icon.spriteName = GetItemSprite(postData.presentType1);
            icon.MakePixelPerfect();
            UILabel label = items[0].GetComponentInChildren<UILabel>();
            // A count of 3 shows as ×3.
            label.text = "×" + postData.presentCount1.ToString();
            itemCount++;
        }
        else
        {
            // Set explicitly on every SetUp because the panel is reused across entries.
            items[0].gameObject.SetActive(false);
        }
                
        // Slots 2 to 10 follow the same rule, each tied to its own presentTypeN and presentCountN.
        if(postData.presentType2 != string.Empty && postData.presentType2.IndexOf("CHARA_") == -1)
        {
            items[1].gameObject.SetActive(true);
            UISprite icon = items[1].GetComponentInChildren<UISprite>();
            icon.spriteName = GetItemSprite(postData.presentType2);
            icon.MakePixelPerfect();
            UILabel label = items[1].GetComponentInChildren<UILabel>();
            label.text = "×" + postData.presentCount2.ToString();
            itemCount++;
        }
        else
        {
            items[1].gameObject.SetActive(false);
        }
                
        if(postData.presentType3 != string.Empty && postData.presentType3.IndexOf("CHARA_") == -1)
        {
            items[2].gameObject.SetActive(true);
            UISprite icon = items[2].GetComponentInChildren<UISprite>();
            icon.spriteName = GetItemSprite(postData.presentType3);
            icon.MakePixelPerfect();
            UILabel label = items[2].GetComponentInChildren<UILabel>();
            label.text = "×" + postData.presentCount3.ToString();
            itemCount++;
        }
        else
        {
            items[2].gameObject.SetActive(false);
        }
                
        if(postData.presentType4 != string.Empty && postData.presentType4.IndexOf("CHARA_") == -1)
        {
            items[3].gameObject.SetActive(true);
            UISprite icon = items[3].GetComponentInChildren<UISprite>();
            icon.spriteName = GetItemSprite(postData.presentType4);
            icon.MakePixelPerfect();
            UILabel label = items[3].GetComponentInChildren<UILabel>();
            label.text = "×" + postData.presentCount4.ToString();
            itemCount++;
        }
        else
        {
            items[3].gameObject.SetActive(false);
        }
                
        if(postData.presentType5 != string.Empty && postData.presentType5.IndexOf("CHARA_") == -1)
        {
            items[4].gameObject.SetActive(true);
            UISprite icon = items[4].GetComponentInChildren<UISprite>();
            icon.spriteName = GetItemSprite(postData.presentType5);
            icon.MakePixelPerfect();
            UILabel label = items[4].GetComponentInChildren<UILabel>();
            label.text = "×" + postData.presentCount5.ToString();
            itemCount++;
        }
        else
        {
            items[4].gameObject.SetActive(false);
        }
                
        if(postData.presentType6 != string.Empty && postData.presentType6.IndexOf("CHARA_") == -1)
        {
            items[5].gameObject.SetActive(true);
            UISprite icon = items[5].GetComponentInChildren<UISprite>();
            icon.spriteName = GetItemSprite(postData.presentType6);
            icon.MakePixelPerfect();
            UILabel label = items[5].GetComponentInChildren<UILabel>();
            label.text = "×" + postData.presentCount6.ToString();
            itemCount++;
        }
        else
        {
            items[5].gameObject.SetActive(false);
        }
                
        if(postData.presentType7 != string.Empty && postData.presentType7.IndexOf("CHARA_") == -1)
        {
            items[6].gameObject.SetActive(true);
            UISprite icon = items[6].GetComponentInChildren<UISprite>();
            icon.spriteName = GetItemSprite(postData.presentType7);
            icon.MakePixelPerfect();
            UILabel label = items[6].GetComponentInChildren<UILabel>();
            label.text = "×" + postData.presentCount7.ToString();
            itemCount++;
        }
        else
        {
            items[6].gameObject.SetActive(false);
        }
                
        if(postData.presentType8 != string.Empty && postData.presentType8.IndexOf("CHARA_") == -1)
        {
            items[7].gameObject.SetActive(true);
            UISprite icon = items[7].GetComponentInChildren<UISprite>();
            icon.spriteName = GetItemSprite(postData.presentType8);
            icon.MakePixelPerfect();
            UILabel label = items[7].GetComponentInChildren<UILabel>();
            label.text = "×" + postData.presentCount8.ToString();
            itemCount++;
        }
        else
        {
            items[7].gameObject.SetActive(false);
        }
                
        if(postData.presentType9 != string.Empty && postData.presentType9.IndexOf("CHARA_") == -1)
        {
            items[8].gameObject.SetActive(true);
            UISprite icon = items[8].GetComponentInChildren<UISprite>();
            icon.spriteName = GetItemSprite(postData.presentType9);
            icon.MakePixelPerfect();
            UILabel label = items[8].GetComponentInChildren<UILabel>();
            label.text = "×" + postData.presentCount9.ToString();
            itemCount++;
        }
        else
        {
            items[8].gameObject.SetActive(false);
        }
                
        if(postData.presentType10 != string.Empty && postData.presentType10.IndexOf("CHARA_") == -1)
        {
            items[9].gameObject.SetActive(true);
            UISprite icon = items[9].GetComponentInChildren<UISprite>();
            icon.spriteName = GetItemSprite(postData.presentType10);
            icon.MakePixelPerfect();
            UILabel label = items[9].GetComponentInChildren<UILabel>();
            label.text = "×" + postData.presentCount10.ToString();
            itemCount++;
        }
        else
        {
            items[9].gameObject.SetActive(false);
        }

        // The text view only receives the drag handlers; its position is not reset here.
        var itemScrollView = itemList.GetComponent<UIScrollView>();
        var textScrollView = textList.GetComponent<UIScrollView>();

        // With five or more shown items, both arrows appear, centring is turned off and the
        // content pivots left so the row can scroll. With four or fewer, the arrows hide and the
        // row is centred.
        if (itemCount > 4) {
            leftArrowObj.SetActive(true);
            rightArrowObj.SetActive(true);

            itemScrollView.enabled = true;

            // UICenterOnChildの設定
            UICenterOnChild center = itemList.GetComponentInChildren<UICenterOnChild>();
            // Centring is turned off so the long row scrolls freely from its left edge.
            center.enabled = false;
            UIScrollView scroll = itemList.GetComponentInChildren<UIScrollView>();
            scroll.contentPivot = UIWidget.Pivot.Left;

            // 表示位置の再計算            
            CustomAction.Instance.CallWaitForSeconds(0.1f, () => {
                scroll.ResetPosition();
                itemScrollView.enabled = true;
            });
            
        } else {
            leftArrowObj.SetActive(false);
            rightArrowObj.SetActive(false);

            itemScrollView.enabled = true;

            // UICenterOnChildの設定
            UICenterOnChild center = itemList.GetComponentInChildren<UICenterOnChild>();
            center.enabled = true;
            UIScrollView scroll = itemList.GetComponentInChildren<UIScrollView>();
            scroll.contentPivot = UIWidget.Pivot.Center;

            // 表示位置の再計算         
            CustomAction.Instance.CallWaitForSeconds(0.1f, () => {   
                scroll.ResetPosition();
                itemScrollView.enabled = false;
            });
        }

        // ドラッグ時のオペレーションを入れておく

        
        itemScrollView.onDragStarted = new UIScrollView.OnDragNotification(_OnDragNotification);
        // These assignments replace any earlier handler rather than adding one, so repeated SetUp
        // calls do not stack them.
        itemScrollView.onDragFinished = new UIScrollView.OnDragNotification(_OnDragNotification);
        itemScrollView.onMomentumMove = new UIScrollView.OnDragNotification(_OnDragNotification);
        textScrollView.onDragStarted = new UIScrollView.OnDragNotification(_OnDragNotification);
        textScrollView.onDragFinished = new UIScrollView.OnDragNotification(_OnDragNotification);
        textScrollView.onMomentumMove = new UIScrollView.OnDragNotification(_OnDragNotification);
        
    }

    void _OnDragNotification()
    {
        AppDirector.Instance.ResetTimeForLeaveVoice();
    }
    
    /// <summary>
    /// Unlike the other detail panels, this one also deactivates the object when hiding. Showing
    /// activates it at once but moves it to the origin only after 0.5 s, with no version check, so
    /// a hide within that window still has its position reset by the timer while the object stays
    /// inactive.
    /// </summary>
    public void Hidden(bool flag) {
        gameObject.SetActive(flag);
        if (flag) {
            CustomAction.Instance.CallWaitForSeconds(0.5f, () => {
                transform.localPosition = new Vector3(0, 0);
            });
        } else {
            transform.localPosition = new Vector3(10000, 10000);
        }
    }

    /// <summary>
    /// Maps a present type to its item sprite name; any type not listed returns an empty string.
    /// </summary>
    string GetItemSprite(string name)
    {
        string spriteName = string.Empty;

        switch(name)
        {
        case "EXTEND_TIME":
            spriteName += "06_item_time";
            break;
        case "SCORE_POINT_UP":
            spriteName += "06_item_score";
            break;
        case "LIFE":
            spriteName += "06_item_life";
            break;
        case "EXTEND_FEVER_TIME":
            spriteName += "06_item_fever";
            break;
        case "OSHI_POINT_UP":
            spriteName += "06_item_shinai";
            break;
        case "EXPERIENCE_POINT_UP":
            spriteName += "06_item_exp";
            break;
        case "USE_SPECIAL_BLOCK":
            spriteName += "06_item_specialpiece";
            break;
        case "MATSU":
            spriteName += "06_item_matsu";
            break;
        case "TICKET":
            spriteName += "06_item_Ticket";
            break;
        case "TICKET_CHARA":
            spriteName += "06_item_charaTicket";
            break;
        case "TOKKO_POINT_UP_3":
            spriteName += "06_item_eventbonusup3";
            break;
        case "TOKKO_POINT_UP_5":
            spriteName += "06_item_eventbonusup5";
            break;
        }
        return spriteName;
    }
    
    /// <summary>
    /// A null callback makes the pressed button do nothing.
    /// </summary>
    public void OnClickEvent(GameObject obj)
    {
        switch(obj.name)
        {
        case "BackBtn":
            if(closeCallBack != null)
            {
                closeCallBack(string.Empty);
            }
            break;
        case "ReceiveBtn":
            if(detialCallBack != null)
            {
                detialCallBack(itemGetText);
            }
            break;
        }

    }

}
