/*
 * Keeps downloaded assets in the Android files directory in step with a server manifest.
 * CheckFiles fetches the remote assets_info.json and the local copy. _CheckFiles then picks the
 * entries to fetch into _getTargetAssetsList and records their keys in PlayerPrefs. LoadAssets and
 * _Load download those entries one at a time, saving each through _SaveFile, which drops it from
 * the list and from the stored keys. Progress and failure reach callers through the two delegates
 * stored on the singleton, and each entry point overwrites them. Static helpers read, delete and
 * load saved files as asset bundles or audio clips.
 */
#define DEBUG_LOG_OVERWRAP

using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

using Qualaro.Unity.Base;
using Qualaro.Unity.Native.Module;
using Qualaro.Unity.Native;
using Qualaro.Unity.Net;
using Qualaro.Utils;

namespace Qualaro.Unity.Utils
{
	//==============================================================================
	// 
	//==============================================================================
	public class QUALARO_AssetManager : QUALARO_SingletonMonoBehaviour<QUALARO_AssetManager>
	{
		/// <summary>
		/// PlayerPrefs key holding the '|'-joined paths still waiting to be downloaded; _CheckFiles
		/// downloads any path found in it, so a run that was interrupted picks those files up
		/// again.
		/// </summary>
		private const string DOWNLOAD_FILE_KEYS_KEY = "PrefKey_QUALARO_AssetManager_DownloadFileKey";
		private const string ASSETS_INFO_PATH = "server_assets/assets_info.json";
		/// <summary>
		/// Static, so the count of consecutive failed downloads is shared across calls; it resets
		/// on any success or on reaching 5.
		/// </summary>
		private static int _failedCount = 0;
		private int _downloadCount;
		private int _totalCount;
		private AMEventDelegate _eventDelegate;
		private AMErrorEventDelegate _errorEventDelegate;

		/// <summary>
		/// Prefix put in front of each manifest url when building the download targets.
		/// </summary>
		public static string serverOrigin = string.Empty;
		/// <summary>
		/// Set from the remote manifest's rdmqry field and appended to asset download URLs by
		/// GetRandomQueryAddedUrl.
		/// </summary>
		private static string _randomQuery = string.Empty;

		/// <summary>
		/// Asks the current Android activity for its files directory through JNI on every access
		/// and returns the canonical path with a trailing slash; all saved paths are relative to
		/// it.
		/// </summary>
		public static string dataPath
		{
			get
			{
				using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					using (AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity"))
					{
						using (AndroidJavaObject obj = currentActivity.Call<AndroidJavaObject>("getFilesDir") )
						{
							return obj.Call<string>("getCanonicalPath") + "/";
						}
					}
				}
			}
		}

		public static string localPathRoot
		{
			get { return "file://" + dataPath; }
		}

		public static string localManifestPath
		{
			get { return dataPath + string.Empty; }
		}

		//■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■ 
		//	ダウンロード中/DLC/上書き済み
		//	※ダウンロード中にクラッシュした場合のdllは削除が必要
		//■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■ 
		private static void _UpdateDownloadFileKey()
		{
			string _downloadFileListStr = string.Empty;
			// Called after the list is built and after each saved file, so the stored keys always
			// match what is still outstanding.
			var list = QUALARO_SingletonMonoBehaviour<QUALARO_AssetManager>.instance._getTargetAssetsList;
			foreach (KeyValuePair<string, string> pair in list)
			{
				// Joins the keys with '|'; for example, keys a.bin and b.bin give a.bin|b.bin, and
				// an empty list stores an empty string.
				_downloadFileListStr += _downloadFileListStr.Equals(string.Empty) ? pair.Key : "|" + pair.Key;
			}
			
			PlayerPrefs.SetString(DOWNLOAD_FILE_KEYS_KEY, _downloadFileListStr);
			PlayerPrefs.Save();
		}

		override public void Start()
		{
			base.Start();
		}

		override public void Update()
		{
			base.Update();
		}

		public void Setup()
		{
			
		}

		public static string GetRandomQueryAddedUrl(string url, string query="")
		{
			// Uses '?' or '&' depending on whether url already has a query; for example, a/x.json
			// with 12 gives a/x.json?rdmqry=12, and a/x.json?v=1 gives a/x.json?v=1&rdmqry=12. An
			// empty query falls back to _randomQuery.
			return url + (url.Contains("?") ? "&" : "?") + "rdmqry=" + (query.Equals(string.Empty) ? _randomQuery : query);
		}

