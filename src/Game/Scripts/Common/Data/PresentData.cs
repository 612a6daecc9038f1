/*
 * Defines simple data holders for present entries and a receive request, plus SpecialPresentData,
 * which turns a comma-separated string of counts into a list of presents. SetData assigns the type
 * by the position of each value, in the same order as the TYPE_ constants.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Game.Scripts.Common.Data
{
    /// <summary>
    /// プレゼントデータ.(プレゼントメニューの１コマ)
    /// </summary>
    public class PresentData
    {
        public const string TYPE_ADD_TIME = "add_time";
        public const string TYPE_UP_SCORE = "up_score";
        public const string TYPE_HEAL_LIFE = "heal_life";
        public const string TYPE_FEVER = "add_fever";
        public const string TYPE_UP_POINT = "up_point";
        public const string TYPE_UP_EXP = "up_exp";
        public const string TYPE_SPECIAL_BLOCK = "special_block";

        public string presentType;   // プレゼント種類
        public int presentCount;    // プレゼント数量
    }

    /// <summary>
    /// プレゼントリストからプレゼント受領
    /// </summary>
    public class PostReceive
    {
        public string present_id;    // プレゼントID
        public int received;
    }

    /// <summary>
    /// スペシャルブロック.
    /// </summary>
    public class SpecialPresentData
    {
        public List<PresentData> presents;
        /// <summary>
        /// Type names in CSV column order; they match the TYPE_ constants in the same order.
        /// </summary>
        private readonly ReadOnlyCollection<string> TYPES = Array.AsReadOnly(new string[]{ "add_time", "up_score", "heal_life", "add_fever", "up_point", "up_exp", "special_block" });

        public void SetData(string csv)
        {
            // Each comma-separated field becomes one present. For example, "3,0,1" gives add_time
            // 3, up_score 0 and heal_life 1.
            string[] tmpStr = csv.Split(',');

            presents = new List<PresentData>();
            for (int i = 0; i < tmpStr.Length; i++)
            {
                PresentData p = new PresentData();
                // The type comes from the field's position; more than seven fields make the TYPES
                // index throw, and a non-numeric field makes int.Parse throw.
                p.presentType = TYPES[i];
                p.presentCount = int.Parse(tmpStr[i]);
                this.presents.Add (p);
            }
        }
    }
}
