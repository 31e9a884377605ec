/*
 * Connects Lua to the EffectManager singleton. Effects are requested through a callback, and each
 * delivered GameObject is registered in LuaObjectPool so that Lua receives an int handle instead
 * of the object. Filter level and widget settings are read and written on the singleton.
 * RecycleEffect gives an effect back and releases its handle.
 */
using UnityEngine;
using Nirvana;
using WelveZo;
using LuaInterface;

namespace CALNORIX
{
public class EffectManagerToLua
{
    
    private static void onEffectGet(GameObject obj, LuaFunction func)
    {
        // A null result reaches Lua as ToLuaAccelerator.NULL instead of a handle, so the Lua
        // callback has to check for it.
        if (obj == null)
        {
            func.Call(ToLuaAccelerator.NULL);
            return;
        }
        int tid = LuaObjectPool.singleton().NewGameObject(obj);
        func.Call(tid);
    }

    public static void GetEffect(int effId, LuaFunction func)
    {
        // The four GetEffect variants differ only in the two bools: Force sets the first and Free
        // sets the second, so ForceGetEffectFree passes true, true.
        MonoSingleton<EffectManager>.Singleton().GetEffect(effId, (GameObject obj) => { onEffectGet(obj, func); }, false, false);
    }

    public static void GetEffectFree(int effId, LuaFunction func)
    {
        MonoSingleton<EffectManager>.Singleton().GetEffect(effId, (GameObject obj) => { onEffectGet(obj, func); }, false, true);
    }

    public static void ForceGetEffect(int effId, LuaFunction func)
    {
        MonoSingleton<EffectManager>.Singleton().GetEffect(effId, (GameObject obj) => { onEffectGet(obj, func); }, true, false);
    }

    public static void ForceGetEffectFree(int effId, LuaFunction func)
    {
        MonoSingleton<EffectManager>.Singleton().GetEffect(effId, (GameObject obj) => { onEffectGet(obj, func); }, true, true);
    }

    public static int CanPlay(int effId)
    {
        return ToLuaAccelerator.boolToInt(MonoSingleton<EffectManager>.Singleton().CanPlay(effId));
    }

    public static void SetFilterLevel(int filterLevel)
    {
        // The int is cast to EffectManager.Level with no range check, and C# enum casts accept any
        // int, so an out-of-range value is stored as it is.
        MonoSingleton<EffectManager>.Singleton().FilterLevel = (EffectManager.Level)filterLevel;
    }

    public static int GetFilterLevel()
    {
        return (int)MonoSingleton<EffectManager>.Singleton().FilterLevel;
    }

    public static void RefreshAllLevelFilters()
    {
        MonoSingleton<EffectManager>.Singleton().RefreshAllLevelFilters();
    }

    public static void SetWidget(int widget)
    {
        MonoSingleton<EffectManager>.Singleton().Widget = widget;
    }

    public static int GetWidget()
    {
        return MonoSingleton<EffectManager>.Singleton().Widget;
    }

    public static int GetMaxWidget()
    {
        return MonoSingleton<EffectManager>.Singleton().GetMaxWidget();
    }

    public static void RecycleEffect(int objHandle)
    {
        // The object is looked up before its handle is destroyed. If the lookup gives null,
        // nothing is recycled and the handle is left in the pool.
        GameObject obj = LuaObjectPool.singleton().GetGameObject(objHandle);
        if (obj != null)
        {
            MonoSingleton<EffectManager>.Singleton().RecycleEffect(obj);
            LuaObjectPool.singleton().DestroyGameObject(objHandle);
        }
    }

}
}
