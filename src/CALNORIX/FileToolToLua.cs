/*
 * Gives Lua static access to writing, reading, checking, moving and deleting files, mostly by
 * forwarding to FileTool.
 */
using UnityEngine;
using WelveZo;
using LuaInterface;
using System.IO;

namespace CALNORIX
{
public class FileToolToLua
{




    public static void WriteFile(string path, byte[] data)
    {
        // Lua passes the path first, but FileTool.WriteFile takes the data first, so the arguments
        // are swapped here.
        FileTool.WriteFile(data,path);
    }

    public static byte[] ReadFile(string path)
    {
        return FileTool.ReadFile(path);
    }

    public static bool IsExitFile( string path)
    {
        return File.Exists(path);
    }
    public static void MoveFile(string srcPath, string dstPath)
    {
        FileTool.MoveFile(srcPath,dstPath);

    }

    public static void RemoveFile(string path)
    {
        FileTool.RemoveFile(path);

    }

    public static void DeleteFloder(string path)
    {
        FileTool.DeleteFloder(path);
    }


    


}
}
