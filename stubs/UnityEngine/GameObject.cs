// Stand-in for Unity's GameObject (UnityEngine): components, activation messages, SendMessage and copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        private Transform m_Transform;
        private bool m_ActiveSelf = true;
        internal bool m_IsAsset;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.s_Objects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }

        public int layer { get; set; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        /// <summary>False for a prefab asset, which never runs.</summary>
        public bool activeInHierarchy
        {
            get
            {
                Transform p = m_Transform.parent;
                return m_ActiveSelf && !m_IsAsset && !m_Destroyed && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        /// <summary>Throws MissingReferenceException on a destroyed object, as Unity does.</summary>
        public void SetActive(bool value)
        {
            if (m_Destroyed)
            {
                throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            }
            bool before = activeInHierarchy;
            m_ActiveSelf = value;
            Propagate(before);
        }

        /// <summary>Runs Awake/OnEnable or OnDisable down the hierarchy when activeInHierarchy changed from before.</summary>
        internal void Propagate(bool before)
        {
            bool now = activeInHierarchy;
            if (now == before)
            {
                return;
            }
            foreach (Component c in m_Components.ToArray())
            {
                if (c is Behaviour)
                {
                    ((Behaviour)c).SetRunning(now);
                }
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf)
                {
                    child.gameObject.Propagate(before);
                }
            }
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is Behaviour && activeInHierarchy)
            {
                ((Behaviour)c).SetRunning(true);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return m_Components.Find(c => type.IsInstanceOfType(c));
        }

        /// <summary>The first component whose type is named type.</summary>
        public Component GetComponent(string type)
        {
            return m_Components.Find(c => c.GetType().Name == type);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        internal T[] GetComponents<T>()
        {
            return m_Components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
        }

        /// <summary>Depth first, this object first, on active objects only.</summary>
        public Component GetComponentInChildren(Type type)
        {
            Component[] found = GetComponentsInChildren(type, false);
            return found.Length > 0 ? found[0] : null;
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(type, includeInactive, found);
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
        }

        private void Collect(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(m_Components.FindAll(c => type.IsInstanceOfType(c)));
            foreach (Transform child in m_Transform.m_Children)
            {
                child.gameObject.Collect(type, includeInactive, found);
            }
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Component.SendMessageTo(c, methodName, value);
                }
            }
        }

        internal override void OnDestroyObject()
        {
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.gameObject.OnDestroyObject();
            }
            bool active = activeInHierarchy;
            foreach (Component c in m_Components.ToArray())
            {
                if (active && c is Behaviour)
                {
                    ((Behaviour)c).SetRunning(false);
                }
            }
            foreach (Component c in m_Components.ToArray())
            {
                if (!(c is Transform))
                {
                    c.OnDestroyObject();
                }
            }
            m_Transform.SetParentRaw(null);
            m_Transform.m_Destroyed = true;
            Engine.s_Objects.Remove(this);
            base.OnDestroyObject();
        }

        /// <summary>
        /// Copies the hierarchy below source with its components. Public fields are copied, as Unity
        /// serializes them; references into the copied hierarchy point at the copies.
        /// Awake and OnEnable run on the copies once all of them exist.
        /// </summary>
        internal static GameObject CopyTree(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyObjects(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.Propagate(false);
            return copy;
        }

        private static GameObject CopyObjects(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.m_ActiveSelf = source.m_ActiveSelf;
            copy.layer = source.layer;
            Transform t = copy.transform;
            t.SetParentRaw(parent);
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = t;
            foreach (Component c in source.m_Components)
            {
                if (!(c is Transform))
                {
                    Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    cc.m_GameObject = copy;
                    copy.m_Components.Add(cc);
                    map[c] = cc;
                }
            }
            foreach (Transform child in source.transform.m_Children)
            {
                CopyObjects(child.gameObject, t, map);
            }
            return copy;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only public, writable fields are carried over. Private fields marked
                    // SerializeField, which Unity's copy keeps, here keep whatever the new
                    // component's field initializers gave them.
                    if (f.IsPublic && !f.IsInitOnly)
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (!ReferenceEquals(o, null) && map.ContainsKey(o))
            {
                return map[o];
            }
            IList list = value as IList;
            // Arrays are not rebuilt, so the copy and the source share one array, whose entries
            // still point into the source hierarchy. Unity gives the copy its own array with those
            // references remapped.
            if (list != null && !value.GetType().IsArray && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Any other object, such as an instance of a plain serializable class, is shared by
            // reference between source and copy. Unity serializes such fields by value, so each
            // copy gets its own instance.
            return value;
        }
    }
}
