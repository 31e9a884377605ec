using System.Collections.Generic;
using UnityEngine;
using Nirvana;

namespace CALNORIX
{
    /// <summary>
    /// Reuses instances of prefabs. Get gives a released instance of the asset, else a new copy of
    /// the prefab that Resources.Load finds under the asset's name; Release deactivates an instance
    /// for reuse (an object that came from elsewhere is destroyed).
    /// </summary>
    public class GameObjectPool : MonoBehaviour
    {
        private Dictionary<GameObject, AssetID> m_Instances = new Dictionary<GameObject, AssetID>();
        private List<GameObject> m_Released = new List<GameObject>();

        public GameObject Get(AssetID assetId)
        {
            m_Released.RemoveAll(o => o == null);
            GameObject obj = m_Released.Find(o => m_Instances[o].Equals(assetId));
            if (obj != null)
            {
                m_Released.Remove(obj);
                obj.SetActive(true);
                return obj;
            }
            GameObject prefab = Resources.Load<GameObject>(assetId.AssetName);
            if (prefab == null)
            {
                Debug.LogError("GameObjectPool: no prefab " + assetId.AssetName);
                return null;
            }
            obj = GameObject.Instantiate(prefab);
            m_Instances[obj] = assetId;
            return obj;
        }

        public void Release(GameObject obj)
        {
            if (!m_Instances.ContainsKey(obj))
            {
                GameObject.Destroy(obj);
                return;
            }
            obj.SetActive(false);
            if (!m_Released.Contains(obj))
            {
                m_Released.Add(obj);
            }
        }
    }
}
