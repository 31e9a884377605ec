// Stand-in for ToLua's LuaInterface (not ToLua itself): references to Lua functions and tables.
using System;
using System.Collections.Generic;
using KeraLua;

namespace LuaInterface
{
	/// <summary>A Lua value held in the registry of its state until Dispose.</summary>
	public abstract class LuaBaseRef : IDisposable
	{
		internal readonly LuaState state;
		internal int reference;

		internal LuaBaseRef(LuaState state, int reference)
		{
			this.state = state;
			this.reference = reference;
		}

		internal void Push(Lua lua)
		{
			lua.RawGetInteger(LuaRegistry.Index, reference);
		}

		public void Dispose()
		{
			if (reference > 0)
			{
				state.lua.Unref(LuaRegistry.Index, reference);
				reference = 0;
			}
		}
	}

	public class LuaFunction : LuaBaseRef
	{
		internal LuaFunction(LuaState state, int reference) : base(state, reference) { }

		/// <summary>Calls the function in protected mode; returns its results, or throws LuaException with the Lua error.</summary>
		public object[] Call(params object[] args)
		{
			Lua lua = state.lua;
			int top = lua.GetTop();
			Push(lua);
			args = args ?? new object[] { null };
			foreach (object a in args)
			{
				ToLua.PushObject(lua.Handle, a);
			}
			state.Check(lua.PCall(args.Length, -1, 0));
			object[] r = new object[lua.GetTop() - top];
			for (int i = 0; i < r.Length; i++)
			{
				r[i] = ToLua.ToObject(lua.Handle, top + 1 + i);
			}
			lua.SetTop(top);
			return r;
		}
	}

	public class LuaTable : LuaBaseRef
	{
		internal LuaTable(LuaState state, int reference) : base(state, reference) { }

		/// <summary>The table's pairs, keys and values as strings.</summary>
		internal Dictionary<string, string> ToDictionary()
		{
			Lua lua = state.lua;
			Dictionary<string, string> d = new Dictionary<string, string>();
			Push(lua);
			lua.PushNil();
			while (lua.Next(-2))
			{
				d[ToLua.ToString(lua.Handle, -2)] = ToLua.ToString(lua.Handle, -1);
				lua.Pop(1);
			}
			lua.Pop(1);
			return d;
		}

		public override string ToString()
		{
			return "table";
		}
	}
}
