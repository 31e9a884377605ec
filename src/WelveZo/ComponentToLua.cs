using UnityEngine;

namespace WelveZo
{
	/// <summary>
	/// Base of the component wrappers: resolves a component handle of the pool to its component.
	/// </summary>
	public class ComponentToLua<T> where T : Component
	{
		protected static T GetCom(int comHandle)
		{
			return LuaObjectPool.singleton().GetComponent(comHandle) as T;
		}
	}
}
