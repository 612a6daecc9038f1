/*
 * A JSON object is exchanged with the native bridge, built either from a module id and command or
 * by parsing a reply. Each Create overload fills the underlying JSON and then calls _Init, which
 * copies the keys module, command, result, reason, message and is_editor into fields. The
 * read-only properties expose those cached copies, so keys added later with AddData are in the
 * JSON but not in the properties.
 */
using UnityEngine;

using LitJson;
using Qualaro.Unity.Native;
using Qualaro.Unity.Native.Module;

namespace Qualaro.Unity.Native.Object
{
	/// <summary>
	/// QUALARO Unity와 Native(Android) QUALARO Link간 사용하는 전송 URI 
	/// </summary>
	public class QUALARO_LinkObject : JsonData
	{
		public const string SUCCESS = "SUCCESS";
		public const string ERROR = "ERROR";

		private bool _isEditor = false;

		private string _moduleId = string.Empty;
		private string _command = string.Empty;
		private string _result = string.Empty;
		private string _reason = string.Empty;
		private string _message = string.Empty;

		public QUALARO_LinkObject()
		{
			SetJsonType(JsonType.Object);
		}

		public QUALARO_LinkObject(object param) : base(param)
		{

		}

		public static QUALARO_LinkObject Create(string moduleId, string command)
		{
			QUALARO_LinkObject link = new QUALARO_LinkObject();
			link.AddData("module", moduleId);
			link.AddData("command", command);

			link._Init();

			return link;
		}

		public static QUALARO_LinkObject Create(string json)
		{
			QUALARO_LinkObject link = JsonMapper.ToObject<QUALARO_LinkObject>(json);
			
			link._Init();

			return link;
		}

		public static QUALARO_LinkObject Create(object param)
		{
			QUALARO_LinkObject link = new QUALARO_LinkObject(param);
			link._Init();

			return link;
		}

		/// <summary>
		/// Builds a reply with result SUCCESS, so a caller that parses it through Create(json) sees
		/// isSuccess true and isEditor set from the flag.
		/// </summary>
		public static string CreateNoneResultJson(string moduleId, string command, bool isEditor = false)
		{
			string isEditorStr = isEditor ? "YES" : "NO"; 
			return "{\"result\":\"SUCCESS\", \"module\":\"" + moduleId + "\", \"command\":\"" + command + "\", \"is_editor\":\"" + isEditorStr + "\"}";
		}

		protected void _Init()
		{
			if( Keys.Contains("module") )
			{
				_moduleId = (string)this["module"];
			}

			if( Keys.Contains("command") )
			{
				_command = (string)this["command"];
			}
			
			if( Keys.Contains("result") )
			{
				_result = (string)this["result"];
			}
			
			if( Keys.Contains("reason") )
			{
				_reason = (string)this["reason"];
			}
			
			if( Keys.Contains("message") )
			{
				_message = (string)this["message"];
			}

			if( Keys.Contains("is_editor") )
			{
				_isEditor = ((string)this["is_editor"]).Equals("YES");
			}
		}


		/// <summary>
		/// Any value already stored under the key is overwritten.
		/// </summary>
		public void AddData(string key, object value)
		{
			this[key] = new JsonData(value);
		}

		public string moduleId { get { return _moduleId; } }

		public string command { get { return _command; } }

		/// <summary>
		/// An object with no result key keeps an empty result, so both isSuccess and isError are
		/// false.
		/// </summary>
		public bool isSuccess { get { return _result.Equals(SUCCESS); } }

		public bool isError { get { return _result.Equals(ERROR); } }

		public string reason { get { return _reason; } }

		public string message { get { return _message; } }

		public bool isEditor { get { return _isEditor; } }
	}
}
