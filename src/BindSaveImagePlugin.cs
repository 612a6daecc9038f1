using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// Wrapper for saving images to the photo roll; the native calls are reached only on iOS.
/// </summary>
public class BindSaveImagePlugin
{
	[DllImport ("__Internal")]
	private static extern bool _SaveImage( string _resName );

	[DllImport ("__Internal")]
	private static extern bool _IsSaveImage();

	[DllImport ("__Internal")]
	private static extern bool SetCamRool(string path);
	
	public static bool SaveImage(string resName)
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			return _SaveImage(resName);	
		}
		return false;
	}

	/// <summary>
	/// Polled after SaveImage to learn whether the native save has completed.
	/// </summary>
	public static bool IsSaveImage()
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			return _IsSaveImage();
		}
		return false;
	}

	public static void CamRoolSet(string path)
	{
		if( Application.platform == RuntimePlatform.IPhonePlayer )
		{
			SetCamRool(path);
		}
	}
	

}
