/*
 * Wraps the in-app purchase functions linked into the iOS player and exposes them as static
 * methods. Every wrapper first checks that the app runs as an iPhone player. Elsewhere, setters do
 * nothing and queries return fixed fallbacks: false, -1 or "?". The class holds no state of its
 * own. Purchase progress is read back through the Is* queries, and results reach the game object
 * and method names registered with the SetNotify* and SetAlertForSelect calls.
 */
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// NONE comes first, so it is the value 0 and the default for an unset field of this type.
/// </summary>
public enum ASP_REQUEST_TYPE
{
	NONE,
	BUY,
	RESTORE,
	GET_ITEM_INFO
}

/// <summary>
/// SUCCESS is 0, and MAX equals the seven outcomes before it, so it can serve as a count or upper
/// bound.
/// </summary>
public enum ASP_BOUGHT_TYPE
{
	SUCCESS,
	CANCEL,	// user canceled
	FAILED,
	OFFLINE,	// iphone is offline(not connected)
	TIMEOUT,	// connecting timeout
	OTHER,
	NO_ITEM_ID,
	MAX
}

/// <summary>
/// Static facade; each public method mirrors one private extern and adds the same platform guard.
/// </summary>
public class BindAppStorePaymentPlugin
{
	/// <summary>
	/// "__Internal" binds to symbols compiled into the iOS app binary itself, so these externs
	/// cannot resolve on other platforms, which is why each call is guarded.
	/// </summary>
	[DllImport ("__Internal")]
	private static extern void _ASPaymentSetAppSrvURL( string url );	
	
	[DllImport ("__Internal")]
	private static extern void _ASPaymentSetNotifyForBuy( string objectName, string methodName );	
	
	[DllImport ("__Internal")]
	private static extern void _ASPaymentSetNotifyForRestore( string objectName, string methodName );	
	
	[DllImport ("__Internal")]
	private static extern void _ASPaymentSetNotifyForFinished( string objectName, string methodName );	

	[DllImport ("__Internal")]
	private static extern void _ASPaymentSetNotifyForError( string objectName, string methodName );	
		
	[DllImport ("__Internal")]
	private static extern void _ASPaymentSetNotifyForItemInfo( string objectName, string methodName );	
	
	[DllImport ("__Internal")]
	private static extern void _ASPaymentInit();	
	
	[DllImport ("__Internal")]
	private static extern bool _ASPaymentCheckEnabled();
	
	[DllImport ("__Internal")]
	private static extern bool _ASPaymentBuyItem( string itemId, string userId );
	
	[DllImport ("__Internal")]
	private static extern bool _ASPaymentRequestItemInfo( string itemIds );
	
	[DllImport ("__Internal")]
	private static extern void _ASPaymentRestore();
	
	[DllImport ("__Internal")]
	private static extern bool _ASPaymentIsTransacting();
	
	[DllImport ("__Internal")]
	private static extern bool _ASPaymentIsFinished();
	
	[DllImport ("__Internal")]
	private static extern bool _ASPaymentIsCanceled();
	
	[DllImport ("__Internal")]
	private static extern bool _ASPaymentIsIdling();
	
	[DllImport ("__Internal")]
	private static extern bool _ASPaymentIsSuccess();
	
	[DllImport ("__Internal")]
	private static extern bool _ASPaymentIsSystemPaymentFinished();
	
	[DllImport ("__Internal")]
	private static extern int _ASPaymentGetErrorCode();
	
	[DllImport ("__Internal")]
	private static extern string _ASPaymentGetLastErrorMessage();
	
	[DllImport ("__Internal")]
	private static extern void _ASPaymentShowAlert( string textTitle, string textMessage, string textOkButton, string textCancelButton );
	
	[DllImport ("__Internal")]
	private static extern void _ASPaymentSetAlertForSelect( string objectName, string methodName );
	
	[DllImport ("__Internal")]
	private static extern string _ASPaymentGetRestoreItems();
	

