// Stand-in for ToLua's LuaInterface (not ToLua itself): value conversion, type checks and delegates.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using KeraLua;

namespace LuaInterface
{
	public static class ToLua
	{
		internal static LuaException ArgError(IntPtr L, int idx, string expected)
		{
			Lua lua = LuaDLL.Of(L);
			return new LuaException(string.Format("bad argument #{0} ({1} expected, got {2})", idx, expected, lua.TypeName(lua.Type(idx))));
		}

		static bool Is(IntPtr L, int idx, LuaTypes t)
		{
			LuaTypes lt = LuaDLL.lua_type(L, idx);
			return lt == t || lt == LuaTypes.LUA_TNIL || lt == LuaTypes.LUA_TNONE;
		}

		public static void CheckArgsCount(IntPtr L, int count)
		{
			int n = LuaDLL.lua_gettop(L);
			if (n != count)
			{
				throw new LuaException(string.Format("no overload for method takes '{0}' arguments", n));
			}
		}

		public static byte[] CheckByteBuffer(IntPtr L, int idx)
		{
			if (!Is(L, idx, LuaTypes.LUA_TSTRING))
			{
				throw ArgError(L, idx, "string");
			}
			return LuaDLL.Of(L).ToBuffer(idx, false);
		}

		public static string CheckString(IntPtr L, int idx)
		{
			if (!Is(L, idx, LuaTypes.LUA_TSTRING) && !Is(L, idx, LuaTypes.LUA_TNUMBER))
			{
				throw ArgError(L, idx, "string");
			}
			return ToString(L, idx);
		}

		public static object CheckObject(IntPtr L, int idx, Type type)
		{
			object o = ToObject(L, idx);
			if (o != null && !type.IsInstanceOfType(o))
			{
				throw ArgError(L, idx, type.Name);
			}
			return o;
		}

		public static LuaFunction CheckLuaFunction(IntPtr L, int idx)
		{
			if (!Is(L, idx, LuaTypes.LUA_TFUNCTION))
			{
				throw ArgError(L, idx, "function");
			}
			return ToLuaFunction(L, idx);
		}

		public static LuaTable CheckLuaTable(IntPtr L, int idx)
		{
			if (!Is(L, idx, LuaTypes.LUA_TTABLE))
			{
				throw ArgError(L, idx, "table");
			}
			return (LuaTable)ToObject(L, idx);
		}

		public static LuaFunction ToLuaFunction(IntPtr L, int idx)
		{
			return ToObject(L, idx) as LuaFunction;
		}

		/// <summary>nil is null, numbers are double, strings string, tables LuaTable, functions LuaFunction, our userdata its object.</summary>
		public static object ToObject(IntPtr L, int idx)
		{
			Lua lua = LuaDLL.Of(L);
			switch (lua.Type(idx))
			{
				case LuaType.Boolean:
					return lua.ToBoolean(idx);
				case LuaType.Number:
					return lua.ToNumber(idx);
				case LuaType.String:
					return Encoding.UTF8.GetString(lua.ToBuffer(idx, false));
				case LuaType.Table:
				case LuaType.Function:
					LuaState s = LuaState.Get(L);
					lua.PushCopy(idx);
					int r = lua.Ref(LuaRegistry.Index);
					return lua.Type(idx) == LuaType.Table ? (object)new LuaTable(s, r) : new LuaFunction(s, r);
				case LuaType.UserData:
					if (lua.GetMetaTable(idx))
					{
						lua.GetField(-1, "__cs");
						bool ours = lua.ToBoolean(-1);
						lua.Pop(2);
						object o;
						if (ours && LuaState.Get(L).objects.TryGetValue(Marshal.ReadInt32(lua.ToUserData(idx)), out o))
						{
							return o;
						}
					}
					return null;
			}
			return null;
		}

		public static string ToString(IntPtr L, int idx)
		{
			object o = ToObject(L, idx);
			return o == null ? null : Convert.ToString(o, CultureInfo.InvariantCulture);
		}

		public static object[] ToParamsObject(IntPtr L, int start, int count)
		{
			object[] r = new object[Math.Max(count, 0)];
			for (int i = 0; i < r.Length; i++)
			{
				r[i] = ToObject(L, start + i);
			}
			return r;
		}

		public static void Push(IntPtr L, byte[] buffer)
		{
			PushObject(L, buffer);
		}

		public static void Push(IntPtr L, Delegate ev)
		{
			PushObject(L, ev);
		}

