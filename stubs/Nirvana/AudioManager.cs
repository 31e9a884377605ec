// Stand-in for the Nirvana framework's AudioManager and AudioItem: no sound device.
using UnityEngine;

namespace Nirvana
{
    /// <summary>A sound asset: its name and its length in seconds.</summary>
    public class AudioItem
    {
        public string Name;
        public float Length;

        public AudioItem(string name, float length)
        {
            Name = name;
            Length = length;
        }
    }

    /// <summary>
    /// Sound without a device: Background is what plays now; each effect gets an AudioPlayer object.
    /// Effects named by path or AssetID have no loaded asset, so no length: their player ends at
    /// the next frame.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        private bool m_BgFlag = true;
        private bool m_EffectFlag = true;

        /// <summary>The background playing (path, AssetID or AudioItem), null when none.</summary>
        public object Background { get; private set; }

        /// <summary>Off stops the background and refuses new ones until it is on again.</summary>
        public void SetBgFlag(bool flag)
        {
            m_BgFlag = flag;
            if (!flag)
            {
                StopBg();
            }
        }

        /// <summary>Off refuses new effects (PlayEffect gives null); playing ones go on.</summary>
        public void SetEffectFlag(bool flag) { m_EffectFlag = flag; }

        public void StopBg() { Background = null; }
        public void PlayBg(string path) { playBg(path); }
        public void PlayBg(AssetID id) { playBg(id); }
        public void PlayBg(AudioItem item) { playBg(item); }
        public void PlayEffect(string path) { PlayEffect(new AudioItem(path, 0)); }
        public void PlayEffect(AssetID id) { PlayEffect(new AudioItem(id.ToString(), 0)); }
        public void PlayEffect(AssetID id, Vector3 position) { PlayEffect(new AudioItem(id.ToString(), 0), position); }
        public void PlayEffect(AssetID id, Transform follow) { PlayEffect(new AudioItem(id.ToString(), 0), follow); }

        /// <summary>A sound heard everywhere: its player sits at the origin.</summary>
        public AudioPlayer PlayEffect(AudioItem item) { return play(item, Vector3.zero, null); }
        public AudioPlayer PlayEffect(AudioItem item, Vector3 position) { return play(item, position, null); }
        public AudioPlayer PlayEffect(AudioItem item, Transform follow) { return play(item, follow.position, follow); }

        private void playBg(object bg)
        {
            if (m_BgFlag)
            {
                Background = bg;
            }
        }

        private AudioPlayer play(AudioItem item, Vector3 position, Transform follow)
        {
            if (!m_EffectFlag)
            {
                return null;
            }
            GameObject go = new GameObject(item.Name);
            go.transform.position = position;
            AudioPlayer player = go.AddComponent<AudioPlayer>();
            player.Item = item;
            player.Follow = follow;
            return player;
        }
    }
}
