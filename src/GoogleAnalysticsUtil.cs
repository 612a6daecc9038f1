using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Sends analytics events through the native side; skipped on every platform except iOS devices.
/// </summary>
public class GoogleAnalysticsUtil
{
	[DllImport ("__Internal")]
	private static extern void _SendMessageToGoogle(string message);	
	
	[DllImport ("__Internal")]
	private static extern void _SendDistributionToGoogle(string message, int index);	
	
	public static void SendMessageToGoogle(string message)
	{		
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			_SendMessageToGoogle(message);		
		}
	}
	
	/// <summary>
	/// The index is passed unchanged to the native call alongside the message.
	/// </summary>
	public static void SendDistributionToGoogle(string message, int index)
	{		
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			_SendDistributionToGoogle(message, index);		
		}
	}
}
