/*
 * Queued network requests run one at a time: each Update call starts the next queued connection
 * only when none is in flight. It swaps the connection's callback for its own handler and keeps
 * the caller's, so it can clear the busy flag on FINISHED and still forward every event.
 */
using System.Collections;
using System.Collections.Generic;

using Qualaro.Unity.Utils;

namespace Qualaro.Unity.Net
{
	public class QUALARO_ConnectManager
	{
		private Queue _queue;
		private bool _isConnecting;

		private QUALARO_NetConnection _netConnection;
		private QUALARO_NetConnection.QUALARO_NetConnectionDelegate _callback = null;

		public QUALARO_ConnectManager()
		{
			_queue = new Queue();
		}

		public void AddRequest(QUALARO_NetConnection nc)
		{
			_queue.Enqueue(nc);
		}

		public void Update()
		{
			if(_isConnecting == true)
			{
				return;
			}

			if(_queue.Count == 0)
			{
				return;
			}

			_netConnection = (QUALARO_NetConnection)_queue.Dequeue();

			// A null entry is dropped and the busy flag stays clear.
			if(_netConnection == null)
			{
				return;
			}

			_callback = _netConnection.callback;
			_netConnection.callback = _OnResponsed;
			_netConnection.Request();
			
			_isConnecting = true;
		}

		private void _OnResponsed(QUALARO_NetConnection.EventType type, QUALARO_NetConnection target)
		{
			if(type == QUALARO_NetConnection.EventType.FINISHED)
			{
				// Every FINISHED event, success, failure or timeout, clears the busy flag and lets the
				// next request start.
				_isConnecting = false;
			}

			if(_callback != null)
			{
				_callback(type, target);
			}
		}
	}
}
