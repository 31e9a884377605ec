using CALNORIX;
using System;
using LuaInterface;

/// <summary>
/// Lua class binding for ZipTool.ZipInfo: the ZipInfo that ZipTool.ZipDirectory pushes reads its
/// three members as read-only vars.
/// </summary>
public class CALNORIX_ZipTool_ZipInfoWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(ZipTool.ZipInfo), typeof(object), null);
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		L.RegVar("zipFile", new LuaCSFunction(CALNORIX_ZipTool_ZipInfoWrap.get_zipFile), null);
		L.RegVar("fileCount", new LuaCSFunction(CALNORIX_ZipTool_ZipInfoWrap.get_fileCount), null);
		L.RegVar("size", new LuaCSFunction(CALNORIX_ZipTool_ZipInfoWrap.get_size), null);
		L.EndClass();
	}

	/// <summary>Pushes the member of the ZipInfo at index 1; each getter pushes exactly one value.</summary>
	private static int Push(IntPtr L, Func<ZipTool.ZipInfo, object> member)
	{
		int result;
		try
		{
			ZipTool.ZipInfo obj = (ZipTool.ZipInfo)ToLua.CheckObject(L, 1, typeof(ZipTool.ZipInfo));
			ToLua.PushObject(L, member(obj));
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, null);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_zipFile(IntPtr L) { return Push(L, o => o.zipFile); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_fileCount(IntPtr L) { return Push(L, o => o.fileCount); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_size(IntPtr L) { return Push(L, o => o.size); }
}