		public static void CheckFiles(AMEventDelegate callback, AMErrorEventDelegate errCallback, string assetsInfoUrl)
		{
			// An empty URL returns without calling either callback.
			if (assetsInfoUrl == string.Empty) {
				return;
			}

			QUALARO_AssetManager am = QUALARO_SingletonMonoBehaviour<QUALARO_AssetManager>.instance;
			// The callbacks stay on the singleton for every event of this check and of the
			// downloads it starts.
			am.OnCallback = callback;
			am.OnError = errCallback;

			// A timestamp to hundredths of a second, so each manifest request URL differs.
			string key = DateTime.Now.ToString("yyyyMMddHHmmssff");
			
			assetsInfoUrl = GetRandomQueryAddedUrl(assetsInfoUrl, key);

			Debug.LogError("assetsInfoUrl => " + assetsInfoUrl);
			QUALARO_NetConnection.Create(
				QUALARO_NetConnection.RequestType.GET, 
				assetsInfoUrl, 
				null,
				(type1, target1) => {
					if (type1 != QUALARO_NetConnection.EventType.FINISHED) {
						return;
					}
					
					if (target1.isSuccess) {
						//ローカルにassets_info.jsonが存在しない
						Debug.LogError("ASSETS_INFO_PATH => " + ASSETS_INFO_PATH);
						// With no local manifest, the remote one is compared against an empty
						// baseline with version 0.0.0 and no assets, so every remote entry counts
						// as new.
						if (!ExistsOnLocal(ASSETS_INFO_PATH)) {
							Debug.LogError("ローカルにassets_info.jsonが存在しない");
							if (am._CheckFiles("{\"version\":\"0.0.0\", \"assets\":{}}", target1.www.text)) {
								// The remote manifest becomes the local one only when _CheckFiles
								// succeeded, and by then it has already started the downloads.
								_SaveFile(ASSETS_INFO_PATH, target1.www);
							}
						}
						else
						{
							string localPath = localPathRoot + ASSETS_INFO_PATH;
							
							Debug.LogError("localPath => " + localPath);
							// local
							QUALARO_NetConnection.Create(
								QUALARO_NetConnection.RequestType.GET, 
								localPath, 
								null,
								(type2, target2) => {
								if (type2 != QUALARO_NetConnection.EventType.FINISHED) {
									return;
								}
								
								Debug.LogError(">>" + target2.isSuccess);
								if (target2.isSuccess) {
									if (am._CheckFiles(target2.www.text, target1.www.text)) {
										_SaveFile(ASSETS_INFO_PATH, target1.www);
									}
								}
								else if (target2.isFailure) {
									// If the local manifest can't be read, the error event fires
									// and nothing is saved.
									am.DispatchErrorEvent();
								}
							}
							).Request(am);
						}
					}
					else if (target1.isFailure) {
						am.DispatchErrorEvent();
					}
				}
			).Request(am);
		}

