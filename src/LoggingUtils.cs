using System;
using UnityEngine;

/// <summary>
/// Game-wide logging: messages, timed messages and exceptions go to the engine's log.
/// </summary>
public static class LoggingUtils {

	public static void Log(object message) {
		Debug.Log(message);
	}

	public static void LogTime(string message) {
		Debug.Log(string.Format("[{0:F2}] {1}", Time.realtimeSinceStartup, message));
	}

	public static void LogException(Exception e) {
		Debug.Log("EXCEPTION: " + e);
	}
}
