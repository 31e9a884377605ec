/*
 * Exposes GameObject and Transform operations to Lua through integer handles. Each static method
 * resolves a handle through the LuaObjectPool singleton, works on the Unity object, and returns
 * any new object or component as a pool handle. Creation, cloning and lookup register GameObjects
 * through NewGameObject or GetGameObjectHandle, which hand out a fresh handle on every call,
 * sometimes with a pool parent so that freeing the parent frees the child handle too.
 * NewWithNameParent, InstantiateByParent, SetParent, Find and GetChild record such a pool parent,
 * while SetBrother, InstantiateByBrother and DetachChildren change the Unity hierarchy without
 * touching the pool's records. Component calls take a zero-based index into s_ComponentTypes and
 * return component handles from the pool.
 */
using System;
using UnityEngine;
using CALNORIX;

namespace WelveZo
{
	// 托管对象、句柄对象
	public class GameObjectToLua
	{        
        /// <summary>
        /// Creates an empty GameObject at the scene root and registers it with no pool parent.
        /// </summary>
        public static int New()
        {
            GameObject obj = new GameObject();
            return LuaObjectPool.singleton().NewGameObject(obj, ToLuaAccelerator.NULL);
        }

        public static string GetName(int handle)
        {
            GameObject obj = LuaObjectPool.singleton().GetGameObject(handle);
            return obj.name;
        }
        public static void SetName(int handle, string name)
        {
            GameObject obj = LuaObjectPool.singleton().GetGameObject(handle);
            obj.name = name;
        }

        public static int NewWithNameParent(string name, int parent)
        {
            GameObject obj = new GameObject(name);
            int handle = LuaObjectPool.singleton().NewGameObject(obj, parent);
            // With NULL the object stays at the scene root. Otherwise it is parented and its local
            // pose reset, so the pool's parent record and the Unity parent agree.
            if (parent != ToLuaAccelerator.NULL)
            {
                Transform ptran = LuaObjectPool.singleton().GetTransform(parent);
                Transform newTran = obj.transform;
                newTran.parent = ptran;
                newTran.localPosition = Vector3.zero;  //保证复制出的在parent的中心
                newTran.localRotation = Quaternion.identity;
                newTran.localScale = Vector3.one;
            }

            return handle;
        }

        public static int Instantiate(int handle)
        {
            GameObject obj = LuaObjectPool.singleton().GetGameObject(handle);
            // Instantiate appends "(Clone)" to the copy's name, so the source name is restored
            // below. The copy sits at the scene root with no pool parent.
            GameObject newObj = GameObject.Instantiate(obj);
            newObj.name = obj.name;
            return LuaObjectPool.singleton().NewGameObject(newObj, ToLuaAccelerator.NULL);
        }
        public static int InstantiateByParent(int handle, int parent)
        {
            GameObject obj = LuaObjectPool.singleton().GetGameObject(handle);
            GameObject newObj = GameObject.Instantiate(obj);
            // Unlike NewWithNameParent there is no NULL check here, so parent must be a live
            // handle. The clone is recorded as the parent's pool child before its Transform is
            // reparented.
            int outHandle = LuaObjectPool.singleton().NewGameObject(newObj, parent);

            Transform ptran = LuaObjectPool.singleton().GetTransform(parent);
            Transform newTran = newObj.transform;
            newObj.name = obj.name;
            newTran.parent = ptran;
            newTran.localPosition = Vector3.zero;  //保证复制出的在parent的中心
            newTran.localRotation = Quaternion.identity;
            newTran.localScale = Vector3.one;
            return outHandle;
        }

        public static void Reset(int handle)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            tran.localPosition = Vector3.zero;  //保证复制出的在parent的中心
            tran.localRotation = Quaternion.identity;
            tran.localScale = Vector3.one;
        }

