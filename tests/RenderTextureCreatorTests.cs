/*
 * Shows models in a render-texture preview attached to a UITexture and checks camera setup, model
 * placement, drag and click input, delayed showing on an inactive owner, and the release of the
 * render layer. Each test records RenderCamerHolder.now_layer first. It expects the same value
 * back after Release, destroying the owner and stepping a frame, so a creator's layer is returned
 * once the creator is gone.
 */
using CALNORIX;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>A model preview in a UITexture, as a UI script drives it.</summary>
    public class RenderTextureCreatorTests
    {
        /// <summary>A model whose ActorObject's top point is at y = 4.</summary>
        static GameObject Model()
        {
            GameObject model = new GameObject("model");
            Transform top = new GameObject("top").transform;
            top.parent = model.transform;
            top.localPosition = new Vector3(0, 4, 0);
            model.AddComponent<ActorObject>().TopPoint = top;
            return model;
        }

        /// <summary>
        /// Adds the UITexture that the creator draws into before calling create, which makes a
        /// 256-pixel texture. The camera parameters set a field of view of 30 and a far plane of
        /// 50, as the tests read back.
        /// </summary>
        static RenderTextureCreator Create(GameObject owner)
        {
            owner.AddComponent<UITexture>();
            RenderTextureCreator rtc = RenderTextureCreator.create(owner, "role", 256);
            rtc.SetCameraParam(30, 50, 20, 100);
            rtc.SetRenderTextureParam(2, 0, 24, 1, 1);
            return rtc;
        }

        [Fact]
        public void ShowsModelInTextureAndTurnsItOnDrag()
        {
            int layers = RenderCamerHolder.now_layer;
            GameObject owner = new GameObject("preview");
            RenderTextureCreator rtc = Create(owner);
            GameObject model = Model();
            rtc.ShowModel(model, "hero", true);

            // The UITexture shows the same 256x256 RenderTexture that the preview camera renders
            // into.
            RenderTexture rt = (RenderTexture)owner.GetComponent<UITexture>().mainTexture;
            Assert.Equal(256, rt.width);
            Assert.Equal(256, rt.height);
            Assert.Same(rt, rtc.renderCamera.targetTexture);
            Assert.Equal(30f, rtc.renderCamera.fieldOfView);
            Assert.Equal(50f, rtc.renderCamera.farClipPlane);
            // Models are parented to a 'role' node beside the camera and are found by the key
            // given to ShowModel.
            Transform role = rtc.renderCamera.transform.parent.Find("role");
            Assert.Same(role, model.transform.parent);
            Assert.Same(model.transform, rtc.FindModel("hero"));
            Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), role.localScale);

            // A horizontal drag of 100 turns the model to 150 degrees about y. Clicks are routed
            // through SendMessage to the handler registered by name.
            owner.SendMessage("OnDrag", new Vector2(100, 0));
            Assert.Equal(150f, model.transform.localEulerAngles.y, 3);
            int clicks = 0;
            rtc.SetOnClick("click", () => clicks++);
            owner.SendMessage("OnClick");
            Assert.Equal(1, clicks);

            rtc.Release();
            Object.Destroy(owner);
            Engine.Step(0.1f);
            Assert.Equal(layers, RenderCamerHolder.now_layer);
            Assert.DoesNotContain(rtc.now_layer, RenderCamerHolder.layers);
            // Destroying the owner also destroyed the model.
            Assert.True(model == null);
        }

        [Fact]
        public void ShowBeforeEnableWaitsForOnEnable()
        {
            int layers = RenderCamerHolder.now_layer;
            GameObject owner = new GameObject("preview");
            owner.SetActive(false);
            RenderTextureCreator rtc = Create(owner);
            GameObject model = Model();
            // On an inactive owner the model is not placed yet. It is attached when OnEnable runs
            // after SetActive(true).
            rtc.ShowModel(model, "pet");
            Assert.Null(model.transform.parent);
            Assert.Null(rtc.FindModel("pet"));

            owner.SetActive(true);
            Assert.Same(model.transform, rtc.FindModel("pet"));
            Assert.Same(rtc.renderCamera.targetTexture, owner.GetComponent<UITexture>().mainTexture);
            GameObject cat = Model();
            rtc.ShowModel(cat, "cat");
            // DelModel reports success. After the frame, ChangeShowModel makes cat the shown model
            // and leaves it active.
            Assert.True(rtc.DelModel("pet"));
            Engine.Step(0.1f);
            rtc.ChangeShowModel("cat");
            Assert.True(cat.activeSelf);

            // A second creator on idle is destroyed without Release, and the final layer check
            // covers it as well.
            GameObject idle = new GameObject("idle");
            Create(idle);
            Object.Destroy(idle);

            rtc.Release();
            Object.Destroy(owner);
            Engine.Step(0.1f);
            Assert.Equal(layers, RenderCamerHolder.now_layer);
        }
    }
}
