using System;
using UnityEngine;
using Qualaro.Unity.Net;

namespace Framework.Net
{
	/// <summary>
	/// One GET request run on a host component: OnDone gets the finished WWW, OnFail a failed or timed-out one.
	/// </summary>
	public class NetConnection
	{
		private MonoBehaviour _host;
		private QUALARO_NetConnection _connection;

		public Action<WWW> OnDone;
		public Action<WWW> OnFail;

		public NetConnection(MonoBehaviour host, string url)
		{
			_host = host;
			_connection = new QUALARO_NetConnection(url);
		}

		public void Request()
		{
			_connection.callback = (QUALARO_NetConnection.EventType type, QUALARO_NetConnection target) => {
				if (type != QUALARO_NetConnection.EventType.FINISHED) return;
				if (target.isSuccess) {
					if (OnDone != null) OnDone(target.www);
				}
				else if (OnFail != null) {
					OnFail(target.www);
				}
			};
			_connection.Request(_host);
		}
	}
}
