/*
 * Exposes the seven LogSeverity values to Lua. Register builds a static table whose entries have
 * only getters. Every getter passes its constant to one shared Push helper, which pushes it or
 * turns a thrown exception into a Lua-side error.
 */
using System;
using LuaInterface;

/// <summary>
/// Lua binding for the LogSeverity enum: a LogSeverity table whose read-only vars give each value
/// as the userdata that BuglyAgent.PrintLog and ConfigAutoReportLogLevel take.
/// </summary>
public class LogSeverityWrap
{
	public static void Register(LuaState L)
	{
		// The RegVar calls must sit between BeginStaticLibs and EndStaticLibs, which open and
		// close the LogSeverity table they fill.
		L.BeginStaticLibs("LogSeverity");
		// The null third argument is the setter; adding a value takes a new getter below and a
		// matching RegVar line here.
		L.RegVar("LogVerbose", new LuaCSFunction(LogSeverityWrap.get_LogVerbose), null);
		L.RegVar("LogDebug", new LuaCSFunction(LogSeverityWrap.get_LogDebug), null);
		L.RegVar("LogInfo", new LuaCSFunction(LogSeverityWrap.get_LogInfo), null);
		L.RegVar("LogWarning", new LuaCSFunction(LogSeverityWrap.get_LogWarning), null);
		L.RegVar("LogAssert", new LuaCSFunction(LogSeverityWrap.get_LogAssert), null);
		L.RegVar("LogError", new LuaCSFunction(LogSeverityWrap.get_LogError), null);
		L.RegVar("LogException", new LuaCSFunction(LogSeverityWrap.get_LogException), null);
		L.EndStaticLibs();
	}

	/// <summary>Pushes the value as userdata; each getter pushes exactly one value.</summary>
	private static int Push(IntPtr L, LogSeverity value)
	{
		int result;
		try
		{
			ToLua.PushObject(L, value);
			result = 1;
		}
		catch (Exception e)
		{
			// A C# exception goes to toluaL_exception rather than back into the native caller, and
			// that call's return value becomes this function's result.
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	/// <summary>
	/// MonoPInvokeCallback marks the static method as callable from native Lua as a LuaCSFunction,
	/// which Mono AOT and IL2CPP need for reverse P/Invoke.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_LogVerbose(IntPtr L) { return Push(L, LogSeverity.LogVerbose); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_LogDebug(IntPtr L) { return Push(L, LogSeverity.LogDebug); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_LogInfo(IntPtr L) { return Push(L, LogSeverity.LogInfo); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_LogWarning(IntPtr L) { return Push(L, LogSeverity.LogWarning); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_LogAssert(IntPtr L) { return Push(L, LogSeverity.LogAssert); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_LogError(IntPtr L) { return Push(L, LogSeverity.LogError); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_LogException(IntPtr L) { return Push(L, LogSeverity.LogException); }
}
