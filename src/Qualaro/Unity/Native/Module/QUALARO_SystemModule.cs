/*
 * A module registered under the id SYSTEM asks the native side two questions through synchronous
 * bridge calls. Each query builds a link object with a module and command, sends it, parses the
 * JSON reply and reads one field from it. In the editor the reply carries is_editor, so both
 * queries return fixed values without reaching native code.
 */
using System;
using UnityEngine;

using Qualaro.Unity.Native;
using Qualaro.Unity.Native.Module;
using Qualaro.Unity.Native.Object;

namespace Qualaro.Unity.Native.Module
{
	public class QUALARO_SystemModule : QUALARO_LinkModule
	{
		public QUALARO_SystemModule() : base("SYSTEM")
		{

		}

		public override string SendMessage(QUALARO_LinkObject param)
		{
			return string.Empty;
		}

		public override string RecieveMessage(QUALARO_LinkObject param)
		{
			return string.Empty;
		}

		/// <summary>
		/// 커스텀 디바이스 체크
		/// </summary>
		/// <returns>기기 커스텀 여부</returns>
		public bool IsCustomDevice()
		{
			QUALARO_LinkObject param = QUALARO_LinkObject.Create("SYSTEM", "CHECK_CUSTOM_DEVICE");
			string json = QUALARO_NativeLink.Unity2NativeEvent(param);
			QUALARO_LinkObject retParam = QUALARO_LinkObject.Create(json);

			if( retParam.isEditor == true )
			{
				return false;
			}

			if( retParam.isSuccess == true )
			{
				// Only the exact string YES under is_rooted gives true.
				return ((string)retParam["is_rooted"]).Equals("YES");
			}

			return false;
		}

		/// <summary>
		/// free bytes
		/// </summary>
		/// <param name="path">파라미터</param>
		/// <returns>free bytes</returns>
		public long GetFreeBytes(string path)
		{
			QUALARO_LinkObject param = QUALARO_LinkObject.Create("SYSTEM", "GET_FREE_BYTES");
			param.AddData("path", path);

			string json = QUALARO_NativeLink.Unity2NativeEvent(param);
			QUALARO_LinkObject retParam = QUALARO_LinkObject.Create(json);

			if( retParam.isEditor == true )
			{
				return 1000000000; // 1GB
			}

			if( retParam.isSuccess == true )
			{
				// free_bytes arrives as a string, and long.Parse throws if it is not a whole
				// number.
				return long.Parse((string)retParam["free_bytes"]);
			}

			return 0;
		}
	}
}
