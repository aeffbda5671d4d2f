// Stand-in for the public-domain Messenger message bus: named events with 0 to 4 typed arguments.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
public delegate void Callback<T, U, V, X>(T arg1, U arg2, V arg3, X arg4);

/// <summary>
/// One listener chain per event name. Every listener of a name has the same signature; a
/// broadcast with no listener does nothing.
/// </summary>
public static class Messenger {
    public static Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Callback handler) {
        OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback)eventTable[eventType] + handler;
    }

    public static void AddListener<T>(string eventType, Callback<T> handler) {
        OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T>)eventTable[eventType] + handler;
    }

    public static void AddListener<T, U>(string eventType, Callback<T, U> handler) {
        OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] + handler;
    }

    public static void AddListener<T, U, V>(string eventType, Callback<T, U, V> handler) {
        OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] + handler;
    }

    public static void AddListener<T, U, V, X>(string eventType, Callback<T, U, V, X> handler) {
        OnListenerAdding(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V, X>)eventTable[eventType] + handler;
    }

    public static void RemoveListener(string eventType, Callback handler) {
        OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback)eventTable[eventType] - handler;
        OnListenerRemoved(eventType);
    }

    public static void RemoveListener<T>(string eventType, Callback<T> handler) {
        OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T>)eventTable[eventType] - handler;
        OnListenerRemoved(eventType);
    }

    public static void RemoveListener<T, U>(string eventType, Callback<T, U> handler) {
        OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U>)eventTable[eventType] - handler;
        OnListenerRemoved(eventType);
    }

    public static void RemoveListener<T, U, V>(string eventType, Callback<T, U, V> handler) {
        OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V>)eventTable[eventType] - handler;
        OnListenerRemoved(eventType);
    }

    public static void RemoveListener<T, U, V, X>(string eventType, Callback<T, U, V, X> handler) {
        OnListenerRemoving(eventType, handler);
        eventTable[eventType] = (Callback<T, U, V, X>)eventTable[eventType] - handler;
        OnListenerRemoved(eventType);
    }

    public static void Broadcast(string eventType) {
        Callback callback = GetBroadcastTarget<Callback>(eventType);
        if (callback != null) {
            callback();
        }
    }

    public static void Broadcast<T>(string eventType, T arg1) {
        Callback<T> callback = GetBroadcastTarget<Callback<T>>(eventType);
        if (callback != null) {
            callback(arg1);
        }
    }

    public static void Broadcast<T, U>(string eventType, T arg1, U arg2) {
        Callback<T, U> callback = GetBroadcastTarget<Callback<T, U>>(eventType);
        if (callback != null) {
            callback(arg1, arg2);
        }
    }

    public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3) {
        Callback<T, U, V> callback = GetBroadcastTarget<Callback<T, U, V>>(eventType);
        if (callback != null) {
            callback(arg1, arg2, arg3);
        }
    }

    public static void Broadcast<T, U, V, X>(string eventType, T arg1, U arg2, V arg3, X arg4) {
        Callback<T, U, V, X> callback = GetBroadcastTarget<Callback<T, U, V, X>>(eventType);
        if (callback != null) {
            callback(arg1, arg2, arg3, arg4);
        }
    }

    /// <summary>
    /// Makes room for the name, and refuses a listener whose signature differs from the ones
    /// already there.
    /// </summary>
    private static void OnListenerAdding(string eventType, Delegate handler) {
        Delegate existing;
        if (!eventTable.TryGetValue(eventType, out existing)) {
            eventTable.Add(eventType, null);
            return;
        }
        if (existing != null && existing.GetType() != handler.GetType()) {
            throw new InvalidOperationException(string.Format(
                "Messenger: cannot add a listener of type {0} to event \"{1}\": its listeners are of type {2}.",
                handler.GetType().Name, eventType, existing.GetType().Name));
        }
    }

    private static void OnListenerRemoving(string eventType, Delegate handler) {
        Delegate existing;
        if (!eventTable.TryGetValue(eventType, out existing)) {
            throw new InvalidOperationException(string.Format(
                "Messenger: cannot remove a listener from event \"{0}\": no listener was added for it.", eventType));
        }
        if (existing == null) {
            throw new InvalidOperationException(string.Format(
                "Messenger: cannot remove a listener from event \"{0}\": it has no listener.", eventType));
        }
        if (existing.GetType() != handler.GetType()) {
            throw new InvalidOperationException(string.Format(
                "Messenger: cannot remove a listener of type {0} from event \"{1}\": its listeners are of type {2}.",
                handler.GetType().Name, eventType, existing.GetType().Name));
        }
    }

    /// <summary>
    /// Drops the name once its last listener is gone.
    /// </summary>
    private static void OnListenerRemoved(string eventType) {
        if (eventTable[eventType] == null) {
            eventTable.Remove(eventType);
        }
    }

    /// <summary>
    /// The listeners of the name, or null when it has none. A broadcast whose arguments do not
    /// match the listeners' signature throws.
    /// </summary>
    private static TCallback GetBroadcastTarget<TCallback>(string eventType) where TCallback : Delegate {
        Delegate existing;
        if (!eventTable.TryGetValue(eventType, out existing) || existing == null) {
            return null;
        }
        TCallback callback = existing as TCallback;
        if (callback == null) {
            throw new InvalidOperationException(string.Format(
                "Messenger: broadcast of event \"{0}\" with signature {1} does not match its listeners of type {2}.",
                eventType, typeof(TCallback).Name, existing.GetType().Name));
        }
        return callback;
    }
}
