/*
 * Keeps one reward master row and shows its minRank in the child LblRank with group separators, so
 * 12345 becomes "12,345" under a comma culture; master returns the row for click handling.
 */
using UnityEngine;
using Game.Scripts.Common.Data;

namespace Game.Scripts.Main.SpecialEvent.PullDown{
	public class PullDownListItem : Framework.Base.MonoBehaviourBase {

		private	RemunerationItemMst	_master;

		public void SetListData(RemunerationItemMst master){
			_master = master;

			//値をセット
			UILabel label = transform.Find("LblRank").GetComponent<UILabel>();
			label.text = string.Format("{0:#,0}", master.minRank);
		}
		//マスタとる用
		public RemunerationItemMst master{
			get{
				return _master;
			}
		}
	}
}
