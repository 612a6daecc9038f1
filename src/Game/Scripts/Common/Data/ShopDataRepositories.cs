/*
 * Holds the shop masters in a singleton: paid bundles, each a PayItemData carrying a list of item
 * type and count pairs, and two exchange lists of ShopItemData priced by one consume value. The
 * Set methods merge server JSON arrays into these in-memory lists, updating entries that match by
 * title for paid bundles or by id for exchanges. Separately, LoadData and GetExternalShopItemData
 * deserialize a shop JSON string cached in PlayerPrefs under "__ShopItemDataRepositories__".
 * GetDownloaderStatus polls the PluginManager download, saves the finished JSON into that cache,
 * and maps the plugin's status code to DownloadStatus.
 */
using UnityEngine;
using System; 
using System.Collections.Generic;
using System.Text;
using LitJson;

namespace Game.Scripts.Common.Data
{
public class PayItemOneData
{
	//{"item_type":"MAKIMONO", "item_count":"2"}
	public string itemType;
	public int itemCount;
	
	public PayItemOneData()
	{
	}
	
	/// <summary>
	/// The count arrives as a string and is parsed, so a non-numeric count throws.
	/// </summary>
	public void SetData(JsonData data)
	{
		this.itemType = (string)data["item_type"];
		this.itemCount = int.Parse((string)data["item_count"]);
	}

    /// <summary>
    /// Looks up the item master by itemType on every read; nothing is cached here.
    /// </summary>
    public ItemData itemData
    {
        get
        {
            return SingletonMonoBehaviour<ItemDataRepositories>.Instance.GetItemMasterByName(this.itemType);
        }
    }
}

public class PayItemData
{
	/*
	{"title":"まつかぷせる１", "description":"マツカプセル１", "ask":"", "price":"120", "item_set_id":[{"item_type":"MATSU_CAP", "item_count":"1"}]}
	*/
	
	public int price;
	public string title;
	public string description;
	public string ask;
	public List<PayItemOneData> itemSetId;
    public string purchaseIdIos;
    public string purchaseIdAndroid;
	
	public PayItemData ()
	{
	}
	
	/// <summary>
	/// Rebuilds itemSetId from the "item_set_id" array on every call, so refreshing an existing
	/// entry discards its old item list.
	/// </summary>
	public void SetData(JsonData data)
	{
		this.price = int.Parse((string)data["price"]);
		this.title = (string)data["title"];
		this.description = (string)data["description"];
		this.ask = (string)data["ask"];
        this.purchaseIdIos = (string)data["purchase_id_ios"];
        this.purchaseIdAndroid = (string)data["purchase_id_android"];

		this.itemSetId = new List<PayItemOneData>();
		
		for (int i=0; i<data["item_set_id"].Count; i++)
		{
			PayItemOneData item = new PayItemOneData();
			item.SetData(data["item_set_id"][i]);
			this.itemSetId.Add(item);
		}
	}
}

public class ShopItemData
{
    // Shopテーブル直参照
    public int id;
    public string name;
    public int itemId;
    public int num;
    // 交換で使用する(マツカプセル or チケット)
    public int consume;

    public ShopItemData()
    {
        
    }

    /// <summary>
    /// Takes the exchange cost from "matsu" when that key is present, otherwise from "ticket". With
    /// neither key, consume keeps its previous value, which is 0 on a new object.
    /// </summary>
    public void SetData(JsonData data)
    {
        // Shopテーブル直参照
        id = int.Parse((string)data["id"]);
        name = (string)data["name"];
        itemId = int.Parse((string)data["item_id"]);
        num = int.Parse((string)data["num"]);

        // 交換で使用する(マツカプセル or チケット)
        if (data.Keys.Contains("matsu"))
        {
            consume = int.Parse((string)data["matsu"]);
        }
        else if (data.Keys.Contains("ticket"))
        {
            consume = int.Parse((string)data["ticket"]);
        }
    }

    /// <summary>
    /// Looks up the item master by itemId on every read.
    /// </summary>
    public ItemData itemData
    {
        get
        {
            return SingletonMonoBehaviour<ItemDataRepositories>.Instance.GetItemMasterById(this.itemId);
        }
    }

    public void Log()
    {
    }
}

public class ShopDataRepositories : Singleton<ShopDataRepositories>
{

    public enum DownloadStatus
    {
        None,
        InDownloading,
        InImageDownloading,
        Success,
        NoData,
        Error,
    }

    private List<PayItemData> _payItems;
    private List<ShopItemData> _changeMatsuItems;
    private List<ShopItemData> _changeTicketItems;
    private bool _isDownloading;
    public List<PayItemData> ItemDataList { get; private set; }

    public ShopDataRepositories()
    {
        ItemDataList = new List<PayItemData>();
        this._payItems = new List<PayItemData>();
        this._changeMatsuItems = new List<ShopItemData>();
        this._changeTicketItems = new List<ShopItemData>();
    }

