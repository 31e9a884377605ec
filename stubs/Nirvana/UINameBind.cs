// Stand-in for the Nirvana framework's UINameBind (used by type only here).
using UnityEngine;

namespace Nirvana
{
    public class UINameBind : MonoBehaviour
    {
    }
}
