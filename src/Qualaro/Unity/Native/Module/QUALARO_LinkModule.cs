/*
 * Base class for a module that the native link registers under a fixed id; here the send and
 * receive hooks return an empty string, and subclasses override them.
 */
using System;
using UnityEngine;

using Qualaro.Unity.Native;
using Qualaro.Unity.Native.Module;
using Qualaro.Unity.Native.Object;

namespace Qualaro.Unity.Native.Module
{
	/// <summary>
	/// ModuleInfo Class
	/// </summary>
	public class QUALARO_LinkModule
	{
		protected string _id = string.Empty;
		public string id { get { return _id; } }

		public QUALARO_LinkModule(string id)
		{
			_id = id;
		}

		public virtual string SendMessage(QUALARO_LinkObject param)
		{
			return string.Empty;
		} 

		public virtual string RecieveMessage(QUALARO_LinkObject param)
		{
			return string.Empty;
		}

		public bool isMatchId(string id)
		{
			// The match is case-sensitive, and a null id gives false.
			return _id.Equals(id);
		}
	}
}
