/*
 * Drives four movement and layout components through their Lua-facing wrappers on pooled handles
 * and checks the results after simulated frames. Each test clears the shared LuaObjectPool,
 * creates objects by handle, configures a component through its ToLua class, then advances time
 * with Engine.Step and reads back positions, fields of view, child lists or sizes. Callbacks are
 * Lua functions built with Lua.Fn, whose chunk also resets the counter global, so each count read
 * with Lua.Get starts from zero for that registration.
 */
using CALNORIX;
using UnityEngine;
using WelveZo;
using Xunit;
using G = WelveZo.GameObjectToLua;

namespace Tests
{
    /// <summary>Camera move, curve flight, effect attaching, full-screen texture fit.</summary>
    public class ComponentMoveTests
    {
        /// <summary>
        /// Reads a handle's world position through the out-parameter getter and packs it into a
        /// Vector3 for exact comparison.
        /// </summary>
        static Vector3 Pos(int handle)
        {
            float x, y, z;
            G.GetPosition(handle, out x, out y, out z);
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// The field of view changes from 20 to 40 over 1 second, so half a second leaves both
        /// values halfway: fov 30, and position (5, 1, 0), halfway to the final (10, 2, 0), which
        /// equals the sum of the two vectors passed. Steps of 0.6 and 0.1 then run past the end,
        /// and the extra step checks that the finish callback is not raised a second time.
        /// </summary>
        [Fact]
        public void CameraReachesTargetAndFieldThenCallsBackOnce()
        {
            LuaObjectPool.singleton().Clear();
            int cam = G.New();
            G.AddComponnent(cam, 51);
            int cm = G.AddComponnent(G.New(), 54);
            CameraMoveToLua.SetMoveFinishCallback(cm, Lua.Fn("camEnd", "camEnds = 0 function camEnd() camEnds = camEnds + 1 end"));
            CameraMoveToLua.ChangeFieldOfView(cm, cam, 20, 40, 1, new Vector3(10, 0, 0), new Vector3(0, 2, 0));
            CameraMoveToLua.StartChange(cm);
            Engine.Step(0.5f);
            Camera c = G.GetGameObject(cam).GetComponent<Camera>();
            Assert.True(Pos(cam) == new Vector3(5, 1, 0));
            Assert.Equal(30f, c.fieldOfView, 3);
            Assert.Equal(0.0, Lua.Get("camEnds"));
            Engine.Step(0.6f);
            Engine.Step(0.1f);
            Assert.True(Pos(cam) == new Vector3(10, 2, 0));
            Assert.Equal(40f, c.fieldOfView, 3);
            Assert.Equal(1.0, Lua.Get("camEnds"));
            G.Destroy(cam);
            // A zero-length step lets the deferred destruction of the camera object run before the
            // method ends.
            Engine.Step(0);
        }

        /// <summary>
        /// The flight time is 0.5 s. After 0.3 s the object is still on its way and the callback
        /// has not run. After 0.7 s in total it sits exactly on the target and the callback has run
        /// once.
        /// </summary>
        [Fact]
        public void ObjectLandsOnTargetAfterTimeAndCallsBack()
        {
            LuaObjectPool.singleton().Clear();
            int obj = G.New(), target = G.New();
            G.SetPosition(target, new Vector3(4, 6, 0));
            int cm = G.AddComponnent(obj, 46);
            CurverMoveToLua.SetTime(cm, 0.5f);
            CurverMoveToLua.SetRandX(cm, new Vector2(1, 2));
            CurverMoveToLua.SetRandY(cm, new Vector2(-2, -1));
            CurverMoveToLua.SetPos(cm, target, Lua.Fn("landed", "lands = 0 function landed() lands = lands + 1 end"));
            Engine.Step(0.3f);
            Assert.False(Pos(obj) == new Vector3(4, 6, 0));
            Assert.Equal(0.0, Lua.Get("lands"));
            Engine.Step(0.3f);
            Engine.Step(0.1f);
            Assert.True(Pos(obj) == new Vector3(4, 6, 0));
            Assert.Equal(1.0, Lua.Get("lands"));

            // Second flight: the target is destroyed right after SetPos. The object then stays
            // where it was after the first 0.1 s step, and the callback still runs exactly once
            // within 0.3 s, before the set 0.5 s are up.
            int gone = G.New();
            G.SetPosition(gone, new Vector3(-4, 0, 0));
            // Registering again re-runs the chunk, which resets lands to 0.
            CurverMoveToLua.SetPos(cm, gone, Lua.Fn("landed", "lands = 0 function landed() lands = lands + 1 end"));
            G.Destroy(gone);
            Engine.Step(0.1f);
            Vector3 last = Pos(obj);
            Assert.Equal(0.0, Lua.Get("lands"));
            Engine.Step(0.1f);
            Engine.Step(0.1f);
            Assert.Equal(1.0, Lua.Get("lands"));
            Assert.True(Pos(obj) == last);
        }

        /// <summary>
        /// Source keys and effects are parallel lists: two 'fire' entries, one of them inactive,
        /// and one 'smoke'. CombineData with 1, 0 attaches one copy named 'fire' and leaves the
        /// source lists intact. With 0, 1 the smoke object itself is reparented under a and removed
        /// from the source, so a ends with two children.
        /// </summary>
        [Fact]
        public void CombinedDataShowsAndHidesByKeyAndTransferEmptiesSource()
        {
            LuaObjectPool.singleton().Clear();
            int a = G.New(), s = G.New();
            int ea = G.AddComponnent(a, 53), es = G.AddComponnent(s, 53);
            EffectAttacher src = G.GetGameObject(s).GetComponent<EffectAttacher>();
            GameObject fire = new GameObject("fire"), hidden = new GameObject("hidden"), smoke = new GameObject("smoke");
            hidden.SetActive(false);
            src.keys.AddRange(new[] { "fire", "fire", "smoke" });
            src.effects.AddRange(new[] { fire, hidden, smoke });
            EffectAttacherToLua.CombineData(ea, "fire", es, 1, 0);
            EffectAttacherToLua.CombineData(ea, "smoke", es, 0, 1);
            Transform at = LuaObjectPool.singleton().GetTransform(a);
            Assert.Equal(2, at.childCount);
            GameObject copy = at.Find("fire").gameObject;
            Assert.NotSame(fire, copy);
            Assert.Same(at, smoke.transform.parent);
            Assert.Equal(new[] { fire, hidden }, src.effects);
            // Visibility by key affects only a's attached objects: hiding 'fire' deactivates the
            // copy but leaves the source fire and smoke active.
            EffectAttacherToLua.SetVisible(ea, "fire", 0);
            Assert.False(copy.activeSelf);
            Assert.True(smoke.activeSelf && fire.activeSelf);
            EffectAttacherToLua.SetAllVisible(ea, 0);
            Assert.False(smoke.activeSelf);
            EffectAttacherToLua.SetAllVisible(ea, 1);
            Assert.True(copy.activeSelf && smoke.activeSelf);
            // CleanData destroys the attached 'fire' copy on the next step. Unity's overloaded ==
            // makes the destroyed copy compare equal to null, while the source fire and the moved
            // smoke survive.
            EffectAttacherToLua.CleanData(ea, "fire");
            Engine.Step(0.1f);
            Assert.True(copy == null);
            Assert.True(fire != null && smoke != null);
        }

        /// <summary>
        /// The fit is taken from the 800x600 screen at Refresh time, and the later change to
        /// 1280x720 does not alter it. A 200x100 texture covering 800x600 needs scale max(800/200,
        /// 600/100) = 6, which gives 1200x600.
        /// </summary>
        [Fact]
        public void WideTextureCoversScreen()
        {
            LuaObjectPool.singleton().Clear();
            int obj = G.New();
            UITexture tex = (UITexture)LuaObjectPool.singleton().GetComponent(G.AddComponnent(obj, 5));
            tex.mainTexture = new Texture2D(200, 100);
            int fa = G.AddComponnentByType(obj, typeof(FullTextureAdaptation));
            Screen.SetResolution(800, 600, false);
            FullTextureAdaptationToLua.Refresh(fa);
            Screen.SetResolution(1280, 720, false);
            Assert.Equal(1200, tex.width);
            Assert.Equal(600, tex.height);
        }
    }
}
