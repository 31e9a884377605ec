using UnityEngine;

namespace WelveZo
{
	/// <summary>
	/// Shared helpers of the handle API: scripts pass booleans as ints, and handle 0 means none.
	/// </summary>
	public class ToLuaAccelerator
	{
		/// <summary>
		/// The empty handle; object handles start at 1.
		/// </summary>
		public const int NULL = 0;

		public static bool intToBool(int value)
		{
			return value != 0;
		}

		public static int boolToInt(bool value)
		{
			return value ? 1 : 0;
		}

		public static void LogError(string message)
		{
			Debug.LogError(message);
		}
	}
}
