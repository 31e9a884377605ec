// Stand-in for the Bugly crash-report SDK's BuglyAgent: keeps its settings, hands log lines to
// the registered callbacks and writes reports to the console instead of a server (no network).
using System;
using System.Collections.Generic;
using System.Text;

public enum LogSeverity
{
	LogVerbose, LogDebug, LogInfo, LogWarning, LogAssert, LogError, LogException
}

public class BuglyAgent
{
	public delegate void LogCallbackDelegate(string condition, string stackTrace, LogSeverity type);

	static string appId, userId, channel, version;
	static int sceneId, crashEventType, crashErrorLogNum;
	static long delay;
	static bool debugMode, autoQuit, exceptionHandler;
	static LogSeverity reportLevel = LogSeverity.LogError;
	static readonly Dictionary<string, string> sceneData = new Dictionary<string, string>();
	static LogCallbackDelegate logCallbacks;
	static Func<Dictionary<string, string>> extrasHandler;

	public static string PluginVersion { get { return "1.0-standin"; } }
	public static bool IsInitialized { get { return appId != null; } }
	public static bool AutoQuitApplicationAfterReport { get { return autoQuit; } }

	public static void InitWithAppId(string id) { appId = id; }
	public static void ConfigCrashReporter(int eventType, int errorLogNum) { crashEventType = eventType; crashErrorLogNum = errorLogNum; }
	/// <summary>
	/// Only sets a flag that reports print. Bugly's own agent registers handlers for Unity log
	/// messages and unhandled exceptions here, so this stub catches nothing automatically.
	/// </summary>
	public static void EnableExceptionHandler() { exceptionHandler = true; }
	public static void SetUserId(string id) { userId = id; }
	public static void SetScene(int id) { sceneId = id; }
	public static void AddSceneData(string key, string value) { sceneData[key] = value; }
	public static void ConfigDebugMode(bool enable) { debugMode = enable; }
	public static void ConfigAutoQuitApplication(bool quit) { autoQuit = quit; }
	/// <summary>
	/// Here the level is only printed in reports. Nothing filters or sends log lines by it, as
	/// Bugly's agent does with Unity logs.
	/// </summary>
	public static void ConfigAutoReportLogLevel(LogSeverity level) { reportLevel = level; }
	public static void SetLogCallbackExtrasHandler(Func<Dictionary<string, string>> handler) { extrasHandler = handler; }
	public static void RegisterLogCallback(LogCallbackDelegate callback) { logCallbacks += callback; }
	public static void UnregisterLogCallback(LogCallbackDelegate callback) { logCallbacks -= callback; }

	/// <summary>Channel, version, default user id and start delay (ms).</summary>
	public static void ConfigDefault(string channelName, string appVersion, string user, long delayMs)
	{
		channel = channelName;
		version = appVersion;
		userId = user;
		delay = delayMs;
	}

	/// <summary>Hands "[tag] message" (message = format with args) to the callbacks as LogDebug.</summary>
	public static void DebugLog(string tag, string format, params object[] args)
	{
		Log(LogSeverity.LogDebug, "[" + tag + "] " + Format(format, args));
	}

	public static void PrintLog(LogSeverity level, string format, params object[] args)
	{
		Log(level, Format(format, args));
	}

	public static void ReportException(Exception e, string message)
	{
		ReportException(e.GetType().Name, message + " " + e.Message, e.StackTrace);
	}

	/// <summary>Writes the report, with user, scene, scene data and the extras handler's values, to the console.</summary>
	public static void ReportException(string name, string reason, string stackTrace)
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("[Bugly] exception {0}: {1}\n  app {2} channel {3} version {4} user {5} scene {6}\n", name, reason, appId, channel, version, userId, sceneId);
		sb.AppendFormat("  settings: debug {0}, auto quit {1}, report level {2}, delay {3}, exception handler {4}, crash reporter {5}/{6}\n",
			debugMode, autoQuit, reportLevel, delay, exceptionHandler, crashEventType, crashErrorLogNum);
		Append(sb, "scene data", sceneData);
		if (extrasHandler != null)
		{
			Append(sb, "extra", extrasHandler());
		}
		sb.Append(stackTrace);
		Console.WriteLine(sb.ToString());
	}

	static void Append(StringBuilder sb, string label, Dictionary<string, string> values)
	{
		foreach (KeyValuePair<string, string> kv in values ?? new Dictionary<string, string>())
		{
			sb.AppendFormat("  {0} {1} = {2}\n", label, kv.Key, kv.Value);
		}
	}

	static string Format(string format, object[] args)
	{
		return args == null || args.Length == 0 ? format : string.Format(format, args);
	}

	static void Log(LogSeverity level, string line)
	{
		if (debugMode)
		{
			Console.WriteLine(line);
		}
		if (logCallbacks != null)
		{
			logCallbacks(line, "", level);
		}
	}
}
