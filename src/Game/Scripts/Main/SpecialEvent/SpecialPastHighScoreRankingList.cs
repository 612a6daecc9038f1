/*
 * Implements a scrolling past-day ranking list inside SpecialEventRankingDialog. It loads pages
 * from the API as the scroll bar nears either end and can jump to a chosen rank. _min and _max
 * track the loaded rank window, and _type records the direction (0 down, 1 up). _isWaiting and
 * _isLoading act as locks so that one request runs at a time, and UpdateList, usually invoked one
 * second after a load, releases both. Rows come from a cached resource, are keyed by entry id in
 * _listDic, sit 90 units apart relative to _centerPosY and _jumpRank, and are trimmed once more
 * than 200 are held. If the parent's past-day index changes, the list is cleared and rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework.Utils;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common;
using Framework.Objects;
using Game.Scripts.Main.Event;
using Game.Scripts.Common.Objects;
using Data = Game.Scripts.Common.Data;
using Global = Game.Scripts.Common.Global;

namespace Game.Scripts.Main.SpecialEvent
{
	public class SpecialPastHighScoreRankingList : ListBase
	{
		private MainManager _manager = null;
		
		private List<SpecialHighScoreRankingListItem> _listItems = new List<SpecialHighScoreRankingListItem>();
		/// <summary>
		/// Maps each row's ranking-entry id to its row; a batch containing an id already present
		/// overwrites that entry.
		/// </summary>
		private Dictionary<int,SpecialHighScoreRankingListItem> _listDic = new Dictionary<int,SpecialHighScoreRankingListItem>();
		// ジャンプランキング削除用
		private Dictionary<int,SpecialHighScoreRankingListItem> _clearDic = new Dictionary<int,SpecialHighScoreRankingListItem>();
		
		private const string RESOURCSE_RANKINGLISTITEM = "Main/EventRankingListItem";

		private int _day = 2; //初日は前日順位から取ってくる為2
		private bool _isWaiting = true;
		/// <summary>
		/// _min and _max bound the loaded rank window and feed the start index of the next request;
		/// Init resets both.
		/// </summary>
		private int _min = 10;
		private int _max = 0;
		private int _type = 0;
		/// <summary>
		/// Start index of the last request; GetRankingData skips a request with the same start. It
		/// is reset to -1 after a jump so the next scroll can load again.
		/// </summary>
		private int _befStart = -1;
		/// <summary>
		/// Together with _jumpRank, this shifts the layout formula in _CreateList so that rows land
		/// relative to the row centered after a jump.
		/// </summary>
		private float _centerPosY = 0;
		private int _jumpRank = 0;
		
		[SerializeField]
		private UILabel _lblText = null;
		[SerializeField]
		private UIButton _btnPullDown = null;

		[SerializeField]
		private GameObject _dragScrollObj = null;

		private SpecialEventRankingDialog _parent = null;
		private SpecialHighScoreRankingListItem _originalListItem = null;

		private GameObject _obj = null;
		private UIGrid _uiGrid;

		/// <summary>
		/// Must be true for a scroll-triggered load or a jump rebuild to start; each of these
		/// clears it when it begins.
		/// </summary>
		private bool _isLoading = true;
		private int _idMin = 100000000;
		private int _idMax = -1;
		
		/// <summary>
		/// Ids of the first and last rows of the latest batch; ResetList destroys rows whose id
		/// falls outside this range.
		/// </summary>
		private int _minWork = 0;
		private int _maxWork = 0;
		private int _dayCount = 0;
		private int _befRanking = 0;
		/// <summary>
		/// The initial scroll position and clip offset, captured in _InitObjects and restored when
		/// the list is cleared after a day change.
		/// </summary>
		private Vector3 _scrollPos = new Vector3();
		private Vector2 _clipOffset = new Vector2();
				
		public override void Start()
		{
			base.Start();
		}
		
		public override void _InitObjects()
		{
			base._InitObjects();
			
			_uiGrid = _listScrollView.transform.Find("Grid").GetComponent<UIGrid>();
			
			_scrollPos = _listScrollView.transform.localPosition;
			_clipOffset = _listScrollView.GetComponent<UIPanel>().clipOffset;
		}

		/// <summary>
		/// Resets the window and lock fields, clears the resource cache and preloads the row
		/// prefab, wires centering to CenterObj, then requests the first page downward.
		/// _UpdateDialog also calls it to restart after a day change.
		/// </summary>
		public void Init( SpecialEventRankingDialog parent, System.Action<int> callback )
		{
			_manager = SingletonMonoBehaviour<AppDirector>.Instance.runningScene as MainManager;
			_parent = parent;
			_day = _parent.GetPastDay();


			_isWaiting = true;
			
			// ランキング下限値と上限値
			_min = 10;
			_max = 0;
			
			_type = 0;		//　0：下へ　1：上へ
			
			// 現在ロードしているランキングの順位
			_befStart = -1;
			
			// ジャンプする順位地点が真ん中になるように計算する
			_centerPosY = 0;
			_jumpRank = 0;

			// listScrollViewのイベント阻害を解除する
			_isLoading = true;
			
			_idMin = 100000000;
			_idMax = -1;
			
			_minWork = 0;
			_maxWork = 0;
			
			// リソースキャッシュを削除する
			ResourcseLoader.ClearObject();
			// The prefab must be loaded before _CreateList instantiates rows from
			// RESOURCSE_RANKINGLISTITEM.
			ResourcseLoader.LoadObject(RESOURCSE_RANKINGLISTITEM, typeof(GameObject));

			_InitObjects();
			_uiGrid.GetComponent<UICenterOnChild>().onCenter = CenterObj;
			
			// 最初はスコアランキングを作成する
			_type = 0;
			GetRankingData(
				delegate( int result, int start, int count )
				{
					_UpdateRankingList(start, count);
					callback(result);
				}
			);
		}

		/// <summary>
		/// Reads the page the repository now holds for _day, starting at start, and builds rows
		/// from it. Scrolling up near the top (_min below 10) shrinks count to _min - 1, so _min =
		/// 5 reads 4 rows.
		/// </summary>
		protected void _UpdateRankingList(int start, int count)
		{
			int listStart = start;
			if (listStart < 0 ) listStart = 0 ;
			
			if( _min < 10 && _type == 1 )
			{
				count = _min - 1;
			}
			
			List<Data.ScoreAttackRankingData> rankingData = Singleton<Data.EventRepositories>.Instance.GetPastScoreAttackDataByDayLimit( _day, listStart, count );
			if( rankingData.Count == 0 )
			{
				// Locks are released only through UpdateList one second later, even when the page
				// was empty.
				Invoke("UpdateList", 1f);
				return;
			}
			
			_CreateList( _min, 0, rankingData, delegate()
			{
				Invoke("UpdateList", 1f);
				// Above 200 rows, trims a page-sized band of ids: moving down, it removes ids
				// below the lowest id plus SCOREATTACK_RANKINGLIMIT_RANKING; moving up, it removes
				// ids above the highest id minus that limit.
				if( _listDic.Count > 200 )
				{
					// うっかりLoadすると溜まるので1画面分のリスト以上にLoadされてたら多い方を削除
					List<int> downKeys = new List<int>(_listDic.Keys);
					
					bool sakujyo = false;
					int sakujyoMin = downKeys[0];
					int sakujyoMax = 0;
					foreach(int id in downKeys )
					{
						sakujyoMin = sakujyoMin > id ? id : sakujyoMin;
						sakujyoMax = id > sakujyoMax ? id : sakujyoMax;
					}
						
					foreach(int id in downKeys )
					{
						Qualaro.Unity.Utils.QUALARO_Debug.WriteLogToFile("消す対象？　::　key　=>　"+id, string.Empty);
							
						sakujyo = false;
						if( id < sakujyoMin + Constant.SCOREATTACK_RANKINGLIMIT_RANKING && _type == 0 ) 
						{
							sakujyo = true;
						}
						else if( id > sakujyoMax - Constant.SCOREATTACK_RANKINGLIMIT_RANKING && _type == 1 ) 
						{
							sakujyo = true;
						}
						if( sakujyo && _listDic.ContainsKey( id ) )
						{
							Destroy( _listDic[id].gameObject );
							_listDic.Remove(id);
						}
					}
				}
				
				if( _type == 0 )
				{
					//下へスクロールしたときのupdateListのパターン
					_max += rankingData.Count;
				}
				else
				{
					//上へスクロールしたときのupdateListのパターン
					_max = _min + rankingData.Count -1;
					
				}
				
				// Keeps the window at most two pages wide and floored at 1; with a 100-row page,
				// _max = 300 gives _min = 101, and _max = 150 gives -49, which becomes 1.
				_min = _max - Constant.SCOREATTACK_RANKINGLIMIT_RANKING * 2 + 1 > 0 ? _max - Constant.SCOREATTACK_RANKINGLIMIT_RANKING * 2 + 1 : 1;
			});
		}

		/// <summary>
		/// Takes the _isWaiting lock. Going down, start is _max; going up, start is _min - limit -
		/// 1, floored at 0. For example, _min = 151 with a 100-row page gives start 50.
		/// </summary>
		public void GetRankingData( System.Action<int, int, int> callback )
		{
			if( ! _isWaiting ) return;
			_isWaiting = false;
			
			// スクロール位置から取得位置を設定する
			int start = ( _type == 0 ) ? _max : _min - Constant.SCOREATTACK_RANKINGLIMIT_RANKING -1;
			// 100件分を取得する
			int count = Constant.SCOREATTACK_RANKINGLIMIT_RANKING;
			if( start < 0 ) start = 0;
			if( start == _befStart )
			{
				// 同じ値が来たので再読み込みしない
				_isWaiting = true; //返すの忘れると次から動かない
				_isLoading = true; // ローディングクリア
				return;
			}
			_befStart = start;
			_dayCount++;
			
			Global.API.GetScoreAttackEventRankingData( delegate( Global.API.Result result, LitJson.JsonData data )
			{
				// A changed past day together with an empty "ranking_calc_info" is treated as a
				// day rollover: the dialog is shown and the callback never runs.
				if( _day != _parent.GetPastDay() && data["ranking_calc_info"].Count == 0 )
				{
					// 日付が更新された時
					_UpdateDialog();
					return;
				}
				// Passes back the requested start and count; _UpdateRankingList then reads the
				// rows actually stored in the repository.
				callback( (int)result, start, count );
			}, Global.API.ScoreAttackRankingType.PAST, _manager.eventData.eventId, _day, start, count) ;
		}
		
		/// <summary>
		/// Destroys every row whose id lies outside _minWork.._maxWork, the range of the most
		/// recently created batch; the result depends only on those two fields.
		/// </summary>
		public void ResetList( int type )
		{
			List<int> keys = new List<int>(_listDic.Keys);
			int count = 0;
			
			bool sakujyo = false;
			foreach(int key in keys )
			{
				Qualaro.Unity.Utils.QUALARO_Debug.WriteLogToFile("消す対象？　::　key　=>　"+key, string.Empty);
					
				sakujyo = false;
				if( key < _minWork ) 
				{
					sakujyo = true;
				}
				else if( key > _maxWork ) 
				{
					sakujyo = true;
				}
				if( sakujyo && _listDic.ContainsKey( key ) )
				{
					Destroy( _listDic[key].gameObject );
					_listDic.Remove(key);
					count++;
				}
			}
			
		}
		
		/// <summary>
		/// A value of 0.80 or more snaps the bar back to 0.50 and loads downward; a value of 0 with
		/// a bar size of 0.01 or less loads upward. Both paths first reinitialize the parent if the
		/// past day has changed, and load only when _isWaiting and _isLoading are both set.
		/// </summary>
		public void OnValueChange( UIScrollBar target )
		{
			if( ! _isWaiting ) return;
			
			// 下へめっちゃスクロールが下がった場合
			if( target.value >= 0.80f )
			{
				// スクロールはスクロールバーを戻す
				target.value = 0.50f;
				
				int now = _parent.GetPastDay();
				if( now != _day )
				{
					// 日付変わった状態でスクロールしたら再読み込みして初めから
					_parent.Init(_parent.eventView);
				}
				else
				{
					if( _isLoading )
					{
						_isLoading = false;
						
						//最下部に到達したのでもっと下を読み込みにいく
						_type = 0;
						GetRankingData(
						delegate( int result, int start, int count )
						{
							_UpdateRankingList(start, count);
						});
					}
				}
			}
			else if( target.value <= 0.00f  && target.barSize <= 0.01f )
			{
				// 上にめっちゃスクロールが下がった場合
				
				int now = _parent.GetPastDay();
				if( now != _day )
				{
					// 日付変わった状態でスクロールしたら再読み込みして初めから
					_parent.Init(_parent.eventView);
				}
				else
				{
					
					if( _isLoading )
					{
						_isLoading = false;
						
						//最上部に到達したのでもっと上を読み込みにいく
						_type = 1;
						GetRankingData(
						delegate( int result, int start, int count )
						{
							_UpdateRankingList(start, count);
						});
					}
				}
			}
		}
		
		public void UpdateList()
		{
			_isWaiting = true;
			
			_isLoading = true;
		}
		
		/// <summary>
		/// The target window is one page starting at jumpRank - 1. A jump inside the loaded window
		/// centers on a loaded row without a request. Otherwise a request covers the target window
		/// plus a page back toward the loaded window, clipped at its edge; for example, window
		/// 1..200, jumpRank 500 and a 100-row page give readRankMin 398, readRankMax 599 and count
		/// 201.
		/// </summary>
		public void jumpRanking( int jumpRank )
		{
			if( ! _isWaiting ) return;
			_isWaiting = false;
			
			int beforeMin = _min; // 前のロード位置の記录用変数
			int beforeMax = _max;
			
			int nextRankMin = jumpRank - 1;
			int nextRankMax = jumpRank - 1 + Constant.SCOREATTACK_RANKINGLIMIT_RANKING;
				
			int readRankMin = nextRankMin;
			int readRankMax = nextRankMax;
			if( beforeMin <= jumpRank )
			{
				if( beforeMax >= jumpRank) // このケースは現在ランキング位置の直下か直上にきているので、すでにあるvalue値から距離を算出する？
				{
					// カレント位置をセンタリングさせる
					_obj = _GetRanking( jumpRank + 2 );
					// Releases the load lock before returning when the row is not loaded.
					if( _obj == null) { _isWaiting = true; return; }
					
					_centerPosY = _obj.transform.localPosition.y + 180;
					
					// 表示位置を計算するための固定値を計算する
					_jumpRank = _obj.GetComponent<SpecialHighScoreRankingListItem>().getRanking -2 -1;
					
					_uiGrid.GetComponent<UICenterOnChild>().CenterOn( _obj.transform );
					Invoke("UpdateList", 1f);
				}
				else
				{
					readRankMin = nextRankMin - Constant.SCOREATTACK_RANKINGLIMIT_RANKING -1;
					if( readRankMin < beforeMax)
					{
						readRankMin = beforeMax;
					}
					// The overlay is hidden again by moveRankingForJump on its early returns, or
					// by removeRankingForJump after centering.
					DownloadingView.LoadingShow();
					DownloadingView.SetAnimationVisible(true);
					Global.API.GetScoreAttackEventRankingData( delegate( Global.API.Result result, LitJson.JsonData data )
					{
						// Releases the wait lock as soon as the response arrives;
						// moveRankingForJump then uses _isLoading as its lock.
						_isWaiting = true;
						if( _day != _parent.GetPastDay() && data["ranking_calc_info"].Count == 0 )
						{
							// 日付が更新された時
							_UpdateDialog();
							return;
						}
						
						// ジャンプだから下
						_type = 0;

						getRankingDataFromJump(readRankMin, readRankMax, nextRankMin, nextRankMax, 0);
					}, Global.API.ScoreAttackRankingType.PAST, _manager.eventData.eventId, _day, readRankMin, readRankMax - readRankMin) ;
				}
			}
			else
			{
				if( beforeMax <= jumpRank)
				{
					// カレント位置をセンタリングさせる
					_obj = _GetRanking( jumpRank + 2 );
					if( _obj == null) { _isWaiting = true; return; }
					
					_centerPosY = _obj.transform.localPosition.y + 180;
					
					// 表示位置を計算するための固定値を計算する
					_jumpRank = _obj.GetComponent<SpecialHighScoreRankingListItem>().getRanking -2 -1;
					
					_uiGrid.GetComponent<UICenterOnChild>().CenterOn( _obj.transform );
					Invoke("UpdateList", 1f);
				}
				else
				{
					// Going up, the read extends a page plus one past the target but not beyond
					// beforeMin; window 401..600 with jumpRank 100 reads 99..300.
					readRankMax = nextRankMax + Constant.SCOREATTACK_RANKINGLIMIT_RANKING + 1;
					if( readRankMax > beforeMin)
					{
						readRankMax = beforeMin;
					}
					DownloadingView.LoadingShow();
					DownloadingView.SetAnimationVisible(true);
					Global.API.GetScoreAttackEventRankingData( delegate( Global.API.Result result, LitJson.JsonData data )
					{
						_isWaiting = true;
						if( _day != _parent.GetPastDay() && data["ranking_calc_info"].Count == 0 )
						{
							// 日付が更新された時
							_UpdateDialog();
							return;
						}
						
						// ジャンプだから上
						_type = 1;
						getRankingDataFromJump(readRankMin, readRankMax, nextRankMin, nextRankMax, 1);
					}, Global.API.ScoreAttackRankingType.PAST, _manager.eventData.eventId, _day, readRankMin, readRankMax - readRankMin) ;
				}
			}
		}
		
		public void getRankingDataFromJump( int readRankMin, int readRankMax, int nextRankMin, int nextRankMax, int moveFlg )
		{
			// 移動する距離が近いとき場合はそのまま移動させる
			moveRankingForJump(readRankMin, readRankMax, nextRankMin, nextRankMax, moveFlg);
		}
		
		/// <summary>
		/// Builds rows from the repository for readRankMin..readRankMax. An empty page or a cleared
		/// _isLoading hides the overlay and unlocks touch without building anything. After
		/// building, the loaded window becomes exactly the read range, and centering follows one
		/// second later.
		/// </summary>
		public void moveRankingForJump(int readRankMin, int readRankMax, int nextRankMin, int nextRankMax, int moveFlg)
		{
			//表示中のランキング件数を取得
			Transform scrollItmes = _listScrollView.transform;
			int scrollCount = scrollItmes.childCount -1 ;
			
			//順位情報を取得して
			List<Data.ScoreAttackRankingData> rankingData = Singleton<Data.EventRepositories>.Instance.GetPastScoreAttackDataByDayLimit( _day, readRankMin, readRankMax - readRankMin );
			
			if( rankingData.Count == 0 )
			{
				DownloadingView.Hide();
				TouchInterceptor.Unlock();
				return;
			}
			
			if( ! _isLoading ) { DownloadingView.Hide(); TouchInterceptor.Unlock(); return; }
			_isLoading = false;
			
			_CreateList( readRankMin, nextRankMin, rankingData,
			delegate()
			{
				Invoke("moveRankingForJumpCB", 1f);
				
				// ロードされた位置を更新する
				_min = readRankMin;
				_max = readRankMax;
			}
			);
		}
		
		/// <summary>
		/// Re-anchors on _obj, the row chosen in _CreateList, and centers it, then schedules
		/// cleanup two seconds later so the centering can finish first.
		/// </summary>
		public void moveRankingForJumpCB()
		{
			if( _obj != null )
			{
				// カレント位置をセンタリングさせる
				_centerPosY = _obj.transform.localPosition.y + 180;
				
				// 表示位置を計算するための固定値を計算する
				_jumpRank = _obj.GetComponent<SpecialHighScoreRankingListItem>().getRanking -2 -1;
			
				_uiGrid.GetComponent<UICenterOnChild>().CenterOn( _obj.transform );
			}
				
			// ジャンプしたところをセンタリングさせる重さが生じるのでこのタイミングでリループするようにタイマーを設定してみましょう
			Invoke("removeRankingForJump", 2f);
		}
		
		/// <summary>
		/// Trims rows outside the last batch and resets _befStart so the next scroll request is not
		/// skipped as a repeat. It also restores _isLoading, then hides the overlay and releases
		/// the touch lock.
		/// </summary>
		public void removeRankingForJump()
		{
			ResetList(1);
			
			// センタリングさせるために読み込んでしまったので、移動が完了したら再読み込みを行うようにしておきましょう
			_befStart = -1;
			_isLoading = true;
			
			DownloadingView.Hide();
			
			// listScrollViewのイベント阻害を解除する
			TouchInterceptor.Unlock();
		}
		
		/// <summary>
		/// Places each row at y = -90 × (slot - _jumpRank) + _centerPosY, where slot is i + _max
		/// going down and _min - (count - i) going up. For example, going up with _min = 101, a
		/// 100-row page, _jumpRank 0 and _centerPosY 0 puts i=0 at -90 and i=99 at -9000, stacking
		/// the rows above the current top.
		/// </summary>
		private void _CreateList( int readRankMin, int nextRankMin, List<Data.ScoreAttackRankingData> rankingData, System.Action callBack = null)
		{
			//取得した順位データに基づいて_listItems及び_listDicに情報を書き込む
			float offsetY = 0;
			for( int i=0; i<rankingData.Count; i++ )
			{
				GameObject listObject = ResourcseLoader.InstatiateObject(RESOURCSE_RANKINGLISTITEM, _uiGrid.transform);
				listObject.GetComponent<SpecialHighScoreRankingListItem>().SetData( rankingData[i] );


				if( _type == 0 )
				{
					offsetY = -90 * ( i + _max - _jumpRank ) + _centerPosY;
				}
				else
				{
					offsetY = -90 * ( - ( rankingData.Count - i ) + _min - _jumpRank ) + _centerPosY;
				}
				
				listObject.transform.localPosition = new Vector3( 0f, offsetY, 0f );

				if( _type == 0 )
				{
					// Going down, the centering target is the row whose read offset readRankMin +
					// i equals nextRankMin + 2.
					if( readRankMin + i == nextRankMin +2)
					{
						//スクロールバー位置強制変更センタリングのため
						_obj = listObject;
					}	
				}
				else
				{
					// Going up, the third row created becomes the centering target.
					if( i == 2)
					{
						_obj = listObject;
					}
				}

				// 辞書配列に追加
				if( _listDic.ContainsKey(rankingData[i].id) )
				{
					_listDic.Remove(rankingData[i].id);
				}
				_listDic.Add( rankingData[i].id, listObject.GetComponent<SpecialHighScoreRankingListItem>() );
			}
			Qualaro.Unity.Utils.QUALARO_Debug.WriteLogToFile("_listDicに追加終わったよ :: "+_listDic.Count, string.Empty);
			Qualaro.Unity.Utils.QUALARO_Debug.WriteLogToFile("------------------------------------------------------", string.Empty);
			// Both callers return earlier on an empty page, so index 0 exists here.
			_minWork = rankingData[0].id;
			_maxWork = rankingData[ rankingData.Count - 1 ].id;
			// 取得したランキングがなかった場合
			_lblText.enabled = _listDic.Count > 0 ? false : true;
			_btnPullDown.enabled = _listDic.Count > 0 ? true : false;
			// ランキングが5名未満の時はドラッグスクロールさせない
			_dragScrollObj.SetActive( _listDic.Count < 5 ? false : true );
			if( callBack != null )
			{
				callBack();
			}
		}
		
		/// <summary>
		/// Schedules lock release, then shows an OK dialog. On close, it destroys all rows,
		/// restores the initial scroll position and clip offset, and calls Init with an empty
		/// callback to reload the new day.
		/// </summary>
		private void _UpdateDialog()
		{
			Invoke("UpdateList", 1f);
			
			Framework.Objects.CommonDialog.Open(DialogType.SIZE_S_OK, "日付が更新されました。", 
				delegate(DialogResult result)
				{
					// リストを全削除する
					List<int> keys = new List<int>(_listDic.Keys);
					foreach(int key in keys)
					{
						Destroy( _listDic[key].gameObject );
						_listDic.Remove(key);
					}
					
					// 移動したスクロール数も戻す
					_listScrollView.transform.localPosition = _scrollPos;
					_listScrollView.GetComponent<UIPanel>().clipOffset = _clipOffset;
					
					// 情報更新
					Init(_parent, delegate(int result2) {});
				}
			);
		}

		/// 該当する順位のランキングを取得する
		private GameObject _GetRanking( int ranking )
		{
			GameObject obj = null;
			
			foreach(int key in _listDic.Keys)
			{
				if( ranking == _listDic[key].getRanking )
				{
					obj = _listDic[key].gameObject;
				}
			}
			
			return obj;
		}

		/// <summary>
		/// Called by UICenterOnChild when a row becomes centered, and ignores a repeat of the same
		/// rank. Ranks below 3 recenter on rank 3, and ranks from total - 2 upward recenter on
		/// total - 2, so with 50 entries centering rank 49 moves to 48.
		/// </summary>
		public void CenterObj( GameObject obj )
		{
			//カレントに並んでいるアイテムがフォーカスされた時にランキングを見てボタンの押下を制御する
			
			//ランキングナンバー取得
			int ranking = obj.GetComponent<SpecialHighScoreRankingListItem>().getRanking;
			int all = _parent.getAllcount;
			
			if( _befRanking == ranking )
			{
				return;
			}
			_befRanking = ranking;
				Debug.Log("ranking更新！！！！ ::: "+ranking);
				Debug.Log("_parent.getAllcount ::: "+all);

			
			if( ranking < 3)
			{
				_obj = _GetRanking(3);
				if(_obj!=null)
				{
					_uiGrid.GetComponent<UICenterOnChild>().CenterOn( _obj.transform );
				}
			}
			else if( ranking >= all-2)
			{
				_obj = _GetRanking(all-2);
				if(_obj!=null)
				{
					_uiGrid.GetComponent<UICenterOnChild>().CenterOn( _obj.transform );
				}
			}
		}
	}
}
