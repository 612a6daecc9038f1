/*
 * Wraps one HTTP GET or POST made with Unity's WWW and run as a coroutine on a host MonoBehaviour.
 * Callers fill the URL, headers, key-value data and binary form parts, then call Request directly
 * or AddRequestQueue to let the connection manager start it. The request coroutine builds the WWW,
 * polls it each frame through CheckTimeout while raising PROGRESS events, and finally sets the
 * result to TIMEOUT, SUCCESS or FAILURE before raising FINISHED. The response text can be read raw
 * or parsed lazily into JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using LitJson;
using Qualaro.Unity.Utils;

namespace Qualaro.Unity.Net
{
	public class QUALARO_NetConnection
	{
		public enum EventType
		{
			PROGRESS,
			FINISHED,
		}

		public enum RequestType
		{
			GET,
			POST,
		}

		private enum ResultType
		{
			SUCCESS,
			FAILURE,
			TIMEOUT,
		}

		public delegate void QUALARO_NetConnectionDelegate(EventType type, QUALARO_NetConnection target);

		private MonoBehaviour _behaviour;
		private RequestType _requestType;
		private ResultType _result;
		
		private string _url;
		private WWW _www;
		private WWWForm _form;

		private Dictionary<string, string> _headers;
		private Dictionary<string, string> _data;
		private float _timeout;

		private QUALARO_NetConnectionDelegate _callback;
		private bool _disposed;

		private JsonData _responseJsonObject;

		public QUALARO_NetConnection(string url)
		{
			_url = url;
			_result = ResultType.SUCCESS;
			
			_requestType = RequestType.GET;
			_headers = new Dictionary<string, string>();
			_data = new Dictionary<string, string>();

			_form = new WWWForm();

			// A timeout of zero or less turns off the time limit in CheckTimeout.
			_timeout = -1f;
			_disposed = false;

			_responseJsonObject = null;
		}

		public static QUALARO_NetConnection Create(RequestType type, string url, Dictionary<string, string> param, QUALARO_NetConnectionDelegate callback)
		{
			QUALARO_NetConnection nc = new QUALARO_NetConnection(url);
			
			nc.requestType = type;
			nc.AddData(param);
			nc.callback = callback;

			return nc;
		}

		#region Property
		public string url { get { return _url; } set { _url = value; } }
		public RequestType requestType { get { return _requestType; } set { _requestType = value; } }
		public MonoBehaviour behaviour { get { return _behaviour; } set { _behaviour = value; } }
		public Dictionary<string, string> Headers { get { return _headers; } set { _headers = value; } }

		public WWW www { get { return _www; } }
		public WWWForm form { get { return _form; } }

		/// <summary>
		/// Stays false until a request has created the WWW object.
		/// </summary>
		public bool isComplete { get { return _www != null ? _www.isDone : false; } }
		public bool isSuccess { get { return _result == ResultType.SUCCESS; } }
		public bool isFailure { get { return _result == ResultType.FAILURE; } }
		public bool isTimeout { get { return _result == ResultType.TIMEOUT; } }

		public float timeout { get { return _timeout; } set { _timeout = value; } }

		public QUALARO_NetConnectionDelegate callback { get { return _callback; } set { _callback = value; } }

		public string responseText { get { return _www != null ? _www.text : string.Empty; } }
		public JsonData responseJsonObject
		{
			get
			{
				// The response is parsed at most once per request; a parse failure leaves the
				// value null, so the next read tries again.
				if( _responseJsonObject == null )
				{
					_ParseResponse();
				}

				return _responseJsonObject;
			}
		}
		#endregion Property

		public void AddHeader(string headerName, string value)
		{
			// Dictionary.Add throws on a duplicate header name, unlike AddData, which overwrites.
			_headers.Add(headerName, value);
		}

		public void AddData(string key, string value)
		{
			if(_data.ContainsKey(key) == true)
			{
				_data[key] = value;
			}
			else
			{
				_data.Add(key, value);
			}
		}

		public void AddData(Dictionary<string, string> data)
		{
			if(data == null)
			{
				return;
			}

			foreach(KeyValuePair<string, string> item in data)
			{
				AddData(item.Key, item.Value);
			}
		}

		public void AddBinaryData(string fieldName, byte[] contents)
		{
			_form.AddBinaryData(fieldName, contents);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			_form.AddBinaryData(fieldName, contents, fileName);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			_form.AddBinaryData(fieldName, contents, fileName, mimeType);
		}

		private bool _ParseResponse()
		{
			try 
			{
				_responseJsonObject = JsonMapper.ToObject(_www.text);
			} 
			catch (Exception e)
			{
				// Any exception, including invalid JSON, is logged with code 900 and reported as
				// false.
				QUALARO_Debug.AppendErrorLog(900, "# ResponseData Parse Error # " + e.Message);
				return false;
			}

			return true;
		}

		private void _DispatchEvent(EventType type)
		{
			if( _callback != null )
			{
				_callback(type, this);
			}
		}

		public void AddRequestQueue()
		{
			// Queued requests start from the connection manager's Update, one at a time.
			QualaroUnity.connectManager.AddRequest(this);
		}

		public void Request(MonoBehaviour behaviour = null)
		{
			_behaviour = behaviour;
			if( _behaviour == null )
			{
				// Without a given host, the coroutine runs on the QualaroUnity singleton.
				_behaviour = QUALARO_SingletonMonoBehaviour<QualaroUnity>.instance; 
			}

			// Clears the cached parse so that responseJsonObject reflects the new response.
			_responseJsonObject = null;

			_behaviour.StartCoroutine(RequestCoroutine());
		}

		public void Dispose()
		{
			if(_www != null && _disposed == false)
			{
				// The flag stops a second Dispose from disposing twice and tells the coroutine
				// that the request ended early.
				_www.Dispose();
				_disposed = true;
			}
		}

		private IEnumerator RequestCoroutine()
		{
			if(_requestType == RequestType.POST)
			{
				// Data fields are added to the shared form on every POST run, alongside any binary
				// parts added earlier.
				foreach(KeyValuePair<string, string> kv in _data)
				{
					_form.AddField(kv.Key, kv.Value);
				}

				// The form's own headers, such as its content type, overwrite custom headers of
				// the same name.
				foreach(DictionaryEntry entry in _form.headers)
				{
					_headers[Convert.ToString(entry.Key)] = Convert.ToString(entry.Value);
				}

				_www = new WWW(_url, _form.data, _headers);
			}
			else if(_requestType == RequestType.GET)
			{
	            // Example: data a=1 and b=2 gives the query a=1&b=2; with no data the URL ends in
	            // a bare question mark.
	            string param = string.Empty;
	            foreach(KeyValuePair<string, string> kv in _data) 
	            {
					if( string.IsNullOrEmpty(param) == false )
					{
						param += "&";
					}

	                // Keys and values are URL escaped before they are appended.
	                param += WWW.EscapeURL(kv.Key) + "=" + WWW.EscapeURL(kv.Value);
	            }
				
				// The query is appended to a copy of the stored URL, so a repeated Request on the
				// same object builds the same query string again.
				string requestUrl = _url + "?" + param;

				_www = new WWW(requestUrl, null, _headers);
			}

			// Resumes once CheckTimeout exits, either because the download finished or because the
			// timeout disposed it.
			yield return _behaviour.StartCoroutine(CheckTimeout());

			// Disposal happens only through a timeout inside CheckTimeout or through an outside
			// Dispose call, and either case is reported as TIMEOUT.
			if(_disposed == true)
			{
				_result = ResultType.TIMEOUT;
			}
			else if(string.IsNullOrEmpty(_www.error) == true)
			{
				_result = ResultType.SUCCESS;
			}
			else
			{
				_result = ResultType.FAILURE;
			}
			
			_DispatchEvent(EventType.FINISHED);
		}

		private IEnumerator CheckTimeout()
		{
			float startTime = Time.time;
			while(_disposed == false && _www.isDone == false)
			{
				// Example: with a timeout of 5 and a start at time 10, the request is disposed on
				// the first frame where Time.time is 15 or more; Time.time is scaled game time.
				if(_timeout > 0 && (Time.time - startTime) >= _timeout)
				{
					Dispose();
					break;
				}

				_DispatchEvent(EventType.PROGRESS);
				yield return(null);
			}

			// One more frame passes before the caller sets the result.
			yield return (null);
		}

		public void Log()
		{
			// Writes the URL, the request type and the data pairs; headers and the response are
			// not logged.
			QUALARO_Debug.WriteLogToFile("----------------[QUALARO_NetConnection::Log]----------------", string.Empty);
			QUALARO_Debug.WriteLogToFile("URL : " + url, string.Empty);
			QUALARO_Debug.WriteLogToFile("RequestType : " + requestType, string.Empty);
			QUALARO_Debug.WriteLogToFile("data : ", string.Empty);
			foreach(KeyValuePair<string, string> kv in _data)
			{
				QUALARO_Debug.WriteLogToFile("    " + kv.Key + " => " + kv.Value, string.Empty);
			}
			QUALARO_Debug.WriteLogToFile("", string.Empty);
		}
	}
}