		/// <summary>
		/// Compares the local and remote manifest JSON, builds _getTargetAssetsList (path to full
		/// URL), stores its keys and starts LoadAssets. It returns true only when both strings
		/// parse, both have version and assets, and every remote entry has v and url; otherwise it
		/// dispatches the error event and returns false.
		/// </summary>
		public bool _CheckFiles(string localJson, string remoteJson)
		{
			JsonData jdl;
			JsonData jdr;
			try {
				jdl = JsonMapper.ToObject(localJson);
				jdr = JsonMapper.ToObject(remoteJson);
			}
			catch (JsonException) {
				DispatchErrorEvent();
				return false;
			}
			
			// If any of these four keys is missing, control falls through to the error dispatch at
			// the end.
			if (!jdl.Keys.Contains("version") || !jdr.Keys.Contains("version")
				|| !jdl.Keys.Contains("assets") || !jdr.Keys.Contains("assets")) {
			}
			else {
				//■ランダムクエリがサーバーに存在する場合
				if (jdr.Keys.Contains("rdmqry")) {
					_randomQuery = (string)jdr["rdmqry"];
				}
				QUALARO_Debug.Log("ランダムクエリ => " + _randomQuery);
				
				_getTargetAssetsList = new Dictionary<string, string>();
				JsonData la = jdl["assets"];
				JsonData ra = jdr["assets"];
				
				// Paths left pending from an earlier run; an empty pref splits into a list holding
				// one empty string.
				List<string> ls = new List<string>(PlayerPrefs.GetString(DOWNLOAD_FILE_KEYS_KEY, string.Empty).Split('|'));
				
				bool errorFlag = false;
				// The per-entry v comparison below counts only when this returns true.
				bool result = QUALARO_StringUtil.CompareVersion((string)jdl["version"], (string)jdr["version"]);
				
				DispatchEvent(Type.CHECK_BEGIN);
				
				foreach (string pathOrigin in ra.Keys) {
					// $pftype$ is replaced by the platform name for the local path, but lookups in
					// the local manifest still use the key as it stands.
					string path = pathOrigin.Replace("$pftype$", QualaroUnity.platformName);
					
					if (ra[pathOrigin].Keys.Contains("v") && ra[pathOrigin].Keys.Contains("url")) {
						bool targetFlag = false;
						
						// Rules are checked in order: a pending path always downloads; v 0
						// downloads only if the file is absent; an entry missing from the local
						// manifest downloads; a higher remote v downloads when result is true;
						// otherwise the file downloads only if absent. Example: local v 2, remote
						// v 3, file present and result true gives a download.
						if (ls.IndexOf(path) != -1) {
							// ダウンロード中/DLC/上書き済み
							// ※ダウンロード中にクラッシュした場合のdllは削除が必要
							targetFlag = true;
						}
						//■ビルド差分の更新のため、ローカルにファイルが無ければダウンロード
						else if ((int)ra[pathOrigin]["v"] == 0) {
							if (!ExistsOnLocal(path)) {
								targetFlag = true;
							}
						}
						//■アセットの新規登録を判別。更新されたアセットを判別。
						else if (!la.Keys.Contains(pathOrigin)) {
							targetFlag = true;
						}
						else if (result && (int)ra[pathOrigin]["v"] > (int)la[pathOrigin]["v"]) {
							targetFlag = true;
						}
						//■ローカルにファイルが存在しなければ、ダウンロード
						else if (!ExistsOnLocal(path)) {
							targetFlag = true;
						}
						
						if (targetFlag) {
							string url = ((string)ra[pathOrigin]["url"]).Replace("$pftype$", QualaroUnity.platformName);
							// 重複キー対策
							if (_getTargetAssetsList.ContainsKey(path)) {
								_getTargetAssetsList[path] = serverOrigin + url;
							}
							else {
								_getTargetAssetsList.Add(path, serverOrigin + url);
							}
						}
					}
					else {
						// One entry without v or url ends the loop; entries already collected stay
						// in the list, but they are not stored in PlayerPrefs and nothing
						// downloads.
						errorFlag = true;
						break;
					}
				}
				
				if (!errorFlag) {
					// The keys are stored before any download starts, so a crash mid-download
					// leaves them pending for the next check.
					_UpdateDownloadFileKey();
					
					DispatchEvent(Type.CHECK_COMPLETE);
					
					// Passes the same dictionary object, which _SaveFile shrinks as each file is
					// saved.
					LoadAssets(_getTargetAssetsList, _eventDelegate, _errorEventDelegate);
					
					return true;
				}
			}
			
			DispatchErrorEvent();
			return false;
		}

		/// <summary>
		/// Starts sequential downloads of urls (path to URL). It replaces the stored callbacks
		/// (null clears them), resets the counters and dispatches DOWNLOAD_BEGIN.
		/// </summary>
		public static void LoadAssets(Dictionary<string, string> urls, AMEventDelegate callback = null, AMErrorEventDelegate errorCallback = null)
		{
			QUALARO_AssetManager am = QUALARO_SingletonMonoBehaviour<QUALARO_AssetManager>.instance;
			am.OnCallback = callback;
			am.OnError = errorCallback;
			
			am._downloadCount = 0;
			am._totalCount = urls.Count;
			
			am.DispatchEvent(Type.DOWNLOAD_BEGIN);
			
			am._Load(urls);
		}

