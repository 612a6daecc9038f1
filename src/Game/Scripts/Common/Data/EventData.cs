/*
 * Holds one event row from the server: ID, name, kind and sub-kind, start and end both as raw
 * strings and as parsed DateTime, and a total count. The Kind enum values are what the int kind
 * field is compared against.
 */
using UnityEngine;
using System;
using Framework.Utils;

namespace Game.Scripts.Common.Data
{
    public class EventData
    {
        /**定数**/
        public enum Kind
        {
            SCORE_ATTACK = 1,
            SPECIAL_EVENT = 2,
            ALL = 999,
        }




        /**変数**/
        public int eventId = 0;
        public string eventName;
        public int kind = 0;
        public int kindSub = 0;
        public string startDate;
        public string endDate;
        public DateTime start;
        public DateTime end;
        public int allCount = 0;

        /**実装**/

        public EventData() { }

        public void SetData(LitJson.JsonData data)
        {
            // Every numeric field arrives as a JSON string and goes through int.Parse, so a
            // non-numeric value throws FormatException here.
            this.eventId = int.Parse((string)data["event_id"]);
            this.eventName = (string)data["event_name"];

            this.kind = int.Parse((string)data["kind"]);
            this.kindSub = int.Parse((string)data["kind_sub"]);
            this.startDate = (string)data["start_date"];
            this.endDate = (string)data["end_date"];
            // start and end are derived from the strings just stored, so each pair matches after
            // SetData.
            this.start = DateUtil.DateStringToDateTime(this.startDate);
            this.end = DateUtil.DateStringToDateTime(this.endDate);
            this.allCount = int.Parse((string)data["all_count"]);
        }




    }


}
