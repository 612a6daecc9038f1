/*
 * Turns login bonus JSON into a LoginBonusData that holds a list of LoginBonusOneData choices and
 * an optional special entry. Each choice gets its list index as loginBonusOneId, and
 * GetLoginBonusDataById finds a choice by that index. The parsers accept two key spellings,
 * itemtype or items and sp_item or spItem, where the second spelling of each matches these
 * classes' own public field names.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using Framework;

namespace Game.Scripts.Common.Data {
	public class LoginBonusData {

		public int id;
		public List<LoginBonusOneData> item;
		public SpecialLoginBonusOneData spItem;

		public LoginBonusData ()
		{
		}

		/// <summary>
		/// item is rebuilt on each call. id is read only when present and must be a JSON integer.
		/// Each choice's loginBonusOneId is set to its index after its own SetData, so it overrides
		/// any saved value.
		/// </summary>
		public void SetData(JsonData data) {
			item = new List<LoginBonusOneData>();

			if(data.Keys.Contains("id") == true) {
				id = (int)data["id"];
			}

			int len = data["item"].Count;
			for(int i = 0; i < len; i++) {
				LoginBonusOneData newData = new LoginBonusOneData();
				newData.SetData(data["item"][i]);
				newData.loginBonusOneId = i;
				item.Push<LoginBonusOneData>(newData);
			}

			// sp_item takes precedence; spItem is used only when it is present and not null.
			if(data.Keys.Contains("sp_item") == true) {
				spItem = new SpecialLoginBonusOneData();
				spItem.SetData(data["sp_item"]);
			}
			else if(data.Keys.Contains("spItem") == true && data["spItem"] != null) {
				spItem = new SpecialLoginBonusOneData();
				spItem.SetData(data["spItem"]);
			}
			else {
				spItem = null;
			}
		}

		/// <summary>
		/// When no choice has this index, returns a fresh LoginBonusOneData rather than null, and
		/// its items list is null.
		/// </summary>
		public LoginBonusOneData GetLoginBonusDataById(int loginBonusOneId) {
			LoginBonusOneData ret = new LoginBonusOneData();
			for(int i = 0, len = item.Count;i < len;i++) {
				if(item[i].loginBonusOneId == loginBonusOneId) {
					ret = item[i];
					break;
				}
			}
			return(ret);
		}

		/// <summary>
		/// With id 3 and three choices the result is "id =&gt; 3,  item =&gt; {0, 1, 2}".
		/// </summary>
		public string Log(bool output = true)
		{
			string text = "id => " + this.id + ",  item => {";
			int k = 0;
			int j = this.item.Count;
			while (k < j)
			{
				if (k != 0)
				{
					text += ", ";
				}
				text += this.item[k].loginBonusOneId;
				k++;
			}
			text += "}";
			if (output)
			{
			}
			return text;
		}
	}








	public class LoginBonusOneData {
		
		public List<Dictionary<string, int>> items;
		public double itemrate;
		public int loginBonusOneId;	// インデックス.
		
		public LoginBonusOneData () {
		}
		
		/// <summary>
		/// Each array element is an object, and every key/value pair in it becomes its own
		/// single-entry dictionary, so {"coin":100,"star":1} adds two entries. Values must be JSON
		/// integers. itemrate is read through ToString, so a JSON number or a numeric string both
		/// parse.
		/// </summary>
		public void SetData(JsonData data) {
			items = new List<Dictionary<string, int>>();

			JsonData type;
			if(data.Keys.Contains("itemtype") == true) {
				type = data["itemtype"];
			}
			else {
				type = data["items"];
			}

			int len = type.Count;
			for(int i = 0; i < len; i++) {
				int itemLen = type[i].Keys.Count;
				foreach (string eachKey in type[i].Keys)
				{
					int value = (int)type[i][eachKey];
					Dictionary<string, int> nekodasi = new Dictionary<string, int>();
					nekodasi.Add(eachKey, value);
					items.Push(nekodasi);
				}
			}

			itemrate = double.Parse(data["itemrate"].ToString());

			if(data.Keys.Contains("loginBonusOneId")) {
				loginBonusOneId = (int)data["loginBonusOneId"];
			}
		}
	}








	public class SpecialLoginBonusOneData {
		public Dictionary<string, int> item;

		public SpecialLoginBonusOneData()
		{
		}

		/// <summary>
		/// Only the last key/value pair is kept, because item is replaced by a new single-entry
		/// dictionary on each pass. With neither key present, type stays null and the loop throws.
		/// </summary>
		public void SetData(JsonData data)
		{
			JsonData type = null;

			if(data.Keys.Contains("itemtype") == true) {
				type = data["itemtype"];
			}
			else if(data.Keys.Contains("item") == true) {
				type = data["item"];
			}


			foreach(string eachKey in type.Keys)
			{
				int value = (int)type[eachKey];
				Dictionary<string, int> nekodasi = new Dictionary<string, int>();
				nekodasi.Add(eachKey, value);
				this.item = nekodasi;
			}
		}
	}
}