		/// <summary>
		/// Downloads the first entry of urls and calls itself again from the callback. It moves
		/// forward only because _SaveFile removes the saved path from _getTargetAssetsList, which
		/// is the same object as urls when called from _CheckFiles. An empty dictionary dispatches
		/// COMPLETE.
		/// </summary>
		private void _Load(Dictionary<string, string> urls)
		{
			if (urls.Count > 0) {
				string key = string.Empty;
				string url = string.Empty;
				
				foreach (KeyValuePair<string, string> pair in urls) {
					key = pair.Key;
					url = pair.Value;
					break;
				}
				
				// Any existing file at the path is deleted before the request, so it stays absent
				// unless this download saves it.
				if (ExistsOnLocal(key)) {
					DeleteFile(key);
				}

				QUALARO_NetConnection.Create(
					QUALARO_NetConnection.RequestType.GET, 
					GetRandomQueryAddedUrl(url, ""),
					null,
					(type, target) => {
						if (type != QUALARO_NetConnection.EventType.FINISHED) {
							return;
						}
						
						if (target.isSuccess) {
							_failedCount = 0;
							// Counted as soon as the response succeeds, before the save result is
							// known.
							_downloadCount++;
							
							int result = _SaveFile(key, target.www);
							// Any nonzero save code stops the chain and fires the error event.
							if (result == 0) {
								DispatchEvent(Type.PROGRESS);
								_Load(urls);
							}
							else {
								DispatchErrorEvent();
							}
						}
						
						if (target.isFailure) {
							_failedCount++;
							
							// Retries the same entry; for example, four straight failures each
							// retry, and the fifth resets the count and dispatches the error event
							// instead.
							if (_failedCount >= 5) {
								_failedCount = 0;
								DispatchErrorEvent();
							}
							else {
								_Load(urls);
							}
						}
					}
				).Request(this);
			}
			else {
				DispatchEvent(Type.COMPLETE);
			}
		}

		//■ファイルの保存
		private static int _SaveFile(string path, WWW www){
			//■ 保存元のwwwが空でなければ保存開始
			if( www != null )
			{
				//■ 保存先のパスを作成
				string tarPath = dataPath + path;
				
				//■ ファイル名の削除出来る部分は削除して、ディレクトリ名のみになる。
				string tarPathDir = QUALARO_StringUtil.DeleteFilenameInPath(tarPath);
				
				///  残容量の計算
				//■ 残容量サイズを取得する。
				long pSizeAfter = QUALARO_NativeLink.GetModule<QUALARO_SystemModule>("SYSTEM").GetFreeBytes(dataPath);
				
				///   保存先の容量がなければ、保存しない
				if (pSizeAfter <= www.size) {
					// Return codes: -1 when www is null, -2 when the free bytes at dataPath do not
					// exceed the download size, 100 on a SystemException while writing, and 0 on
					// success.
					return -2;
				}
				
				///   ディレクトリが無ければ保存先のディレクトリ作成
				if (!ExistsOnLocal(tarPathDir)) {
					// ExistsOnLocal uses File.Exists, which is false for a directory, so this runs
					// on every save; creating a directory that already exists does nothing.
					Directory.CreateDirectory(tarPathDir);
				}
				
				//■保存
				try {
					File.WriteAllBytes(tarPath, www.bytes); // ファイルパス, コンテンツ
					
					// Removes the saved path from the pending list and rewrites the PlayerPrefs
					// keys; a path not in the list, such as the manifest, leaves the list
					// unchanged.
					QUALARO_SingletonMonoBehaviour<QUALARO_AssetManager>.instance._getTargetAssetsList.Remove(path);
					_UpdateDownloadFileKey();
					
					return 0;
				}
				catch (System.SystemException){
					return 100;
				}
			}
			return -1;
		}

		//■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■ 
		//	ファイルの削除 
		//■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■ 
		public static void DeleteFile(string path)
		{
			// The path is relative to dataPath.
			File.Delete(dataPath + path);
		}

		//■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■ 
		//	ディレクトリの削除 
		//■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■ 
		public static void DeleteDirectory(string path)
		{
			// Unlike DeleteFile, path is used as given, not prefixed with dataPath.
			if( !Directory.Exists( path ) )
				return ;
			
			string[] files = Directory.GetFiles( path );
			
			foreach( string p in files )
			{
				// Setting Normal attributes lets read-only files be deleted.
				File.SetAttributes( p , FileAttributes.Normal );
				File.Delete( p );
			}
			
			string[] childs = Directory.GetDirectories( path );
			foreach( string p in childs )
				DeleteDirectory( p );
			
			// Runs after the files and subdirectories are gone, since this non-recursive delete
			// needs an empty directory.
			Directory.Delete( path );
		}
		
		//■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■ 
		//	指定パスにファイルが存在しているか？ 
		//■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■ 
		public static bool ExistsOnLocal(string path){
			return File.Exists(dataPath + path);
		}

