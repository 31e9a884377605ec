using UnityEngine;

namespace CALNORIX
{
    /// <summary>
    /// TODO: helper fills in.
    /// </summary>
    public class EffectAttacher : MonoBehaviour
    {
        public void CombineData(string key, EffectAttacher source, bool filterSource, bool transfer) { }
        public void CleanData(string key) { }
        public void SetAllVisible(bool visible) { }
        public void SetVisible(string key, bool visible) { }
    }
}