    /// <summary>
    /// Matches by title and updates a matching entry in place, so callers already holding that
    /// object see the new values. count2 is read again for each incoming item, so two incoming
    /// bundles with the same title end up as one entry with the later values.
    /// </summary>
    public void SetPayItemMasterWithJsonData(JsonData data)
    {
        int count = data.Count;
        for (int i = 0; i < count; i++)
        {
            bool exist = false;
            int count2 = _payItems.Count;
            for (int j = 0; j < count2; j++)
            {
                // 名前で検索して同名のものが既に登録されていたら更新、そうでなければ追加とする
                // 本来なら一意のIDか何かで比較したいところだけどそれがサーバー側に無いです
                if ((string)data[i]["title"] == _payItems[j].title)
                {
                    this._payItems[j].SetData(data[i]);
                    exist = true;
                    break;
                }
            }

            if (exist == false)
            {
                PayItemData payData = new PayItemData();
                payData.SetData(data[i]);
                this._payItems.Add(payData);
            }
        }
    }

    /// <summary>
    /// Uses the same merge as the paid list but keys it on the parsed id.
    /// </summary>
    public void SetChangeMatsuItemMasterWithJsonData(JsonData data)
    {
        int count = data.Count;
        for (int i = 0; i < count; i++)
        {
            bool exist = false;
            int count2 = _changeMatsuItems.Count;
            for (int j = 0; j < count2; j++)
            {
                if (int.Parse((string)data[i]["id"]) == _changeMatsuItems[j].id)
                {
                    this._changeMatsuItems[j].SetData(data[i]);
                    exist = true;
                    break;
                }
            }

            if (exist == false)
            {
                ShopItemData shopData = new ShopItemData();
                shopData.SetData(data[i]);
                this._changeMatsuItems.Add(shopData);
            }
        }
    }

    /// <summary>
    /// Uses the same id-keyed merge for the ticket exchange list.
    /// </summary>
    public void SetChangeTicketItemMasterWithJsonData(JsonData data)
    {
        int count = data.Count;
        for (int i = 0; i < count; i++)
        {
            bool exist = false;
            int count2 = _changeTicketItems.Count;
            for (int j = 0; j < count2; j++)
            {
                if (int.Parse((string)data[i]["id"]) == _changeTicketItems[j].id)
                {
                    this._changeTicketItems[j].SetData(data[i]);
                    exist = true;
                    break;
                }
            }

            if (exist == false)
            {
                ShopItemData shopData = new ShopItemData();
                shopData.SetData(data[i]);
                this._changeTicketItems.Add(shopData);
            }
        }
    }

    public List<PayItemData> GetPayItemMasters()
    {
        return this._payItems;
    }

    /// <summary>
    /// Matches on title, not on a numeric id, and returns the first match or null.
    /// </summary>
    public PayItemData GetPayItemMasterById(string title)
    {
        PayItemData itemData = null;
        int count = this._payItems.Count;
        for (int i = 0; i < count; i++)
        {
            // 名前で検索する...IDは向こうがマスタでは持ってないので不明
            if (title == this._payItems[i].title)
            {
                itemData = this._payItems[i];
                break;
            }
        }
        return itemData;
    }

    public List<ShopItemData> GetChangeMatsuItemMasters()
    {
        return this._changeMatsuItems;
    }

    /// <summary>
    /// Returns the first Matsu exchange entry with this id, or null.
    /// </summary>
    public ShopItemData GetChangeMatsuItemMasterById(int shopItemId)
    {
        ShopItemData shopData = null;
        int count = this._changeMatsuItems.Count;
        for (int i = 0; i < count; i++)
        {
            if (shopItemId == this._changeMatsuItems[i].id)
            {
                shopData = this._changeMatsuItems[i];
                break;
            }
        }
        return shopData;
    }

    public List<ShopItemData> GetChangeTicketItemMasters()
    {
        return this._changeTicketItems;
    }

    /// <summary>
    /// Returns the first ticket exchange entry with this id, or null.
    /// </summary>
    public ShopItemData GetChangeTicketItemMasterById(int shopItemId)
    {
        ShopItemData shopData = null;
        int count = this._changeTicketItems.Count;
        for (int i = 0; i < count; i++)
        {
            if (shopItemId == this._changeTicketItems[i].id)
            {
                shopData = this._changeTicketItems[i];
                break;
            }
        }
        return shopData;
    }

    /// <summary>
    /// Reads and deserializes the PlayerPrefs cache on every call; no in-memory copy is kept.
    /// </summary>
    public List<PayItemData> GetShopItemData()
    {
        return LoadData();
    }

