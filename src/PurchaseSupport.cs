/*
 * Wraps IabService in a polled purchase flow. StartPurchase or StartRestore sets the product and
 * marks the status Inquiring. The caller then polls OnUpdate, which maps the service's result to a
 * Status, grants items through AddItem and clears the result so that each result is handled once.
 * All state is static and shared across the app.
 */
using UnityEngine;
using System;

using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using User.Iab;
using LitJson;

public class PurchaseSupport
{
	public enum Status
	{
		None,				// 何もしていない
		Success,			// 成功
		Failure,			// 失敗
		Cancel,				// キャンセル
		RestoreError,		// リストア時：エラー
		RestoreSuccess,		// リストア時：成功
		Inquiring,			// 照会中
		RestoreNone,		// リストア時：既にアイテム持有なし
		AlreadyOwned,		// すでに購入済み
		FailureRetry,		// 再試行状態
	}

	// 商品ID的なもの androidには無し
	public static string _itemIDCoin100 = "jp.co.talbelia.angeldrop_0001coin00100";
	/// <summary>
	/// AddItem maps each of these IDs to an item type and count.
	/// </summary>
	public static string _itemIDCoin600 = "jp.co.talbelia.angeldrop_0002coin00600";
	public static string _itemIDCoin1200 = "jp.co.talbelia.angeldrop_0003coin01200";
	public static string _itemIDCoin3000 = "jp.co.talbelia.angeldrop_0004coin03000";
	public static string _itemIDCoin6000 = "jp.co.talbelia.angeldrop_0005coin06000";
	public static string _itemIDCoin8500 = "jp.co.talbelia.angeldrop_0006coin08500";
	public static string _itemIDDeleteAd = "jp.co.talbelia.angeldrop_0010_deladd0001";

	/// <summary>
	/// Guards the IabService setup so that Init can be called repeatedly.
	/// </summary>
	static bool		   		_initIsFin = false;
	static Status			_currentStatus = Status.None;
	/// <summary>
	/// The product granted when a purchase result arrives; only StartPurchase sets it.
	/// </summary>
	static string			_currentProductId;

    // ProcessView表示中かどうか
    static bool _isDisplayedProcessView = false;

	// イニシャライズ
	public static void Init()
	{
        // The display flag is reset on every call, while the service is initialised only once.
        _isDisplayedProcessView = false;

		if( !_initIsFin )
		{
			IabService.Init();
			IabService.ClearResult();
			_initIsFin = true;
		}
	}

	// Iabサポート確認
	public static bool IsSupported()
	{
		return IabService.GetIabSupported();
	}

	// 購入商品をセットして購入を開始
	public static void StartPurchase(string itemID)
	{
        // The ad-removal ID is registered with false and every coin ID with true.
        if (itemID.Equals(_itemIDDeleteAd)) {
            IabService.SetProductId(itemID, false);
        }
        else {
            IabService.SetProductId(itemID, true);
        }
        
        IabService.SetState(IabService.IAB_STATE.SETUPSTART);
		_currentStatus = Status.Inquiring;
		_currentProductId = itemID;
	}

	// リストアを開始
	public static void StartRestore()
	{
		// Restore always targets the ad-removal product and goes through Verify rather than
		// setting SETUPSTART.
		_currentStatus = Status.Inquiring;
		IabService.SetProductId( _itemIDDeleteAd, false );
		IabService.Verify();
	}

	// 課金したので購入アイテムを実際に付与（組み込みのものはアイテムマスタがないのでハードコードするよ・・・）
	private static void AddItem( string itemID )
	{
		// An unmatched ID leaves count at 0, so nothing is added. For example, the 600-coin ID
		// adds 600 of COIN.
		int count = 0;
		string type = String.Empty;

		if (itemID.Equals(_itemIDCoin100))
		{
			type = ItemDataRepositories.COIN;
			count = 100;
		}
		else if (itemID.Equals(_itemIDCoin600))
		{
			type = ItemDataRepositories.COIN;
			count = 600;
		}
		else if (itemID.Equals(_itemIDCoin1200))
		{
			type = ItemDataRepositories.COIN;
			count = 1200;
		}
		else if (itemID.Equals(_itemIDCoin3000))
		{
			type = ItemDataRepositories.COIN;
			count = 3000;
		}
		else if (itemID.Equals(_itemIDCoin6000))
		{
			type = ItemDataRepositories.COIN;
			count = 6000;
		}
		else if (itemID.Equals(_itemIDCoin8500))
		{
			type = ItemDataRepositories.COIN;
			count = 8500;
		}
		else if (itemID.Equals(_itemIDDeleteAd))
		{
			type = ItemDataRepositories.DELETE_BANNER;
			count = 1;
		}
		if( count > 0 )
		SingletonMonoBehaviour<ItemDataRepositories>.Instance.AddItems( type, count, true);
	}


	// 課金処理
	public static Status OnUpdate()
    {
        IabService.IabUpdate();

        // While the receipt check is pending, the last status is returned unchanged, so it stays
        // Inquiring during a purchase.
        if ( IabService.WaitFotReceiptCheck() ) {
			return _currentStatus;
		}
		
		// 課金結果の取得
		if (IabService.GetResult() == IabService.IAP_RESULT.IAP_RESULT_OK)
		{
			// Each branch clears the result at once so that the next poll can't grant the item
			// again.
			IabService.ClearResult();
            AddItem(_currentProductId);
			_currentStatus = Status.Success;
		}
		else if (IabService.GetResult() == IabService.IAP_RESULT.IAP_RESULT_ALREADY_OWNED)
		{
			// 既に購入済みの時
			IabService.ClearResult();
			// An already-owned result still grants the remembered product.
			AddItem(_currentProductId);
			_currentStatus = Status.AlreadyOwned;
		}

		else if (IabService.GetResult() == IabService.IAP_RESULT.IAP_RESULT_ERROR) {
			IabService.ClearResult();
			_currentStatus = Status.Failure;

			// Result kind 1 turns the failure into FailureRetry.
			if( IabService.GetResultKind() == 1 ) {
				_currentStatus = Status.FailureRetry;
			}
		}
		else if (IabService.GetResult() == IabService.IAP_RESULT.IAP_RESULT_CANCEL) {
			IabService.ClearResult();
			_currentStatus = Status.Cancel;
		}

		else if (IabService.GetResult() == IabService.IAP_RESULT.IAP_RESULT_VERIFY_EXIST)
		{
			IabService.ClearResult();
			_currentStatus = Status.RestoreSuccess;
			// A found restore grants the ad-removal item.
			AddItem(_itemIDDeleteAd);
		}
		else if (IabService.GetResult() == IabService.IAP_RESULT.IAP_RESULT_VERIFY_NONE)
		{
			IabService.ClearResult();
			_currentStatus = Status.RestoreNone;
		}
		else if (IabService.GetResult() == IabService.IAP_RESULT.IAP_RESULT_VERIFY_ERROR)
		{
			IabService.ClearResult();
			_currentStatus = Status.RestoreError;
		}

		// レスポンス待ちはそれを返します
		return _currentStatus;
	}


	// 現在のステータス
	public static Status currentStatus
    {
        get
        {
            return _currentStatus;
        }
    }
}
