using System.IO;

namespace WelveZo
{
	/// <summary>
	/// Plain file work for scripts and tools.
	/// </summary>
	public class FileTool
	{
		/// <summary>
		/// Writes data to path, replacing any file there.
		/// </summary>
		public static void WriteFile(byte[] data, string path)
		{
			File.WriteAllBytes(path, data);
		}

		public static byte[] ReadFile(string path)
		{
			return File.ReadAllBytes(path);
		}

		/// <summary>
		/// Moves srcPath to dstPath, replacing any file there.
		/// </summary>
		public static void MoveFile(string srcPath, string dstPath)
		{
			File.Move(srcPath, dstPath, true);
		}

		public static void RemoveFile(string path)
		{
			File.Delete(path);
		}

		/// <summary>
		/// Deletes the folder with everything in it; a missing folder is left alone.
		/// </summary>
		public static void DeleteFloder(string path)
		{
			if (Directory.Exists(path))
			{
				Directory.Delete(path, true);
			}
		}
	}
}
