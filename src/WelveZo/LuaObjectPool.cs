/*
 * Maps integer handles to Unity GameObjects for Lua. Handle h is slot h-1 of a growable list of
 * ObjHolder entries, and freed slots are queued and reused first-in, first-out. Each holder keeps
 * its GameObject, a cached Transform, its registered components and the handles of its pool
 * children, so freeing a handle also frees every handle registered under it. A component handle
 * encodes its owner as the object handle times 10000 plus a per-holder counter, which lets
 * component lookups find the holder by division. Entries are only released by DestroyGameObject,
 * CleanPool or Clear, and all access goes through the lazily built singleton.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace WelveZo
{
	/**lua存储Unity托管对象的池子抽象
	*
	*池子里的对象要手动回收
	*
	*/
	public class LuaObjectPool
	{
		/// <summary>
		/// One pool entry, made only through create. After destroy every field is cleared, so a
		/// leftover reference to the holder resolves nothing.
		/// </summary>
		public class ObjHolder
		{
			private ObjHolder(LuaObjectPool pool)
			{
				m_Pool = pool;
			}

			public static ObjHolder create(LuaObjectPool pool)
			{
				return new ObjHolder(pool);
			}

			public static void destroy(ObjHolder holder)
			{
				holder.destroy();
			}

			private void destroy()
			{
				// Frees each child handle without detaching it from this holder, because this loop
				// is reading m_Childs. The recursion releases grandchildren the same way, and only
				// handles are freed, not GameObjects.
				for(int i = 0; i != m_Childs.Count; i++)
				{
					m_Pool.removeObjRef(m_Childs[i], false);
				}
				m_Components.Clear();
				m_Childs.Clear();
				obj = null;
				m_Tran = null;
				m_Pool = null;
			}
			

			
			public Transform tran
			{
				get
				{
					// The Transform is read from obj once and reused on later calls.
					if (m_Tran == null)
					{
						m_Tran = obj.transform;
					}
					return m_Tran;
				}
			}
			
			internal void addChild(int handle)
			{
				m_Childs.Add(handle);
			}
			
			internal void removeChild(int handle)
			{
				m_Childs.Remove(handle);
			}
			
			public static int comHandleToObjHandle(int comHandle)
			{
				// Reverses AddComponent's encoding: component handle 30001 divided by 10000 gives
				// object handle 3.
				return comHandle / S_ComponentHandleStart;
			}

			public int AddComponent(Component com)
			{
				// The post-increment gives 0 to the first component, so object handle 3 hands out
				// 30000, then 30001, and so on. comHandleToObjHandle recovers 3 only while the
				// counter stays below 10000.
				int comHandle = componentCount++ + S_ComponentHandleStart * handle;
				m_Components.Add(comHandle, com);
				return comHandle;
			}

			public int GetComponent(Type t)
			{
				// Finds the component on the GameObject first, then searches the registered
				// components by instance. A registered component keeps its handle, and only an
				// unregistered one gets a new one.
				Component com = obj.GetComponent(t);
				if (com == null)
				{
					return ToLuaAccelerator.NULL;
				}
				foreach (KeyValuePair<int, Component> pair in m_Components)
				{
					if (pair.Value == com)
					{
						return pair.Key;
					}
				}
				return AddComponent(com);
			}

			public Component GetComponent(int comHandle)
			{
				// The dictionary indexer throws KeyNotFoundException for a handle never registered
				// here or already removed.
				return m_Components[comHandle];
			}

			
			internal void RemoveComponent(int comHandle)
			{
				if (m_Components.ContainsKey(comHandle))
				{
					m_Components.Remove(comHandle);
				}
			}

			private Transform m_Tran ;
			internal int handle;
			internal GameObject obj;
			/// <summary>
			/// Only ever grows, and RemoveComponent does not lower it, so a holder never reuses a
			/// component handle.
			/// </summary>
			private int componentCount;
			private Dictionary<int, Component> m_Components = new Dictionary<int, Component>();
			private List<int> m_Childs = new List<int>();
			/// <summary>
			/// NULL means no pool parent. SetParent and removeObjRef read this field to find the
			/// child list to edit.
			/// </summary>
			internal int parent = ToLuaAccelerator.NULL;
			internal LuaObjectPool m_Pool;
		};
		
        public void CleanPool()
        {
            // Unity's overloaded equality makes a destroyed GameObject compare equal to null, so
            // this sweep frees handles whose object was destroyed elsewhere. Freeing one also
            // frees its registered children, which is why each slot is read and checked again on
            // every pass.
            for (int j = 0; j != m_Pool.size; j++)
            {
				ObjHolder holder = m_Pool[j];
				if (holder != null)
                {
                    if (holder.obj == null)
                    {
                        DestroyGameObject(holder.handle);
                    }
                }
            }     
        }

        public void LogAllObject()
        {
            for (int j = 0; j != m_Pool.size; j++)
            {
				ObjHolder holder = m_Pool[j];
				if (holder != null)
				{
	                if (holder.obj != null)
	                {
	                    // Logs objects that are enabled themselves but hidden by an inactive
	                    // ancestor, passing the object as the log's context.
	                    if ( holder.obj.activeInHierarchy == false &&  holder.obj.activeSelf== true)
	                    {
	                        UnityEngine.Debug.Log(holder.obj.name, holder.obj);
	                    }
	                }
				}
            }     
        }

		//全部清空此单例
		public void Clear()
		{
			// Holders are detached from the pool rather than destroyed. Nulling the singleton
			// makes the next singleton() call build an empty pool, where handles start again at 1.
			for(int i = 0; i != m_Pool.size; i++)
			{
				ObjHolder holder = m_Pool[i];
				if (holder != null)
				{
					holder.m_Pool = null;
				}
			}
			m_Pool.Clear();
			m_FreeIndex.Clear();
			p_Singleton = null;
		}

		private static LuaObjectPool p_Singleton;
		public static LuaObjectPool singleton()
		{
			if (p_Singleton == null)
			{
				p_Singleton = new LuaObjectPool();
			}
			return p_Singleton;
		}

		public int poolSize
		{
			get
			{
				return m_Pool.size;
			}
		}	
		
		public int freeSize
		{
			get
			{
				return m_FreeIndex.Count;
			}
		}

		private static readonly int S_ComponentHandleStart = 10000;



        public int FindOrAddGameObjectHandle(GameObject obj)
        {
            // A linear scan over all slots. Unlike NewGameObject, it returns the existing handle
            // when obj is already pooled, and only otherwise registers it with no parent.
            for (int j = 0; j != m_Pool.size; j++)
            {
				ObjHolder holder = m_Pool[j];
				if (holder != null)
				{
	                if (holder.obj == obj)
	                {
	                    return holder.handle;
	                }
				}
            }
            //没有找到从，则加入池子
            return addToPool(obj, ToLuaAccelerator.NULL);
        }

		public int GetGameObjectHandle(GameObject obj, int parent)
		{
			// Always registers obj again, so repeated lookups of one GameObject yield different
			// handles, and each must be released on its own.
			return NewGameObject( obj , parent);
		}
		
		public int NewGameObject(GameObject obj, int parent = ToLuaAccelerator.NULL)
		{
			return addToPool(obj, parent);
		}
		
		
		public int ForceNewGameObject(GameObject obj, int parent = ToLuaAccelerator.NULL)
		{
			return addToPool(obj, parent);
		}
		

		

		
		//不检查是否合法，有可能是空
		public GameObject GetGameObject(int handle)
		{
			// Handles are 1-based, so handle 1 is slot 0. A freed slot holds null, which logs an
			// error and returns null.
			ObjHolder holder = m_Pool[handle-1];
			if (holder != null)
			{
				return holder.obj;
			}
			else
			{
				ToLuaAccelerator.LogError("LuaObjectPool::GetGameObject get NULL!obj handle=" + handle);
				return null;
			}
		}
		
		public int GetGameObjectHandle(int handle)
		{
			ObjHolder holder = m_Pool[handle-1];
			if (holder != null)
			{
				return holder.handle;
			}
			else
			{
				ToLuaAccelerator.LogError("LuaObjectPool::GetGameObject get NULL!obj handle=" + handle);
				return ToLuaAccelerator.NULL;
			}
		}
		
		public Transform GetTransform(int handle)
		{			
			ObjHolder holder = m_Pool[handle-1];
			if (holder != null)
			{
				return holder.tran;
			}
			else
			{
				ToLuaAccelerator.LogError("LuaObjectPool::GetTransform get NULL!obj handle=" + handle);
				return null;	
			}
		}
		
		public bool DestroyGameObject(int handle)
		{
			// Detaches the handle from its pool parent's child list, then frees it and its
			// registered children. The GameObject itself is not destroyed here.
			return removeObjRef(handle, true);
		}

		
		public void SetParent(int handle, int parent)
		{
			ObjHolder holder = m_Pool[handle-1];
			// Moves the handle from the old parent's child list to the new parent's. Both parents,
			// when not NULL, must be live slots.
			if (holder.parent != ToLuaAccelerator.NULL)
			{
				ObjHolder pholder = m_Pool[holder.parent - 1];
				pholder.removeChild(handle);
			}
			if (parent != ToLuaAccelerator.NULL)
			{
				ObjHolder pholder = m_Pool[parent - 1];
				pholder.addChild(handle);
			}
			holder.parent = parent;
		}
		
		public int AddComponent(int handle, Component com)
		{
			ObjHolder holder = m_Pool[handle-1];
			return holder.AddComponent(com);
		}
		
		public int GetComponent(int handle, Type t)
		{
			ObjHolder holder = m_Pool[handle-1];
			return holder.GetComponent(t);
		}
		
		public Component GetComponent(int comHandle)
		{
			int handle = ObjHolder.comHandleToObjHandle(comHandle);
			ObjHolder holder = m_Pool[handle-1];
			
			return holder.GetComponent(comHandle); 
		}
		
		public void DestroyComponent(int comHandle)
		{
			int handle = ObjHolder.comHandleToObjHandle(comHandle);
			ObjHolder holder = m_Pool[handle - 1];
			holder.RemoveComponent(comHandle);
		}

		
		/// <summary>
		/// detachParent is false when a parent frees its own children, so the parent does not edit
		/// the list it is iterating over.
		/// </summary>
		private bool removeObjRef(int handle, bool detachParent)
		{
			ObjHolder holder = m_Pool[handle-1];
			if (holder != null)
			{
				if(detachParent &&  holder.parent != ToLuaAccelerator.NULL)
				{
					ObjHolder pholder = m_Pool[holder.parent - 1];
					if (pholder != null)
					{
						pholder.removeChild(handle);	
					}
				}
				
				ObjHolder.destroy(holder);//析构holder
				// The slot is nulled and queued for reuse, so a handle kept after this may later
				// resolve to a different object.
				m_Pool[handle-1] =  null;
				m_FreeIndex.Enqueue(handle-1);		
				return true;
			}
			else
			{
				ToLuaAccelerator.LogError("LuaObjectPool::DestroyGameObject get NULL!obj handle=" + handle);
				return false;
			}
		}
		
		private int addToPool(GameObject obj, int parent)
		{
			ObjHolder holder = ObjHolder.create(this);
			holder.obj = obj;
			
			if (m_FreeIndex.Count != 0)
			{
				// Freed slots are reused first: if slot 4 was freed, the next object gets handle
				// 5.
				int index = m_FreeIndex.Dequeue();//从FreeIndex中取出来，重新射进池子
				m_Pool[index] = holder;
				holder.handle = index+1;				
			}

			else//把自身推进来
			{
				m_Pool.Add(holder);
                // After Add, size equals the new slot index plus one, so the first object in an
                // empty pool gets handle 1.
                holder.handle = m_Pool.size;
			}	

			if (parent != ToLuaAccelerator.NULL)
			{
				holder.parent = parent;
				// Records the child on the parent's holder, so freeing the parent also frees this
				// handle.
				m_Pool[parent-1].addChild(holder.handle);				
			}
            return holder.handle;
		}
		
		private BetterList<ObjHolder> m_Pool = new BetterList<ObjHolder>();
		private Queue<int>  m_FreeIndex = new Queue<int>();
	}
}
