/*
 * Connects a downloader exposed by PluginManager to the game's data repositories. StartDownload
 * starts the plugin, and GetDownloaderStatus is polled to turn the plugin's dot-separated status
 * string into a DataDownloadInfo. UpdateData then reads the downloaded files by name, passes their
 * JSON text to YurushitoRepositories, and asks it to check, load and confirm that everything was
 * saved. All the work goes through the PluginManager and YurushitoRepositories singletons; this
 * class keeps only the downloading flag and the last status snapshot.
 */
using LitJson;
using System;
using UnityEngine;

public class DataDownloader : Singleton<DataDownloader>
{
	public enum DownloadStatus
	{
		None,
		InDownloading,
		InPrefabDownloading,
		InUnZipping,
		Error,
		NoNeedDownloads,
		Success
	}

	private bool _isDownloading;

	private DataDownloadInfo _downloadInfo;

	/// <summary>
	/// Expects the plugin string as status.totalBytes.currentBytes, so "0.2048.512" gives
	/// InDownloading with 2048 and 512. Codes 1 to 4 map to InUnZipping, Success, NoNeedDownloads
	/// and Error, and any other code counts as downloading. Fewer than three parts, or a part that
	/// is not an integer, gives Error, and parts after the third are ignored. Any other exception
	/// is swallowed and the snapshot built so far is returned.
	/// </summary>
	public DataDownloadInfo GetDownloaderStatus()
	{
		// The snapshot is rebuilt on every poll, and the byte counts are set only in the
		// downloading branch.
		this._downloadInfo = default(DataDownloadInfo);
		try
		{
			if (!this._isDownloading)
			{
				this._downloadInfo._currentStatus = DataDownloader.DownloadStatus.None;
			}
			string[] statusParts = Singleton<PluginManager>.Instance.GetDownloaderStatus().Split(new char[]
			{
				'.'
			});
			if (statusParts.Length < 3)
			{
				this._downloadInfo._currentStatus = DataDownloader.DownloadStatus.Error;
				return this._downloadInfo;
			}
			int status;
			int totalBytes;
			int currentBytes;
			try
			{
				status = int.Parse(statusParts[0]);
				totalBytes = int.Parse(statusParts[1]);
				currentBytes = int.Parse(statusParts[2]);
			}
			catch
			{
				this._downloadInfo._currentStatus = DataDownloader.DownloadStatus.Error;
				return this._downloadInfo;
			}
			if (status == 3)
			{
				this._downloadInfo._currentStatus = DataDownloader.DownloadStatus.NoNeedDownloads;
			}
			else if (status == 4)
			{
				this._downloadInfo._currentStatus = DataDownloader.DownloadStatus.Error;
			}
			else if (status == 2)
			{
				this._downloadInfo._currentStatus = DataDownloader.DownloadStatus.Success;
			}
			else if (status == 1)
			{
				this._downloadInfo._currentStatus = DataDownloader.DownloadStatus.InUnZipping;
			}
			else
			{
				this._downloadInfo._currentStatus = DataDownloader.DownloadStatus.InDownloading;
				this._downloadInfo._totalBytes = totalBytes;
				this._downloadInfo._currentBytes = currentBytes;
			}
		}
		catch (Exception)
		{
		}
		return this._downloadInfo;
	}

	public void StartDownload()
	{
		this._isDownloading = true;
		Singleton<PluginManager>.Instance.StartDownload();
	}

	private void AddYurushitoBaseData(string jsonString)
	{
		Singleton<YurushitoRepositories>.Instance.SetYurushitoBaseData(jsonString);
	}

	private void AddYurushitoEnemyData(string jsonString)
	{
		Singleton<YurushitoRepositories>.Instance.SetYurushitoEnemyData(jsonString);
	}

	private void AddYurushitoPlayerData(string jsonString)
	{
		Singleton<YurushitoRepositories>.Instance.SetYurushitoPlayerData(jsonString);
	}

	public void ClearCache()
	{
		Singleton<PluginManager>.Instance.ClearCache();
	}

