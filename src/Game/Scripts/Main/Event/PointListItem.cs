/*
 * Fills one reward row with the point threshold and the reward name, and shows its complete icon
 * when the reward's id appears in the player's list of received rewards.
 */
using UnityEngine;
using System;

namespace Game.Scripts.Main.Event
{
    /// <summary>
    /// ポイント一覧アイテムクラス
    /// </summary>
    public class PointListItem : Framework.Base.MonoBehaviourBase
    {   
        Common.Data.RemunerationPointData _pointData;
        Common.Data.ScoreAttackPLayerInfo _playerInfo;
        GameObject _completeObject; //達成したらでるやつ

        public override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// データをセットする。
        /// </summary>
        public virtual void SetData(Common.Data.RemunerationPointData data, Common.Data.ScoreAttackPLayerInfo playerInfo)
        {
            _pointData = data;
            _playerInfo = playerInfo;
            
            UILabel pointValueLabel = transform.Find("PointValueLabel").GetComponent<UILabel>();
            pointValueLabel.text = string.Format("{0:#,0}", _pointData.score);
            
            UILabel itemLabel = transform.Find("ItemLabel").GetComponent<UILabel>();
            itemLabel.text = _pointData.remunerationName;
            
            GameObject completeObj = transform.Find("CompleteIcon").gameObject;
            bool valid = false;
            // getRemunerations is a comma-separated id list; an empty string skips the search and
            // leaves the icon hidden.
            if (_playerInfo.getRemunerations != String.Empty)
            {
                string[] getIds = _playerInfo.getRemunerations.Split(',');
                foreach (var getId in getIds)
                {
                    // Each entry is parsed as an int, so a non-numeric entry throws. With "3,7,12"
                    // and reward id 7, the loop stops at the second entry and the icon is shown.
                    if (int.Parse(getId) == _pointData.id)
                    {
                        valid = true;
                        break;
                    }
                }
            }
            completeObj.SetActive(valid);
        }
    }
}