        public static int InstantiateByBrother(int handle, int brother)
        {
            GameObject obj = LuaObjectPool.singleton().GetGameObject(handle);
            GameObject newObj = GameObject.Instantiate(obj);           
            // The clone gets no pool parent even though it is placed under the brother's Unity
            // parent, so freeing that parent's handle does not free this one.
            int outHandle = LuaObjectPool.singleton().NewGameObject(newObj, ToLuaAccelerator.NULL);

            Transform brotherTran = LuaObjectPool.singleton().GetTransform(brother);
            Transform newTran = newObj.transform;
            newObj.name = obj.name;
            newTran.parent = brotherTran.parent;
            // Copying the brother's local pose makes clone and brother coincide. The sibling index
            // is left as Unity assigns it.
            newTran.localPosition = brotherTran.localPosition;  //保证复制出的在brother同等的地方
            newTran.localRotation = brotherTran.localRotation;
            newTran.localScale = brotherTran.localScale;
            return outHandle;
        }

        public static void SetParent(int handle, int parent)
        {
            GameObject obj = LuaObjectPool.singleton().GetGameObject(handle);
            Transform pTran = null;
            if (parent != ToLuaAccelerator.NULL)
            {
                pTran = LuaObjectPool.singleton().GetTransform(parent);
            }
            //某些场合设置parent的时候，obj是自适应父节点，所以直接设置transform会更快
            Transform tran = obj.transform;
            // Assigning Transform.parent keeps the world pose, and a null parent moves the object
            // to the scene root. The pool record is then moved to match, so later frees follow the
            // new parent.
            tran.parent = pTran;
            LuaObjectPool.singleton().SetParent(handle, parent);
        }

        /// <summary>
        /// Every transform under obj, itself included, takes the layer of parent (NULL keeps the
        /// layers), and obj's local pose is then reset; the hierarchy is not changed.
        /// </summary>
        public static void ChangeLayer(int handle, int parent)
        {
            GameObject obj = LuaObjectPool.singleton().GetGameObject(handle);
            Transform pTran = null;
            if (parent != ToLuaAccelerator.NULL)
            {
                pTran = LuaObjectPool.singleton().GetTransform(parent);
            }
            //修改图层
            Transform[] allobj = obj.GetComponentsInChildren<Transform>();//得到所有子对象
            
            // The pTran test in the loop condition makes a NULL parent skip the layer copy. The
            // parameterless GetComponentsInChildren returns only active objects, so inactive
            // descendants keep their layer.
            for (int i = 0; pTran != null && i < allobj.Length; i++)
            {
                allobj[i].gameObject.layer = pTran.gameObject.layer;
            }
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
        }

        public static void SetBrother(int handle, int brother)
        {
            GameObject obj = LuaObjectPool.singleton().GetGameObject(handle);
            Transform pTran = null;
            if (brother != ToLuaAccelerator.NULL)
            {
                pTran = LuaObjectPool.singleton().GetTransform(brother);
            }
            Transform tran = obj.transform;
            // Moves obj under the brother's Unity parent, keeping its world pose. brother must be
            // a live handle, and the pool's parent record for obj is not changed.
            tran.parent = pTran.parent;
        }

        public static int Find(int handle, string childStr)
        {
            GameObject obj = LuaObjectPool.singleton().GetGameObject(handle);
            // Transform.Find matches a direct child name or a slash-separated path below this
            // object, and returns null when nothing matches.
            Transform tran = obj.transform.Find(childStr);
            if (tran == null)
            {
                return ToLuaAccelerator.NULL;
            }
            // The found object is registered again as a pool child of handle, giving a new handle
            // on each call, even when the path reaches several levels down.
            return LuaObjectPool.singleton().GetGameObjectHandle(tran.gameObject, handle);
        }

