/*
 * Checks three UI components by building GameObjects, advancing simulated time with Engine.Step
 * and asserting on sprite names, positions, clip offsets and material vectors. Each test destroys
 * what it built and then steps zero time, so that Unity's deferred destroys finish before the next
 * test runs.
 */
using CALNORIX;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The UI components on the views their callers build, frame by frame.</summary>
    public class UIComponentTests
    {
        [Fact]
        public void SpriteAnimToolShowsFramesInTurn()
        {
            GameObject go = new GameObject("anim");
            UISprite sp = go.AddComponent<UISprite>();
            SpriteAnimTool anim = go.AddComponent<SpriteAnimTool>();
            anim.SetSpriteNameAndNum("fx", 3);
            anim.time_span = 0.1f;
            // With time_span at 0.1, each 0.1 step moves one frame. The fourth step wraps back to
            // fx1 because looping is on.
            foreach (string frame in new[] { "fx1", "fx2", "fx3", "fx1" })
            {
                Engine.Step(0.1f);
                Assert.Equal(frame, sp.spriteName);
            }

            GameObject once = new GameObject("once");
            UISprite last = once.AddComponent<UISprite>();
            once.AddComponent<SpriteAnimTool>().SetSpriteNameAndNum("fx", 3);
            once.GetComponent<SpriteAnimTool>().isLoop = false;
            // With isLoop off, the object survives two steps. On the third step it shows the last
            // frame and is destroyed, and a destroyed GameObject then compares equal to null, as
            // in Unity.
            Engine.Step(0.1f);
            Engine.Step(0.1f);
            Assert.True(once != null);
            Engine.Step(0.1f);
            Assert.Equal("fx3", last.spriteName);
            Assert.True(once == null);
            Object.Destroy(go);
            Engine.Step(0);
        }

        [Fact]
        public void UIDownUpViewScrollsToNewItemsUntilDragged()
        {
            GameObject go = new GameObject("chat");
            UIPanel panel = go.AddComponent<UIPanel>();
            panel.baseClipRegion = new Vector4(0, 0, 300, 200);
            UIScrollView scroll = go.AddComponent<UIScrollView>();
            GameObject table = new GameObject("Table");
            table.AddComponent<UITable>();
            table.transform.parent = go.transform;
            UIDownUpView view = go.AddComponent<UIDownUpView>();
            Transform last = null;
            for (int i = 0; i < 10; i++)
            {
                view.AddItem(last = Item(table));
            }

            Engine.Step(0.1f);
            // Each item is 50 high and the table stacks them downward, so the tenth item sits at 9
            // × 50 = 450 below the first.
            Assert.Equal(new Vector3(0, -450, 0), last.localPosition);
            // Ten items make the content 500 tall. Less the 200-high clip region, that leaves 300,
            // which the view should reach within 30 steps; the clip offset moves the opposite way,
            // to −300.
            Steps(30);
            Assert.Equal(300f, go.transform.localPosition.y, 3);
            Assert.Equal(-300f, panel.clipOffset.y, 3);

            // A drag holds the view while an item arrives, then is let go near the bottom.
            scroll.Press(true);
            // While pressed, the new item must not move the view, so it stays at 300 after 30
            // steps.
            view.AddItem(Item(table));
            Steps(30);
            Assert.Equal(300f, go.transform.localPosition.y, 3);
            // Before release the view is placed at 340, which is 10 short of the new bottom: 11 ×
            // 50 − 200 = 350. After release it should settle at 350, with the clip offset at −350.
            go.transform.localPosition = new Vector3(0, 340, 0);
            panel.clipOffset = new Vector2(0, -340);
            scroll.Press(false);
            Steps(30);
            Assert.Equal(350f, go.transform.localPosition.y, 3);
            Assert.Equal(-350f, panel.clipOffset.y, 3);
            Object.Destroy(go);
            Engine.Step(0);
        }

        /// <summary>
        /// Makes a 50-high widget as a child of the table, so the table lays it out below the
        /// earlier items.
        /// </summary>
        static Transform Item(GameObject table)
        {
            GameObject item = new GameObject("item");
            item.AddComponent<UIWidget>().height = 50;
            item.transform.parent = table.transform;
            return item.transform;
        }

        /// <summary>
        /// Advances n frames of 0.1 seconds each.
        /// </summary>
        static void Steps(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Engine.Step(0.1f);
            }
        }

        [Fact]
        public void UIEffectClipGivesMaterialsTheProjectedClip()
        {
            Camera cam = new GameObject("uicam").AddComponent<Camera>();
            // The mask holds layer 5, the panel's layer, so this camera draws the panel.
            cam.cullingMask = 1 << 5;
            cam.transform.localPosition = new Vector3(1, 0, -10);
            cam.fieldOfView = 90;
            cam.targetTexture = new RenderTexture(200, 100, 0, RenderTextureFormat.ARGB32);
            UIPanel panel = new GameObject("panel").AddComponent<UIPanel>();
            panel.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            panel.baseClipRegion = new Vector4(0, 0, 300, 200);
            panel.gameObject.layer = 5;
            GameObject fx = new GameObject("fx");
            fx.transform.parent = panel.transform;
            UIEffectClip clip = fx.AddComponent<UIEffectClip>();
            clip.panel = panel;
            Renderer a = new GameObject("a").AddComponent<MeshRenderer>();
            Renderer b = new GameObject("b").AddComponent<SkinnedMeshRenderer>();
            b.materials = new[] { new Material(), new Material() };
            a.transform.parent = fx.transform;
            // Renderer b hangs under a and has two materials. This checks that the clip reaches
            // nested renderers and every material.
            b.transform.parent = a.transform;

            // Corners (-1.5, -1) and (1.5, 1) in the world; the camera is 1 to the right, aspect 2.
            Engine.Step(0.1f);
            // The expected x is the corner x less the camera's 1, halved by the aspect: (−1.5 −
            // 1)/2 = −1.25 and (1.5 − 1)/2 = 0.25. The y values stay at ±1.
            AssertClip(new Vector4(-1.25f, -1, 0.25f, 1), a, b);
            panel.transform.localPosition = new Vector3(1, 0, 0);
            Engine.Step(0.1f);
            // Moving the panel by 1 gives corners −0.5 and 2.5, so (−0.5 − 1)/2 = −0.75 and (2.5 −
            // 1)/2 = 0.75.
            AssertClip(new Vector4(-0.75f, -1, 0.75f, 1), a, b);

            // A panel on a layer that no camera draws has no clip to give.
            UIPanel undrawn = new GameObject("undrawn").AddComponent<UIPanel>();
            undrawn.gameObject.layer = 9;
            UIEffectClip none = new GameObject("fx2").AddComponent<UIEffectClip>();
            none.panel = undrawn;
            Renderer c = none.gameObject.AddComponent<MeshRenderer>();
            // The preset value shows that _Clip is left as it was when the panel has no drawing
            // camera.
            c.materials[0].SetVector("_Clip", new Vector4(9, 9, 9, 9));
            Engine.Step(0.1f);
            AssertClip(new Vector4(9, 9, 9, 9), c);
            Object.Destroy(cam.gameObject);
            Object.Destroy(panel.gameObject);
            Object.Destroy(undrawn.gameObject);
            Object.Destroy(none.gameObject);
            Engine.Step(0);
        }

        /// <summary>
        /// Compares all four components of _Clip on every material of each renderer, within 1e-4.
        /// </summary>
        static void AssertClip(Vector4 expected, params Renderer[] renderers)
        {
            foreach (Renderer r in renderers)
            {
                foreach (Material m in r.materials)
                {
                    Vector4 v = m.GetVector("_Clip");
                    Assert.Equal(new[] { expected.x, expected.y, expected.z, expected.w }, new[] { v.x, v.y, v.z, v.w }, new FloatNear());
                }
            }
        }

        class FloatNear : System.Collections.Generic.IEqualityComparer<float>
        {
            public bool Equals(float x, float y) { return System.Math.Abs(x - y) < 1e-4f; }
            /// <summary>
            /// A constant hash keeps hashing in line with the tolerant Equals, since values counted
            /// as equal may differ in their bits.
            /// </summary>
            public int GetHashCode(float f) { return 0; }
        }
    }
}
