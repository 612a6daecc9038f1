/*
 * Fills a single reward row in one of two modes. SetData shows a point threshold and reward name,
 * and toggles the complete icon by looking for the tier id in the player's comma-separated list of
 * received rewards. SetRemunerationItem shows a rank range and item name for a ranking reward.
 */
using UnityEngine;
using Game.Scripts.Common.Data;
using Game.Scripts.Main.Event;

namespace Game.Scripts.Main.SpecialEvent
{
	public class SpecialPointListItem : PointListItem
	{
		private Game.Scripts.Common.Data.RemunerationPointData _pointData;
		private Game.Scripts.Common.Data.ScoreAttackPLayerInfo _playerInfo;

		private UnityEngine.GameObject _completeObject;

		public override void Start()
		{
			base.Start();
		}

		/* data init */
		public override void SetData(Game.Scripts.Common.Data.RemunerationPointData data, Game.Scripts.Common.Data.ScoreAttackPLayerInfo playerInfo )
		{
			_pointData = data;
			_playerInfo = playerInfo;
			
			// ポイント数
			UILabel pointValueLabel = transform.Find("PointValueLabel").GetComponent<UILabel>();
			pointValueLabel.text = string.Format( "{0:#,0}", _pointData.score );
			
			// 報酬名
			UILabel remunerationLabel = transform.Find("ItemLabel").GetComponent<UILabel>();
			remunerationLabel.text = _pointData.remunerationName;
			
			// 報酬条件クリアしているかどうか
			GameObject completeObject = transform.Find("CompleteIcon").gameObject;
			bool okFlg = false;
			// An empty string means no reward has been received. Otherwise each entry is parsed
			// with int.Parse, which throws on a non-numeric entry, and compared with the tier id;
			// "3,7,12" marks tier 7 complete.
			if( _playerInfo.getRemunerations != string.Empty )
			{
				var remunerationList = _playerInfo.getRemunerations.Split(',');
				foreach( var remuneration in remunerationList)
				{
					if( int.Parse(remuneration) == _pointData.id )
					{
						okFlg = true;
						break;
					}
				}
			}
			completeObject.SetActive(okFlg);
		}
		
		/* data init Item */
		public void SetRemunerationItem(Game.Scripts.Common.Data.RemunerationItemMst master)
		{
			// ポイント数
			UILabel pointValueLabel = transform.Find("PointValueLabel").GetComponent<UILabel>();
			// A maxRank below 99,999 shows a closed range such as "1 - 10"; anything larger is
			// shown open-ended, such as "1,001 - ".
			if( master.maxRank < 99999 )
			{
				pointValueLabel.text = string.Format( "{0:#,0} - {1:#,0}", master.minRank, master.maxRank );
			}
			else
			{
				pointValueLabel.text = string.Format( "{0:#,0} - ", master.minRank );
			}
			// 報酬名
			UILabel remunerationLabel = transform.Find("ItemLabel").GetComponent<UILabel>();
			remunerationLabel.text = master.itemName;
		}
	}
}
