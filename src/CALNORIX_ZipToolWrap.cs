/*
 * Exposes the static ZipTool compression and archive helpers to Lua as a library table named
 * ZipTool. Register binds each Lua name to a callback that reads positional arguments from the Lua
 * stack, calls the ZipTool method of the same name and pushes back its result, if it has one. The
 * byte-array functions push a byte array, and the file functions push a boolean, a ZipInfo object
 * or nothing. Exceptions from argument checks or from ZipTool are converted into Lua errors
 * through toluaL_exception.
 */
using CALNORIX;
using System;
using LuaInterface;

public class CALNORIX_ZipToolWrap
{
	public static void Register(LuaState L)
	{
		// BeginStaticLibs and EndStaticLibs build a plain function table rather than a class, so
		// no constructor or instance access is registered. UnZipDelegate lets Lua build the
		// callback type that UnZipFile takes.
		L.BeginStaticLibs("ZipTool");
		L.RegFunction("BZIP2Compress", new LuaCSFunction(CALNORIX_ZipToolWrap.BZIP2Compress));
		L.RegFunction("BZIP2DeCompress", new LuaCSFunction(CALNORIX_ZipToolWrap.BZIP2DeCompress));
		L.RegFunction("GZIPCompress", new LuaCSFunction(CALNORIX_ZipToolWrap.GZIPCompress));
		L.RegFunction("GZIPDecompress", new LuaCSFunction(CALNORIX_ZipToolWrap.GZIPDecompress));
		L.RegFunction("CreateZip", new LuaCSFunction(CALNORIX_ZipToolWrap.CreateZip));
		L.RegFunction("ExtractZip", new LuaCSFunction(CALNORIX_ZipToolWrap.ExtractZip));
		L.RegFunction("CompressFile", new LuaCSFunction(CALNORIX_ZipToolWrap.CompressFile));
		L.RegFunction("ZipDirectory", new LuaCSFunction(CALNORIX_ZipToolWrap.ZipDirectory));
		L.RegFunction("UnZipFileSync", new LuaCSFunction(CALNORIX_ZipToolWrap.UnZipFileSync));
		L.RegFunction("UnZipFile", new LuaCSFunction(CALNORIX_ZipToolWrap.UnZipFile));
		L.RegFunction("UnZipDelegate", new LuaCSFunction(CALNORIX_ZipToolWrap.CALNORIX_ZipTool_UnZipDelegate));
		L.EndStaticLibs();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int BZIP2Compress(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// CheckByteBuffer reads slot 1 as a byte array. The level is truncated to an int, so
			// 9.0 gives 9.
			byte[] data = ToLua.CheckByteBuffer(L, 1);
			int level = (int)LuaDLL.luaL_checknumber(L, 2);
			byte[] o = ZipTool.BZIP2Compress(data, level);
			// The compressed bytes are pushed as the single result.
			ToLua.Push(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int BZIP2DeCompress(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			byte[] data = ToLua.CheckByteBuffer(L, 1);
			byte[] o = ZipTool.BZIP2DeCompress(data);
			ToLua.Push(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int GZIPCompress(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			byte[] data = ToLua.CheckByteBuffer(L, 1);
			byte[] o = ZipTool.GZIPCompress(data);
			ToLua.Push(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int GZIPDecompress(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 1);
			byte[] data = ToLua.CheckByteBuffer(L, 1);
			byte[] o = ZipTool.GZIPDecompress(data);
			ToLua.Push(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int CreateZip(IntPtr L)
	{
		int result;
		try
		{
			// All four arguments are required, and the filter string is passed to ZipTool
			// unchanged.
			ToLua.CheckArgsCount(L, 4);
			string zipFileName = ToLua.CheckString(L, 1);
			string sourceDirectory = ToLua.CheckString(L, 2);
			bool recurse = LuaDLL.luaL_checkboolean(L, 3);
			string fileFilter = ToLua.CheckString(L, 4);
			ZipTool.CreateZip(zipFileName, sourceDirectory, recurse, fileFilter);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int ExtractZip(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 3);
			string zipFileName = ToLua.CheckString(L, 1);
			string targetDirectory = ToLua.CheckString(L, 2);
			string fileFilter = ToLua.CheckString(L, 3);
			ZipTool.ExtractZip(zipFileName, targetDirectory, fileFilter);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int CompressFile(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 3);
			string fileName = ToLua.CheckString(L, 1);
			string zipFileName = ToLua.CheckString(L, 2);
			int level = (int)LuaDLL.luaL_checknumber(L, 3);
			// ZipTool's boolean result is pushed back to Lua as the single return value.
			bool value = ZipTool.CompressFile(fileName, zipFileName, level);
			LuaDLL.lua_pushboolean(L, value);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int ZipDirectory(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 4);
			string directory = ToLua.CheckString(L, 1);
			string zipFileName = ToLua.CheckString(L, 2);
			string fileFilter = ToLua.CheckString(L, 3);
			bool recurse = LuaDLL.luaL_checkboolean(L, 4);
			// The ZipInfo result is pushed to Lua as an object reference.
			ZipTool.ZipInfo o = ZipTool.ZipDirectory(directory, zipFileName, fileFilter, recurse);
			ToLua.PushObject(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int UnZipFileSync(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			string dir = ToLua.CheckString(L, 1);
			string file = ToLua.CheckString(L, 2);
			// Pushes the boolean outcome of extracting the archive named by the second argument
			// into the directory named by the first.
			bool value = ZipTool.UnZipFileSync(dir, file);
			LuaDLL.lua_pushboolean(L, value);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int UnZipFile(IntPtr L)
	{
		int result;
		try
		{
			// Takes exactly five arguments: directory, archive, an UnZipDelegate, a progress
			// callback taking a string, and a 64-bit number. The wrapper pushes no value of its
			// own.
			ToLua.CheckArgsCount(L, 5);
			string dir = ToLua.CheckString(L, 1);
			string file = ToLua.CheckString(L, 2);
			ZipTool.UnZipDelegate fn;
			// Each callback slot accepts either a Lua function, wrapped into a new delegate, or an
			// existing delegate of the exact type, which CheckObject enforces.
			LuaTypes luaTypes = LuaDLL.lua_type(L, 3);
			if (luaTypes != LuaTypes.LUA_TFUNCTION)
			{
				fn = (ZipTool.UnZipDelegate)ToLua.CheckObject(L, 3, typeof(ZipTool.UnZipDelegate));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 3);
				fn = (DelegateFactory.CreateDelegate(typeof(ZipTool.UnZipDelegate), func) as ZipTool.UnZipDelegate);
			}
			Action<string> onProgress;
			LuaTypes luaTypes2 = LuaDLL.lua_type(L, 4);
			if (luaTypes2 != LuaTypes.LUA_TFUNCTION)
			{
				onProgress = (Action<string>)ToLua.CheckObject(L, 4, typeof(Action<string>));
			}
			else
			{
				LuaFunction func2 = ToLua.ToLuaFunction(L, 4);
				onProgress = (DelegateFactory.CreateDelegate(typeof(Action<string>), func2) as Action<string>);
			}
			// Read as a 64-bit integer rather than as a truncated double.
			long num = LuaDLL.tolua_checkint64(L, 5);
			ZipTool.UnZipFile(dir, file, fn, onProgress, num);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int CALNORIX_ZipTool_UnZipDelegate(IntPtr L)
	{
		int result;
		try
		{
			// Mirrors the LogCallbackDelegate factory. One argument wraps a function alone, and a
			// second argument must be a table bound together with it.
			int num = LuaDLL.lua_gettop(L);
			LuaFunction func = ToLua.CheckLuaFunction(L, 1);
			if (num == 1)
			{
				Delegate arg = DelegateFactory.CreateDelegate(typeof(ZipTool.UnZipDelegate), func);
				ToLua.Push(L, arg);
			}
			else
			{
				LuaTable self = ToLua.CheckLuaTable(L, 2);
				Delegate arg2 = DelegateFactory.CreateDelegate(typeof(ZipTool.UnZipDelegate), func, self);
				ToLua.Push(L, arg2);
			}
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}
}