	// set APP Server URL
	public static void SetAppSrvURL( string url )
	{
		// Same guard as every wrapper below: off iOS the call is skipped rather than reaching an
		// unresolvable extern.
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			_ASPaymentSetAppSrvURL( url );
		}
	}
	
	// set objectname and method name to receive notification for buy
	public static void SetNofityForBuy( string objectName, string methodName )
	{
		// Registers only names as strings; the receiving object must exist under that name when
		// the native side reports back.
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			_ASPaymentSetNotifyForBuy( objectName, methodName );
		}
	}
	
	// set objectname and method name to receive notification for restore
	public static void SetNotifyForRestore( string objectName, string methodName )
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			_ASPaymentSetNotifyForRestore( objectName, methodName );
		}
	}
	
	// set objectname and method name to receive notification for finished
	public static void SetNotifyForFinished( string objectName, string methodName )
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			_ASPaymentSetNotifyForFinished( objectName, methodName );
		}
	}
	
	// set objectname and method name to receive notification for error
	public static void SetNotifyForError( string objectName, string methodName )
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			_ASPaymentSetNotifyForError( objectName, methodName );
		}
	}	
	
	// set objectname and method name to receive notification for itemInfo
	public static void SetNotifyForItemInfo( string objectName, string methodName )
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			_ASPaymentSetNotifyForItemInfo( objectName, methodName );
		}
	}
	
	// set alert for select event
	public static void SetAlertForSelect( string objectName, string methodName )
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			_ASPaymentSetAlertForSelect( objectName, methodName );
		}
	}

	/// <summary>
	/// Unlike the query wrappers, this returns nothing, so a failed native start is not reported
	/// here.
	/// </summary>
	public static void Init()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			_ASPaymentInit();
		}			
	}

	public static void ShowAlert( string textTitle, string textMessage, string textOkButton, string textCancelButton )
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			_ASPaymentShowAlert( textTitle, textMessage, textOkButton, textCancelButton );
		}
	}

	// check permittion of In-App Purchase in parental control
	public static bool CheckEnabled()
	{
		// Reports whether in-app purchase is allowed, for example under parental controls.
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			return _ASPaymentCheckEnabled();
		}	
		// Off-device this reports purchases as not permitted, so purchase flows tested in the
		// editor stop here.
		return false;
	}
	
	// request items information
	public static void RequestItemInfo( ArrayList list )
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			// Builds one comma-joined string because the native side takes a single string. For
			// example, ["a","b","c"] becomes "a,b,c".
			string itemIds = string.Empty;
			// Each element is cast to string, so a non-string entry in the ArrayList throws
			// InvalidCastException.
			foreach( string itemId in list ){
				// The comma is added only once something has been written. So ["", "b"] yields
				// "b", and an empty list sends "".
				if( 0 < itemIds.Length ){
					itemIds += ",";
				}
				itemIds += itemId;
			}
			// The bool returned by the native request is discarded, so this method cannot signal a
			// refused request.
			_ASPaymentRequestItemInfo( itemIds );
		}
	}
	
	// restore purchased items
	public static void Restore()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			_ASPaymentRestore();
		}
	}

	// buy item
	public static bool BuyItem( string itemId, string userId )
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			// The immediate result only says whether the request was accepted. The outcome is read
			// later through the status queries or notifications.
			return _ASPaymentBuyItem( itemId, userId );
		}		
		return false;
	}
	
	// check in-app purchase status
	public static bool IsTransacting()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			return _ASPaymentIsTransacting();
		}		
		return false;
	}
	
	public static bool IsFinished()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			return _ASPaymentIsFinished();
		}				
		return false;
	}
	 
	/// <summary>
	/// Off-device every status query returns false, so a poll loop built on them sees no progress
	/// in the editor.
	/// </summary>
	public static bool IsCenceled()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			return _ASPaymentIsCanceled();
		}				
		return false;
	}
	
	public static bool IsIdling()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			return _ASPaymentIsIdling();
		}				
		return false;
	}
	
	public static bool IsSuccess()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			return _ASPaymentIsSuccess();
		}				
		return false;
	}
	
	public static bool IsSystemPaymentFinished()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			return _ASPaymentIsSystemPaymentFinished();
		}				
		return false;
	}

	public static	int getErrorCode()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			return _ASPaymentGetErrorCode();
		}
		// -1 is the off-device fallback for the error code.
		return -1;
	}

	public static string getLastErrorMessage()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			return _ASPaymentGetLastErrorMessage();
		}
		// "?" stands in for the message when not on iOS.
		return "?";
	}
	
	public static string GetRestoreItems()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			return _ASPaymentGetRestoreItems();
		}
		// Off-device this also returns "?". Code parsing the restored-items string should expect
		// that value.
		return "?";
	}
	
}
