/*
 * Drives the timeline picture of one login bonus bag. Start caches the root clip under the
 * "Picture" child, along with its number, bag and silhouette sub-clips, and the other methods then
 * jump those clips to labelled frames. The fill methods give each key of each reward dictionary
 * one icon slot and one count slot, numbered from 1 in iteration order, and start a labelled
 * sequence before or after filling. The Check methods let a caller poll the root clip's current
 * label to see how far a sequence has run. Start must run before any other call, because every
 * method works from the cached root clip.
 */
using UnityEngine;
using Framework.Base;
using System.Collections.Generic;
using Game.Scripts.Common.Data;


using MovieClip = pumpkin.display.MovieClip;
using DisplayObjectContainer = pumpkin.display.DisplayObjectContainer;
using DisplayObject = pumpkin.display.DisplayObject;

namespace Game.Scripts.Common.Objects.Bonus
{
    public class LoginBonusItemBag : MonoBehaviourBase
    {

        GameObject LoginContent;

        // ------
        // 
        //  プロパティ
        // 
        // ------
        public string currentLabel
        {
            get
            {
                // Returns a marker text instead of throwing when Start has not yet cached the root
                // clip.
                return (this._pictureMc != null) ? this._pictureMc.currentLabel : "picture null";
            }
        }

        // ------
        // 
        //  フィールド
        // 
        // ------
        GameObject _picture;
        /// <summary>
        /// Root clip of the bag; each Check method treats a null value here as the label already
        /// being reached.
        /// </summary>
        MovieClip _pictureMc;
        MovieClip _numMc;
        MovieClip _bagMc;
        MovieClip _silMc;
        private List<MovieClip> CountMCs;
        private List<MovieClip> ItemIconMCs;

        // ------
        // 
        //  メソッド
        // 
        // ------

        // MonoBehavior
        public override void Start()
        {
            base.Start();

            // Requires a child named "Picture" that carries a MovieClipBehaviour; without it,
            // Start throws and nothing else is cached.
            _picture = transform.Find("Picture").gameObject;
            _pictureMc = _picture.GetComponent<MovieClipBehaviour>().movieClip;
            _numMc = _pictureMc.getChildByName("NumMC") as MovieClip;
            _bagMc = _pictureMc.getChildByName("ItemBagMC") as MovieClip;
            _silMc = _pictureMc.getChildByName("Silhouette_NormalMC") as MovieClip;
            CountMCs = new List<MovieClip>();

            ItemIconMCs = new List<MovieClip>();
        }

        // MonoBehavior
        public override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// Switches both sub-clips to the layout for ItemKindMath, then fills the slots. For
        /// example, [{"add_time":3},{"heal_life":1}] with 2 selects Pattern2, sets ItemIconMC1 to
        /// EXTEND_TIME and CountMC1 to Num3, then ItemIconMC2 to LIFE and CountMC2 to Num1. Each
        /// key takes a slot, so a dictionary with two keys uses two slots.
        /// </summary>
        public void GetAnim(List<Dictionary<string,int>> ItemName, int ItemKindMath)
        {
            int i = 1;

            _numMc.gotoAndStop("Pattern"+ ItemKindMath);
            _bagMc.gotoAndStop("Pattern" + ItemKindMath);
            foreach (Dictionary<string, int> dic in ItemName)
            foreach (string key in dic.Keys)
            {
                    MovieClip itemIconMc = _bagMc.getChildByName("ItemIconMC" + i.ToString()) as MovieClip;
                    itemIconMc.gotoAndStop(_GetItemName(key));

                    MovieClip itemNumMc = _numMc.getChildByName("CountMC" + i.ToString()) as MovieClip;
                    itemNumMc.gotoAndStop("Num"+dic[key]);

                    i++;
            }

            // Plays only after every slot is set, so the turn-up sequence opens with the reward
            // already drawn.
            _pictureMc.gotoAndPlay("TurnUp_Get");
        }

        public void NotGetAnim(List<Dictionary<string, int>> ItemName, int ItemKindMath)
        {
            int i = 1;
            // Fetches the sub-clips again before filling, then fills the same way GetAnim does but
            // ends on the "TurnUp_NotGet" sequence.
            _numMc = _pictureMc.getChildByName("NumMC") as MovieClip;   ;
            _bagMc = _pictureMc.getChildByName("ItemBagMC") as MovieClip;
            _numMc.gotoAndStop("Pattern" + ItemKindMath);
            _bagMc.gotoAndStop("Pattern" + ItemKindMath);
            foreach (Dictionary<string, int> dic in ItemName)
                foreach (string key in dic.Keys)
            {
                MovieClip itemIconMc = _bagMc.getChildByName("ItemIconMC" + i.ToString()) as MovieClip;
                itemIconMc.gotoAndStop(_GetItemName(key));

                MovieClip itemNumMc = _numMc.getChildByName("CountMC" + i.ToString()) as MovieClip;
                itemNumMc.gotoAndStop("Num" + dic[key]);
                i++;
            }
            _pictureMc.gotoAndPlay("TurnUp_NotGet");
        }