    /// <summary>
    /// Works like LoadData but keeps only bundles with more than one item, or with one item whose
    /// count is above 1. For example, a single item with count 1 is left out and one with count 3
    /// is kept; bundles with an empty item list are also dropped.
    /// </summary>
    public List<PayItemData> GetExternalShopItemData()
    {
        string __shopItemDataString = PlayerPrefs.GetString("__ShopItemDataRepositories__");
        // A string shorter than 10 characters counts as no cache, which also covers the empty
        // string that GetString returns when the key is missing.
        if (__shopItemDataString == null || __shopItemDataString.Length < 10)
        {
            return null;
        }
        else
        {
            try
            {
                List<PayItemData> __list = LitJson.JsonMapper.ToObject<List<PayItemData>>(__shopItemDataString);
                List<PayItemData> __retVal = new List<PayItemData>();
                for (int i = 0; i < __list.Count; i++)
                {
                    PayItemData rt = __list[i];
                    List<PayItemOneData> _itemList = rt.itemSetId;
                    if (_itemList.Count > 0)
                    {
                        if (_itemList.Count > 1 || _itemList[0].itemCount > 1)
                        {
                            __retVal.Add(rt);
                        }
                    }
                }
                return __retVal;
            }
            catch (System.Exception)
            {
                // A cache that fails to deserialize is cleared through the plugin and null is
                // returned.
                Singleton<PluginManager>.Instance.ClearShopItemDataCache();
                return null;
            }

        }
    }
    
    public List<PayItemData> LoadData()
    {
        string __shopItemDataString = PlayerPrefs.GetString("__ShopItemDataRepositories__");
        if (__shopItemDataString == null || __shopItemDataString.Length < 10)
        {
            return null;
        }
        else
        {
            try
            {
                List<PayItemData> __list = LitJson.JsonMapper.ToObject<List<PayItemData>>(__shopItemDataString);
                for (int i = 0; i < __list.Count; i++)
                {
                    PayItemData rt = __list[i];
                    
                }
                return __list;
            }
            catch (System.Exception)
            {
                Singleton<PluginManager>.Instance.ClearShopItemDataCache();
                return null;
            }
            
        }
    }

    /// <summary>
    /// PlayerPrefs.Save writes the value to disk at once rather than leaving it to application
    /// exit.
    /// </summary>
    public void SaveData(string json)
    {
        PlayerPrefs.SetString("__ShopItemDataRepositories__", json);
        PlayerPrefs.Save();
    }

    public void UpdateData()
    {
        Singleton<PluginManager>.Instance.StartDownloadShopItemDataJson();
    }

    /// <summary>
    /// Returns true when the cache exists and deserializes. A failed parse also clears the cache,
    /// as a side effect of LoadData.
    /// </summary>
    public bool HasLocalShopItemData()
    {
        List<PayItemData> list = this.LoadData();
        if (list == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Splits the plugin's status string on '.' and requires at least three parts, but uses only
    /// the first, parsed as an int. For example, a string starting with "2." gives 2; fewer parts
    /// or a non-numeric first part give Error.
    /// </summary>
    public DownloadStatus GetDownloaderStatus()
    {
        string status = Singleton<PluginManager>.Instance.GetShopItemDataDownloaderStatus();
        string[] tokens = status.Split('.');
        if (tokens.Length < 3)
        {
            return DownloadStatus.Error;
        }
        int statusOrder;
        try
        {
            statusOrder = int.Parse(tokens[0]);
        }
        catch (Exception)
        {
            return DownloadStatus.Error;
        }

        switch (statusOrder)
        {
            // -1 maps to None, 0 and 1 both map to InDownloading, and any code without a case
            // gives Error.
            case -1:
                return DownloadStatus.None;
            case 0:
                return DownloadStatus.InDownloading;
            case 1:
                return DownloadStatus.InDownloading;
            case 2:
                // Code 2 stores the downloaded JSON in the cache and reports Success; if saving
                // throws, the cache is cleared and Error is returned. Every poll that sees code 2
                // saves the JSON again.
                string json = Singleton<PluginManager>.Instance.GetShopItemDataJsonContents();
                try
                {
                    this.SaveData(json);

                    return DownloadStatus.Success;
                }
                catch (System.Exception)
                {
                    Singleton<PluginManager>.Instance.ClearShopItemDataCache();
                    return DownloadStatus.Error;
                }
            case 3:
                // For code 3, a missing or too-short cache is cleared first. If the cache still
                // does not load, a new download is started and InDownloading is returned so the
                // caller keeps polling.
                string str = PlayerPrefs.GetString("__ShopItemDataRepositories__");
                if (str == null || str.Length < 10)
                {
                    Singleton<PluginManager>.Instance.ClearShopItemDataCache();
                }

                // ゲーム中にショップにアクセスした場合はすでにローカルデータはあるので成功になるように処理をした
                List<PayItemData> list = this.LoadData();
                if (list == null)
                {
                    Singleton<PluginManager>.Instance.ClearShopItemDataCache();

                    Singleton<PluginManager>.Instance.StartDownloadShopItemDataJson();

                    return DownloadStatus.InDownloading;
                }
                else
                {
                    return DownloadStatus.Success;
                }
            default:
                return DownloadStatus.Error;
        }
    }
}
}
