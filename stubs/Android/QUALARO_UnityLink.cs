// Stand-in for the device link qualaro.external.unityandroid.QUALARO_UnityLink, which QUALARO_NativeLink calls with a
// JSON command and whose JSON reply it reads ({result, module, command, reason, message, is_editor} plus the
// command's fields). The device is a player, not the editor, and not rooted; free bytes are the real free space.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Android
{
	[JavaClass("qualaro.external.unityandroid.QUALARO_UnityLink")]
	public class QUALARO_UnityLink
	{
		public static string unity2JavaEvent(string json)
		{
			JsonElement param = JsonDocument.Parse(json).RootElement;
			string module = param.GetProperty("module").GetString();
			string command = param.GetProperty("command").GetString();
			var reply = new Dictionary<string, string> { ["result"] = "SUCCESS", ["module"] = module, ["command"] = command, ["is_editor"] = "NO" };
			switch (module + "/" + command)
			{
				case "SYSTEM/CHECK_CUSTOM_DEVICE":
					reply["is_rooted"] = "NO";
					break;
				case "SYSTEM/GET_FREE_BYTES":
					reply["free_bytes"] = new DriveInfo(param.GetProperty("path").GetString()).AvailableFreeSpace.ToString();
					break;
				case "CORE/ADD_MODULE":
					break;
				default:
					reply["result"] = "ERROR";
					reply["reason"] = "unknown command";
					break;
			}
			return JsonSerializer.Serialize(reply);
		}
	}
}
