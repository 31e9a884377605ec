// Stand-in for ToLua's LuaInterface (not ToLua itself): LuaState over KeraLua's Lua 5.4.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using KeraLua;

namespace LuaInterface
{
	public delegate int LuaCSFunction(IntPtr L);

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type) { }
	}

	public class LuaException : Exception
	{
		public LuaException(string message) : base(message) { }
	}

	public enum LuaTypes
	{
		LUA_TNONE = -1, LUA_TNIL = 0, LUA_TBOOLEAN = 1, LUA_TLIGHTUSERDATA = 2, LUA_TNUMBER = 3,
		LUA_TSTRING = 4, LUA_TTABLE = 5, LUA_TFUNCTION = 6, LUA_TUSERDATA = 7, LUA_TTHREAD = 8,
	}

	/// <summary>
	/// A Lua state. C# functions are registered behind Lua closures that raise, after the C# call
	/// has returned, the error it recorded: a Lua error raised inside a C# callback would hang.
	/// C# objects cross as userdata holding an id into this state's object table.
	/// </summary>
	public class LuaState : IDisposable
	{
		const string Boot = @"local take, gc = ...
local pack, unpack, rawget, rawset, error = table.pack, table.unpack, rawget, rawset, error
local function wrap(f)
	return function(...)
		local r = pack(f(...))
		local m = take()
		if m then error(m, 2) end
		return unpack(r, 1, r.n)
	end
end
local function class()
	local T, get, set = { __cs = true, __gc = gc }, {}, {}
	T.__index = function(o, k)
		local v = rawget(T, k)
		if v ~= nil then return v end
		local g = get[k]
		if g then return g(o) end
	end
	T.__newindex = function(o, k, v)
		local s = set[k]
		if s then s(o, v) elseif rawequal(o, T) then rawset(T, k, v) else error('field ' .. tostring(k) .. ' is read-only', 2) end
	end
	return setmetatable(T, T), get, set
end
return wrap, class";

		static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();
		static readonly KeraLua.LuaFunction take = Take, gc = Gc;

		internal readonly Lua lua;
		internal readonly Dictionary<int, object> objects = new Dictionary<int, object>();
		internal readonly Dictionary<Type, int> classes = new Dictionary<Type, int>();
		internal string error;
		internal int nextId, objectMeta;
		readonly List<Delegate> keep = new List<Delegate>();
		readonly int wrapRef, classRef;

		public LuaState()
		{
			lua = new Lua(true);
			lua.Encoding = System.Text.Encoding.UTF8;
			lock (states)
			{
				states[lua.Handle] = this;
			}
			Check(lua.LoadString(Boot, "LuaState"));
			lua.PushCFunction(take);
			lua.PushCFunction(gc);
			Check(lua.PCall(2, 2, 0));
			classRef = lua.Ref(LuaRegistry.Index);
			wrapRef = lua.Ref(LuaRegistry.Index);
			BeginStaticLibs(null);
			RegFunction("__tostring", ToLua.op_ToString);
			lua.PushCopy(-3);
			objectMeta = lua.Ref(LuaRegistry.Index);
			EndStaticLibs();
		}

		internal static LuaState Get(IntPtr L)
		{
			IntPtr main = Lua.FromIntPtr(L).MainThread.Handle;
			lock (states)
			{
				LuaState s;
				return states.TryGetValue(main, out s) ? s : null;
			}
		}

		static int Take(IntPtr L)
		{
			LuaState s = Get(L);
			string m = s == null ? null : s.error;
			if (m == null)
			{
				Lua.FromIntPtr(L).PushNil();
			}
			else
			{
				s.error = null;
				ToLua.PushObject(L, m);
			}
			return 1;
		}

		static int Gc(IntPtr L)
		{
			LuaState s = Get(L);
			Lua l = Lua.FromIntPtr(L);
			if (s != null && l.Type(1) == LuaType.UserData)
			{
				s.objects.Remove(Marshal.ReadInt32(l.ToUserData(1)));
			}
			return 0;
		}

		internal void Check(LuaStatus status)
		{
			if (status != LuaStatus.OK)
			{
				string m = lua.ToString(-1, false);
				lua.Pop(1);
				throw new LuaException(m);
			}
		}

		public void DoString(string chunk, string chunkName = "LuaState.cs")
		{
			int top = lua.GetTop();
			Check(lua.LoadString(chunk, chunkName));
			Check(lua.PCall(0, -1, 0));
			lua.SetTop(top);
		}

		public void DoFile(string fileName)
		{
			int top = lua.GetTop();
			// Reads fileName as a plain file path. ToLua's DoFile looks the name up through its
			// search paths, so a bare module name that ToLua would find does not load here.
			Check(lua.LoadBuffer(File.ReadAllBytes(fileName), "@" + fileName));
			Check(lua.PCall(0, -1, 0));
			lua.SetTop(top);
		}

		/// <summary>The function at a global name, dotted names reaching into tables; null when none.</summary>
		public LuaFunction GetFunction(string name)
		{
			int top = lua.GetTop();
			lua.PushGlobalTable();
			foreach (string part in name.Split('.'))
			{
				if (lua.Type(-1) != LuaType.Table)
				{
					lua.SetTop(top);
					// A missing function gives null silently here. ToLua's GetFunction also logs a
					// warning unless asked not to.
					return null;
				}
				lua.GetField(-1, part);
			}
			LuaFunction f = lua.Type(-1) == LuaType.Function ? ToLua.ToLuaFunction(lua.Handle, -1) : null;
			lua.SetTop(top);
			return f;
		}

		/// <summary>Leaves the lib's table, getters and setters on the stack until EndStaticLibs.</summary>
		public void BeginStaticLibs(string name)
		{
			lua.RawGetInteger(LuaRegistry.Index, classRef);
			Check(lua.PCall(0, 3, 0));
			if (name != null)
			{
				lua.PushCopy(-3);
				lua.SetGlobal(name);
			}
		}

		public void EndStaticLibs()
		{
			lua.Pop(3);
		}

		/// <summary>The class table is the global named after the type and its instances' metatable; baseType is not used.</summary>
		public void BeginClass(Type t, Type baseType, string name = null)
		{
			BeginStaticLibs(name ?? t.Name);
			lua.PushCopy(-3);
			classes[t] = lua.Ref(LuaRegistry.Index);
		}

		public void EndClass()
		{
			lua.Pop(3);
		}

		public void RegFunction(string name, LuaCSFunction func)
		{
			PushWrapped(func);
			lua.SetField(-4, name);
		}

		public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
		{
			if (get != null)
			{
				PushWrapped(get);
				lua.SetField(-3, name);
			}
			if (set != null)
			{
				PushWrapped(set);
				lua.SetField(-2, name);
			}
		}

		void PushWrapped(LuaCSFunction func)
		{
			KeraLua.LuaFunction f = p => func(p);
			keep.Add(f);
			lua.RawGetInteger(LuaRegistry.Index, wrapRef);
			lua.PushCFunction(f);
			Check(lua.PCall(1, 1, 0));
		}

		public void Dispose()
		{
			lock (states)
			{
				states.Remove(lua.Handle);
			}
			lua.Dispose();
		}
	}
}
