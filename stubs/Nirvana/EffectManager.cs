// Stand-in for the Nirvana framework's EffectManager (TODO: helper fills in).
using System;
using UnityEngine;

namespace Nirvana
{
    public class EffectManager : MonoBehaviour
    {
        public enum Level { Low, Middle, High }
        public Level FilterLevel { get; set; }
        public int Widget { get; set; }
        public int GetMaxWidget() { return 0; }
        public bool CanPlay(int effId) { return false; }
        public void RefreshAllLevelFilters() { }
        public void GetEffect(int effId, Action<GameObject> callback, bool force, bool free) { }
        public void RecycleEffect(GameObject obj) { }
    }
}
