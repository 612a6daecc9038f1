using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

using Qualaro.Unity;
using Qualaro.Unity.Native;
using Qualaro.Unity.Native.Module;
using Qualaro.Unity.Native.Object;

namespace Qualaro.Unity.Native
{
	/// <summary>
	/// QUALARO_NATIVELINK 
	/// </summary>
	public class QUALARO_NativeLink : QUALARO_SingletonMonoBehaviour<QUALARO_NativeLink>
	{
		// 모듈
		private Dictionary<string, QUALARO_LinkModule> _modules = new Dictionary<string, QUALARO_LinkModule>();
		// 콜백
		private Dictionary<string, OnNativeEventCallback> _callbacks = new Dictionary<string, OnNativeEventCallback>();

		public delegate string OnNativeEventCallback(QUALARO_LinkObject param);

		#region Init
		/// <summary>
		/// Registers the built-in SYSTEM module; it is the only module added here, so GetModule for
		/// any other id returns null until AddModule is called for it.
		/// </summary>
		public static void Init()
		{
			AddModule(new QUALARO_SystemModule());
		}
		#endregion Init

		#region Module
		/// <summary>
		/// 모듈 추가(IOS 전용 모듈일 경우를 대비해서 Factory형태가 필요해 'nativeClassname'을 추가함)
		/// </summary>
		/// <param name="module">추가할 모듈</param>
		/// <param name="nativeClassname">네이티브에서 Class명</param>
		public static void AddModule(QUALARO_LinkModule module, string nativeClassname = "")
		{
			if( module != null )
			{
				// Reading instance here creates or looks up the singleton, so modules can be added
				// before any other call touches the link object.
				QUALARO_NativeLink nativeLink = QUALARO_NativeLink.instance;
				Dictionary<string, QUALARO_LinkModule> modules = nativeLink._modules;

				// Removing first lets a second module with the same id replace the old one, where
				// Dictionary.Add alone would throw on a duplicate key.
				RemoveModule(module.id);
				modules.Add(module.id, module);

				// The module's receive handler is keyed by its id, so Notify with that id reaches
				// this module; a replaced module also replaces the callback.
				nativeLink.AddCallback(module.id, module.RecieveMessage);
				// With the default empty class name this returns early and sends nothing to the
				// native side.
				AddNativeModule(nativeClassname);
			}
		}

		/// <summary>
		/// 모듈 리턴
		/// </summary>
		/// <typeparam name="T">모듈의 타입</typeparam>
		/// <param name="moduleId">모둘 ID</param>
		/// <returns>요청한 모듈</returns>
		public static T GetModule<T>(string moduleId) where T : QUALARO_LinkModule
		{
			// An unknown id yields null rather than throwing; a known id whose module is not of
			// type T throws an InvalidCastException.
			if( QUALARO_NativeLink.instance._modules.ContainsKey(moduleId) )
			{
				return (T)QUALARO_NativeLink.instance._modules[moduleId];
			}

			return default(T);
		}

		/// <summary>
		/// 모듈 제거, ID 는 모듈 안에 있는  MODULE_ID 값을 준수
		/// </summary>
		/// <param name="moduleId">모듈 ID</param>
		public static void RemoveModule(string moduleId)
		{
			// Only the module entry is removed; the callback registered under the same id stays in
			// place.
			if( QUALARO_NativeLink.instance._modules.ContainsKey(moduleId) )
			{
				QUALARO_NativeLink.instance._modules.Remove(moduleId);
			}
		}

		/// <summary>
		/// Native 전용 모듈일 경우를 대비한 함수로써
		/// </summary>
		/// <param name="classname">네이티브 플래폼에서의 클래스명</param>
		/// <returns>Native에서 넘어온 리턴값</returns>
		public static string AddNativeModule(string classname)
		{
			// 없을 경우 아무 처리도 하지 않고 리턴
			if( classname.Equals(string.Empty) )
			{
				// Returns a synthetic SUCCESS reply so callers can parse the result the same way
				// whether or not the native side was called.
				return QUALARO_LinkObject.CreateNoneResultJson("CORE", "ADD_MODULE");
			}

			QUALARO_LinkObject param = QUALARO_LinkObject.Create("CORE", "ADD_MODULE");
			param.AddData("classname", classname);

			return Unity2NativeEvent(param);
		}
		#endregion Module

		#region Link
		/// <summary>
		/// Sends the JSON message to the static Java bridge and returns its reply synchronously;
		/// in the editor, which has no Java side, the reply is a SUCCESS marked is_editor.
		/// </summary>
		public static string Unity2NativeEvent(QUALARO_LinkObject param)
		{
			if( Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor )
			{
				return QUALARO_LinkObject.CreateNoneResultJson(param.moduleId, param.command, true);
			}

			string json = param.ToJson();
			string ret = string.Empty;

			// The using block releases the Java class reference after every call, so each message
			// looks the class up again.
			using(AndroidJavaClass link = new AndroidJavaClass("qualaro.external.unityandroid.QUALARO_UnityLink"))
			{
				// static으로 선언된 unity2JavaEvent 함수를 호출
				ret = link.CallStatic<string>("unity2JavaEvent", json);
			}

			return ret;
		}

		// 테스트용 함수
		public void Unity2NativeEventCallback(string param)
		{
			QUALARO_NativeLink.instance.Notify("test", param);
		}

		public override void Start()
		{
			base.Start();
		}

		public override void Update()
		{
			base.Update();
		}

		/// <summary>
		/// Keys with no registered callback are silently ignored; the callback's string return
		/// value is discarded.
		/// </summary>
		public void Notify(string key, string message)
		{
			if( _callbacks.ContainsKey(key) )
			{
				// The message must be a JSON object string, since it is parsed into a link object
				// before dispatch.
				QUALARO_LinkObject param = QUALARO_LinkObject.Create(message);
				_callbacks[key](param);
			}
		}

		/// <summary>
		/// Adding under an existing key overwrites it, so each key holds at most one callback.
		/// </summary>
		public void AddCallback(string key, OnNativeEventCallback callback)
		{
			if( _callbacks.ContainsKey(key) )
			{
				_callbacks[key] = callback;
			}
			else
			{
				_callbacks.Add(key, callback);
			}
		}

		public void RemoveCallback(string key)
		{
			if( _callbacks.ContainsKey(key) )
			{
				_callbacks.Remove(key);
			}
		}
		#endregion Link
	}
}
