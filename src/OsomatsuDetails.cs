/*
 * Fills the character panel with the player's current character: thumbnail, level, name, skill
 * text, and a second skill line tied to special events. Init caches the child components,
 * SetParamater calls it before reading the repositories, and Hidden toggles the whole object.
 */
using UnityEngine;
using System.Collections.Generic;

using Framework.Base;
using Framework.Utils;
using Game.Scripts.Common;
using Game.Scripts.Common.Base;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Objects;

public class OsomatsuDetails : MonoBehaviourBase {

	private OsomatsuThumbnail       thumbnail;

	private OsomatsuData oshimatsuData;
	private OsomatsuInfo oshimatsuInfo;

	private UILabel levelLabel;
	private UILabel nameLabel;
	private UILabel skillLabel;
	private UILabel skill2Label;

	public override void Start() {
		base.Start();
	}

	public void Init()
	{
		// Each lookup runs only while its field is unset. Unity's bool conversion treats destroyed
		// components as unset too, so repeated Init calls only fill gaps.
		if(!thumbnail)
			thumbnail = transform.Find("OsomatsuImage").GetComponent<OsomatsuThumbnail>();

		if(!levelLabel)
			levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();

		if(!nameLabel)
			nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();

		if(!skillLabel)
			skillLabel = transform.Find("SkillLabel").GetComponent<UILabel>();
		
		if(!skill2Label)
			skill2Label = transform.Find("Skill2Label").GetComponent<UILabel>();
	}

	public void SetParamater()
	{
		Init();
		PlayerInfo info = Singleton<PlayerRepositories>.Instance.GetMyPlayerInfo();
		oshimatsuInfo = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuInfoAtId(info.characterId);
		thumbnail.SetCharacterImage(oshimatsuInfo.characterId,OsomatsuThumbnail.ImageType.THUMBNAIL);

		levelLabel.text = "" + oshimatsuInfo.level;
		nameLabel.text = oshimatsuInfo.masterData.name;
		skillLabel.text = oshimatsuInfo.skillMaster.description;

		// The second skill shows event text only under three conditions: the character has an
		// event entry, a special event is listed within its period, and the current time lies
		// inclusively between the first such event's start and end dates. Every other case shows
		// "なし".
		EventCharacterMst eventCharaInfo= Singleton<EventRepositories>.Instance.GetEventCharacterMstId(oshimatsuInfo.characterId);
		if(eventCharaInfo!= null) {
			List<EventData> l = Singleton<EventRepositories>.Instance.GetEventDataWithinPeriod(EventData.Kind.SPECIAL_EVENT);
			if(l.Count == 0) {
				skill2Label.text = "なし";
			} else {
				System.DateTime now = SingletonMonoBehaviour<AppDirector>.Instance.GetCurrentDateTime();
				if(DateUtil.DateStringToDateTime(l[0].startDate) <= now && DateUtil.DateStringToDateTime(l[0].endDate) >= now) {
					skill2Label.text = eventCharaInfo.description;
				} else {
					skill2Label.text = "なし";
				}
			}
		} else {
			skill2Label.text = "なし";
		}
	}

	public void Hidden(bool flag)
	{
		gameObject.SetActive(flag);
	}
}
