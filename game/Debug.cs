/*
 * Forwards logging, line drawing and editor pausing to UnityEngine.Debug, and adds its own Assert.
 * The class sits in the global namespace, which C# searches before the namespaces that using
 * directives import. So code in the global namespace that writes Debug reaches this class, even
 * when it has using UnityEngine. The string-plus-params overloads run string.Format first, so a
 * format string with more placeholders than arguments throws FormatException before anything is
 * logged.
 */
using System;
using System.Diagnostics;
/// <summary>
/// Wraps UnityEngine.Debug.
/// </summary>
public static class Debug {
	/// <summary>
	/// Always true, whatever kind of build is running.
	/// </summary>
	public static bool isDebugBuild { 
		get { return true; }
	}
	
	/// <summary>
	/// Logs message to the Unity Console.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void Log(object message) {
		UnityEngine.Debug.Log(message);
	}
	
	/// <summary>
	/// A variant of Debug.Log that logs a formatted message to the Unity Console.
	/// Format supported the same as String.Format().
	/// </summary>
	/// <param name="format">Format.</param>
	/// <param name="args">Arguments.</param>
	public static void Log(string format, params object[] args) {
		// A call with a single string argument binds here rather than to Log(object), because
		// string matches string exactly. Any braces in that string are therefore parsed as format
		// items.
		UnityEngine.Debug.Log(string.Format(format, args));
	}
	
	/// <summary>
	/// A variant of Debug.Log that logs an error message to the console.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void LogError (object message) {
		UnityEngine.Debug.LogError(message);
	}

	/// <summary>
	/// A variant of Debug.Log that logs a formatted error message to the console.
	/// Format supported the same as String.Format().
	/// </summary>
	/// <param name="format">Format.</param>
	/// <param name="args">Arguments.</param>
	public static void LogError(string format, params object[] args) {
		// The same overload choice as Log applies: LogError("text") comes here, so braces in the
		// text are treated as format items.
		UnityEngine.Debug.LogError(string.Format(format, args));
	}
	
	/// <summary>
	/// A variant of Debug.Log that logs a warning message to the console.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void LogWarning(object message) {
        // Unlike Log(object), this calls ToString first, so a null message throws
        // NullReferenceException here and never reaches the console.
        UnityEngine.Debug.LogWarning(message.ToString());
	}

	/// <summary>
	/// A variant of Debug.LogWarning that logs a formatted warning message to the console.
	/// Format supported the same as String.Format().
	/// </summary>
	/// <param name="format">Format.</param>
	/// <param name="args">Arguments.</param>
	public static void LogWarning(string format, params object[] args) {
		// A single string argument binds here rather than to LogWarning(object), so braces in it
		// are parsed as format items.
		UnityEngine.Debug.LogWarning(string.Format(format, args));
	}

	/// <summary>
	/// Draws a line between specified start and end points.
	/// Line will be visible in the Scene view or in the Game view when Gizmos are enabled.
	/// </summary>
	/// <param name="start">Point in world space where the line should start.</param>
	/// <param name="end">Point in world space where the line should end.</param>
	/// <param name="color">Color of the line.</param>
	/// <param name="duration">How long the line should be visible for.</param>
	/// <param name="depthTest">Should the line be obscured by objects closer to the camera?</param>
	public static void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color = default(UnityEngine.Color), float duration = 0.0f, bool depthTest = true) {
		// When the color argument is left out, it is default(Color), not a visible colour.
		UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
	}
	
	/// <summary>
	/// Draws a line starting at start and going in the direction set by dir.
	/// Line will be visible in the Scene view or in the Game view when Gizmos are enabled.
	/// </summary>
	/// <param name="start">Point in world space where the ray should start.</param>
	/// <param name="dir">Direction of the ray (e.g. transform.forward).</param>
	/// <param name="color">Color of the line.</param>
	/// <param name="duration">How long the line should be visible for.</param>
	/// <param name="depthTest">Should the line be obscured by other objects closer to the camera?</param>
	public static void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 dir, UnityEngine.Color color = default(UnityEngine.Color), float duration = 0.0f, bool depthTest = true) {
		UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
	}
	
	/// <summary>
	/// Pauses the editor.
	/// </summary>
	public static void Break() {
		UnityEngine.Debug.Break();
	}
	
	/// <summary>
	/// Throws an exception when the condition is false.
	/// </summary>
	/// <param name="condition">If set to <c>true</c> condition.</param>
	public static void Assert(bool condition) {
		// Runs in every build because nothing here is conditional. A false condition throws a bare
		// System.Exception with no message.
		if (!condition) {
			throw new Exception();
		}
	}
}
