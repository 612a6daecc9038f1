/*
 * One tappable character icon. SetData stores the record and both scroll views and links the
 * item's drag helper to them. It then draws either the thumbnail, with a skill badge during an
 * active special event, or the locked image. Start routes the item's clicks to the manager's
 * OnClickEvent.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Framework.Base;
using Framework.Objects;

using Game.Scripts.Common.Data;
using Game.Scripts.Common.Objects;
using Game.Scripts.Common;
using Game.Scripts.Common.Global;

using Framework.Utils;

namespace Game.Scripts.Oshimatsu
{
	public class OshimatsuListPageItem : MonoBehaviourBase
	{
		protected const string LIST_PAGE_ITEM_NAME = "OsomatsuListItem";

		[SerializeField]
		protected OsomatsuThumbnail _osomatsuImage;

		protected OsomatsuInfo 		_osomatsuInfo;
		protected UIScrollView 		_parentSV;
		protected UIScrollView 		_pageSV;
		protected OshimatsuManager 	_manager;

		public virtual int characterId { get { return _osomatsuInfo.characterId; } } 

		// Called by Unity
		public override void Start()
		{
			base.Start();

			// Start reads _manager, so SetData must already have run. The delegate passes this
			// item's GameObject as OnClickEvent's argument, and the manager matches it by name.
			UIEventTrigger 	eventTrigger = GetComponent<UIEventTrigger>();
			EventDelegate 	eventDelegate = new EventDelegate( _manager, "OnClickEvent" );
			eventDelegate.parameters[ 0 ].obj = gameObject;

			eventTrigger.onClick.Add( eventDelegate );
		}

		public virtual void SetData( OshimatsuManager manager, int page, OsomatsuInfo info, UIScrollView parentSV, UIScrollView pageSV )
		{
			_manager 		= manager;
			_osomatsuInfo 	= info;
			_parentSV 		= parentSV;
			_pageSV			= pageSV;

			OshimatsuListPageDragScrollView dragScrollView = GetComponent<OshimatsuListPageDragScrollView>();
			dragScrollView.scrollView = _parentSV;
			dragScrollView.pageScrollView = _pageSV;

			// Uses the serialized reference if it is set; otherwise it looks up the child named
			// OsomatsuImage.
			if( _osomatsuImage == null )
			{
				_osomatsuImage 	= transform.Find( "OsomatsuImage" ).GetComponent<OsomatsuThumbnail>();
			}

			if( _osomatsuInfo.enabled )
			{
				//リストスタートの画像設定
				_osomatsuImage.SetCharacterImage( _osomatsuInfo.characterId, OsomatsuThumbnail.ImageType.THUMBNAIL);

				//SP専用おそ松くん関連
				EventCharacterMst eventCharacterMst = Singleton<EventRepositories>.Instance.GetEventCharacterMstId(_osomatsuInfo.characterId);
				List<EventData> eventDatas  = Singleton <EventRepositories>.Instance.GetEventDataWithinPeriod (EventData.Kind.SPECIAL_EVENT);
				//Specialイベントが開催されている場合
				if(eventDatas.Count != 0){
					// The badge requires the first special event returned to span now, inclusive,
					// and an event entry to exist for this character; otherwise the thumbnail has
					// no badge.
					DateTime now = SingletonMonoBehaviour<AppDirector>.Instance.GetCurrentDateTime (); 

					//Specialイベント開催中 かつ 　表示中のキャラクターが該当おそ松もしくはそれ以外
					if (DateUtil.DateStringToDateTime (eventDatas [0].startDate) <= now && DateUtil.DateStringToDateTime (eventDatas [0].endDate) >= now && eventCharacterMst != null ) {
						_osomatsuImage.SetSkilllImage(true);
					}
				}
			}
			else
			{
				_osomatsuImage.SetClosedImage( _osomatsuInfo.characterId );
				// Locked characters lose their collider, so taps can't reach the click trigger and
				// no dialog opens.
				transform.collider2D.enabled = false;
			}
		}


		/// <summary>
		/// The page uses this size for row spacing. With no thumbnail it returns zero, which would
		/// put every row at y = 0.
		/// </summary>
		public virtual Vector2 GetImageSize()
		{
			if( _osomatsuImage != null )
			{
				return _osomatsuImage.GetImageSize();
			}

			return Vector2.zero;
		}
	}
}
