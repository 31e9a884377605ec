// Stand-in for ToLua's LuaInterface (not ToLua itself): LuaDLL's calls, checks done in C# (never a Lua error).
using System;
using System.Text;
using KeraLua;

namespace LuaInterface
{
	public static class LuaDLL
	{
		internal static Lua Of(IntPtr L)
		{
			return Lua.FromIntPtr(L);
		}

		public static int lua_gettop(IntPtr L)
		{
			return Of(L).GetTop();
		}

		public static LuaTypes lua_type(IntPtr L, int idx)
		{
			return (LuaTypes)Of(L).Type(idx);
		}

		public static void lua_pushboolean(IntPtr L, bool value)
		{
			Of(L).PushBoolean(value);
		}

		public static void lua_pushstring(IntPtr L, string str)
		{
			ToLua.PushObject(L, str);
		}

		/// <summary>A number, or a string convertible to one; else throws LuaException.</summary>
		public static double luaL_checknumber(IntPtr L, int idx)
		{
			double? d = Of(L).ToNumberX(idx);
			if (d == null)
			{
				throw ToLua.ArgError(L, idx, "number");
			}
			return d.Value;
		}

		public static bool luaL_checkboolean(IntPtr L, int idx)
		{
			if (lua_type(L, idx) != LuaTypes.LUA_TBOOLEAN)
			{
				throw ToLua.ArgError(L, idx, "boolean");
			}
			return Of(L).ToBoolean(idx);
		}

		public static long tolua_checkint64(IntPtr L, int idx)
		{
			Lua lua = Of(L);
			if (lua.IsInteger(idx))
			{
				return lua.ToInteger(idx);
			}
			return (long)luaL_checknumber(L, idx);
		}

		/// <summary>Records the message; the closure that RegFunction made raises it once the C# function has returned.</summary>
		public static int luaL_throw(IntPtr L, string message)
		{
			LuaState s = LuaState.Get(L);
			if (s != null)
			{
				s.error = message;
			}
			return 0;
		}

		public static int toluaL_exception(IntPtr L, Exception e, string msg = null)
		{
			return luaL_throw(L, msg ?? e.Message);
		}
	}
}
