using LuaInterface;
using Xunit;

// The engine stand-in, the pool and the singletons are static, as in Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Lua callbacks from a real LuaState, as scripts hand them to the wrappers.</summary>
    static class Lua
    {
        public static readonly LuaState State = new LuaState();

        /// <summary>Defines the global function name with the given chunk and returns it.</summary>
        public static LuaFunction Fn(string name, string chunk)
        {
            State.DoString(chunk);
            return State.GetFunction(name);
        }

        /// <summary>The value of a Lua expression.</summary>
        public static object Get(string expression)
        {
            return Fn("__get", "function __get() return " + expression + " end").Call()[0];
        }
    }
}
