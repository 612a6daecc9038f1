/*
 * Runs the item selection panel. Init and Hidden bind each Item child under ItemList to a name
 * from itemName by child order. GetItem finds a child by name, and eventType tells items whether
 * event-only items may be used.
 */
using UnityEngine;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;

public class ItemSelect : Framework.Base.MonoBehaviourBase {

	string[] itemName = new string[]{ "TOKKO_POINT_UP_3", "TOKKO_POINT_UP_5", "SCORE_POINT_UP",
		"EXTEND_FEVER_TIME", "EXTEND_TIME", "USE_SPECIAL_BLOCK", "OSHI_POINT_UP",
		"EXPERIENCE_POINT_UP" };
	Item[] item;

	int _eventType;

	int count;

    GameObject UniItemSelect;

	// Use this for initialization
	public override void Awake () {
		base.Awake ();
	}

	// Use this for initialization
	public override void Start () {
		base.Start ();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update ();
	}

	public void Init()
	{
		item = transform.Find ("ItemList").GetComponentsInChildren<Item> ();

		count = 0;
		// Children pair with names by position, so ItemList must hold no more than eight Item
		// children, in the intended order.
		foreach (var itemSelect in item) {
			itemSelect.SetUp (itemName[count], this);
			count++;
		}
		gameObject.SetActive (false);
	}

	public void Hidden(bool flag){
		this.gameObject.SetActive(flag);

		// Rebinding runs after SetActive and calls SetUp on each item found, which resets every
		// selection.
		item = transform.Find ("ItemList").GetComponentsInChildren<Item> ();

		count = 0;
		foreach (var itemSelect in item) {
			itemSelect.SetUp (itemName[count], this);
			count++;
		}
	}

	public int eventType{
		get{ return _eventType;}
		set{ _eventType = value;}
	}

	public Item GetItem(string name)
	{
		Item item_ = new Item ();
		item = transform.Find ("ItemList").GetComponentsInChildren<Item> ();	
		count = 0;
		foreach (var itemSelect in item) {
			if(itemSelect.GetItemData(name))
				item_ = itemSelect.GetItemData(name);

			count++;
		}
		return item_;
	}
}
