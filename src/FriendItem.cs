/*
 * Fills one row of a friend list with a friend's thumbnail, nickname and level. It hooks the row's
 * two buttons to the owning FriendListDialog. Each button's click calls the dialog's OnClickEvent
 * by method name, with that button's GameObject as the argument. The dialog then reads this row's
 * FriendInfo back through GetFriendData on the button's parent. Only one button is left active,
 * depending on the list type.
 */
using UnityEngine;
using Game.Scripts.Common.Data;
using Framework.Base;
using Game.Scripts.Common.Objects;
using Game.Scripts.Common;

public class FriendItem : MonoBehaviourBase {
	
	FriendInfo friendInfo;
	OsomatsuThumbnail thumbnail;
	UILabel rankLabel;
	UILabel nameLabel;
	UILabel levelLabel;
	
	public void SetUp(FriendListDialog friend, FriendInfo info,int type){
		friendInfo = info;
		
		// Found by absolute scene path, so the dialog hierarchy must keep this exact path.
		GameObject obj = GameObject.Find("DialogRoot/WindowBase/Camera/ContentRoot");
		// Clipped to the owning dialog's ClipRect so the buttons vanish when scrolled outside the
		// list area.
		this.transform.Find("RemoveBtn").GetComponent<MovieClipBehaviourBase> ().SetCrippingObject(friend.transform.Find("ClipRect").gameObject);
		this.transform.Find("RemoveBtn").GetComponent<MovieClipBehaviourBase> ().SetAlphaSyncObject(obj);
		this.transform.Find("CancelBtn").GetComponent<MovieClipBehaviourBase> ().SetCrippingObject(friend.transform.Find("ClipRect").gameObject);
		this.transform.Find("CancelBtn").GetComponent<MovieClipBehaviourBase> ().SetAlphaSyncObject(obj);
		
		// EventDelegate binds to the method by name. parameters[0] is that method's GameObject
		// argument, which is set to the button so the handler knows which one was pressed.
		EventDelegate MyDelegate = new EventDelegate(friend, "OnClickEvent");
		EventDelegate.Parameter parameter = MyDelegate.parameters[0];
		parameter.obj = this.transform.Find("RemoveBtn").gameObject;
		this.transform.Find("RemoveBtn").GetComponent<UIEventTrigger>().onClick.Add(MyDelegate);
		MyDelegate = new EventDelegate(friend, "OnClickEvent");
		parameter = MyDelegate.parameters[0];
		parameter.obj = this.transform.Find("CancelBtn").gameObject;
		this.transform.Find("CancelBtn").GetComponent<UIEventTrigger>().onClick.Add(MyDelegate);
		
		// Type 1 is used for the petition list and shows only CancelBtn. Any other type, such as
		// the 0 used for friends, shows only RemoveBtn.
		if(type == 1){
			this.transform.Find("RemoveBtn").gameObject.SetActive(false);
		}else{
			this.transform.Find("CancelBtn").gameObject.SetActive(false);
		}
		
		nameLabel = this.transform.Find("NameLabel").GetComponent<UILabel>();
		levelLabel = this.transform.Find("LevelLabel").GetComponent<UILabel>();
		thumbnail = this.transform.Find("Thumbnail").GetComponent<OsomatsuThumbnail>();
		thumbnail.SetCharacterImage (info.characterId, OsomatsuThumbnail.ImageType.THUMBNAIL);
		// Scales the character image to 55% to fit the row.
		thumbnail.SetCharaResize (0.55f);
		nameLabel.text = info.nickname;
		levelLabel.text = info.level.ToString ();
	}
	public FriendInfo GetFriendData(){
		return friendInfo;
	}
}
