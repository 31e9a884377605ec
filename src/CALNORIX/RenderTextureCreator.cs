/*
 * Renders 3D models into a square RenderTexture and shows it on an NGUI UITexture on an owner
 * GameObject. Callers get the component from the static create, may set texture and camera
 * parameters, then call ShowModel. While the component is not yet enabled, the model is held until
 * OnEnable. The first real show runs TrueCreate, which takes a camera holder from GameObjectPool,
 * builds the texture, adds drag-to-rotate and click handlers on the owner, and reserves a layer
 * number in the shared RenderCamerHolder.now_layer and layers. OnEnable and OnDisable switch the
 * holder on and off and keep it registered in RenderCamerHolder.m_camera; Release, which OnDestroy
 * also calls, frees the layer, the models, the texture and the holder.
 */
using UnityEngine;


using System.Collections.Generic;

namespace CALNORIX
{
    public class RenderTextureCreator : MonoBehaviour
    {



        /// <summary>
        /// Base layer, set by SetCameraParam; the camera and its culling mask stay on this layer,
        /// and SetCameraLayer offsets the holder by the distance from it.
        /// </summary>
        private int s_layer_start;



        /// <summary>
        /// Distance along x per layer step, used by SetCameraLayer to place holders apart.
        /// </summary>
        private int s_camera_offset;



        /// <summary>
        /// Set once by Release; after that ShowModel destroys models instead of showing them.
        /// </summary>
        private bool have_release;



        /// <summary>
        /// Set in OnEnable; until then ShowModel only records the model as pending.
        /// </summary>
        private bool have_enable;



        /// <summary>
        /// Layer number reserved in TrueCreate, recorded per model name in s_renderDict and taken
        /// out of RenderCamerHolder.layers by Release.
        /// </summary>
        public int now_layer;



        private Camera m_renderCamera;



        private Transform parent;



        private Transform Light_;



        public UITexture m_uiTexture;



        private Transform s_renderCamerHolder;



        /// <summary>
        /// The same holder as s_renderCamerHolder, assigned at the end of TrueCreate; OnEnable,
        /// OnDisable and Release act on the holder only when this is non-null.
        /// </summary>
        private Transform destory_renderCamerHolder;



        /// <summary>
        /// Model name to layer, written by TrueShowModel and replaced with an empty dictionary on
        /// Release.
        /// </summary>
        public Dictionary<string, int> s_renderDict = new Dictionary<string, int>();



        /// <summary>
        /// Model name to uniform scale, stored when a model is shown with adjust; ChangeShowModel
        /// applies it again to parent.
        /// </summary>
        public Dictionary<string, float> s_renderscale = new Dictionary<string, float>();



        /// <summary>
        /// Every model shown so far, with no duplicates, so ChangeShowModel can toggle them and
        /// ReSetLayer can relayer them.
        /// </summary>
        private List<GameObject> ModelGameObject = new List<GameObject>();



        /// <summary>
        /// This field and the three after it hold the arguments of a ShowModel call made before the
        /// component was enabled; OnEnable uses them.
        /// </summary>
        private GameObject add_model;



        private string model_name;



        private bool model_adjust;



        private float model_base_height = 2.0f;



        private GameObject tex_owner;



        private string type;



        private int size;



        private float texScale;



        private int antiAl;



        /// <summary>
        /// Fraction of texture width cropped evenly from both sides: 0.2 gives a UV rect starting
        /// at x 0.1 with width 0.8.
        /// </summary>
        private float uvRate;



        /// <summary>
        /// These int settings are cast to Unity enums or values in TrueCreate and stay zero until
        /// the setters are called.
        /// </summary>
        private int render_antiAliasing;



        private int render_rendertextureformat;



        private int render_depthbuffer;



        private int render_wrapmode;



        private int render_filtermodel;



        private int camera_fieldOfView;



        private int camera_farClipPlane;

        /// <summary>
        /// Static, so it is shared by every instance; the click handler only calls the entry stored
        /// under key.
        /// </summary>
        public static Dictionary<string, System.Action> onClick = new Dictionary<string, System.Action>();



        private static string key = "click";



        private static UIEventListener.VoidDelegate gg;



