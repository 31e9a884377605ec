using System.Collections.Generic;
using UnityEngine;

namespace CALNORIX
{
    /// <summary>
    /// Holds effect objects under string keys: effects[i] is held under keys[i], two parallel lists
    /// that a prefab fills (Unity serializes them; it would not serialize a Dictionary). The keyed
    /// effects are shown and hidden with SetActive, combined in from another attacher and cleaned.
    /// </summary>
    public class EffectAttacher : MonoBehaviour
    {
        public List<string> keys = new List<string>();
        public List<GameObject> effects = new List<GameObject>();

        /// <summary>
        /// Brings source's effects under key into this attacher, under key, parented under this
        /// object with their local pose kept. transfer moves them (source no longer holds them),
        /// else they are copied with Instantiate. filterSource takes only the source's effects that
        /// are shown (activeSelf); the hidden ones are left in source.
        /// </summary>
        public void CombineData(string key, EffectAttacher source, bool filterSource, bool transfer)
        {
            for (int i = 0; i < source.keys.Count; i++)
            {
                GameObject from = source.effects[i];
                if (source.keys[i] != key || (filterSource && !from.activeSelf))
                {
                    continue;
                }
                GameObject effect = from;
                if (transfer)
                {
                    source.keys.RemoveAt(i);
                    source.effects.RemoveAt(i--);
                }
                else
                {
                    effect = Instantiate(from);
                    effect.name = from.name;
                }
                Transform t = effect.transform;
                Transform ft = from.transform;
                Vector3 pos = ft.localPosition;
                Quaternion rot = ft.localRotation;
                Vector3 scale = ft.localScale;
                t.parent = transform;
                t.localPosition = pos;
                t.localRotation = rot;
                t.localScale = scale;
                keys.Add(key);
                effects.Add(effect);
            }
        }

        /// <summary>Removes the effects under key and destroys them.</summary>
        public void CleanData(string key)
        {
            for (int i = keys.Count - 1; i >= 0; i--)
            {
                if (keys[i] == key)
                {
                    Destroy(effects[i]);
                    keys.RemoveAt(i);
                    effects.RemoveAt(i);
                }
            }
        }

        public void SetAllVisible(bool visible)
        {
            foreach (GameObject effect in effects)
            {
                effect.SetActive(visible);
            }
        }

        public void SetVisible(string key, bool visible)
        {
            for (int i = 0; i < keys.Count; i++)
            {
                if (keys[i] == key)
                {
                    effects[i].SetActive(visible);
                }
            }
        }
    }
}
