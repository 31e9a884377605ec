/*
 * Drives the audio manager and effect components through their Lua wrappers. AudioManager is a
 * MonoSingleton shared by all tests, so any flag switched off is switched back on before a test
 * ends. Effect tests build an EffectControl on a pooled handle with a duration and a fadeout,
 * record fade and finish callbacks into a Lua string, and advance time with Engine.Step or the
 * Simulate calls. EffectManager tests fetch effects by id through a callback that stores the
 * returned handle in the Lua global got, where 0 marks a refusal.
 */
using CALNORIX;
using LuaInterface;
using Nirvana;
using UnityEngine;
using WelveZo;
using Xunit;

namespace Tests
{
    public class SoundAndEffectTests
    {
        /// <summary>
        /// Lua numbers come back as double, so the value is unboxed as a double before the int
        /// cast.
        /// </summary>
        static int Got() { return (int)(double)Lua.Get("got"); }

        static LuaFunction OnGot() { return Lua.Fn("onGot", "function onGot(h) got = h end"); }

        [Fact]
        public void SoundPlaysBackgroundAndPlacesEffectPlayers()
        {
            LuaObjectPool.singleton().Clear();
            AudioManager am = MonoSingleton<AudioManager>.Singleton();
            AudioManagerToLua.SetBgFlag(1);
            AudioManagerToLua.SetEffectFlag(1);
            AudioManagerToLua.PlayBgByPath("bgm/town");
            Assert.Equal("bgm/town", am.Background);
            AudioManagerToLua.StopBg();
            Assert.Null(am.Background);
            AudioItem item = new AudioItem("hit", 10);
            Vector3 p = new Vector3(1, 2, 3);
            // One player stays at the fixed point. The other follows h and picks up h's new
            // position on the next step.
            AudioPlayer at = AudioManagerToLua.PlayPosEffectByAudioItemWithPlayer(item, p);
            int h = GameObjectToLua.New();
            AudioPlayer follow = AudioManagerToLua.PlayTransEffectByAudioItemWithPlayer(item, h);
            GameObjectToLua.SetPosition(h, new Vector3(4, 5, 6));
            Engine.Step(0.1f);
            Assert.Equal(p, at.transform.position);
            Assert.Equal(new Vector3(4, 5, 6), follow.transform.position);
            AudioManagerToLua.SetEffectFlag(0);
            // With the effect flag off, no player is made and null is returned.
            Assert.Null(AudioManagerToLua.PlayEffectByAudioItemWithPlayer(item));
            AudioManagerToLua.SetEffectFlag(1);
        }

        [Fact]
        public void BgFlagOffStopsAndRefusesBackground()
        {
            AudioManagerToLua.SetBgFlag(1);
            AudioManagerToLua.PlayBgByPath("a");
            // Turning the background flag off stops the current track and ignores later play
            // requests.
            AudioManagerToLua.SetBgFlag(0);
            AudioManagerToLua.PlayBgByPath("b");
            Assert.Null(MonoSingleton<AudioManager>.Singleton().Background);
            AudioManagerToLua.SetBgFlag(1);
        }

        /// <summary>
        /// Resets events and adds a fadeout listener that appends 'fade,', then returns the
        /// component handle for the wrapper calls.
        /// </summary>
        static int NewEffect(float duration, float fadeout)
        {
            int h = GameObjectToLua.New();
            int ec = GameObjectToLua.AddComponnentByType(h, typeof(EffectControl));
            EffectControl c = (EffectControl)LuaObjectPool.singleton().GetComponent(ec);
            c.Duration = duration;
            c.Fadeout = fadeout;
            Lua.State.DoString("events = ''");
            EffectControlToLua.AddFadeoutEvent(ec, Lua.Fn("onFade", "function onFade() events = events .. 'fade,' end"));
            return ec;
        }

