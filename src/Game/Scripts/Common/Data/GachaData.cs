/*
 * Caches gacha list master rows and per-list step-up progress in a singleton. The master list is
 * rebuilt from scratch on each SetGachaListMasterWithJsonData call and kept sorted by sortNo. Step
 * info, by contrast, is merged by gacha_list_id across calls. A GachaStepInfo looks up its master
 * row through the repository each time master is read, so it always reflects whatever master list
 * is loaded at that moment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Framework.Utils;
namespace Game.Scripts.Common.Data
{
    public class GachaListMst
    {
        public int gachaListId;
        public int gachaType;
        public int stepUpCount;
        public string itemName;
        public int consume1;
        public int consume10;
        public int rare;
        public string startDate;
        public string endDate;
        public DateTime start;
        public DateTime end;
        public string gachaBanner;
        public int sortNo;

        /**実装**/

        public GachaListMst() { }

        public void SetData(LitJson.JsonData data)
        {
			
			this.gachaListId = int.Parse((string)data["gacha_list_id"]);
            this.gachaType = int.Parse((string)data["gacha_type"]);
            this.stepUpCount = int.Parse((string)data["step_up_count"]);
            this.itemName = (string)data["item_name"];
            this.consume1 = int.Parse((string)data["consume_1"]);
            this.consume10 = int.Parse((string)data["consume_10"]);
            this.rare = int.Parse((string)data["rare"]);
            this.startDate = (string)data["start_date"];
            this.endDate = (string)data["end_date"];
            this.start = DateUtil.DateStringToDateTime(this.startDate);
            this.end = DateUtil.DateStringToDateTime(this.endDate);
            this.gachaBanner = (string)data["gacha_banner"];
            this.sortNo = int.Parse((string)data["sort_no"]);
        }

    }

	public class GachaStepInfo
	{
		public int gachaListId;
        public int stepUpCount;
        /**実装**/

        public GachaStepInfo() { }

        public void SetData(LitJson.JsonData data)
        {
			
			this.gachaListId = int.Parse((string)data["gacha_list_id"]);
            this.stepUpCount = int.Parse((string)data["step_up_count"]);
		
        }

		/// <summary>
		/// Resolved on every access and never cached. When no master row has this ID, the
		/// repository returns a blank GachaListMst rather than null.
		/// </summary>
		public GachaListMst master
		{
			get
			{
				return GachaDataRepositories.Instance.GetGachaListMasterId(gachaListId);
			}
		}
	}

    public class GachaDataRepositories : Singleton<GachaDataRepositories>
    {

		public static bool isUpdate = false;

		public static GameObject downObj;
        private List<GachaListMst> _gachaListMst = new List<GachaListMst>();
        public void SetGachaListMasterWithJsonData(LitJson.JsonData data)
        {	Debug.Log("aaaaaaaaaaaaaaaaaaaaaa");

			// The list is replaced before merging, so rows from earlier calls are discarded. The
			// ID match below only collapses duplicates within this batch, keeping the later row's
			// values at the first row's position. Lists obtained earlier from
			// GetGachaListMasterData are no longer updated.
			_gachaListMst = new List<GachaListMst>();
			int count = data.Count;

			

            for (int i = 0; i < count; i++)
            {
				int listId = int.Parse((string)data[i]["gacha_list_id"]);
                bool updated = false;
                int sCount = _gachaListMst.Count;
                for (int j = 0; j < sCount; j++)
                {
					if (listId == _gachaListMst[j].gachaListId)
                    {
                        _gachaListMst[j].SetData(data[i]);
                        updated = true;
                        break;
                    }
				}
				if (updated == false)
                {
                    GachaListMst setData = new GachaListMst();
                    setData.SetData(data[i]);
                    _gachaListMst.Add(setData);
                }
            }
            //良い感じに並び変える
			_gachaListMst.Sort(delegate(GachaListMst a, GachaListMst b)
                {
                    // Sorts by ascending sortNo; List.Sort is not stable, so rows with equal
                    // sortNo can come out in either order.
                    return a.sortNo - b.sortNo;
                });
        }

        public List<GachaListMst> GetGachaListMasterData()
        {
            return _gachaListMst;
        }

        /// <summary>
        /// Returns the first row with the ID. When none matches it returns a fresh GachaListMst, so
        /// callers never get null and a miss shows up as a row with gachaListId 0 and null strings.
        /// </summary>
        public GachaListMst GetGachaListMasterId(int id)
        {
            GachaListMst data = new GachaListMst();

            for (int i = 0; i < _gachaListMst.Count; i++)
            {
                if (id == _gachaListMst[i].gachaListId)
                {
                    data = _gachaListMst[i];
                    break;
                }
             }
            return data;
        }

		private List<GachaStepInfo> _stepInfo = new List<GachaStepInfo>();
		/// <summary>
		/// Unlike the master list, step info accumulates across calls: a row with a known
		/// gacha_list_id overwrites that entry, and any other row is appended.
		/// </summary>
		public void SetGachaStepInfoJsonData(LitJson.JsonData data)
		{
			
			int count = data.Count;
            for (int i = 0; i < count; i++)
            {
				int listId = int.Parse((string)data[i]["gacha_list_id"]);
                bool updated = false;
                int sCount = _stepInfo.Count;
                for (int j = 0; j < sCount; j++)
                {
					if (listId == _stepInfo[j].gachaListId)
                    {
                        _stepInfo[j].SetData(data[i]);
                        updated = true;
                        break;
                    }
				}
				if (updated == false)
                {
                    GachaStepInfo setData = new GachaStepInfo();
					setData.SetData(data[i]);
					_stepInfo.Add(setData);
                }
			}
		}
        /// <summary>
        /// Scans the whole list without stopping, so if several entries shared an ID, the last one
        /// would win; the setter keeps one entry per ID. Returns null when none matches.
        /// </summary>
        public GachaStepInfo GetGachaStepInfo(int id)
        {
            GachaStepInfo data = null;

            for (int i = 0; i < _stepInfo.Count; i++)
            {
                if (_stepInfo[i].gachaListId == id)
                {
                    data = _stepInfo[i];
                }
            }
            return data;
        }

    }




}