        /// <summary>
        /// Returns true when the root label equals checkanim. It also returns true when the root
        /// clip is missing, so a poll on a bag whose Start has not run passes at once instead of
        /// waiting.
        /// </summary>
        public bool CheckGetAnim(string checkanim)
        {
            if (_pictureMc == null)
            {
                return true;
            }

            if (_pictureMc.currentLabel == checkanim)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fixed-label form of CheckGetAnim for "Go_ScaleMotion", with the same rule for a null
        /// clip.
        /// </summary>
        public bool CheckScaleMotion()
        {
            if (_pictureMc == null)
            {
                return true;
            }

            if (_pictureMc.currentLabel == "Go_ScaleMotion")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fixed-label form of CheckGetAnim for "Dialog_Get", with the same rule for a null clip.
        /// </summary>
        public bool CheckDialogGet()
        {
            if (_pictureMc == null)
            {
                return true;
            }

            if (_pictureMc.currentLabel == "Dialog_Get")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps a reward key to a frame label. Unknown keys come back unchanged, so the clip needs
        /// a frame with exactly that name.
        /// </summary>
        string _GetItemName(string itemName)
        {
            string itemlabel = itemName;
            switch (itemName)
            {
                case "add_time":
                    itemlabel = "EXTEND_TIME";
                    break;
                case "up_score":
                    itemlabel = "SCORE_POINT_UP";
                    break;
                case "heal_life":
                    itemlabel = "LIFE";
                    break;
                case "add_fever":
                    itemlabel = "EXTEND_FEVER_TIME";
                    break;
                case "up_point":
                    itemlabel = "OSHI_POINT_UP";
                    break;
                case "up_exp":
                    itemlabel = "EXPERIENCE_POINT_UP";
                    break;
                case "special_block":
                    itemlabel = "USE_SPECIAL_BLOCK";
                    break;
                case "matsu":
                    itemlabel = "MATSU";
                    break;

            }
            return itemlabel;
        }

        /// <summary>
        /// Plays the silhouette sequence for bagType and shows DayMath one digit per slot. For
        /// "16", the silhouette clip stops on Pattern2, CountMC1 goes to Num1 and CountMC2 goes to
        /// Num6. The digit count selects the pattern, so the clip needs a pattern for each length
        /// it may receive.
        /// </summary>
        public void ItemBagsilhouette(string bagType, string DayMath)
        {
            _pictureMc.gotoAndPlay("Silhouette_" + bagType);
            MovieClip normalSilhouetteMc = _pictureMc.getChildByName("Silhouette_" + bagType + "MC") as MovieClip;
            normalSilhouetteMc.gotoAndStop("Pattern" + DayMath.Length);
            for (int i = 0; i < DayMath.Length; i++)
            {
                MovieClip clip = normalSilhouetteMc.getChildByName("CountMC" + (i+1).ToString()) as MovieClip;
                clip.gotoAndStop("Num"+DayMath.Substring(i,1));
            }
        }

        public void IdlingAnim()
        {

            // Shows a single-slot layout with a fixed icon frame and a count of 1, independent of
            // any reward data.
            _pictureMc.gotoAndStop("Idling01");
            _numMc = _pictureMc.getChildByName("NumMC") as MovieClip;
            _bagMc = _pictureMc.getChildByName("ItemBagMC") as MovieClip;
            _numMc.gotoAndStop("Pattern1");
            _bagMc.gotoAndStop("Pattern1");
            MovieClip itemIconMc = _bagMc.getChildByName("ItemIconMC1") as MovieClip;
            itemIconMc.gotoAndStop("time");

            MovieClip itemNumMc = _numMc.getChildByName("CountMC1") as MovieClip;
            itemNumMc.gotoAndStop("Num1");
        }

        public void Idling2Anim(List<Dictionary<string, int>> ItemName, int ItemKindMath)
        {
            // Starts "Idling02" and then fills the slots from the caller's reward list, using the
            // same rules as GetAnim.
            _pictureMc.gotoAndPlay("Idling02");
            int i = 1;

            _numMc = _pictureMc.getChildByName("NumMC") as MovieClip;
            _bagMc = _pictureMc.getChildByName("ItemBagMC") as MovieClip;
            _numMc.gotoAndStop("Pattern" + ItemKindMath);
            _bagMc.gotoAndStop("Pattern" + ItemKindMath);
            foreach (Dictionary<string, int> dic in ItemName)
                foreach (string key in dic.Keys)
                {
                    MovieClip itemIconMc = _bagMc.getChildByName("ItemIconMC" + i.ToString()) as MovieClip;
                    itemIconMc.gotoAndStop(_GetItemName(key));

                    MovieClip itemNumMc = _numMc.getChildByName("CountMC" + i.ToString()) as MovieClip;
                    itemNumMc.gotoAndStop("Num" + dic[key]);

                    i++;
                }
        }

        public void ScaleAnim()
        {
            _pictureMc.gotoAndPlay("ScaleMotion");
        }

        public void EndAnim()
        {
            _numMc = _pictureMc.getChildByName("NumMC") as MovieClip;
            _bagMc = _pictureMc.getChildByName("ItemBagMC") as MovieClip;
            // Hides the number and bag sub-clips before playing "Out", so the counts and icons do
            // not appear during the exit.
            _numMc.visible = false;
            _bagMc.visible = false;
            _pictureMc.gotoAndPlay("Out");
        }
    }
}
