/*
 * Builds the point-reward list for the special event: one row per RemunerationPointData, each
 * marked complete against the player's score-attack info, plus a label with the player's total
 * points. Init snapshots the player info, then _InitObjects registers the template row and
 * _InitRemunerationList fills and clones it before repositioning the grid. SetMyPointLabel reads
 * that snapshot, so it shows the value from the last Init.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework.Utils;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Data = Game.Scripts.Common.Data;

namespace Game.Scripts.Main.SpecialEvent
{
	public class SpecialPointList : ListBase
	{
		private List<SpecialPointListItem> _listItems = new List<SpecialPointListItem>();
		private SpecialEventView _parent = null;
		
		private Data.ScoreAttackPLayerInfo _ePlayerInfo;

		public override void Start()
		{
			base.Start();
		}

		/// <summary>
		/// The template row must be at _listItems[0] before _InitRemunerationList clones it.
		/// </summary>
		public override void _InitObjects()
		{
			base._InitObjects();
			// 省略アイテムをofferとしてとっておく
			_listItems.Add( _listScrollView.transform.Find("Grid/EventPointListItem").GetComponent<SpecialPointListItem>() );
		}

		public void Init( SpecialEventView parent )
		{
			_parent = parent;
			// プレイヤー情報を保存しておく
			_ePlayerInfo = Singleton<Data.EventRepositories>.Instance.GetScoreAttackPlayerInfo();
			
			_InitObjects();
			_InitRemunerationList();
			SetMyPointLabel();
		}
		
		private void _InitRemunerationList()
		{
			// リストを作成
			
			UIGrid uiGrid = _listScrollView.transform.Find("Grid").GetComponent<UIGrid>();

			List<Data.RemunerationPointData> remunerationList = Singleton<Data.EventRepositories>.Instance.GetRemunerationPointData();
			
			// 要素分リストを繰り返す
			int count = remunerationList.Count;
			for( int i=0; i<count; i++ )
			{
				// アイテムを初回だけ使って後は複製作って使う
				SpecialPointListItem listItem = null;
				// Tier 0 uses the template; each later tier is a clone parented under the grid,
				// with no position set here, because Reposition lays the rows out afterward.
				if( i != 0 )
				{
					GameObject newListObject = GameObject.Instantiate( _listItems[0].gameObject ) as GameObject;
					Framework.Utils.GOUtil.AddChild( uiGrid.transform, newListObject.transform );
					
					listItem = newListObject.GetComponent<SpecialPointListItem>();
					_listItems.Add( listItem );
				}
				else
				{
					listItem = _listItems[0];
				}
				listItem.SetData( remunerationList[i], _ePlayerInfo );
			}
			// Lays out every row once, after all clones are in the grid.
			uiGrid.Reposition();
			uiGrid.enabled = true;
		}
		
		public void SetMyPointLabel()
		{
			GameObject myPointObject = transform.Find("TotalPointLabel").gameObject;
			UILabel myPointLabel = myPointObject.GetComponent<UILabel>();
			myPointLabel.text = string.Format("{0:#,0}", _ePlayerInfo.points);
		}
	}
}
