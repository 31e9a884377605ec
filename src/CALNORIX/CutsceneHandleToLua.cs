/*
 * Bridges a CutsceneHandle component to Lua by int handle. Playback commands pass straight
 * through. RefreshAllActors routes each actor request and the completion to Lua functions, and Lua
 * answers each request by filling a WaitForFuncActor. Each Add method wraps a LuaFunction in a
 * CutsceneHandler, subscribes it and returns it. Lua must pass that same instance to the matching
 * Remove method, because a newly built lambda would not match and the subscription would stay.
 */
using UnityEngine;
using Nirvana;
using WelveZo;
using LuaInterface;
using CinemaDirector;

namespace CALNORIX
{
public class CutsceneHandleToLua : ComponentToLua<CutsceneHandle>
{
	public static void Play(int handle)
    {
        CutsceneHandle ch = GetCom(handle);
        ch.Play();
    }

    public static void Stop(int handle)
    {
        CutsceneHandle ch = GetCom(handle);
        ch.Stop();
    }


    public static void Pause(int handle)
    {
        CutsceneHandle ch = GetCom(handle);
        ch.Pause();
    }

    public static void Skip(int handle)
    {
        CutsceneHandle ch = GetCom(handle);
        ch.Skip();
    }


    public static void RefreshAllActors(int handle, LuaFunction func, LuaFunction call_back)
    {
        CutsceneHandle ch = GetCom(handle);
        // The completion callback ignores its CutsceneHandle argument and gives Lua its own int
        // handle back. Each actor request forwards the key and the WaitForFuncActor, which Lua
        // fills through WaitForFuncActor_SetActor or WaitForFuncActor_SetError.
        ch.RefreshAllActors((CutsceneHandle cutsceneHandle) => { call_back.Call(handle); },
        (string actorKey, CutsceneHandle.WaitForFuncActor actorData) => { func.Call(actorKey, actorData); });
    }

    public static void WaitForFuncActor_SetActor(CutsceneHandle.WaitForFuncActor wait, int handle)
    {
        // Here handle names a pooled object, not a CutsceneHandle; its Transform becomes the
        // actor.
        wait.Actor = LuaObjectPool.singleton().GetTransform(handle);
    }

    public static void WaitForFuncActor_SetError(CutsceneHandle.WaitForFuncActor wait, string error)
    {
        wait.Error = error;
    }

//--------------上面这些东西不用回收的

    public static CutsceneHandler AddFinishedEvent(int handle, LuaFunction func)
    {
        CutsceneHandle ch = GetCom(handle);
        CutsceneHandler ac = ( sender, e) => { func.Call(e); };
        ch.OnFinished += ac;
        return ac;
    }

    public static void RemoveFinishedEvent(int handle, CutsceneHandler func)
    {
        CutsceneHandle ch = GetCom(handle);
        ch.OnFinished -= func;
    }

    public static CutsceneHandler AddPauseEvent(int handle, LuaFunction func)
    {
        CutsceneHandle ch = GetCom(handle);
        CutsceneHandler ac = ( sender, e) => { func.Call(e); };
        ch.OnPaused += ac;
        return ac;
    }

    public static void RemovePauseEvent(int handle, CutsceneHandler func)
    {
        CutsceneHandle ch = GetCom(handle);
        ch.OnPaused -= func;
    }

    public static CutsceneHandler AddCustomEventListener(int handle, LuaFunction func)
    {
        CutsceneHandle ch = GetCom(handle);
        CutsceneHandler ac = ( sender, e) =>
        {
            // Lua receives NULL when the event has no actor. Otherwise ForceNewGameObject is
            // called for the actor on every firing, and its result is passed as the second
            // argument.
            int tid = ToLuaAccelerator.NULL;
            if (e.EventActor != null)
            {
                tid = LuaObjectPool.singleton().ForceNewGameObject(e.EventActor);
            }
            func.Call(e, tid);
        };
        ch.OnCustomEvent += ac;
        return ac;
    }

    public static void RemoveCustomEventListener(int handle, CutsceneHandler func)
    {
        CutsceneHandle ch = GetCom(handle);
        ch.OnCustomEvent -= func;
    }



    
}
}
