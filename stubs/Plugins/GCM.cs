// Stands in for the GCM push plug-in: no push service here, so the calls only log and no callback
// is ever called.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GCM {
	static bool s_registered;
	public static void Initialize() { Debug.Log("GCM: initialized (no push service)"); }
	public static void SetErrorCallback(Action<string> onError) {}
	public static void SetMessageCallback(Action<Dictionary<string, object>> onMessage) {}
	public static void SetRegisteredCallback(Action<string> onRegistered) {}
	public static void SetUnregisteredCallback(Action<string> onUnregistered) {}
	public static void SetDeleteMessagesCallback(Action<int> onDeleteMessages) {}
	public static void ShowToast(string message) { Debug.Log("GCM toast: " + message); }
	public static bool IsRegistered() => s_registered;
	public static void Register(params string[] senderIds) {
		Debug.Log("GCM: register for " + string.Join(",", senderIds) + " (no push service)");
		s_registered = true;
	}
}
