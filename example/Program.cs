using System;
using System.IO;
using LuaInterface;

/// <summary>Runs a Lua file (the one named on the command line, else main.lua) in a bound LuaState.</summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string file = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "main.lua");
        using (LuaState L = new LuaState())
        {
            LuaBinder.Bind(L);
            try
            {
                L.DoFile(file);
            }
            catch (LuaException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
        return 0;
    }
}
