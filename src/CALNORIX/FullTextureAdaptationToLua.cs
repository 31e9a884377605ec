/*
 * Lets Lua ask the FullTextureAdaptation component behind an int handle to refresh itself.
 */
using UnityEngine;
using Nirvana;
using WelveZo;
using LuaInterface;

namespace CALNORIX
{
public class FullTextureAdaptationToLua : ComponentToLua<FullTextureAdaptation>
{
	public static void Refresh(int comHandle)
    {
        FullTextureAdaptation com = GetCom(comHandle);
        com.Refresh();
    }

}
}