        /// <summary>
        /// Makes TrueCreate run once, from ShowModel or from OnEnable, whichever gets there first.
        /// </summary>
        private bool is_first_create = true;



        /// <summary>
        /// Name of the model that the drag handler rotates.
        /// </summary>
        private string now_name = string.Empty;



        private int start_layer
        {
            get { return s_layer_start; }



            set { s_layer_start = value; }
        }

        public Camera renderCamera
        {
            get { return m_renderCamera; }
        }

        public UITexture uiTexture
        {
            get { return m_uiTexture; }
        }

        public bool run
        {
            // True only after TrueCreate has set a camera and its GameObject is active; setting it
            // before then does nothing.
            get { return (m_renderCamera != null && m_renderCamera.gameObject.activeSelf); }



            set
            {

                if (m_renderCamera != null)

                {
                    m_renderCamera.gameObject.SetActive(value);
                }
            }
        }


        /// <summary>
        /// 设置相机layer
        /// </summary>				
        public void SetCameraLayer(int layer)

        {
            // Needs m_renderCamera, so it only works after TrueCreate. Models are kept apart by
            // moving the camera's parent holder, not by changing the camera layer: with start 20,
            // layer 23 and offset 100 the holder goes to x 300.
            m_renderCamera.gameObject.layer = s_layer_start;



            m_renderCamera.cullingMask = 1 << (s_layer_start);



            int offset = (layer - s_layer_start) * s_camera_offset;



            m_renderCamera.gameObject.transform.parent.localPosition = new Vector3(offset, 0, 0);
        }

        public void ChangeShowModel(string name)
        {

            // Only models whose name matches exactly are turned on, so an unknown name hides every
            // model; the scale changes only if one was recorded for that name.
            now_name = name;
            for (int i = 0; i < ModelGameObject.Count; i++)

            {
                if (ModelGameObject[i].name == name)

                {
                    ModelGameObject[i].SetActive(true);
                }

                else

                {
                    ModelGameObject[i].SetActive(false);
                }
            }



            if (s_renderscale.ContainsKey(name))

            {
                float scale = s_renderscale[name];
                parent.localScale = new Vector3(scale, scale, scale);
            }
        }



        /// <summary>
        /// 渲染真正显示
        /// </summary>
        /// <param name="model"></param>
        private void TrueShowModel(GameObject model, string name, bool adjust = false, float base_height = 2.0f)

