/*
 * Exposes the static BuglyAgent API to Lua through ToLua. Register opens a class table and binds
 * each Lua name to one of the private callbacks below, plus three read-only properties. Every
 * callback reads its arguments from the Lua stack by position, with index 1 first, then calls the
 * matching BuglyAgent member and returns how many values it pushed back. toluaL_exception catches
 * any .NET exception thrown while checking arguments or inside BuglyAgent and turns it into a Lua
 * error. Lua functions passed in as callbacks are wrapped into delegates by DelegateFactory before
 * BuglyAgent receives them.
 */
using CALNORIX;
using System;
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;

public class BuglyAgentWrap
{
	/// <summary>
	/// Must run against the LuaState before Lua code can reference BuglyAgent. BeginClass opens the
	/// class table with object as its base, and every RegFunction and RegVar call between it and
	/// EndClass lands in that table.
	/// </summary>
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(BuglyAgent), typeof(object), null);
		L.RegFunction("ConfigCrashReporter", new LuaCSFunction(BuglyAgentWrap.ConfigCrashReporter));
		L.RegFunction("InitWithAppId", new LuaCSFunction(BuglyAgentWrap.InitWithAppId));
		L.RegFunction("EnableExceptionHandler", new LuaCSFunction(BuglyAgentWrap.EnableExceptionHandler));
		L.RegFunction("RegisterLogCallback", new LuaCSFunction(BuglyAgentWrap.RegisterLogCallback));
		L.RegFunction("SetLogCallbackExtrasHandler", new LuaCSFunction(BuglyAgentWrap.SetLogCallbackExtrasHandler));
		L.RegFunction("ReportException", new LuaCSFunction(BuglyAgentWrap.ReportException));
		L.RegFunction("UnregisterLogCallback", new LuaCSFunction(BuglyAgentWrap.UnregisterLogCallback));
		L.RegFunction("SetUserId", new LuaCSFunction(BuglyAgentWrap.SetUserId));
		L.RegFunction("SetScene", new LuaCSFunction(BuglyAgentWrap.SetScene));
		L.RegFunction("AddSceneData", new LuaCSFunction(BuglyAgentWrap.AddSceneData));
		L.RegFunction("ConfigDebugMode", new LuaCSFunction(BuglyAgentWrap.ConfigDebugMode));
		L.RegFunction("ConfigAutoQuitApplication", new LuaCSFunction(BuglyAgentWrap.ConfigAutoQuitApplication));
		L.RegFunction("ConfigAutoReportLogLevel", new LuaCSFunction(BuglyAgentWrap.ConfigAutoReportLogLevel));
		L.RegFunction("ConfigDefault", new LuaCSFunction(BuglyAgentWrap.ConfigDefault));
		L.RegFunction("DebugLog", new LuaCSFunction(BuglyAgentWrap.DebugLog));
		L.RegFunction("PrintLog", new LuaCSFunction(BuglyAgentWrap.PrintLog));
		// New maps to the constructor callback, and __tostring lets Lua print instances through
		// ToLua's shared formatter.
		L.RegFunction("New", new LuaCSFunction(BuglyAgentWrap._CreateBuglyAgent));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		// The null third argument registers no setter, so these three properties are read-only
		// from Lua.
		L.RegVar("PluginVersion", new LuaCSFunction(BuglyAgentWrap.get_PluginVersion), null);
		L.RegVar("IsInitialized", new LuaCSFunction(BuglyAgentWrap.get_IsInitialized), null);
		L.RegVar("AutoQuitApplicationAfterReport", new LuaCSFunction(BuglyAgentWrap.get_AutoQuitApplicationAfterReport), null);
		// Registered under the delegate type's name so Lua can build a
		// BuglyAgent.LogCallbackDelegate from a function explicitly.
		L.RegFunction("LogCallbackDelegate", new LuaCSFunction(BuglyAgentWrap.BuglyAgent_LogCallbackDelegate));
		L.EndClass();
	}

	/// <summary>
	/// The attribute marks the method as callable from native code. The int returned is the number
	/// of results left on the Lua stack.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int _CreateBuglyAgent(IntPtr L)
	{
		int result;
		try
		{
			int num = LuaDLL.lua_gettop(L);
			// Only a zero-argument call constructs an object. BuglyAgent.New(x) raises a Lua error
			// instead.
			if (num == 0)
			{
				BuglyAgent obj = new BuglyAgent();
				ToLua.PushObject(L, obj);
				result = 1;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to ctor method: BuglyAgent.New");
			}
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ConfigCrashReporter(IntPtr L)
	{
		int result;
		try
		{
			// CheckArgsCount fails unless the Lua call passes exactly two arguments.
			ToLua.CheckArgsCount(L, 2);
			// Lua numbers arrive as doubles, and the cast truncates toward zero: 2.9 becomes 2 and
			// -1.5 becomes -1.
			int eventType = (int)LuaDLL.luaL_checknumber(L, 1);
			int errorLogNum = (int)LuaDLL.luaL_checknumber(L, 2);
			BuglyAgent.ConfigCrashReporter(eventType, errorLogNum);
			// Nothing is pushed, so the Lua call returns no values.
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int InitWithAppId(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			string appId = ToLua.CheckString(L, 1);
			BuglyAgent.InitWithAppId(appId);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int EnableExceptionHandler(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 0);
			BuglyAgent.EnableExceptionHandler();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int RegisterLogCallback(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			BuglyAgent.LogCallbackDelegate callback = null;
			// A Lua function is wrapped into a new delegate. Any other value must already be a
			// LogCallbackDelegate object, which CheckObject verifies before the cast.
			LuaTypes luaTypes = LuaDLL.lua_type(L, 1);
			if (luaTypes != LuaTypes.LUA_TFUNCTION)
			{
				callback = (BuglyAgent.LogCallbackDelegate)ToLua.CheckObject(L, 1, typeof(BuglyAgent.LogCallbackDelegate));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 1);
				callback = (DelegateFactory.CreateDelegate(typeof(BuglyAgent.LogCallbackDelegate), func) as BuglyAgent.LogCallbackDelegate);
			}
			BuglyAgent.RegisterLogCallback(callback);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetLogCallbackExtrasHandler(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			Func<Dictionary<string, string>> handler = null;
			LuaTypes luaTypes = LuaDLL.lua_type(L, 1);
			// Same resolution as for the log callback. A Lua function is invoked through the
			// wrapping delegate, so it has to produce the string dictionary the handler type
			// returns.
			if (luaTypes != LuaTypes.LUA_TFUNCTION)
			{
				handler = (Func<Dictionary<string, string>>)ToLua.CheckObject(L, 1, typeof(Func<Dictionary<string, string>>));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 1);
				handler = (DelegateFactory.CreateDelegate(typeof(Func<Dictionary<string, string>>), func) as Func<Dictionary<string, string>>);
			}
			BuglyAgent.SetLogCallbackExtrasHandler(handler);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ReportException(IntPtr L)
	{
		int result;
		try
		{
			int num = LuaDLL.lua_gettop(L);
			// The overload is chosen by argument count and slot types. Two arguments mean
			// (Exception, message), and three strings mean (name, reason, stackTrace); for example
			// ReportException("E", "bad", "trace") takes the second branch. Any other shape raises
			// a Lua error.
			if (num == 2 && TypeChecker.CheckTypes(L, 1, typeof(Exception), typeof(string)))
			{
				// ToObject and ToString are used rather than the Check variants because CheckTypes
				// has already verified every slot.
				Exception e = (Exception)ToLua.ToObject(L, 1);
				string str = ToLua.ToString(L, 2);
				BuglyAgent.ReportException(e, str);
				result = 0;
			}
			else if (num == 3 && TypeChecker.CheckTypes(L, 1, typeof(string), typeof(string), typeof(string)))
			{
				string name = ToLua.ToString(L, 1);
				string reason = ToLua.ToString(L, 2);
				string stackTrace = ToLua.ToString(L, 3);
				BuglyAgent.ReportException(name, reason, stackTrace);
				result = 0;
			}
			else
			{
				result = LuaDLL.luaL_throw(L, "invalid arguments to method: BuglyAgent.ReportException");
			}
		}
		catch (Exception e2)
		{
			result = LuaDLL.toluaL_exception(L, e2, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int UnregisterLogCallback(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			BuglyAgent.LogCallbackDelegate callback = null;
			// The callback is resolved exactly as in RegisterLogCallback before it is handed to
			// UnregisterLogCallback.
			LuaTypes luaTypes = LuaDLL.lua_type(L, 1);
			if (luaTypes != LuaTypes.LUA_TFUNCTION)
			{
				callback = (BuglyAgent.LogCallbackDelegate)ToLua.CheckObject(L, 1, typeof(BuglyAgent.LogCallbackDelegate));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 1);
				callback = (DelegateFactory.CreateDelegate(typeof(BuglyAgent.LogCallbackDelegate), func) as BuglyAgent.LogCallbackDelegate);
			}
			BuglyAgent.UnregisterLogCallback(callback);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetUserId(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			string userId = ToLua.CheckString(L, 1);
			BuglyAgent.SetUserId(userId);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int SetScene(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// Truncated like the other numeric arguments, so SetScene(12.7) passes 12.
			int sceneId = (int)LuaDLL.luaL_checknumber(L, 1);
			BuglyAgent.SetScene(sceneId);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int AddSceneData(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			string key = ToLua.CheckString(L, 1);
			string value = ToLua.CheckString(L, 2);
			BuglyAgent.AddSceneData(key, value);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ConfigDebugMode(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			bool enable = LuaDLL.luaL_checkboolean(L, 1);
			BuglyAgent.ConfigDebugMode(enable);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ConfigAutoQuitApplication(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			bool autoQuit = LuaDLL.luaL_checkboolean(L, 1);
			BuglyAgent.ConfigAutoQuitApplication(autoQuit);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ConfigAutoReportLogLevel(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			// CheckObject validates slot 1 against LogSeverity before the cast to the enum.
			LogSeverity level = (LogSeverity)ToLua.CheckObject(L, 1, typeof(LogSeverity));
			BuglyAgent.ConfigAutoReportLogLevel(level);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ConfigDefault(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 4);
			string channel = ToLua.CheckString(L, 1);
			string version = ToLua.CheckString(L, 2);
			string user = ToLua.CheckString(L, 3);
			// The delay is read as a 64-bit integer rather than as a truncated double.
			long delay = LuaDLL.tolua_checkint64(L, 4);
			BuglyAgent.ConfigDefault(channel, version, user, delay);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int DebugLog(IntPtr L)
	{
		int result;
		try
		{
			// There is no count check, because arguments after the tag and format are variadic.
			// With 5 arguments, num - 2 = 3 values starting at slot 3 are gathered into the params
			// array.
			int num = LuaDLL.lua_gettop(L);
			string tag = ToLua.CheckString(L, 1);
			string format = ToLua.CheckString(L, 2);
			object[] paramsObject = ToLua.ToParamsObject(L, 3, num - 2);
			BuglyAgent.DebugLog(tag, format, paramsObject);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int PrintLog(IntPtr L)
	{
		int result;
		try
		{
			// Same variadic layout as DebugLog, but slot 1 must hold a LogSeverity instead of a
			// tag string.
			int num = LuaDLL.lua_gettop(L);
			LogSeverity level = (LogSeverity)ToLua.CheckObject(L, 1, typeof(LogSeverity));
			string format = ToLua.CheckString(L, 2);
			object[] paramsObject = ToLua.ToParamsObject(L, 3, num - 2);
			BuglyAgent.PrintLog(level, format, paramsObject);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_PluginVersion(IntPtr L)
	{
		int result;
		try
		{
			// Property getters read no arguments and push exactly one value.
			LuaDLL.lua_pushstring(L, BuglyAgent.PluginVersion);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_IsInitialized(IntPtr L)
	{
		int result;
		try
		{
			LuaDLL.lua_pushboolean(L, BuglyAgent.IsInitialized);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_AutoQuitApplicationAfterReport(IntPtr L)
	{
		int result;
		try
		{
			LuaDLL.lua_pushboolean(L, BuglyAgent.AutoQuitApplicationAfterReport);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int BuglyAgent_LogCallbackDelegate(IntPtr L)
	{
		int result;
		try
		{
			// Builds a LogCallbackDelegate from a Lua function. With one argument the delegate
			// wraps the function alone. With two or more, slot 2 must be a table that
			// DelegateFactory binds together with the function, e.g.
			// LogCallbackDelegate(obj.OnLog, obj).
			int num = LuaDLL.lua_gettop(L);
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			if (num == 1)
			{
				Delegate arg = DelegateFactory.CreateDelegate(typeof(BuglyAgent.LogCallbackDelegate), func);
				ToLua.Push(L, arg);
			}
			else
			{
				LuaTable self = ToLua.CheckLuaTable(L, 2);
				Delegate arg2 = DelegateFactory.CreateDelegate(typeof(BuglyAgent.LogCallbackDelegate), func, self);
				ToLua.Push(L, arg2);
			}
			// Both branches push one delegate, which gives the fixed result of 1.
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
}
