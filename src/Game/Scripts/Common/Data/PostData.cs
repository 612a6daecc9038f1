/*
 * Parses one mailbox post from a JSON object whose numbers arrive as strings, and holds up to ten
 * present slots twice: as numbered fields and as a compact list. SetData fills the numbered fields
 * first. It then walks slots 1 to 10 again, building presents from the non-empty types and
 * collecting character ids from types that contain "CHARA_". receiveFlg is reset to 0 here, and
 * PostRepositories later sets it from the locally stored receive history.
 */
#define DEBUG_LOG_OVERWRAP

using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace Game.Scripts.Common.Data
{	
	public class PostData
	{
		public int   id;
		public string presentType1;
		public int   presentCount1;
		public string presentType2;
		public int   presentCount2;
		public string presentType3;
		public int   presentCount3;
		public string presentType4;
		public int   presentCount4;
		public string presentType5;
		public int   presentCount5;
		public string presentType6;
		public int   presentCount6;
		public string presentType7;
		public int   presentCount7;
		public string presentType8;
		public int   presentCount8;
		public string presentType9;
		public int   presentCount9;
		public string presentType10;
		public int   presentCount10;
		public int   type;
		public string userId;
		public string explain;
		public string from;
		public string text;
		public string registerDate;
		public string startDate;
		public string endDate;
        public int lossFlg;
        public int present_id;
        public int receiveFlg;
        /// <summary>
        /// Holds only the non-empty present slots, in slot order; SetData builds it.
        /// </summary>
        public List<PresentData> presents;
		public bool existCharacter;
		/// <summary>
		/// Holds the numeric ids taken from present types that contain "CHARA_". After SetData,
		/// existCharacter is true exactly when this list is non-empty.
		/// </summary>
		public List<int> characterIds;
        /// <summary>
        /// Copies characterIds into a new array on every read. SetData must have run first, because
        /// characterIds stays unset until then.
        /// </summary>
        public int[] characterIdsArray
        {
            get
            {
                return this.characterIds.ToArray();
            }
        }
		public PostData()
		{
		}
		
		public void SetData(JsonData data)
		{
			this.type       = int.Parse((string)data["type"]);
			this.id         = int.Parse((string)data["id"]);
			this.present_id = int.Parse((string)data["present_id"]);
			this.userId     = (string)data["user_id"];
			this.explain    = (string)data["explain"];
			this.from       = (string)data["from"];
			// The text field marks line breaks with '|', and each one is turned into a newline.
			this.text       = ((string)data["text"]).Replace('|', '\n');
			this.registerDate  = (string)data["register_date"];
			this.startDate  = (string)data["start_date"];
            this.endDate    = (string)data["end_date"];
            this.presentType1 = (string)data["present_type1"];
			// An empty count string is read as "0", so an unused slot parses instead of throwing.
			// For example, "" gives 0 and "3" gives 3.
			this.presentCount1 = int.Parse((string)data["present_count1"]!=string.Empty?(string)data["present_count1"]:"0");
			this.presentType2 = (string)data["present_type2"];
			this.presentCount2 = int.Parse((string)data["present_count2"]!=string.Empty?(string)data["present_count2"]:"0");
			this.presentType3 = (string)data["present_type3"];
			this.presentCount3 = int.Parse((string)data["present_count3"]!=string.Empty?(string)data["present_count3"]:"0");
			this.presentType4 = (string)data["present_type4"];
			this.presentCount4 = int.Parse((string)data["present_count4"]!=string.Empty?(string)data["present_count4"]:"0");
			this.presentType5 = (string)data["present_type5"];
			this.presentCount5 = int.Parse((string)data["present_count5"]!=string.Empty?(string)data["present_count5"]:"0");
			this.presentType6 = (string)data["present_type6"];
			this.presentCount6 = int.Parse((string)data["present_count6"]!=string.Empty?(string)data["present_count6"]:"0");
			this.presentType7 = (string)data["present_type7"];
			this.presentCount7 = int.Parse((string)data["present_count7"]!=string.Empty?(string)data["present_count7"]:"0");
			this.presentType8 = (string)data["present_type8"];
			this.presentCount8 = int.Parse((string)data["present_count8"]!=string.Empty?(string)data["present_count8"]:"0");
			this.presentType9 = (string)data["present_type9"];
			this.presentCount9 = int.Parse((string)data["present_count9"]!=string.Empty?(string)data["present_count9"]:"0");
			this.presentType10 = (string)data["present_type10"];
			this.presentCount10 = int.Parse((string)data["present_count10"]!=string.Empty?(string)data["present_count10"]:"0");
			this.lossFlg    = int.Parse((string)data["loss_flg"]);
			this.existCharacter    = false;

			this.presents = new List<PresentData>();
			this.characterIds = new List<int>();
			// Slots with an empty type are skipped. The count is parsed here without the
			// empty-string fallback, so every non-empty type is expected to come with a numeric
			// count.
			for (int i=1; i<=10; i++)
			{
				if ((string)data["present_type" + i] != string.Empty)
				{
					PresentData presentData = new PresentData();
					presentData.presentType  = (string)data["present_type" + i];
					presentData.presentCount = int.Parse((string)data["present_count" + i]);
					this.presents.Add(presentData);
					
					// The match can be anywhere in the type string. The id is what remains after
					// every "CHARA_" is removed, so "CHARA_12" adds 12.
					if (presentData.presentType.IndexOf("CHARA_") != -1)
					{
						this.existCharacter    = true;
						this.characterIds.Add(int.Parse(presentData.presentType.Replace("CHARA_", string.Empty)));
					}
				}
			}		
			// 初期化処理
			this.receiveFlg = 0;
		}
	}	
}
