using UnityEngine;

namespace CALNORIX
{
    /// <summary>
    /// Keeps objects across scene loads by holding them under its own object.
    /// </summary>
    public class ResidentObjectManager : MonoBehaviour
    {
        public void ResidentObject(GameObject obj)
        {
            obj.transform.parent = transform;
        }
    }
}
