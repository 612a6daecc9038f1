/*
 * Shows the event's point rewards as a grid of rows cloned from one template, plus the player's
 * total event points. Init fetches the player's score-attack info first, because every row needs
 * it to mark rewards already received. It then builds the rows from the reward data and writes the
 * total label.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using Framework.Objects;
using Framework.Utils;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Data;

namespace Game.Scripts.Main.Event
{
    /// <summary>
    /// ポイント一覧クラス
    /// </summary>
    public class PointList : ListBase
    {
        EventView _parent;
        ScoreAttackPLayerInfo _ePlayerInfo;
        
        List<PointListItem> _listItems = new List<PointListItem>();

        public override void Start()
        {
            base.Start();
        }

        public override void _InitObjects()
        {
            base._InitObjects();

            // The template row becomes entry 0, which _InitRemunerationList fills and clones.
            _listItems.Add(_listScrollView.transform.Find("Grid/EventPointListItem").GetComponent<PointListItem>());
        }

        public void Init(EventView parent)
        {
            _parent = parent;
            _ePlayerInfo = Singleton<EventRepositories>.Instance.GetScoreAttackPlayerInfo();
            
            _InitObjects();
            _InitRemunerationList();
            SetMyPointLabel();
        }
        
        /// <summary>
        /// 報酬一覧を初期化する
        /// </summary>
        private void _InitRemunerationList()
        {
            var uiGrid = _listScrollView.transform.Find("Grid").GetComponent<UIGrid>();
            var dataList = Singleton<Common.Data.EventRepositories>.Instance.GetRemunerationPointData();
            // Row 0 reuses the template, and each further reward gets a clone under the grid. With
            // no reward data the template keeps its authored content.
            for (int i = 0, max = dataList.Count; i < max; i++)
            {
                PointListItem listItem = null;
                if (i == 0)
                {
                    listItem = _listItems[0];
                }
                else
                {
                    var inst = Instantiate(_listItems[0].gameObject) as GameObject;
                    uiGrid.transform.AddChild(inst.transform);
                    listItem = inst.GetComponent<PointListItem>();
                    _listItems.Add(listItem);
                }
                listItem.SetData(dataList[i], _ePlayerInfo);
            }
            uiGrid.Reposition();
        }

        /// <summary>
        /// マイポイントを描画する
        /// </summary>
        public virtual void SetMyPointLabel()
        {
            GameObject myPoint = transform.Find("TotalPointLabel").gameObject;
            var pointLabel = myPoint.GetComponent<UILabel>();
            // Points are formatted with group separators: 25000 becomes 25,000 where commas are
            // used.
            pointLabel.text = string.Format("{0:#,0}", _ePlayerInfo.points);
        }
    }
}
