// Stand-in for the Nirvana framework's AudioManager (TODO: helper fills in).
using UnityEngine;

namespace Nirvana
{
    public class AudioItem { }
    public class AudioPlayer { }

    public class AudioManager : MonoBehaviour
    {
        public void SetBgFlag(bool flag) { }
        public void SetEffectFlag(bool flag) { }
        public void StopBg() { }
        public void PlayBg(string path) { }
        public void PlayBg(AssetID id) { }
        public void PlayBg(AudioItem item) { }
        public void PlayEffect(string path) { }
        public void PlayEffect(AssetID id) { }
        public void PlayEffect(AssetID id, Vector3 position) { }
        public void PlayEffect(AssetID id, Transform follow) { }
        public AudioPlayer PlayEffect(AudioItem item) { return null; }
        public AudioPlayer PlayEffect(AudioItem item, Vector3 position) { return null; }
        public AudioPlayer PlayEffect(AudioItem item, Transform follow) { return null; }
    }
}
