// Stand-in for UniSWF's events (pumpkin.events): listeners by event type, called in the order they were added.
using System.Collections.Generic;

namespace pumpkin.events
{
	public class CEvent
	{
		public const string COMPLETE = "complete";

		public string type { get; private set; }
		public object target { get; internal set; }

		public CEvent(string type) { this.type = type; }
	}

	public class ErrorEvent : CEvent
	{
		public const string ERROR = "error";

		public string text { get; private set; }

		public ErrorEvent(string type, string text) : base(type) { this.text = text; }
	}

	public class EventDispatcher
	{
		public delegate void EventCallback(CEvent e);

		readonly Dictionary<string, List<EventCallback>> listeners = new Dictionary<string, List<EventCallback>>();

		public virtual void addEventListener(string type, EventCallback callback)
		{
			if (callback == null) return;
			if (!listeners.TryGetValue(type, out var list)) listeners[type] = list = new List<EventCallback>();
			if (!list.Contains(callback)) list.Add(callback);
		}

		/// <summary>Calls the listeners of e.type; an exception from a listener goes to the caller.</summary>
		public virtual void dispatchEvent(CEvent e)
		{
			if (e == null || !listeners.TryGetValue(e.type, out var list)) return;
			e.target = this;
			foreach (var callback in list.ToArray()) callback(e);
		}
	}
}
