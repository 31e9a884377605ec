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
        local lines, last = {}, nil
        local cb = BuglyAgent.LogCallbackDelegate(function(line, stack, level) lines[#lines + 1] = line; last = level end)
        BuglyAgent.RegisterLogCallback(cb)
        BuglyAgent.DebugLog('net', 'retry {0} of {1}', 2, 'five')
        BuglyAgent.PrintLog(LogSeverity.LogWarning, 'x {0}', 5)
        local numberLevel, levelMsg = pcall(BuglyAgent.PrintLog, 3, 'x')
        BuglyAgent.UnregisterLogCallback(cb)
        BuglyAgent.DebugLog('net', 'not seen')
        local ok = pcall(BuglyAgent.ReportException, 'Error', 'reason', 'trace')
        local bad, msg = pcall(BuglyAgent.ReportException, 1, true)
        return BuglyAgent.IsInitialized, table.concat(lines, '|'), ok, bad, msg, last, numberLevel, levelMsg
    end");
                object[] r = L.GetFunction("run").Call();
                Assert.Equal(true, r[0]);
                Assert.Equal("[net] retry 2 of five|x 5", r[1]);
                Assert.Equal(true, r[2]);
                Assert.Equal(false, r[3]);
                Assert.Contains("invalid arguments to method: BuglyAgent.ReportException", (string)r[4]);
                Assert.Equal(LogSeverity.LogWarning, r[5]);
                Assert.Equal(false, r[6]);
                Assert.Contains("LogSeverity expected", (string)r[7]);
            }
        }
    }
}