		/// <summary>Numbers, bool, string, byte[] and Lua refs as Lua values; any other object as userdata.</summary>
		public static void PushObject(IntPtr L, object o)
		{
			Lua lua = LuaDLL.Of(L);
			if (o == null)
			{
				lua.PushNil();
			}
			else if (o is bool)
			{
				lua.PushBoolean((bool)o);
			}
			else if (o is string)
			{
				lua.PushBuffer(Encoding.UTF8.GetBytes((string)o));
			}
			else if (o is byte[])
			{
				lua.PushBuffer((byte[])o);
			}
			else if (o is LuaBaseRef)
			{
				((LuaBaseRef)o).Push(lua);
			}
			else if (o is float || o is double || o is decimal)
			{
				lua.PushNumber(Convert.ToDouble(o));
			}
			else if (o.GetType().IsPrimitive && !(o is char) && !(o is IntPtr) && !(o is UIntPtr))
			{
				// Integral primitives, long included, become Lua integers here, whereas ToLua
				// pushes long as its own int64 userdata.
				lua.PushInteger(Convert.ToInt64(o));
			}
			else
			{
				LuaState s = LuaState.Get(L);
				int id = ++s.nextId;
				s.objects[id] = o;
				Marshal.WriteInt32(lua.NewUserData(4), id);
				int meta = s.objectMeta;
				for (Type t = o.GetType(); t != null; t = t.BaseType)
				{
					if (s.classes.TryGetValue(t, out meta))
					{
						break;
					}
					meta = s.objectMeta;
				}
				lua.RawGetInteger(LuaRegistry.Index, meta);
				lua.SetMetaTable(-2);
			}
		}

		[MonoPInvokeCallback(typeof(LuaCSFunction))]
		public static int op_ToString(IntPtr L)
		{
			object o = ToObject(L, 1);
			PushObject(L, o == null ? "null" : o.ToString());
			return 1;
		}
	}

	public static class TypeChecker
	{
		/// <summary>Whether the values from begin on fit the types (nil fits any reference type).</summary>
		public static bool CheckTypes(IntPtr L, int begin, params Type[] types)
		{
			for (int i = 0; i < types.Length; i++)
			{
				if (!CheckType(L, begin + i, types[i]))
				{
					return false;
				}
			}
			return true;
		}

		static bool CheckType(IntPtr L, int idx, Type t)
		{
			LuaTypes lt = LuaDLL.lua_type(L, idx);
			if (lt == LuaTypes.LUA_TNIL || lt == LuaTypes.LUA_TNONE)
			{
				return !t.IsValueType;
			}
			if (t == typeof(object))
			{
				return true;
			}
			if (t == typeof(string) || t == typeof(byte[]))
			{
				return lt == LuaTypes.LUA_TSTRING;
			}
			if (t == typeof(bool))
			{
				return lt == LuaTypes.LUA_TBOOLEAN;
			}
			if (t.IsPrimitive)
			{
				return lt == LuaTypes.LUA_TNUMBER;
			}
			if (lt == LuaTypes.LUA_TFUNCTION && (t == typeof(LuaFunction) || typeof(Delegate).IsAssignableFrom(t)))
			{
				return true;
			}
			return t.IsInstanceOfType(ToLua.ToObject(L, idx));
		}
	}

	public static class DelegateFactory
	{
		/// <summary>
		/// A delegate of the given type calling func (self first when given), whose first Lua result
		/// becomes the return value; a table converts to Dictionary&lt;string, string&gt;.
		/// </summary>
		public static Delegate CreateDelegate(Type t, LuaFunction func, LuaTable self = null)
		{
			// Builds a delegate of any type on the fly. ToLua's DelegateFactory only creates types
			// registered through its generated code and throws LuaException for any other type.
			MethodInfo invoke = t.GetMethod("Invoke");
			ParameterExpression[] ps = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
			Func<object[], object> run = args =>
			{
				object[] r = func.Call(self == null ? args : new object[] { self }.Concat(args).ToArray());
				return To(r.Length > 0 ? r[0] : null, invoke.ReturnType);
			};
			Expression body = Expression.Invoke(Expression.Constant(run), Expression.NewArrayInit(typeof(object), ps.Select(p => Expression.Convert(p, typeof(object)))));
			if (invoke.ReturnType != typeof(void))
			{
				body = Expression.Convert(body, invoke.ReturnType);
			}
			return Expression.Lambda(t, body, ps).Compile();
		}

		static object To(object v, Type t)
		{
			if (t == typeof(void))
			{
				return null;
			}
			if (v == null)
			{
				return t.IsValueType ? Activator.CreateInstance(t) : null;
			}
			if (t.IsInstanceOfType(v))
			{
				return v;
			}
			if (v is LuaTable && t == typeof(Dictionary<string, string>))
			{
				return ((LuaTable)v).ToDictionary();
			}
			if (t.IsEnum)
			{
				return Enum.ToObject(t, Convert.ToInt64(v));
			}
			return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
		}
	}
}
