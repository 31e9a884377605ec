using UnityEngine;
using Nirvana;
using WelveZo;
using LuaInterface;

namespace CALNORIX
{
/// <summary>
/// Setters write fields on the CurverMove directly; randX and randY are Vector2 ranges.
/// </summary>
public class CurverMoveToLua : ComponentToLua<CurverMove>
{
    public static void SetPos(int comHandl,int tobjhangle,LuaFunction func)
    {
    	CurverMove cm=GetCom(comHandl);
    	Transform tobj=null;
        // The NULL handle passes a null target rather than looking it up in the pool.
        if(tobjhangle!=ToLuaAccelerator.NULL)
	   	{
	  		 tobj=LuaObjectPool.singleton().GetTransform(tobjhangle);
	   	}

        cm.SetPos(tobj, func);
    }

	public static void SetTime(int comHandl,float time)
    {
    	CurverMove cm=GetCom(comHandl);
    	cm.time = time;

    }

    public static void SetRandX(int comHandl,Vector2 randX)
    {
    	CurverMove cm=GetCom(comHandl);
    	cm.randX =randX;

    }

    public static void SetRandY(int comHandl,Vector2 randY)
    {
    	CurverMove cm=GetCom(comHandl);
        cm.randY = randY;
    }

}
}
