// Stand-in for the UnionAssets.FLE event library of the mobile plug-ins: listeners by event name, with or without the event argument.
using System;
using System.Collections.Generic;

namespace UnionAssets.FLE
{
	public class CEvent
	{
		public object data;
		public object dispatcher;
	}

	public class EventDispatcher
	{
		Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

		public void addEventListener(string eventName, Action listener) { Add(eventName, listener); }
		public void addEventListener(string eventName, Action<CEvent> listener) { Add(eventName, listener); }
		public void removeEventListener(string eventName, Action listener) { Remove(eventName, listener); }
		public void removeEventListener(string eventName, Action<CEvent> listener) { Remove(eventName, listener); }

		void Add(string eventName, Delegate listener)
		{
			if (!listeners.ContainsKey(eventName))
				listeners[eventName] = new List<Delegate>();
			listeners[eventName].Add(listener);
		}

		void Remove(string eventName, Delegate listener)
		{
			if (listeners.ContainsKey(eventName))
				listeners[eventName].Remove(listener);
		}

		public void dispatch(string eventName, object data = null)
		{
			if (!listeners.ContainsKey(eventName))
				return;
			CEvent e = new CEvent();
			e.data = data;
			e.dispatcher = this;
			foreach (Delegate listener in listeners[eventName].ToArray())
			{
				if (listener is Action)
					((Action)listener)();
				else
					((Action<CEvent>)listener)(e);
			}
		}
	}
}
