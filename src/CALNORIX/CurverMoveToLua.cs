/*
 * Lets Lua configure a CurverMove component by handle: its target Transform with a Lua callback,
 * its time, and the randX and randY ranges, which are written straight into the component's
 * fields.
 */
using UnityEngine;
using Nirvana;
using WelveZo;
using LuaInterface;

namespace CALNORIX
{
public class CurverMoveToLua : ComponentToLua<CurverMove>
{
    public static void SetPos(int comHandle,int tobjHandle,LuaFunction func)
    {
    	CurverMove cm=GetCom(comHandle);
    	Transform tobj=null;
        // When tobjHandle equals ToLuaAccelerator.NULL, tobj stays null and SetPos receives a null
        // target.
        if(tobjHandle!=ToLuaAccelerator.NULL)
	   	{
	  		 tobj=LuaObjectPool.singleton().GetTransform(tobjHandle);
	   	}

        cm.SetPos(tobj, func);
    }

	public static void SetTime(int comHandle,float time)
    {
    	CurverMove cm=GetCom(comHandle);
    	cm.time = time;

    }

    public static void SetRandX(int comHandle,Vector2 randX)
    {
    	CurverMove cm=GetCom(comHandle);
    	cm.randX =randX;

    }

    public static void SetRandY(int comHandle,Vector2 randY)
    {
    	CurverMove cm=GetCom(comHandle);
        cm.randY = randY;
    }

}
}
