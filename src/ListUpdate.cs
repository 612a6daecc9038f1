/*
 * Trigger that asks a RankingList to refresh when a drag-scroll collider reaches it. SetUp links
 * the two both ways. throwNextEventFlg picks when the update fires: on enter, after which this
 * object deactivates, or on exit, where it stays active.
 */
using UnityEngine;
using Game.Scripts.Common.Data;

public class ListUpdate : Framework.Base.MonoBehaviourBase {
	
	RankingList rankingList;

	bool throwNextEventFlg;

	public void SetUp(RankingList list)
	{
		rankingList = list;
		rankingList.SetListUpdate (this);
	}

	public void ThrowNextEvent(bool flg)
	{
		throwNextEventFlg = flg;
	}

	public void OnTriggerEnter(Collider other)
	{
		if (throwNextEventFlg)
			return;

		if (other.name == "PlayerDragScroll") {
			if(rankingList){
				rankingList.UpdatePlayerList();
				gameObject.SetActive (false);
			}
		}else if (other.name == "FriendDragScroll") {
			if(rankingList){
				rankingList.UpdateFriendList();
				gameObject.SetActive (false);
			}
		}
	}

	public void OnTriggerExit(Collider other)
	{
		if (!throwNextEventFlg)
			return;

		if (other.name == "PlayerDragScroll") {
			if(rankingList){
				rankingList.UpdatePlayerList();
			}
		}else if (other.name == "FriendDragScroll") {
			if(rankingList){
				rankingList.UpdateFriendList();
			}
		}
	}
}
