using LuaInterface;

/// <summary>Registers every generated Lua binding with a state.</summary>
public static class LuaBinder
{
	public static void Bind(LuaState L)
	{
		CALNORIX_ZipToolWrap.Register(L);
		CALNORIX_ZipTool_ZipInfoWrap.Register(L);
		BuglyAgentWrap.Register(L);
		LogSeverityWrap.Register(L);
	}
}
