/*
 * Drives scene objects only through integer handles from GameObjectToLua, as a Lua script would,
 * and checks creation, lookup, copying, parenting, activation, transforms, component access and
 * pool bookkeeping. Every test starts from a cleared LuaObjectPool singleton, so the first object
 * handle is 1, and component handles are derived from the owning object's handle. Missing results
 * come back as ToLuaAccelerator.NULL or null, and some failures only write to Console.Error, which
 * Errors captures. Destroying through handles frees pool slots at once, but GameObjects go only on
 * the next Engine.Step.
 */
using System;
using System.IO;
using UnityEngine;
using WelveZo;
using Xunit;
using G = WelveZo.GameObjectToLua;

namespace Tests
{
    /// <summary>Scene objects by handle, as a Lua script drives them.</summary>
    public class HandleTests
    {
        /// <summary>
        /// Component type ids passed to AddComponnent and the lookups, named by what the tests here
        /// use them for.
        /// </summary>
        const int Panel = 0, Sprite = 1, Box = 13, Control = 39, Widget = 45;

        /// <summary>
        /// Clears the shared pool before returning it, so handle numbers restart and earlier tests
        /// leave no state behind.
        /// </summary>
        static LuaObjectPool Pool()
        {
            LuaObjectPool.singleton().Clear();
            return LuaObjectPool.singleton();
        }

        /// <summary>
        /// Compares vectors with a tolerance of 0.001 on their distance, since rotation and scaling
        /// leave float error. The failure message shows both values.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);
        }

        static Vector3 Position(int h)
        {
            float x, y, z;
            G.GetPosition(h, out x, out y, out z);
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// Captures everything written to Console.Error while action runs. The finally block
        /// restores the previous writer even when an assertion inside throws.
        /// </summary>
        static string Errors(Action action)
        {
            TextWriter old = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetError(old);
            }
            return log.ToString();
        }

        /// <summary>
        /// A child created under root starts at root's world position. Find returns a handle to the
        /// same GameObject, but not necessarily the same number, so the objects are compared with
        /// Same.
        /// </summary>
        [Fact]
        public void HandlesCreateNameFindCopyParentActivateDestroy()
        {
            LuaObjectPool pool = Pool();
            int root = G.New();
            Assert.Equal(1, root);
            G.SetName(root, "root");
            G.SetPosition(root, new Vector3(10, 0, 0));
            int child = G.NewWithNameParent("child", root);
            Assert.Equal("child", G.GetName(child));
            Near(new Vector3(10, 0, 0), Position(child));
            int found = G.Find(root, "child");
            Assert.Same(G.GetGameObject(child), G.GetGameObject(found));
            Assert.Equal(ToLuaAccelerator.NULL, G.Find(root, "none"));
            Assert.Same(G.GetGameObject(child), G.GetGameObject(G.GetChild(root, 0)));

            // Copies keep the name with no suffix. Instantiate leaves the copy unparented, and
            // InstantiateByParent puts it under root.
            int copy = G.Instantiate(child);
            Assert.Equal("child", G.GetName(copy));
            Assert.Null(G.GetGameObject(copy).transform.parent);
            int byParent = G.InstantiateByParent(child, root);
            Assert.Equal("child", G.GetName(byParent));
            Assert.Equal(2, G.GetChildCount(root));
            G.SetLocalPosition(child, new Vector3(0, 3, 0));
            // InstantiateByBrother places the copy beside child: at child's world position (10, 0,
            // 0) + (0, 3, 0), and, as the counts below show, under root.
            int byBrother = G.InstantiateByBrother(copy, child);
            Near(new Vector3(10, 3, 0), Position(byBrother));

            // Unparenting keeps the world position. Root's children drop from child, byParent and
            // byBrother to the last two.
            G.SetParent(child, ToLuaAccelerator.NULL);
            Assert.Equal(2, G.GetChildCount(root));
            Near(new Vector3(10, 3, 0), Position(child));
            G.SetParent(child, root);
            Assert.Equal(3, G.GetChildCount(root));

            G.SetActive(root, 0);
            Assert.Equal(0, G.GetActive(root));
            Assert.False(G.GetGameObject(child).activeInHierarchy);
            G.SetActive(root, 1);
            Assert.True(G.GetGameObject(child).activeInHierarchy);

            GameObject copyObj = G.GetGameObject(copy);
            // DestroyObjHandle only frees the handle, so the copy's GameObject is still alive at
            // the end.
            Assert.Equal(1, G.DestroyObjHandle(copy));
            GameObject rootObj = G.GetGameObject(root);
            Assert.Equal(1, G.Destroy(root));
            // Destroy frees the handles right away, but the GameObject goes only at the next
            // frame.
            Assert.Equal(6, pool.freeSize);
            Assert.True(rootObj != null);
            Engine.Step(0.02f);
            Assert.True(rootObj == null);
            Assert.True(copyObj != null);
        }

