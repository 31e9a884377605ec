/*
 * Lets Lua drive a CameraMove component named by an int handle: change its field of view, start
 * the change, and register a Lua callback for when the move finishes.
 */
using UnityEngine;
using Nirvana;
using WelveZo;
using LuaInterface;

namespace CALNORIX
{
public class CameraMoveToLua : ComponentToLua<CameraMove>
{
	
	public static void ChangeFieldOfView(int com,int camHandle,int field1,int field2,int islerp,Vector3 toPos,Vector3 offset)
        {
			CameraMove cm = GetCom(com);
			Transform camera = null;
			// When camHandle equals ToLuaAccelerator.NULL the pool lookup is skipped, so
			// ChangeFieldOfView receives a null camera.
			if(camHandle != ToLuaAccelerator.NULL)
			{
				camera = LuaObjectPool.singleton().GetTransform(camHandle);
			}
			cm.ChangeFieldOfView(camera,field1,field2,ToLuaAccelerator.intToBool(islerp),toPos,offset);

        }

		public static void StartChange(int com)
        {
        	CameraMove cm = GetCom(com);
        	cm.StartChange();
        }

        public static void SetMoveFinishCallback(int com,LuaFunction  func)
        {
            CameraMove cm = GetCom(com);
            cm.SetMoveFinishCallback(func);
        }
}
}