        [Fact]
        public void EffectPlaysToFadeoutAndFinish()
        {
            LuaObjectPool.singleton().Clear();
            int ec = NewEffect(1, 0.5f);
            // A finish listener removed right after it is added never runs; had it run, events
            // would read 'gone'.
            EffectControlToLua.RemoveFinishEvent(ec, EffectControlToLua.AddFinishEvent(ec, Lua.Fn("onGone", "function onGone() events = 'gone' end")));
            EffectControlToLua.AddFinishEvent(ec, Lua.Fn("onFinish", "function onFinish() events = events .. 'finish' end"));
            EffectControlToLua.Play(ec);
            Engine.Step(0.25f);
            Engine.Step(0.25f);
            // With duration 1 and fadeout 0.5, after 0.5 s only the fade has fired and the effect
            // still runs. At 1 s the finish follows and the effect counts as stopped.
            Assert.Equal("fade,", Lua.Get("events"));
            Assert.Equal(0, EffectControlToLua.GetIsStopped(ec));
            Engine.Step(0.25f);
            Engine.Step(0.25f);
            Assert.Equal("fade,finish", Lua.Get("events"));
            Assert.Equal(1, EffectControlToLua.GetIsStopped(ec));
            Lua.State.DoString("events = ''");
            // Simulate to 0.75 s raises only the fade again, and SimulateDelta with 1 and 0.25
            // carries the effect through to finish.
            EffectControlToLua.Simulate(ec, 0.75f);
            Assert.Equal("fade,", Lua.Get("events"));
            EffectControlToLua.SimulateDelta(ec, 1, 0.25f);
            Assert.Equal("fade,finish", Lua.Get("events"));
        }

        [Fact]
        public void LoopingEffectStartsOverWithoutEvents()
        {
            LuaObjectPool.singleton().Clear();
            int ec = NewEffect(1, 0.5f);
            EffectControlToLua.SetIsLooping(ec, 1);
            EffectControlToLua.Play(ec);
            // While looping, 1.5 s pass with no fade or finish, and the effect is still running.
            Engine.Step(0.75f);
            Engine.Step(0.75f);
            Assert.Equal("", Lua.Get("events"));
            Assert.Equal(0, EffectControlToLua.GetIsStopped(ec));
        }

        [Fact]
        public void EffectsAreFetchedRecycledAndRefused()
        {
            LuaObjectPool.singleton().Clear();
            EffectManagerToLua.SetFilterLevel(2);
            Assert.Equal(2, EffectManagerToLua.GetFilterLevel());
            EffectManagerToLua.SetWidget(0);
            LuaFunction got = OnGot();
            EffectManagerToLua.GetEffect(1500, got);
            GameObject obj = LuaObjectPool.singleton().GetGameObject(Got());
            // Fetched effects are named by their id and carry an EffectControl.
            Assert.Equal("1500", obj.name);
            Assert.NotEqual(0, GameObjectToLua.GetComponentByName(Got(), "EffectControl"));
            int free = LuaObjectPool.singleton().freeSize;
            // Recycling frees the handle, and the next fetch of the same id hands back the same
            // GameObject.
            EffectManagerToLua.RecycleEffect(Got());
            Assert.Equal(free + 1, LuaObjectPool.singleton().freeSize);
            EffectManagerToLua.GetEffect(1500, got);
            Assert.Same(obj, LuaObjectPool.singleton().GetGameObject(Got()));
            EffectManagerToLua.SetFilterLevel(0);
            // At filter level 0, GetEffect refuses id 1500, while ForceGetEffect still delivers
            // it.
            EffectManagerToLua.GetEffect(1500, got);
            Assert.Equal(0.0, Lua.Get("got"));
            EffectManagerToLua.ForceGetEffect(1500, got);
            Assert.NotEqual(0.0, Lua.Get("got"));
        }

        [Fact]
        public void FullBudgetRefusesAllButFreeEffects()
        {
            LuaObjectPool.singleton().Clear();
            EffectManagerToLua.SetFilterLevel(0);
            // With the budget set to its maximum, CanPlay and GetEffect refuse id 5, GetEffectFree
            // delivers it, and the budget stays at the maximum.
            EffectManagerToLua.SetWidget(EffectManagerToLua.GetMaxWidget());
            LuaFunction got = OnGot();
            Assert.Equal(0, EffectManagerToLua.CanPlay(5));
            EffectManagerToLua.GetEffect(5, got);
            Assert.Equal(0.0, Lua.Get("got"));
            EffectManagerToLua.GetEffectFree(5, got);
            Assert.NotEqual(0.0, Lua.Get("got"));
            Assert.Equal(EffectManagerToLua.GetMaxWidget(), EffectManagerToLua.GetWidget());
        }
    }
}
