/*
 * Runs a Lua chunk against a LuaState with the generated bindings and calls ZipTool through it.
 * The first test covers GZIP and BZIP2 string round trips, zip creation and extraction with
 * callbacks, and folder zipping, then compares the extracted files with the sources. The second
 * test checks the results for a missing archive and a wrong argument type.
 */
using System;
using System.IO;
using LuaInterface;
using Xunit;

namespace Tests
{
    public class ZipToolWrapTests
    {
        /// <summary>
        /// The progress callback appends each value it gets, so table.concat yields a
        /// comma-separated list in the order reported.
        /// </summary>
        const string Chunk = @"
    function roundTrip(src, zip, dst, dirZip)
        local s = 'hello zip ' .. string.rep('abc', 50)
        local gz, bz = ZipTool.GZIPCompress(s), ZipTool.BZIP2Compress(s, 9)
        ZipTool.CreateZip(zip, src, true, '')
        local progress, result = {}, nil
        ZipTool.UnZipFile(dst, zip, function(ok) result = ok end, function(p) progress[#progress + 1] = p end, 0)
        local info = ZipTool.ZipDirectory(src, dirZip, '', true)
        return ZipTool.GZIPDecompress(gz), ZipTool.BZIP2DeCompress(bz), result, table.concat(progress, ','), info.fileCount, info.size
    end
    function failures(dst, missing)
        local ok, msg = pcall(ZipTool.GZIPCompress, {})
        return ZipTool.UnZipFileSync(dst, missing), ok, msg
    end";

        static LuaState NewState()
        {
            LuaState L = new LuaState();
            // Binding has to come before DoString so that the ZipTool global exists when the
            // chunk's functions run.
            LuaBinder.Bind(L);
            L.DoString(Chunk);
            return L;
        }

        [Fact]
        public void RoundTripsAndZipsFolderFromLua()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string src = Path.Combine(root, "src"), dst = Path.Combine(root, "dst");
            Directory.CreateDirectory(Path.Combine(src, "sub"));
            File.WriteAllText(Path.Combine(src, "a.txt"), "alpha");
            File.WriteAllBytes(Path.Combine(src, "sub", "b.bin"), new byte[] { 0, 1, 2, 255, 0, 7 });
            using (LuaState L = NewState())
            {
                object[] r = L.GetFunction("roundTrip").Call(src, Path.Combine(root, "a.zip"), dst, Path.Combine(root, "dir.zip"));
                string s = "hello zip " + string.Concat(System.Linq.Enumerable.Repeat("abc", 50));
                Assert.Equal(s, r[0]);
                Assert.Equal(s, r[1]);
                Assert.Equal(true, r[2]);
                // The reported progress must end at exactly 100.
                Assert.Matches("^(\\d+,)*100$", (string)r[3]);
                // The folder holds two files, a.txt and sub/b.bin. Lua numbers reach C# as double.
                Assert.Equal(2.0, r[4]);
                Assert.Equal((double)new FileInfo(Path.Combine(root, "dir.zip")).Length, r[5]);
            }
            foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
            {
                // Swapping the src prefix for dst maps each source file to its extracted copy,
                // subfolder included.
                Assert.Equal(File.ReadAllBytes(f), File.ReadAllBytes(f.Replace(src, dst)));
            }
            Assert.Equal(2, Directory.GetFiles(dst, "*", SearchOption.AllDirectories).Length);
            Directory.Delete(root, true);
        }

        [Fact]
        public void MissingArchiveAndWrongArgumentFail()
        {
            using (LuaState L = NewState())
            {
                object[] r = L.GetFunction("failures").Call(Path.GetTempPath(), "/nonexistent/missing.zip");
                Assert.Equal(false, r[0]);
                Assert.Equal(false, r[1]);
                // pcall catches the error raised when GZIPCompress gets a table, so ok is false
                // and msg names the first argument.
                Assert.Contains("bad argument #1", (string)r[2]);
            }
        }
    }
}
