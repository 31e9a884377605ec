// Stand-in for the Nirvana framework's EffectManager: effects are blank placeholders (art missing).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Nirvana
{
    /// <summary>
    /// Hands out effects: a blank GameObject named by the effect id, carrying an EffectControl,
    /// reused after RecycleEffect. Rules: an effect id's level is its thousands (below 1000 Low,
    /// 1000-1999 Middle, 2000 and above High); it passes when its level is not above FilterLevel.
    /// Widget is the budget in use: each live effect costs 1, and GetMaxWidget is 10 per
    /// FilterLevel step (10, 20, 30). CanPlay: the level passes and Widget is below GetMaxWidget.
    /// GetEffect answers null when refused; force skips both checks; a free effect is outside the
    /// budget (not checked against it, not counted). RefreshAllLevelFilters shows the live effects
    /// whose level passes FilterLevel now and hides the others.
    /// </summary>
    public class EffectManager : MonoBehaviour
    {
        public enum Level { Low, Middle, High }

        private Dictionary<GameObject, int> m_Live = new Dictionary<GameObject, int>();
        private HashSet<GameObject> m_Free = new HashSet<GameObject>();
        private Dictionary<int, Stack<GameObject>> m_Recycled = new Dictionary<int, Stack<GameObject>>();

        public Level FilterLevel { get; set; }
        public int Widget { get; set; }

        public int GetMaxWidget() { return 10 * ((int)FilterLevel + 1); }

        public bool CanPlay(int effId) { return passes(effId) && Widget < GetMaxWidget(); }

        public void RefreshAllLevelFilters()
        {
            foreach (KeyValuePair<GameObject, int> live in m_Live)
            {
                live.Key.SetActive(passes(live.Value));
            }
        }

        public void GetEffect(int effId, Action<GameObject> callback, bool force, bool free)
        {
            if (!force && !(free ? passes(effId) : CanPlay(effId)))
            {
                callback(null);
                return;
            }
            Stack<GameObject> recycled;
            GameObject obj;
            if (m_Recycled.TryGetValue(effId, out recycled) && recycled.Count != 0)
            {
                obj = recycled.Pop();
                obj.SetActive(true);
            }
            else
            {
                obj = new GameObject(effId.ToString());
                obj.AddComponent<EffectControl>();
            }
            m_Live[obj] = effId;
            if (free)
            {
                m_Free.Add(obj);
            }
            else
            {
                Widget++;
            }
            callback(obj);
        }

        /// <summary>Stops and hides a live effect and keeps it for the next GetEffect of its id.</summary>
        public void RecycleEffect(GameObject obj)
        {
            int effId;
            if (!m_Live.TryGetValue(obj, out effId))
            {
                return;
            }
            m_Live.Remove(obj);
            if (!m_Free.Remove(obj))
            {
                Widget--;
            }
            obj.GetComponent<EffectControl>().Stop();
            obj.SetActive(false);
            if (!m_Recycled.ContainsKey(effId))
            {
                m_Recycled[effId] = new Stack<GameObject>();
            }
            m_Recycled[effId].Push(obj);
        }

        private bool passes(int effId) { return (Level)Math.Min(effId / 1000, 2) <= FilterLevel; }
    }
}