        /// <summary>
        /// The parent is at (1, 2, 3), turned 90 degrees about y and scaled by 2. Child local (0,
        /// 0, 1) rotates to (1, 0, 0), scales to (2, 0, 0) and lands at (3, 2, 3). Setting world
        /// (1, 2, 5) reverses this: offset (0, 0, 2), unscaled (0, 0, 1), rotated back to local
        /// (-1, 0, 0).
        /// </summary>
        [Fact]
        public void TransformsThroughAMovedRotatedScaledParent()
        {
            Pool();
            int parent = G.New();
            int child = G.NewWithNameParent("c", parent);
            G.SetPosition(parent, new Vector3(1, 2, 3));
            G.SetLocalRotation(parent, new Vector3(0, 90, 0));
            G.SetLocalScale(parent, new Vector3(2, 2, 2));
            G.SetLocalPosition(child, new Vector3(0, 0, 1));
            Near(new Vector3(3, 2, 3), Position(child));
            Near(new Vector3(2, 2, 2), G.GetLocalScale(parent));
            G.SetPosition(child, new Vector3(1, 2, 5));
            float x, y, z;
            G.GetLocalPosition(child, out x, out y, out z);
            Near(new Vector3(-1, 0, 0), new Vector3(x, y, z));

            G.SetLocalEulerAngles(child, new Vector3(30, 0, 0));
            Near(new Vector3(30, 0, 0), G.GetLocalEulerAngles(child));
            // Pitching 30 degrees about x gives local forward (0, -0.5, 0.866). The parent's turn
            // about y maps (x, y, z) to (z, y, -x), which gives (0.866, -0.5, 0).
            Near(new Vector3(0.866f, -0.5f, 0), G.GetForward(child));

            Vector3 p = new Vector3(0.5f, -1, 2);
            Near(p, G.InverseTransformPoint(child, G.TransformPoint(child, p)));
            Near(p, G.InverseTransformDirection(child, G.TransformDirection(child, p)));
            // Directions ignore the parent's scale of 2, so forward turns into the unit vector (1,
            // 0, 0).
            Near(new Vector3(1, 0, 0), G.TransformDirection(parent, Vector3.forward));

            G.SetForward(child, new Vector3(0, 0, -1));
            Near(new Vector3(0, 0, -1), G.GetForward(child));
            G.SetUp(child, new Vector3(1, 0, 0));
            Near(new Vector3(1, 0, 0), G.GetGameObject(child).transform.up);
            G.Reset(child);
            Near(Vector3.zero, G.GetLocalEulerAngles(child));

            // These calls take no handle; the check is only that each setter's value comes back
            // from its getter.
            G.setVector3LocalPosition(new Vector3(4, 5, 6));
            Near(new Vector3(4, 5, 6), G.GetVector3LocalPosition());
            G.setInt3LocalPosition(7, 8, 9);
            G.GetInt3LocalPosition(out x, out y, out z);
            Near(new Vector3(7, 8, 9), new Vector3(x, y, z));
        }

