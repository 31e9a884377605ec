// Stand-in for the Nirvana framework's AudioRecorder (used by type only here).
using UnityEngine;

namespace Nirvana
{
    public class AudioRecorder : MonoBehaviour
    {
    }
}
