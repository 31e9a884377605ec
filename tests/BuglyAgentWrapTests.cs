using LuaInterface;
using Xunit;

namespace Tests
{
    public class BuglyAgentWrapTests
    {
        [Fact]
        public void InitLogAndReportFromLua()
        {
            using (LuaState L = new LuaState())
            {
                LuaBinder.Bind(L);
                L.DoString(@"
    function run()
        BuglyAgent.InitWithAppId('app-1')
        local lines = {}
        local cb = BuglyAgent.LogCallbackDelegate(function(line, stack, level) lines[#lines + 1] = line end)
        BuglyAgent.RegisterLogCallback(cb)
        BuglyAgent.DebugLog('net', 'retry {0} of {1}', 2, 'five')
        BuglyAgent.UnregisterLogCallback(cb)
        BuglyAgent.DebugLog('net', 'not seen')
        local ok = pcall(BuglyAgent.ReportException, 'Error', 'reason', 'trace')
        local bad, msg = pcall(BuglyAgent.ReportException, 1, true)
        return BuglyAgent.IsInitialized, table.concat(lines, '|'), ok, bad, msg
    end");
                object[] r = L.GetFunction("run").Call();
                Assert.Equal(true, r[0]);
                Assert.Equal("[net] retry 2 of five", r[1]);
                Assert.Equal(true, r[2]);
                Assert.Equal(false, r[3]);
                Assert.Contains("invalid arguments to method: BuglyAgent.ReportException", (string)r[4]);
            }
        }
    }
}