        public static int Destroy(int handle)
        {
            GameObject obj = LuaObjectPool.singleton().GetGameObject(handle);
            if (obj != null)
            {
                // Unity defers the destruction to the end of the frame and removes the object's
                // Unity children with it. The pool call then frees this handle and the handles
                // registered under it.
                GameObject.Destroy(obj);
            }
		    bool bSucc = LuaObjectPool.singleton().DestroyGameObject(handle);
		    return ToLuaAccelerator.boolToInt(bSucc);
	    }
        public static int DestroyObjHandle(int handle)
        {
            GameObject obj = LuaObjectPool.singleton().GetGameObject(handle);
		    // Frees only the handle and its registered child handles. The GameObject stays in the
		    // scene.
		    bool bSucc = LuaObjectPool.singleton().DestroyGameObject(handle);
		    return ToLuaAccelerator.boolToInt(bSucc);
	    }

        public static void SetLocalPosition(int handle, Vector3 pos)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            tran.localPosition = pos;
        }

        public static void SetLocalScale(int handle, Vector3 scale)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            tran.localScale = scale;
        }

        public static Vector3 GetLocalScale(int handle)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            return tran.localScale;
        }

        public static void SetLocalRotation(int handle, Vector3 rotation)
        {            
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            // rotation holds Euler angles in degrees, which Quaternion.Euler converts.
            tran.localRotation = Quaternion.Euler(rotation);
        }

        /// <summary>
        /// Returns the local position as three out values rather than as a Vector3.
        /// </summary>
        public static void GetLocalPosition(int handle, out float x, out float y, out float z)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            Vector3 pos = tran.localPosition;
            x = pos.x;
            y = pos.y;
            z = pos.z;
        }

        public static void SetPosition(int handle, Vector3 pos)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            tran.position = pos;
        }

        public static void GetPosition(int handle, out float x, out float y, out float z)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            Vector3 pos = tran.position;
            x = pos.x;
            y = pos.y;
            z = pos.z;
        }


        public static void SetLocalEulerAngles(int handle, Vector3 angle)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            tran.localEulerAngles = angle;
        }

        public static Vector3 GetLocalEulerAngles(int handle)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            return tran.localEulerAngles;
        }

        public static Vector3 GetForward(int handle)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            return tran.forward;
        }

        public static void SetForward(int handle, Vector3 forward)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            tran.forward = forward;
        }

        public static void SetUp(int handle, Vector3 up)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            tran.up = up;
        }

        public static Vector3 InverseTransformDirection(int handle, Vector3 dir)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            // The direction conversions use rotation only. The point conversions below also apply
            // position and scale.
            return tran.InverseTransformDirection(dir);
        }

        public static Vector3 TransformDirection(int handle, Vector3 dir)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            return tran.TransformDirection(dir);
        }

        public static Vector3 TransformPoint(int handle, Vector3 pos)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            return tran.TransformPoint(pos);
        }

        public static Vector3 InverseTransformPoint(int handle, Vector3 pos)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            return tran.InverseTransformPoint(pos);
        }


        /// <summary>
        /// comTypeId values from Lua are zero-based indices into this array, so inserting or
        /// reordering entries shifts existing ids and only appending keeps them. The trailing
        /// markers count entries from one: UISlider, marked 20, has id 19. UIGrid sits at both id 3
        /// and id 9, so either id resolves to the same type.
        /// </summary>
        private static Type[] s_ComponentTypes = new Type[] 
        {
             typeof(UIPanel),
             typeof(UISprite),
             typeof(UILabel),     
             typeof(UIGrid),
             typeof(UIInput),
             typeof(UITexture),
             typeof(UIScrollView),
             typeof(UIToggle),
             typeof(Localization), 
             typeof(UIGrid),
             typeof(WrapGrid),
             typeof(LuaViewBehaviour),
             typeof(LuaUIEventFuncs),
             typeof(BoxCollider),
             typeof(UICenterOnChild),
             typeof(SpringPanel),
             typeof(UIDragScrollView),
             typeof(TweenAlpha),
             typeof(TweenPosition),
             typeof(UISlider),        //20
             typeof(UnityEngine.AI.NavMeshAgent),
             typeof(Animator),
             typeof(RoleCombine),
             typeof(DataHolder),
             typeof(ActorObject),
             typeof(NGUIFollowTarget),
             typeof(MaterialProperty),
             typeof(SkinnedMeshRenderer),
             typeof(MeshRenderer),
             typeof(UIEffectTool),   //30
             typeof(IconRender),
             typeof(Renderer),
             typeof(TransformByTarget),
             typeof(TweenRotation),
             typeof(RenderTextureCreator),
             typeof(UITable),
             typeof(TweenScale),
             typeof(SpriteAnimTool),
             typeof(UIEffectPanel),
             typeof(Nirvana.EffectControl),  //40
             typeof(UIEmotionLabel),
             typeof(WidgetsClean),
             typeof(CutsceneHandle),
             typeof(CinemaDirector.Cutscene),
             typeof(UIDownUpView),
             typeof(UIWidget),
             typeof(CurverMove),
             typeof(Nirvana.AudioRecorder),
             typeof(Nirvana.UINameBind),
             typeof(SelectImage),  //50
             typeof(Skybox),
             typeof(Camera),
             typeof(TransformLocker),
             typeof(EffectAttacher),
             typeof(CameraMove),

        };


        
		private static Type getType(int typeIndex)
		{
			// An id outside the array throws IndexOutOfRangeException.
			return s_ComponentTypes[typeIndex];
		}

        public static int AddComponnent(int handle, int comTypeId)
        {
            Type t = getType(comTypeId);
            GameObject go = LuaObjectPool.singleton().GetGameObject(handle);   
            // Attaches a new instance even when the object already has one of that type, and
            // registers it under a new component handle.
            Component com = go.AddComponent(t);
            return LuaObjectPool.singleton().AddComponent(handle, com);
        }


        public static int GetComponent(int handle, int comTypeId)
        {
            // Performs the same lookup as TryGetComponent. The only difference is the error log,
            // and the NULL result is still returned.
            int comHandle = TryGetComponent(handle, comTypeId);
            if (comHandle == ToLuaAccelerator.NULL)
            {
                GameObject go = LuaObjectPool.singleton().GetGameObject(handle);   
                ToLuaAccelerator.LogError("GameObjectToLua::GetComponent error!there are no com Type=" +  s_ComponentTypes[comTypeId].ToString() + " in obj=" + go.name);
            }
            return comHandle;
        }
        public static int AddComponnentByType(int handle, Type type)
        {
            GameObject go = LuaObjectPool.singleton().GetGameObject(handle);
            Component com = go.AddComponent(type);
            return LuaObjectPool.singleton().AddComponent(handle, com);
        }


        public static int GetComponentByName(int handle, string comName)
        {
            int comHandle = TryGetComponentByName(handle, comName);
            if (comHandle == ToLuaAccelerator.NULL)
            {
                GameObject go = LuaObjectPool.singleton().GetGameObject(handle);               
                ToLuaAccelerator.LogError("GameObjectToLua::GetComponentByName error!there are no com Type=" + comName + " in obj=" + go.name);
            }
            return comHandle;
        }    

        public static int TryGetComponentByName(int handle, string comName)
        {
            GameObject go = LuaObjectPool.singleton().GetGameObject(handle);  
            // GetComponent(string) matches a component by its type name. The pool lookup then
            // searches again by the found component's runtime type and reuses an existing handle
            // for it.
            Component com = go.GetComponent(comName);
           
            if (com == null)
            {
                return ToLuaAccelerator.NULL;
            }
            return LuaObjectPool.singleton().GetComponent(handle, com.GetType());
        }        

        public static int FindChildByComponent(int handle, int comTypeId)
        {
            Type t = s_ComponentTypes[comTypeId];
            GameObject go = LuaObjectPool.singleton().GetGameObject(handle);   
            // GetComponentInChildren checks the object itself before its descendants and skips
            // inactive ones. The owner of the match gets a fresh handle with no pool parent.
            Component com = go.GetComponentInChildren(t);

            if (com == null)
            {
                return ToLuaAccelerator.NULL;
            }
            return LuaObjectPool.singleton().GetGameObjectHandle(com.gameObject, ToLuaAccelerator.NULL);
        }  


        /// <summary>
        /// A component already registered on the holder keeps its handle; a new one is registered
        /// under a new component handle.
        /// </summary>
        public static int TryGetComponent(int handle, int comTypeId)
        {
            Type t = s_ComponentTypes[comTypeId];
            GameObject go = LuaObjectPool.singleton().GetGameObject(handle);
            Component com = go.GetComponent(t);
            if (com == null)
            {
                return ToLuaAccelerator.NULL;
            }
            return LuaObjectPool.singleton().GetComponent(handle, t);
        }


        public static int GetAndAddComponent(int handle, int comTypeId)
        {
            int comHandle;
            Type t = s_ComponentTypes[comTypeId];
            GameObject go = LuaObjectPool.singleton().GetGameObject(handle);
            Component com = go.GetComponent(t);
            //如果获取组件失败，就通过加载的方式
            if (com == null)
            {
                // Only a newly added component goes through AddComponent. An existing one reuses
                // its registered handle, or is registered once if it had none.
                com = go.AddComponent(t);
                comHandle = LuaObjectPool.singleton().AddComponent(handle, com);
            }
            else
            {
                comHandle = LuaObjectPool.singleton().GetComponent(handle, t);
            }                                 
            return comHandle;
        }


        public static void DetachChildren(int handle)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);          
            // Children move to the scene root. The pool's child records for this handle are not
            // changed.
            tran.DetachChildren();
        }


        public static void CleanChildren(int handle)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);   
            // Destroy is deferred to the end of the frame, so childCount stays the same during the
            // loop and every child is visited. The children's pool handles remain until they are
            // freed or CleanPool sweeps them.
            for (int i = 0; i != tran.childCount; i++)
            {
                GameObject.Destroy(tran.GetChild(i).gameObject);
            }
        }

        public static int GetChildCount(int handle)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            return tran.childCount;
        }

        public static void RemoveAllChild(int handle)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            // Same effect as CleanChildren.
            for (int i = 0; i< tran.childCount; i++)
            {
                GameObject.Destroy(tran.GetChild(i).gameObject);       
            }
        }


        public static void GetBoxSize(int handle, out float x, out float y)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            // Reads the first BoxCollider on this object or an active descendant. Its size is in
            // the collider's local units, and 0,0 is returned when there is none.
            BoxCollider[] boxes =tran.GetComponentsInChildren<BoxCollider>();
            if (boxes.Length > 0)
            {
                x = boxes[0].size.x;
                y = boxes[0].size.y;
            }
            else
            {
                x = 0;
                y = 0;
            }
        }

        public static int GetPanelInParent(int handle)
        {
            // Starting at 1 makes the result the largest UIPanel depth on this object and its
            // active ancestors, but never below 1. Depths 0 and 5 give 5, a single depth of -2
            // gives 1, and no panel gives 1.
            int depth = 1;
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            UIPanel[] panels =tran.GetComponentsInParent<UIPanel>();
            for (int i  = 0; i < panels.Length; i++)
            {
                if (panels[i].depth > depth)
                {
                    depth = panels[i].depth;
                }
            }
            return depth;
        }

        public static int[] GetComponentInChildren(int handle, int type, int includeInactive)
        {
            GameObject go = LuaObjectPool.singleton().GetGameObject(handle);
            Type t = getType(type);
            bool bInclude = ToLuaAccelerator.intToBool(includeInactive);
            // Searches this object and its descendants, and includeInactive decides whether
            // inactive ones count.
            Component[] comArray = go.GetComponentsInChildren(t, bInclude);

            if (comArray == null || comArray.Length == 0)
            {
                // Returns null rather than an empty array when nothing matches.
                return null;
            }

            int[] handleArray = new int[comArray.Length ];
            for (int i = 0; i != comArray.Length; i++)
            {
                // Every match, even one on a descendant, is registered under this handle's holder,
                // with a new handle per call. For handle 2 with a fresh holder, three matches give
                // 20000, 20001 and 20002.
                handleArray[i] = LuaObjectPool.singleton().AddComponent(handle, comArray[i]);
            }

            return handleArray;
        }

        public static int[] GetComponentInChildren(int handle, int type)
        {
            // Inactive objects are excluded.
            return GetComponentInChildren(handle, type, ToLuaAccelerator.boolToInt(false));
        }

        public static int GetChild(int handle, int index)
        {
            Transform tran = LuaObjectPool.singleton().GetTransform(handle);
            Transform child = tran.GetChild(index);
            // The child gets a new handle, recorded as a pool child of handle.
            return LuaObjectPool.singleton().GetGameObjectHandle(child.gameObject, handle);
        }

        public static void SetActive(int handle, int active)
        {
            GameObject obj = LuaObjectPool.singleton().GetGameObject(handle);
             obj.SetActive(ToLuaAccelerator.intToBool(active));
        }

        public static int GetActive(int handle)
        {
            GameObject obj = LuaObjectPool.singleton().GetGameObject(handle);
             // Reports activeSelf, so an object under an inactive parent still reads as active.
             return ToLuaAccelerator.boolToInt(obj.activeSelf);
        }

        public static GameObject GetGameObject(int handle)
        {
            return LuaObjectPool.singleton().GetGameObject(handle);
        }

        public static void DontDestroyOnLoad(int handle)
        {
            GameObject obj = LuaObjectPool.singleton().GetGameObject(handle);
            MonoSingleton<ResidentObjectManager>.Singleton().ResidentObject(obj); 
        }



		/// <summary>
		/// The vector that the two getters below return and the two setters set.
		/// </summary>
		static Vector3 s_LocalPosition = new Vector3(1.2f,1.5f,2.6f);



		public static Vector3 GetVector3LocalPosition()
		{
			return s_LocalPosition;
		}

		public static void GetInt3LocalPosition(out float x,out float y,out float z)
		{
			x=s_LocalPosition.x;
			y=s_LocalPosition.y;
			z=s_LocalPosition.z;
		}

		public static void setVector3LocalPosition(Vector3 pos)
		{
			s_LocalPosition = pos;
		}

		public static void setInt3LocalPosition(float x,float y,float z)
		{
			s_LocalPosition = new Vector3(x, y, z);
		}

        public static int[] FindChildsByComponent(int handle, int comTypeId, int includeInactive)
        {
            Type t = s_ComponentTypes[comTypeId];
            GameObject go = LuaObjectPool.singleton().GetGameObject(handle);   
            bool bInclude = ToLuaAccelerator.intToBool(includeInactive);
            Component[] comArray = go.GetComponentsInChildren(t, bInclude);
            if (comArray == null  || comArray.Length == 0)
            {
                // Returns null rather than an empty array when nothing matches.
                return null;
            }


            int[] handleArray = new int[comArray.Length ];
            for (int i = 0; i != comArray.Length; i++)
            {
                // The handles are for the GameObjects that own the matches and have no pool
                // parent. An object with two matching components appears twice, with two different
                // handles.
                handleArray[i] = LuaObjectPool.singleton().GetGameObjectHandle(comArray[i].gameObject, ToLuaAccelerator.NULL);
            }

            return handleArray;
        }

        public static void SetGameObjectsActive(GameObject[] objs, int active)
        {
            if (objs != null)
            {
                bool bActive = ToLuaAccelerator.intToBool(active);
                foreach (GameObject obj in objs)
                {
                    // Unity's null check also skips entries whose object has been destroyed.
                    if (obj != null)
                    {
                        obj.SetActive(bActive);
                    }
                }
            }
        }


    }
}
