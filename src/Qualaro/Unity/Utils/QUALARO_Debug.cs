using System.IO;
using UnityEngine;

namespace Qualaro.Unity.Utils
{
	/// <summary>
	/// Logging of the Qualaro layer: the console, and log files in the persistent data folder.
	/// </summary>
	public static class QUALARO_Debug
	{
		private const string DEFAULT_LOG_FILE = "qualaro_log.txt";
		private const string ERROR_LOG_FILE = "qualaro_error_log.txt";

		public static void Log(string message)
		{
			Debug.Log(message);
		}

		/// <summary>
		/// Appends a line to the named log file; an empty name means the default file.
		/// </summary>
		public static void WriteLogToFile(string message, string fileName)
		{
			if (string.IsNullOrEmpty(fileName)) fileName = DEFAULT_LOG_FILE;
			File.AppendAllText(Application.persistentDataPath + "/" + fileName, message + "\n");
		}

		public static void AppendErrorLog(int code, string message)
		{
			Debug.LogError("[" + code + "] " + message);
			WriteLogToFile("[" + code + "] " + message, ERROR_LOG_FILE);
		}
	}
}