        [Fact]
        public void ComponentsByTypeIdNameAndInChildren()
        {
            LuaObjectPool pool = Pool();
            int root = G.New();
            int child = G.NewWithNameParent("child", root);
            int hidden = G.NewWithNameParent("hidden", root);

            int control = G.AddComponnent(root, Control);
            // Component handles encode their owner: handle / 10000 gives the object handle, here
            // 1.
            Assert.Equal(root, control / 10000);
            CALNORIX.EffectControlToLua.SetPlaybackSpeed(control, 2.5f);
            Assert.Equal(2.5f, G.GetGameObject(root).GetComponent<Nirvana.EffectControl>().PlaybackSpeed);

            Assert.Equal(control, G.GetComponent(root, Control));
            // GetComponent on a missing component returns NULL and logs the type name, and
            // TryGetComponent returns NULL as well.
            string log = Errors(() => Assert.Equal(ToLuaAccelerator.NULL, G.GetComponent(root, Panel)));
            Assert.Contains("UIPanel", log);
            Assert.Equal(ToLuaAccelerator.NULL, G.TryGetComponent(root, Panel));
            int panel = G.GetAndAddComponent(root, Panel);
            Assert.IsType<UIPanel>(pool.GetComponent(panel));
            // GetAndAddComponent adds only when the component is missing, so the second call
            // resolves to the same UIPanel.
            Assert.Same(pool.GetComponent(panel), pool.GetComponent(G.GetAndAddComponent(root, Panel)));
            Assert.IsType<UIPanel>(pool.GetComponent(G.GetComponentByName(root, "UIPanel")));
            Assert.Contains("UISprite", Errors(() => G.GetComponentByName(root, "UISprite")));

            G.AddComponnent(child, Sprite);
            G.AddComponnent(hidden, Sprite);
            // Hidden is deactivated so the two flag values can be told apart.
            G.SetActive(hidden, 0);
            Assert.Same(G.GetGameObject(child), G.GetGameObject(G.FindChildByComponent(root, Sprite)));
            // Flag 0 skips inactive children and finds one, while flag 1 includes them and finds
            // two. No match yields null, not an empty array.
            Assert.Single(G.FindChildsByComponent(root, Sprite, 0));
            Assert.Equal(2, G.FindChildsByComponent(root, Sprite, 1).Length);
            Assert.Null(G.FindChildsByComponent(root, Box, 1));
            Assert.Single(G.GetComponentInChildren(root, Widget));
            int[] all = G.GetComponentInChildren(root, Widget, 1);
            Assert.Equal(2, all.Length);
            // With inactive children included, the second result is on hidden, following hierarchy
            // order.
            Assert.Same(G.GetGameObject(hidden), pool.GetComponent(all[1]).gameObject);
        }

        [Fact]
        public void BoxSizePanelDepthAndLayer()
        {
            LuaObjectPool pool = Pool();
            int root = G.New();
            int child = G.NewWithNameParent("child", root);
            float x, y;
            // With no collider in the hierarchy the size is 0. The child's collider later supplies
            // the x and y of its size, and z is dropped.
            G.GetBoxSize(root, out x, out y);
            Assert.Equal(0f, x);
            ((BoxCollider)pool.GetComponent(G.AddComponnent(child, Box))).size = new Vector3(3, 4, 5);
            G.GetBoxSize(root, out x, out y);
            Assert.Equal(new[] { 3f, 4f }, new[] { x, y });

            // GetPanelInParent gives 1 when there is no panel above child, and 5 once root has a
            // panel of depth 5 and child its own panel of depth 0.
            Assert.Equal(1, G.GetPanelInParent(child));
            ((UIPanel)pool.GetComponent(G.AddComponnent(root, Panel))).depth = 5;
            ((UIPanel)pool.GetComponent(G.AddComponnent(child, Panel))).depth = 0;
            Assert.Equal(5, G.GetPanelInParent(child));

            int other = G.New();
            G.GetGameObject(other).layer = 8;
            G.SetLocalPosition(root, new Vector3(1, 1, 1));
            // ChangeLayer copies other's layer 8 to root and its child, and it also resets root's
            // local position to zero.
            G.ChangeLayer(root, other);
            Assert.Equal(8, G.GetGameObject(child).layer);
            Assert.Equal(8, G.GetGameObject(root).layer);
            Near(Vector3.zero, G.GetGameObject(root).transform.localPosition);
        }

        [Fact]
        public void PoolUpkeep()
        {
            LuaObjectPool pool = Pool();
            int a = G.New(), b = G.New(), c = G.New();
            G.DestroyObjHandle(b);
            G.DestroyObjHandle(a);
            // With a, b and c at 1, 2 and 3, freed handles come back in the order they were freed:
            // b first, then a, then a new 4.
            Assert.Equal(b, G.New());
            Assert.Equal(a, G.New());
            Assert.Equal(4, G.New());

            int parent = G.New();
            int child = G.NewWithNameParent("child", parent);
            // The GameObject is destroyed outside the pool, so only CleanPool, run after the
            // frame, notices the dead parent and child handles and frees both.
            GameObject.Destroy(G.GetGameObject(parent));
            Engine.Step(0.02f);
            pool.CleanPool();
            Assert.Equal(2, pool.freeSize);
            Assert.Equal(child, G.New());

            G.SetActive(c, 1);
            int inner = G.NewWithNameParent("asleep", c);
            G.SetActive(c, 0);
            TextWriter old = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            pool.LogAllObject();
            Console.SetOut(old);
            // LogAllObject writes to Console.Out and includes objects under an inactive parent.
            Assert.Contains("asleep", log.ToString());

            // Clear empties the pool and restarts the numbering at 1.
            pool.Clear();
            Assert.Equal(0, LuaObjectPool.singleton().poolSize);
            Assert.Equal(1, G.New());
        }
    }
}