	public bool UpdateData()
	{
		string allFileNames = Singleton<PluginManager>.Instance.GetAllFileNames();
		string[] fileNames = allFileNames.Split(new char[]
		{
			','
		});
		// Fewer than 19 comma-separated names means the file set is treated as incomplete and
		// nothing is loaded.
		if (fileNames.Length < 19)
		{
			return false;
		}
		string[] baseFileNames = fileNames;
		// This first pass loads only the base data, so it reaches the repository before enemy,
		// player, world or stage data, whatever order the plugin lists the files in.
		for (int i = 0; i < baseFileNames.Length; i++)
		{
			string fileName = baseFileNames[i];
			if (fileName.Equals("YurushitoBaseData.json"))
			{
				string contents = Singleton<PluginManager>.Instance.GetContents(fileName);
				this.AddYurushitoBaseData(contents);
				break;
			}
		}
		fileNames = allFileNames.Split(new char[]
		{
			','
		});
		string[] dataFileNames = fileNames;
		for (int j = 0; j < dataFileNames.Length; j++)
		{
			string fileName = dataFileNames[j];
			if (fileName.Equals("YurushitoEnemyData.json"))
			{
				string enemyJson = Singleton<PluginManager>.Instance.GetContents(fileName);
				byte[] enemyBytes = global::System.Text.Encoding.ASCII.GetBytes(enemyJson);
				// Encoding.ASCII turns any non-ASCII character into '?' (63), so a leading
				// non-ASCII character or a literal '?' is cut off before the text is stored. Empty
				// contents make [0] throw, and nothing in this method catches that at this point.
				if (enemyBytes[0] == 63)
				{
					enemyJson = enemyJson.Substring(1);
				}
				this.AddYurushitoEnemyData(enemyJson);
			}
			else if (fileName.Equals("YurushitoPlayerData.json"))
			{
				string playerJson = Singleton<PluginManager>.Instance.GetContents(fileName);
				byte[] playerBytes = global::System.Text.Encoding.ASCII.GetBytes(playerJson);
				if (playerBytes[0] == 63)
				{
					playerJson = playerJson.Substring(1);
				}
				this.AddYurushitoPlayerData(playerJson);
			}
			else if (fileName.Length > 9 && fileName.Substring(0, 9).Equals("WorldData"))
			{
				try
				{
					// Names must be longer than the nine-character prefix. For "WorldData12.json",
					// the part before the first dot is "WorldData12", and Substring(9) gives "12".
					// Any exception, including one from empty contents, is swallowed and the loop
					// moves on to the next name.
					string worldJson = Singleton<PluginManager>.Instance.GetContents(fileName);
					byte[] worldBytes = global::System.Text.Encoding.ASCII.GetBytes(worldJson);
					if (worldBytes[0] == 63)
					{
						worldJson = worldJson.Substring(1);
					}
					string[] worldNameParts = fileName.Split(new char[]
					{
						'.'
					});
					string worldBaseName = worldNameParts[0];
					string worldId = worldBaseName.Substring(9);
				}
				catch
				{
				}
			}
			else if (fileName.Length > 9 && fileName.Substring(0, 9).Equals("StageData"))
			{
				try
				{
					// Uses the same prefix rule and id extraction as the world branch, so
					// "StageData3.json" gives "3".
					string stageJson = Singleton<PluginManager>.Instance.GetContents(fileName);
					byte[] stageBytes = global::System.Text.Encoding.ASCII.GetBytes(stageJson);
					if (stageBytes[0] == 63)
					{
						stageJson = stageJson.Substring(1);
					}
					string[] stageNameParts = fileName.Split(new char[]
					{
						'.'
					});
					string stageBaseName = stageNameParts[0];
					string stageId = stageBaseName.Substring(9);
				}
				catch
				{
				}
			}
		}
		if (fileNames.Length < 19)
		{
			return false;
		}
		bool result = false;
		try
		{
			// Checks, loads and confirms, in that order. If the repository reports the files as
			// not saved, the plugin cache is cleared and false is returned; any exception also
			// yields false.
			Singleton<YurushitoRepositories>.Instance.CheckAllData();
			Singleton<YurushitoRepositories>.Instance.AllLoadYurushitoData(null);
			result = this.CheckDataFilesIsSaved();
			if (!result)
			{
				Singleton<PluginManager>.Instance.ClearCache();
			}
		}
		catch
		{
			return false;
		}
		return result;
	}

	public bool CheckDataFilesIsSaved()
	{
		return Singleton<YurushitoRepositories>.Instance.CheckDataFilesIsSaved();
	}
}
