/*
 * Shows the player's own past ranking and a list of rank-range rewards for the current special
 * event, once an API call for past ranking data succeeds. Init resolves the running MainManager
 * and event id, sets up the NGUI objects through _InitObjects, then sends the request. Only an OK
 * result records the fetch time, builds the rows, creates the past-ranking dialog, and reveals the
 * list and its button. The list stays transparent until then, so a failed call leaves it hidden
 * while the caller still receives the result code.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.Scripts.Common;
using Framework.Objects;
using Game.Scripts.Main.Event;
using Data = Game.Scripts.Common.Data;
using Global = Game.Scripts.Common.Global;

namespace Game.Scripts.Main.SpecialEvent
{
	public class SpecialHighScoreRankingList : ListBase
	{
		[SerializeField]
		private SpecialPointListItem _originalListItem = null;
		[SerializeField]
		private SpecialHighScoreRankingListItem _specialHighScoreRankingListItem = null;

		private MainManager _manager = null;

		/// <summary>
		/// Holds the template row at index 0 plus every clone made from it; ResetList keeps only
		/// the template entry.
		/// </summary>
		private List<SpecialPointListItem> _listItems = new List<SpecialPointListItem>();
		private SpecialEventView _parent = null;
		private int _eventId;
		/// <summary>
		/// Starts at the Unix epoch and moves to the current app time only after a successful
		/// fetch.
		/// </summary>
		private System.DateTime _lastUpdateTime = Framework.Utils.DateUtil.UNIX_EPOCH;

		public System.DateTime lastUpdateTime { get { return _lastUpdateTime; } }

		private GameObject _pastBtnObj = null;
		private SpecialEventRankingDialog _dialog = null;

		/// <summary>
		/// Must run before the ranking response arrives, because it registers the template row and
		/// hides both the list (alpha 0) and the past-ranking button that the success path later
		/// reveals.
		/// </summary>
		public override void _InitObjects()
		{
			_uiPanel = GetComponent<UIPanel>();
			_listScrollView = transform.Find("RemunerationList/List").GetComponent<UIScrollView>();
			_dragScrollView = transform.Find("DragScroll").GetComponent<UIDragScrollView>();
			
			_listItems.Add( _originalListItem );

			_pastBtnObj = _listScrollView.transform.Find("Grid/Dummy/PastRankingBtn").gameObject;
			_pastBtnObj.SetActive(false);
			
			Framework.Utils.GOUtil.SetAlpha( _listScrollView.gameObject, 0 );
		}

		public void Init( SpecialEventView parent, System.Action<int> callback )
		{
			_manager = SingletonMonoBehaviour<AppDirector>.Instance.runningScene as MainManager;
			_parent = parent;
			_eventId = _manager.eventData.eventId;

			_InitObjects();

			// 最新のランキングを取得する
			Global.API.GetScoreAttackEventRankingData( delegate( Global.API.Result result, LitJson.JsonData data )
			{
				if( result == Global.API.Result.OK )
				{
					// Marks when the data was last fetched successfully; a failed call leaves the
					// previous value.
					_lastUpdateTime = SingletonMonoBehaviour<AppDirector>.Instance.GetCurrentDateTime();
					_InitRankingList();
					// The dialog exists only after a successful fetch, so OnClick does nothing
					// until then.
					_dialog = SpecialEventRankingDialog.Create(_parent);
					Framework.Utils.GOUtil.SetAlpha( _listScrollView.gameObject, 1 );
					_pastBtnObj.SetActive(true);
				}
				// Runs for every result, so the caller learns about failures as well as success.
				callback((int)result);
				
			}, Global.API.ScoreAttackRankingType.PAST, _eventId, GetPastDay(), 0, Global.Constant.SCOREATTACK_RANKINGLIMIT_RANKING );
		}


		/// <summary>
		/// Returns early without a scroll view. It fills the header row with the player's own past
		/// ranking, then adds one row per reward tier: tier 0 reuses the template, and each later
		/// tier is a clone of _listItems[0].
		/// </summary>
		protected void _InitRankingList()
		{
			if( ! _listScrollView ) return;
			UIGrid uiGrid = _listScrollView.transform.Find("Grid").GetComponent<UIGrid>();

			// 報酬情報
			Data.ScoreAttackRankingData myRanking = Singleton<Data.EventRepositories>.Instance.GetScoreAttackPastMyRankingData();
			
			Debug.Log( "-----------------------------------" );
			Debug.Log( "myRanking.score => "+myRanking.score );
			Debug.Log( "myRanking.ranking =>"+myRanking.ranking );
			Debug.Log( "-----------------------------------" );
			_specialHighScoreRankingListItem.SetData(myRanking);

			
			// 順位別報酬
			List<Data.RemunerationItemMst> rankingDataList = Singleton<Data.EventRepositories>.Instance.GetRemunerationItemData();
			// With no reward tiers, the template is hidden and no clones are made; the player's
			// own row above is still filled.
			if (rankingDataList.Count == 0) {
				_originalListItem.gameObject.SetActive(false);
				return;
			}
			_originalListItem.gameObject.SetActive(true);
			int count = rankingDataList.Count;
			float posY = 0;
			
			for( int i=0; i<count; i++ )
			{
				SpecialPointListItem listItem = null;
				
				if( i == 0 )
				{
					listItem = _originalListItem.GetComponent<SpecialPointListItem>();
					listItem.SetRemunerationItem( rankingDataList[i] );
				}
				else
				{
					GameObject newListObject = GameObject.Instantiate( _listItems[0].gameObject ) as GameObject;
					
					// Clones sit 50 units apart below an offset of -105, so i=1 is at -155 and i=2
					// at -205; the template keeps its own position.
					posY = -105 -50 * i;
					newListObject.transform.localPosition = new Vector3( 0f, posY, 0f );
					Framework.Utils.GOUtil.AddChild( uiGrid.transform, newListObject.transform );
					
					listItem = newListObject.GetComponent<SpecialPointListItem>();
					listItem.SetRemunerationItem( rankingDataList[i] );
					
					_listItems.Add( listItem );
				}
			}
		}
		
		/// <summary>
		/// Steps i back after each RemoveAt so the element shifted into slot i is still checked;
		/// for example, [template, A, B] removes A at index 1, then B moves into index 1 and is
		/// removed next.
		/// </summary>
		public void ResetList()
		{
			if( ! _listScrollView ) return;
			UIGrid uiGrid = _listScrollView.transform.Find("Grid").GetComponent<UIGrid>();

			// originalItem以外のアイテムを削除
			for( int i=0; i<_listItems.Count; i++ )
			{
				if( _listItems[i] != _originalListItem )
				{
					Destroy( _listItems[i].gameObject );
					_listItems.RemoveAt( i );
					i--;
				}
			}
		}

		/// <summary>
		/// Dispatches on the clicked object's name; only "PastRankingBtn" is handled.
		/// </summary>
		public void OnClick(GameObject go)
		{
			string name = go.gameObject.name;
			switch(name)
			{
			case "PastRankingBtn":
				if (_dialog != null)
				{
					_dialog.Open();
				}
				break;
			}
		}

		public System.DateTime GetBeforeDate()
		{
			//現在の時間の1日前
			return SingletonMonoBehaviour<AppDirector>.Instance.GetCurrentDateTime().AddDays(-1);
		}

		/// <summary>
		/// Returns one more than the day difference GetDiffDay reports between the event start and
		/// yesterday, so a zero difference gives day 1; Init sends this as the day index of the
		/// PAST request.
		/// </summary>
		public int GetPastDay()
		{
			Data.EventData eventData = Singleton<Data.EventRepositories>.Instance.GetEventDataById( _eventId );
			return Framework.Utils.DateUtil.GetDiffDay(eventData.start, GetBeforeDate(), true) + 1;
		}
	}
}
