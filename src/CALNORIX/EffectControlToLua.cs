/*
 * Wraps an EffectControl component for Lua by int handle. Properties are read and written through
 * getters and setters, with bools carried as ints via boolToInt and intToBool. Playback and
 * simulation calls are forwarded unchanged, and this code neither checks nor enforces any order
 * between them. FadeoutEvent and FinishEvent are bridged by wrapping a LuaFunction in a
 * System.Action and returning it, so Lua can later unsubscribe with that same instance.
 */
using UnityEngine;
using Nirvana;
using WelveZo;
using LuaInterface;

namespace CALNORIX
{
public class EffectControlToLua : ComponentToLua<EffectControl>
{
	public static float GetDuration(int handle)
        {
            EffectControl ec = GetCom(handle);
            return ec.Duration;
        }

        public static float GetFadeout(int handle)
        {
            EffectControl ec = GetCom(handle);
            return ec.Fadeout;
        }

        public static int GetIsLooping(int handle)
        {
            EffectControl ec = GetCom(handle);
            // The bool state goes back to Lua as an int through boolToInt. GetIsPaused and
            // GetIsStopped do the same, and SetIsLooping reverses the conversion with intToBool.
            return ToLuaAccelerator.boolToInt(ec.IsLooping);
        }


        public static void SetIsLooping(int handle, int flag)
        {
            EffectControl ec = GetCom(handle);
            ec.IsLooping = ToLuaAccelerator.intToBool(flag);
        }

        public static int GetIsPaused(int handle)
        {
            EffectControl ec = GetCom(handle);
            return ToLuaAccelerator.boolToInt(ec.IsPaused);
        }

        public static int GetIsStopped(int handle)
        {
            EffectControl ec = GetCom(handle);
            return ToLuaAccelerator.boolToInt(ec.IsStopped);
        }

        public static float GetPlaybackSpeed(int handle)
        {
            EffectControl ec = GetCom(handle);
            return ec.PlaybackSpeed;
        }

        
        public static void SetPlaybackSpeed(int handle,float speed)
        {
            EffectControl ec = GetCom(handle);
            ec.PlaybackSpeed = speed;
        }

        public static void EstimateDuration(int handle)
        {
            EffectControl ec = GetCom(handle);
            ec.EstimateDuration();
        }

        public static void Pause(int handle)
        {
            EffectControl ec = GetCom(handle);
            ec.Pause();
        }

        public static void Play(int handle)
        {
            EffectControl ec = GetCom(handle);
            ec.Play();
        }

        public static void Reset(int handle)
        {
            EffectControl ec = GetCom(handle);
            ec.Reset();
        }

        public static void Resume(int handle)
        {
            EffectControl ec = GetCom(handle);
            ec.Resume();
        }

        /// <summary>
        /// Simulate takes a time and SimulateDelta takes a time and a step. Both are passed through
        /// unchanged, with no clamping of zero or negative values here.
        /// </summary>
        public static void Simulate(int handle, float time)
        {
            EffectControl ec = GetCom(handle);
            ec.Simulate(time);
        }

        public static void SimulateDelta(int handle, float time, float deltaTime)
        {
            EffectControl ec = GetCom(handle);
            ec.SimulateDelta(time, deltaTime);
        }

        public static void SimulateInit(int handle)
        {
            EffectControl ec = GetCom(handle);
            ec.SimulateInit();
        }

        public static void SimulateStart(int handle)
        {
            EffectControl ec = GetCom(handle);
            ec.SimulateStart();
        }

        public static void Stop(int handle)
        {
            EffectControl ec = GetCom(handle);
            ec.Stop();
        }



        public static System.Action AddFadeoutEvent(int handle, LuaFunction func)
        {
            EffectControl ec = GetCom(handle);
            // The wrapper calls the Lua function with no arguments, so Lua can tell which effect
            // fired only if its own closure captured that.
            System.Action ac = () => { func.Call(); };
            ec.FadeoutEvent += ac;
            // Returning the Action is what makes removal possible. RemoveFadeoutEvent unsubscribes
            // by delegate identity, so passing any other Action leaves this one attached and still
            // calling into Lua.
            return ac;
        }

        public static void RemoveFadeoutEvent(int handle, System.Action ac)
        {
            EffectControl ec = GetCom(handle);
            ec.FadeoutEvent -= ac;
        }

        public static System.Action AddFinishEvent(int handle, LuaFunction func)
        {
            EffectControl ec = GetCom(handle);
            System.Action ac = () => { func.Call(); };
            ec.FinishEvent += ac;
            return ac;
        }

        public static void RemoveFinishEvent(int handle, System.Action ac)
        {
            EffectControl ec = GetCom(handle);
            // The same identity rule applies here: only the Action returned by AddFinishEvent
            // detaches it.
            ec.FinishEvent -= ac;
        }

}
}