        {
            // Putting the model under parent (the holder child named type) is what lets FindModel,
            // DelModels and the drag handler find it.
            model.transform.parent = parent;



            now_name = name;
            s_renderDict[name] = now_layer;

            SetCameraLayer(s_renderDict[name]);



            //调整model的显示
            if (adjust)
            {
                //表现的大小 0-2
                ActorObject ao = model.GetComponent<ActorObject>();
                // Scale is base_height divided by the model height: a TopPoint at y 4 with base 2
                // gives 0.5, and without TopPoint the height is taken as 2, so the default base
                // gives 1. The scale goes on the shared parent, so it affects every model under
                // it.
                float pheight = 0;
                if (ao.TopPoint != null)
                {
                    pheight = ao.TopPoint.localPosition.y;
                }

                else
                {
                    pheight = 2;
                }
                float scale = 1.0f / (pheight / base_height);
                parent.localScale = new Vector3(scale, scale, scale);
                s_renderscale[name] = scale;
            }



            SkinnedMeshRenderer[] skrs = model.GetComponentsInChildren<SkinnedMeshRenderer>(true);



            if (skrs != null)


            {
                // Turns on shadow casting and receiving for every skinned mesh, including ones on
                // inactive children.
                for (int i = 0; i != skrs.Length; i++)


                {
                    skrs[i].receiveShadows = true;



                    skrs[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                }
            }

            // Model and lights move to the camera layer, and each light only lights that layer, so
            // it does not reach models in other holders.
            NGUITools.SetLayer(model, m_renderCamera.gameObject.layer);



            NGUITools.SetLayer(Light_.gameObject, m_renderCamera.gameObject.layer);



            Light[] lights = Light_.gameObject.GetComponentsInChildren<Light>();

            for (int j = 0; j < lights.Length; j++)

            {
                lights[j].cullingMask = 1 << (m_renderCamera.gameObject.layer);
            }

            model.SetActive(false);



            // Resets the model relative to parent: turned 180 degrees about y, at the origin, at
            // unit scale.
            model.transform.localRotation = Quaternion.Euler(new Vector3(0, -180, 0));

            model.transform.localPosition = Vector3.zero;



            model.transform.localScale = Vector3.one;

            model.SetActive(true);

            if (!string.IsNullOrEmpty(name))
            {
                model.name = name;
            }



            // Showing the same model again does not add a second entry.
            if (!ModelGameObject.Contains(model))

            {
                ModelGameObject.Add(model);
            }
        }

        public void ShowModel(GameObject model, string name, bool adjust = false, float base_height = 2.0f)

        {
            // 如果已经释放
            if (have_release)

            {
                // After Release, tracked models and the new one are destroyed rather than shown.
                for (int i = 0; i < ModelGameObject.Count; i++)

                {
                    GameObject.Destroy(ModelGameObject[i]);
                }

                GameObject.Destroy(model);
                return;
            }





            if (!have_enable)

            {


                // Only the latest call made before enabling is kept; an earlier pending model is
                // replaced and is not shown.
                add_model = model;


                model_name = name;


                model_adjust = adjust;


                model_base_height = base_height;
                return;
            }



            if (is_first_create)

            {
                TrueCreate();
                is_first_create = false;
            }



            TrueShowModel(model, name, adjust, base_height);

            // Clears the pending fields so OnEnable does not show the model a second time.
            add_model = null;

            model_name = null;
        }

        public void DelModels()

        {
            if (parent != null)

            {
                // Destroys every child of parent, including ones not in ModelGameObject, and
                // removes each from the list.
                for (int i = parent.childCount - 1; i >= 0; i--)

                {
                    Transform t = parent.GetChild(i);


                    if (t != null)


                    {
                        ModelGameObject.Remove(t.gameObject);
                        GameObject.Destroy(t.gameObject);
                    }
                }
            }
        }

        public void DelModelsZPADD()

        {
            if (m_renderCamera != null)


            {
                // Destroys children of the camera at once with DestroyImmediate instead of at the
                // end of the frame.
                for (int i = m_renderCamera.transform.childCount - 1; i >= 0; i--)

                {
                    Transform t = m_renderCamera.transform.GetChild(i);
                    if (t != null)


                    {
                        GameObject.DestroyImmediate(t.gameObject);
                    }
                }
            }
        }

        public bool DelModel(string name)

        {
            // Returns true only when a child with that name was found and destroyed.
            Transform t = FindModel(name);

            if (t != null)


            {
                ModelGameObject.Remove(t.gameObject);
                GameObject.Destroy(t.gameObject);
                return true;
            }

            return false;
        }

        public Transform FindModel(string name)

        {


            // Returns null for an empty name or before TrueCreate has set parent; otherwise it
            // looks for a direct child by name.
            if (string.IsNullOrEmpty(name) || parent == null)


            {
                return null;
            }

            return parent.Find(name);
        }


        /// <summary>
        /// 提前进行相机初始化
        /// </summary>
        private void TrueCreate()

        {
            //初始化相机和RenderTexture

            Nirvana.AssetID assetid = RenderCamerHolder.GetRenderCamera();

            // If the pool returns nothing, the method stops before setting any state.
            GameObject rtHolder = MonoSingleton<GameObjectPool>.Singleton().Get(assetid);

            if (rtHolder == null)


            {
                return;
            }

            s_renderCamerHolder = rtHolder.transform;



            s_renderCamerHolder.localPosition = Vector3.zero;

            s_renderCamerHolder.localRotation = Quaternion.identity;

            MonoSingleton<ResidentObjectManager>.Singleton().ResidentObject(s_renderCamerHolder.gameObject);

            Camera cmr = s_renderCamerHolder.Find("camera").GetComponent<Camera>();

            // Layer 1 with mask 2 (bit 1) is only temporary; SetCameraLayer, called from
            // TrueShowModel, replaces both.
            cmr.gameObject.layer = 1;

            cmr.cullingMask = 2;



            cmr.fieldOfView = camera_fieldOfView;

            cmr.farClipPlane = camera_farClipPlane;

            // Square texture of size×size. The param fields are zero unless SetRenderTextureParam
            // and SetCameraParam were called before the first show; until then the antiAl given
            // to create sets the antialiasing, which is at least 1.
            RenderTexture render_tex = new RenderTexture(size, size, render_depthbuffer, (RenderTextureFormat)render_rendertextureformat);

            render_tex.antiAliasing = System.Math.Max(1, render_antiAliasing != 0 ? render_antiAliasing : antiAl);

            render_tex.filterMode = (FilterMode)render_filtermodel;

            render_tex.wrapMode = (TextureWrapMode)render_wrapmode;



            // A pooled camera may still have a texture from earlier use; it is detached, released
            // and destroyed before the new one is assigned.
            if (cmr.targetTexture != null)

            {
                RenderTexture RT = cmr.targetTexture;

                cmr.targetTexture = null;

                RT.Release();

                GameObject.Destroy(RT);
            }



            cmr.targetTexture = render_tex;

            if (cmr.targetTexture == null)


            {
                Debug.LogError("Camera targetTexture is Null");
            }



            // The owner must have a UITexture; it shows the new texture.
            m_uiTexture = tex_owner.GetComponent<UITexture>();



            m_uiTexture.mainTexture = render_tex;

            // The holder child named by type becomes the parent of every model shown.
            parent = s_renderCamerHolder.Find(type);



            Light_ = s_renderCamerHolder.Find("Light");

            if (!RenderCamerHolder.m_camera.Contains(s_renderCamerHolder.gameObject))

            {
                RenderCamerHolder.m_camera.Add(s_renderCamerHolder.gameObject);
            }



            RenderCamerHolder.SetLight();

            m_uiTexture.uvRect = new Rect(uvRate / 2, 0, 1 - uvRate, 1); //改掉rect


            m_renderCamera = cmr;

            destory_renderCamerHolder = s_renderCamerHolder;



            //创建窗口自定义事件响应

            UIEventListener Listener = UIEventListener.Get(tex_owner);


            // A horizontal drag turns the current model about y by -0.3 degrees per unit: delta.x
            // 100 gives -30 degrees. The rotation is multiplied on the left, so it turns about the
            // parent's y axis.
            Listener.onDrag += delegate (GameObject go, Vector2 delta)

            {
                Transform t = FindModel(now_name);


                if (t != null)

                {
                    t.localRotation = Quaternion.Euler(0, -0.3f * delta.x, 0) * t.localRotation;
                }
            };



            Listener.onClick += delegate (GameObject go)
                {

                    // Only the handler stored under key is called; nothing happens if none is set.
                    if (onClick.ContainsKey(key))


                    {
                        onClick[key]();
                    }
                };

            // Layer allocation: the shared counter goes up and the first choice is start plus
            // counter. Any reserved layer at or above the choice moves it to that layer plus one.
            // With start 20 and counter 3 the first choice is 23; with layers [23, 25] it becomes
            // 24 and then 26, and 26 is reserved.
            RenderCamerHolder.now_layer++;



            now_layer = s_layer_start + RenderCamerHolder.now_layer;

            for (int i = 0; i < RenderCamerHolder.layers.Count; i++)

            {
                if (RenderCamerHolder.layers[i] >= now_layer)

                {
                    now_layer = RenderCamerHolder.layers[i] + 1;
                }
            }

            RenderCamerHolder.layers.Add(now_layer);
        }




        /// <summary>
        /// 设置RendertexutureParam
        /// </summary>

        /// <param name="antiAliasing">抗锯齿等级</param>

        /// <param name="rendertextureformat">图片格式</param>



        public void SetRenderTextureParam(int antiAliasing, int rendertextureformat, int depthbuffer, int wrapmode, int filtermodel)
        {
            // These values only matter if set before the first show, because the texture is built
            // once in TrueCreate.
            render_antiAliasing = antiAliasing;



            render_rendertextureformat = rendertextureformat;



            render_depthbuffer = depthbuffer;



            render_wrapmode = wrapmode;



            render_filtermodel = filtermodel;
        }

        public void SetCameraParam(int fieldOfView, int farClipPlane, int layer_start, int offset)
        {
            // Like the texture settings, these must be set before the first show to affect the
            // camera and the layer allocation.
            camera_fieldOfView = fieldOfView;



            camera_farClipPlane = farClipPlane;



            s_layer_start = layer_start;



            s_camera_offset = offset;
        }

        static public RenderTextureCreator create(GameObject owner, string type, int size = 1024, float texScale = 1.0f, int antiAl = 0, float uvRate = 0)

        {
            // Reuses a component already on owner; it only stores settings and builds nothing.
            // Calling it again changes settings, but TrueCreate still runs only once.
            if (owner == null)

            {
                return null;
            }



            RenderTextureCreator creator = owner.GetComponent<RenderTextureCreator>();


            if (creator == null)

            {
                creator = owner.AddComponent<RenderTextureCreator>();
            }



            creator.tex_owner = owner;

            creator.type = type;

            creator.size = size;

            creator.texScale = texScale;

            creator.antiAl = antiAl;

            creator.uvRate = uvRate;



            return creator;
        }



        public void SetOnClick(string eventName, System.Action del)

        {
            // Writes to the static dictionary, so the last caller wins across all instances.
            onClick[eventName] = del;
        }

        private void OnEnable()

        {
            // Finishes a show that arrived before enabling; both the pending model and its name
            // must be non-null.
            if (add_model != null && model_name != null && is_first_create)

            {
                TrueCreate();



                TrueShowModel(add_model, model_name, model_adjust, model_base_height);

                is_first_create = false;
            }



            have_enable = true;



            // On enables after the first creation, turns the holder back on and registers it again
            // before SetLight.
            if (destory_renderCamerHolder != null)

            {
                destory_renderCamerHolder.gameObject.SetActive(true);


                if (!RenderCamerHolder.m_camera.Contains(destory_renderCamerHolder.gameObject))

                {
                    RenderCamerHolder.m_camera.Add(destory_renderCamerHolder.gameObject);
                }

                RenderCamerHolder.SetLight();
            }
        }

        private void OnDisable()

        {
            // Turns off the holder and removes it from the shared list so SetLight does not count
            // it.
            if (destory_renderCamerHolder != null)

            {
                destory_renderCamerHolder.gameObject.SetActive(false);

                if (RenderCamerHolder.m_camera.Contains(destory_renderCamerHolder.gameObject))

                {
                    RenderCamerHolder.m_camera.Remove(destory_renderCamerHolder.gameObject);
                }



                RenderCamerHolder.SetLight();
            }
        }

        public void ReSetLayer(int layer)

        {
            // Changes only the models' layers; the camera and lights keep theirs.
            for (int i = 0; i < ModelGameObject.Count; i++)

            {
                if (ModelGameObject[i] != null)


                {
                    NGUITools.SetLayer(ModelGameObject[i], layer);
                }
            }
        }

        /// <summary>
        /// Runs again from OnDestroy; only the first run frees the layer, if the creator took one,
        /// and destroys the models shown.
        /// </summary>
        public void Release()

        {
            if (have_release)
            {
                return;
            }

            have_release = true;



            // The layer is only freed if creation finished.
            if (destory_renderCamerHolder != null)

            {
                RenderCamerHolder.now_layer--;



                RenderCamerHolder.layers.Remove(now_layer);



                DelModels();

                s_renderDict = new Dictionary<string, int>();



                ModelGameObject = new List<GameObject>();
            }



            // The camera goes back to the pool, so its texture is detached and destroyed here.
            if (m_renderCamera != null && m_renderCamera.targetTexture != null)

            {
                RenderTexture RT = m_renderCamera.targetTexture;

                m_renderCamera.targetTexture = null;

                RT.Release();

                GameObject.Destroy(RT);
            }

            //add:android加载规模大的时候记得释放内存
            if (destory_renderCamerHolder != null && MonoSingleton<GameObjectPool>.Singleton() != null)


            {
                // Gives the holder back to the pool if the pool still exists.
                MonoSingleton<GameObjectPool>.Singleton().Release(destory_renderCamerHolder.gameObject);
            }
        }

        private void OnDestroy()

        {
            Release();
        }
    }

}