		//■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■ 
		//	AssetBundle取得（同期系）
		//■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■ 
		public static AssetBundle LoadAssetBundle(string url)
		{
			// Reads the whole file into memory and builds the bundle synchronously.
			byte[] bytes = File.ReadAllBytes(dataPath + url);
			
			var assetBundle = AssetBundle.CreateFromMemoryImmediate(bytes);
			
			return assetBundle;
		}
		
		//■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■ 
		//	AssetBundle取得 （非同期系）
		//	渡す先のメゾットは、assetBundle or nullの2パターン
		//■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■ 
		public static void LoadAssetBundleAsync(string url, Action<AssetBundle> callback = null)
		{
			QUALARO_AssetManager am = QUALARO_SingletonMonoBehaviour<QUALARO_AssetManager>.instance;
			
			QUALARO_NetConnection.Create(
				QUALARO_NetConnection.RequestType.GET, 
				localPathRoot + url, 
				null,
				(type, target) => {
					if (type != QUALARO_NetConnection.EventType.FINISHED) {
						return;
					}
					
					// The callback gets the bundle on success or null on failure, and is skipped
					// when it is null itself.
					if (target.isSuccess && callback != null) {
						callback(target.www.assetBundle);
					}
					
					if (target.isFailure && callback != null) {
						callback(null);
					}
				}
			).Request(am);
		}
		
		//■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■ 
		//	AudioClip取得 （非同期系）
		//	渡す先のメゾットは、audioClip or nullの2パターン
		//■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■■ 
		public static void LoadAudioClip(string path, AudioType audioType, Action<AudioClip> callback = null)
		{
			// A missing file never starts a request.
			if (ExistsOnLocal(path)) {
				QUALARO_AssetManager am = QUALARO_SingletonMonoBehaviour<QUALARO_AssetManager>.instance;
				
				QUALARO_NetConnection.Create(
					QUALARO_NetConnection.RequestType.GET, 
					localPathRoot + path, 
					null,
					(type, target) => {
						if (type != QUALARO_NetConnection.EventType.FINISHED) {
							return;
						}
						
						// Decoded as 3D and not streamed, using the given audio type.
						if (target.isSuccess) {
							if (callback != null)
								callback(target.www.GetAudioClip(true, false, audioType));
						}
						else if (target.isFailure && callback != null) {
							callback(null);
						}
					}
				).Request(am);
			}
			else {
				// Null is delivered a frame later, so the callback arrives asynchronously on both
				// paths.
				QUALARO_Action.CallWaitForOneFrame(() => {
					if (callback != null)
						callback(null);
				});
			}
		}

		//-------------------------------------------------------------
		// DLC処理用方法
		//-------------------------------------------------------------

		public void DispatchEvent(Type type)
		{
			if (_eventDelegate != null) {
				_eventDelegate(type);
			}
		}

		public void DispatchErrorEvent()
		{
			if (_errorEventDelegate != null) {
				_errorEventDelegate();
			}
		}

		/// <summary>
		/// Write-only; each entry point overwrites these.
		/// </summary>
		public AMEventDelegate OnCallback
		{
			set { _eventDelegate = value; }
		}

		public AMErrorEventDelegate OnError
		{
			set { _errorEventDelegate = value; }
		}
		
		private Dictionary<string, string> _getTargetAssetsList;
		
		public Dictionary<string, string> getTargetAssetsList
		{
			get { return _getTargetAssetsList;}
		}
		
		/// <summary>
		/// Also true when no downloads were queued, since 0 &gt;= 0.
		/// </summary>
		public bool isComplete
		{
			get { return _downloadCount >= _totalCount; }
		}

		public int downloadCount
		{
			get { return _downloadCount; }
		}

		public int totalCount
		{
			get { return _totalCount; }
		}

		public float progressRate
		{
			// Fraction of files downloaded; with a total of zero the float division gives NaN.
			get { return (float)_downloadCount / (float)_totalCount; }
		}

		/// <summary>
		/// A full check dispatches CHECK_BEGIN, CHECK_COMPLETE, DOWNLOAD_BEGIN, PROGRESS for each
		/// saved file, then COMPLETE.
		/// </summary>
		public enum Type {
			CHECK_BEGIN,
			CHECK_COMPLETE,
			DOWNLOAD_BEGIN,
			PROGRESS,
			COMPLETE
		}
		
		public delegate void AMEventDelegate(Type type);
		public delegate void AMErrorEventDelegate();
	}
}
