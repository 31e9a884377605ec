using UnityEngine;

namespace CALNORIX
{
    /// <summary>
    /// Empty component; scripts name it by its type id.
    /// </summary>
    public class LuaUIEventFuncs : MonoBehaviour
    {
    }
}
