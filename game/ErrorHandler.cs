/*
 * Catches every Unity log message and keeps the most recent distinct ones, up to 100. It also puts
 * the first error, exception or assert on screen once. Awake keeps only the first instance: it
 * hides the text, subscribes to the log callback and survives scene loads. Every later copy
 * destroys its own GameObject.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System; 
public class ErrorHandler : MonoBehaviour	{
	public TextMeshPro debugText;
	public bool errorOccurred = false;
	public bool showLogs = true;
	public bool showWarnings = true;
	public bool showErrors = true;
	public List<LogEntry> logEntries = new List<LogEntry>();
	private int maxLogQueueSize = 100;
	public static ErrorHandler instance;

	void Update(){

	}

	void Awake(){
		if (instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			debugText.gameObject.SetActive(false);
			Application.logMessageReceivedThreaded += LogCallback;
			DontDestroyOnLoad(this);
			instance = this;
		}
	}

	void LogCallback(string condition, string stackTrace, LogType type){
		LogEntry newLogEntry = new LogEntry{
			logType = type,
			logCondition = type.ToString() + ": " + condition,
			logStack = stackTrace,
			timeStamp = Time.realtimeSinceStartup.ToString(),
			showStack = false
		};

		// Logs that are swallowed here still fall through to the entry bookkeeping below and are
		// recorded.
		if (condition.StartsWith("<RI.Hid>") || condition.IndexOf("The profiler has run out of samples") != -1) {
			// swallow logs we don't want
		} else 	if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) {
				// errorOccurred is never reset in this class, so only the first error is ever
				// shown, appended to whatever text the mesh already held.
				if (!errorOccurred) {
					string error_string = debugText.text + "\n";
					error_string += String.Format("ERROR type: {0}\n{1}\n\nStack Trace:\n{2}", type, condition, stackTrace);
					debugText.text = error_string;
					 debugText.gameObject.SetActive(true);
					errorOccurred = true;
				}
		}

		// Entries match on logCondition, which includes the type prefix. The same message logged
		// as a Warning and as an Error therefore makes two entries.
		var existingEntry = logEntries.Find(x => x.logCondition == newLogEntry.logCondition);
		if(existingEntry == null)
		{
			logEntries.Add(newLogEntry);
		}
		else
		{
			// A repeat keeps its first stack trace but takes the new timestamp. It then moves to
			// the end, so the list stays ordered from least to most recently seen.
			existingEntry.timeStamp = newLogEntry.timeStamp;
			logEntries.Remove(existingEntry);
			logEntries.Add(existingEntry);
		}

		// Drops the entries at the front, which were seen longest ago; the 101st distinct message
		// evicts the oldest one.
		while(logEntries.Count > maxLogQueueSize)
		{
			logEntries.RemoveAt(0);
		}
	}
}
/// <summary>
/// IsError groups the same three log types that trigger the on-screen error above.
/// </summary>
public class LogEntry{
	public LogType logType;
	public string logCondition;
	public string logStack;
	public string timeStamp;
	public bool showStack;

	public bool IsLog{
		get { return logType == LogType.Log; }
	}
	public bool IsWarning{
		get { return logType == LogType.Warning; }
	}
	public bool IsError{
		get { return (logType == LogType.Error || logType == LogType.Exception || logType == LogType.Assert); }
	}
}
