/*
 * Lets scripts send named events to each other through one static table shared by every Messenger
 * front end. Each front end (no argument, one or two arguments) merges handlers into the table
 * under the event name and splits them out again on removal. On Broadcast it fetches the entry as
 * its own callback type and invokes it. All listeners under one name must share one callback type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T,U>(T arg1,U arg2);
public delegate void Callback<T,U,V>(T arg1,U arg2, V arg3);

 public enum MessengerMode {
 	DONT_REQUIRE_LISTENER,
 	REQUIRE_LISTENER,
 }

public enum ScreenPosition {
 	UpperLeft,
 	UpperMiddle,
 	UpperRight,
 	Left,
 	Middle,
 	Right,
 	LowerLeft,
 	LowerMiddle,
 	LowerRight,
 }

/// <summary>
/// Named broadcasts between scripts that hold no reference to each other. A broadcast with no
/// listener does nothing. A broadcast calls the listeners registered when it starts, so a listener
/// may remove itself or others while it runs.
/// </summary>
internal static class MessengerInternal {
	/// <summary>
	/// Holds one multicast delegate per event name; removing the last handler leaves the name with
	/// a null value, which adding and broadcasting treat as no listeners.
	/// </summary>
	private static readonly Dictionary<string, Delegate> EventTable = new Dictionary<string, Delegate>();

	public static void AddListener(string eventType, Delegate handler) {
		Delegate listeners;
		EventTable.TryGetValue(eventType, out listeners);
		// Combine with a null entry returns the handler alone. A handler added twice runs twice
		// per broadcast, and a handler of another callback type makes Combine throw.
		EventTable[eventType] = Delegate.Combine(listeners, handler);
	}

	public static void RemoveListener(string eventType, Delegate handler) {
		Delegate listeners;
		if (EventTable.TryGetValue(eventType, out listeners)) {
			// Remove takes out only the last matching occurrence; an unknown name or handler
			// leaves the table unchanged.
			EventTable[eventType] = Delegate.Remove(listeners, handler);
		}
	}

	public static T GetListeners<T>(string eventType) where T : class {
		Delegate listeners;
		EventTable.TryGetValue(eventType, out listeners);
		// The as cast gives null both for an unknown name and for an entry of another callback
		// type, so such a broadcast quietly calls nothing.
		return listeners as T;
	}
}

public static class Messenger {
	public static void AddListener(string eventType, Callback handler) {
		MessengerInternal.AddListener(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback handler) {
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void Broadcast(string eventType) {
		Callback listeners = MessengerInternal.GetListeners<Callback>(eventType);
		if (listeners != null) {
			listeners();
		}
	}
}

public static class Messenger<T> {
	public static void AddListener(string eventType, Callback<T> handler) {
		MessengerInternal.AddListener(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T> handler) {
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1) {
		Callback<T> listeners = MessengerInternal.GetListeners<Callback<T>>(eventType);
		if (listeners != null) {
			listeners(arg1);
		}
	}
}

public static class Messenger<T, U> {
	public static void AddListener(string eventType, Callback<T, U> handler) {
		MessengerInternal.AddListener(eventType, handler);
	}

	public static void RemoveListener(string eventType, Callback<T, U> handler) {
		MessengerInternal.RemoveListener(eventType, handler);
	}

	public static void Broadcast(string eventType, T arg1, U arg2) {
		Callback<T, U> listeners = MessengerInternal.GetListeners<Callback<T, U>>(eventType);
		if (listeners != null) {
			listeners(arg1, arg2);
		}
	}
}
