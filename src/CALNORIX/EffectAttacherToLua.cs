/*
 * Exposes an EffectAttacher component to Lua by handle for merging, clearing, showing and hiding
 * keyed data, with int flags converted by intToBool.
 */
using UnityEngine;
using Nirvana;
using WelveZo;
using LuaInterface;

namespace CALNORIX
{
public class EffectAttacherToLua : ComponentToLua<EffectAttacher>
{

    public static void CombineData(int attacherHandle, string key, int dataSourceHandle, int filterSource, int transfer)
    {
        EffectAttacher ea = GetCom(attacherHandle);
        // Both handles go through the same GetCom, so the data source is read as another
        // EffectAttacher. filterSource and transfer are passed on as bools and are not interpreted
        // here.
        EffectAttacher dataSource = GetCom(dataSourceHandle);
        ea.CombineData(key, dataSource, ToLuaAccelerator.intToBool(filterSource), ToLuaAccelerator.intToBool(transfer));
    }

    public static void CleanData(int attacherHandle, string key)
    {
        EffectAttacher ea = GetCom(attacherHandle);
        ea.CleanData(key);
    }

    public static void SetAllVisible(int attacherHandle, int visible)
    {
        EffectAttacher ea = GetCom(attacherHandle);
        ea.SetAllVisible(ToLuaAccelerator.intToBool(visible));
    }

    public static void SetVisible(int attacherHandle, string key, int visible)
    {
        EffectAttacher ea = GetCom(attacherHandle);
        ea.SetVisible(key, ToLuaAccelerator.intToBool(visible));
    }
}
}
