using System;
using System.IO;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;

namespace CALNORIX
{
/// <summary>
/// Compression helpers over SharpZipLib: byte arrays through bzip2 and gzip, zip archives of
/// folders and files, and unzipping with progress.
/// </summary>
public static class ZipTool
{
    /// <summary>What ZipDirectory wrote: the archive's path, how many files it holds and its size in bytes.</summary>
    public class ZipInfo
    {
        public string zipFile;
        public int fileCount;
        public long size;

        public override string ToString()
        {
            return string.Format("{0} ({1} files, {2} bytes)", zipFile, fileCount, size);
        }
    }

    /// <summary>The result of UnZipFile: true when every entry was extracted.</summary>
    public delegate void UnZipDelegate(bool success);

    /// <summary>bzip2 of data; level is the block size 1-9 (clamped).</summary>
    public static byte[] BZIP2Compress(byte[] data, int level)
    {
        MemoryStream ms = new MemoryStream();
        using (BZip2OutputStream bz = new BZip2OutputStream(ms, Math.Max(1, Math.Min(9, level))))
        {
            bz.Write(data, 0, data.Length);
        }
        return ms.ToArray();
    }

    public static byte[] BZIP2DeCompress(byte[] data)
    {
        MemoryStream ms = new MemoryStream();
        BZip2.Decompress(new MemoryStream(data), ms, false);
        return ms.ToArray();
    }

    public static byte[] GZIPCompress(byte[] data)
    {
        MemoryStream ms = new MemoryStream();
        using (GZipOutputStream gz = new GZipOutputStream(ms))
        {
            gz.Write(data, 0, data.Length);
        }
        return ms.ToArray();
    }

    public static byte[] GZIPDecompress(byte[] data)
    {
        MemoryStream ms = new MemoryStream();
        using (GZipInputStream gz = new GZipInputStream(new MemoryStream(data)))
        {
            gz.CopyTo(ms);
        }
        return ms.ToArray();
    }

    /// <summary>FastZip.CreateZip: zips the files of sourceDirectory matching fileFilter (a regex, empty for all).</summary>
    public static void CreateZip(string zipFileName, string sourceDirectory, bool recurse, string fileFilter)
    {
        new FastZip().CreateZip(zipFileName, sourceDirectory, recurse, fileFilter);
    }

    /// <summary>FastZip.ExtractZip: extracts the entries matching fileFilter into targetDirectory.</summary>
    public static void ExtractZip(string zipFileName, string targetDirectory, string fileFilter)
    {
        new FastZip().ExtractZip(zipFileName, targetDirectory, fileFilter);
    }

    /// <summary>Zips one file (under its own name) into zipFileName at level 0-9; false when it fails.</summary>
    public static bool CompressFile(string fileName, string zipFileName, int level)
    {
        try
        {
            using (ZipOutputStream zip = new ZipOutputStream(File.Create(zipFileName)))
            {
                zip.SetLevel(Math.Max(0, Math.Min(9, level)));
                zip.PutNextEntry(new ZipEntry(Path.GetFileName(fileName)));
                using (FileStream fs = File.OpenRead(fileName))
                {
                    fs.CopyTo(zip);
                }
            }
            return true;
        }
        catch (Exception e) when (IsFailure(e))
        {
            return false;
        }
    }

    /// <summary>Zips the files of directory matching fileFilter (as CreateZip) into zipFileName.</summary>
    public static ZipInfo ZipDirectory(string directory, string zipFileName, string fileFilter, bool recurse)
    {
        CreateZip(zipFileName, directory, recurse, fileFilter);
        ZipInfo info = new ZipInfo();
        info.zipFile = zipFileName;
        info.size = new FileInfo(zipFileName).Length;
        using (ZipFile zip = new ZipFile(zipFileName))
        {
            foreach (ZipEntry e in zip)
            {
                info.fileCount += e.IsFile ? 1 : 0;
            }
        }
        return info;
    }

    /// <summary>Extracts the zip archive file into the folder dir; false when it is missing or bad.</summary>
    public static bool UnZipFileSync(string dir, string file)
    {
        return UnZip(dir, file, null);
    }

    /// <summary>
    /// Extracts file into dir within the call: onProgress gets the percentage done ("0"-"100") after
    /// each entry, of num bytes (the archive's total uncompressed size when num &lt;= 0); then
    /// callback gets the result.
    /// </summary>
    public static void UnZipFile(string dir, string file, UnZipDelegate callback, Action<string> onProgress, long num)
    {
        bool ok = UnZip(dir, file, (done, total) =>
        {
            if (onProgress != null)
            {
                long all = num > 0 ? num : total;
                onProgress((all > 0 ? Math.Min(100, done * 100 / all) : 100).ToString());
            }
        });
        if (callback != null)
        {
            callback(ok);
        }
    }

    static bool UnZip(string dir, string file, Action<long, long> progress)
    {
        try
        {
            using (ZipFile zip = new ZipFile(file))
            {
                long total = 0, done = 0;
                foreach (ZipEntry e in zip)
                {
                    total += e.Size;
                }
                foreach (ZipEntry e in zip)
                {
                    string path = Path.Combine(dir, e.Name);
                    if (e.IsDirectory)
                    {
                        Directory.CreateDirectory(path);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    using (Stream input = zip.GetInputStream(e))
                    using (FileStream output = File.Create(path))
                    {
                        input.CopyTo(output);
                    }
                    done += e.Size;
                    if (progress != null)
                    {
                        progress(done, total);
                    }
                }
            }
            return true;
        }
        catch (Exception e) when (IsFailure(e))
        {
            return false;
        }
    }

    static bool IsFailure(Exception e)
    {
        return e is IOException || e is UnauthorizedAccessException || e is SharpZipBaseException;
    }
}
}
