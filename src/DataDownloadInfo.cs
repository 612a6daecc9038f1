
/// <summary>
/// State of the native data download, as DataDownloader reads it.
/// </summary>
public class DataDownloadInfo
{
	public DataDownloader.DownloadStatus _currentStatus;
	public int _totalBytes;
	public int _currentBytes;
}
