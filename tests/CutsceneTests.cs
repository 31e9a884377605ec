/*
 * Plays a CinemaDirector cutscene through CutsceneHandleToLua and checks that actor binding, a
 * timed actor event, and finish and pause callbacks reach Lua functions. Actors are bound first:
 * RefreshAllActors reports each actor key with a wait object, and the done callback runs only
 * after the script supplies a handle for that wait and a frame passes. Playback then runs for 1.2
 * s in 0.4 s steps, around an event at 0.5 s and a duration of 1.
 */
using CALNORIX;
using CinemaDirector;
using UnityEngine;
using WelveZo;
using Xunit;

namespace Tests
{
    public class CutsceneTests
    {
        [Fact]
        public void BindsActorsPlaysAndRaisesEventsToLua()
        {
            LuaObjectPool.singleton().Clear();
            int go = GameObjectToLua.New();
            int cs = GameObjectToLua.AddComponnent(go, 43);
            int ch = GameObjectToLua.AddComponnent(go, 42);
            Cutscene cutscene = (Cutscene)LuaObjectPool.singleton().GetComponent(cs);
            cutscene.Duration = 1;
            cutscene.Actors.Add(new CutsceneActor { Key = "hero" });
            cutscene.Events.Add(new CutsceneActorEvent { Firetime = 0.5f, ActorKey = "hero" });
            int hero = GameObjectToLua.New();
            // Starts the globals as a string, numbers or nil, so the callbacks can append and
            // increment them and the nil checks hold before any callback runs.
            Lua.State.DoString("keys, wait, done, custom, finished, paused, removed = '', nil, nil, nil, 0, 0, 0");

            CutsceneHandleToLua.RefreshAllActors(ch, Lua.Fn("onActor", "function onActor(k, w) keys = keys .. k; wait = w end"),
                Lua.Fn("onDone", "function onDone(h) done = h end"));
            Assert.Equal("hero", Lua.Get("keys"));
            Assert.Null(Lua.Get("done"));
            CutsceneHandleToLua.WaitForFuncActor_SetActor((CutsceneHandle.WaitForFuncActor)Lua.Get("wait"), hero);
            Engine.Step(0.1f);
            // The done callback receives the handle ch itself, which comes back from Lua as a
            // double.
            Assert.Equal((double)ch, Lua.Get("done"));

            CutsceneHandleToLua.AddCustomEventListener(ch, Lua.Fn("onCustom", "function onCustom(e, id) custom = id end"));
            CutsceneHandler fin = CutsceneHandleToLua.AddFinishedEvent(ch, Lua.Fn("onFin", "function onFin(e) finished = finished + 1 end"));
            CutsceneHandleToLua.AddPauseEvent(ch, Lua.Fn("onPause", "function onPause(e) paused = paused + 1 end"));
            CutsceneHandler rem = CutsceneHandleToLua.AddPauseEvent(ch, Lua.Fn("onRem", "function onRem(e) removed = removed + 1 end"));
            CutsceneHandleToLua.RemovePauseEvent(ch, rem);
            CutsceneHandleToLua.Play(ch);
            Engine.Step(0.4f);
            Assert.Null(Lua.Get("custom"));
            Engine.Step(0.4f);
            // The custom event passes an actor handle that may differ from hero, so the
            // GameObjects behind the two handles are compared instead.
            int actor = (int)(double)Lua.Get("custom");
            Assert.Same(LuaObjectPool.singleton().GetGameObject(hero), LuaObjectPool.singleton().GetGameObject(actor));
            Assert.Equal(0.0, Lua.Get("finished"));
            Engine.Step(0.4f);
            Assert.Equal(1.0, Lua.Get("finished"));

            CutsceneHandleToLua.Play(ch);
            CutsceneHandleToLua.Pause(ch);
            Assert.Equal(1.0, Lua.Get("paused"));
            Assert.Equal(0.0, Lua.Get("removed"));
            // Once the finished listener is removed, Stop leaves the finished count at 1.
            CutsceneHandleToLua.RemoveFinishedEvent(ch, fin);
            CutsceneHandleToLua.Stop(ch);
            Assert.Equal(1.0, Lua.Get("finished"));
        }
    }
}
