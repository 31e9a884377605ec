// Stand-in for the Nirvana framework's AudioPlayer: one sound effect playing, without a device.
using UnityEngine;

namespace Nirvana
{
    /// <summary>
    /// One playing sound effect: it sits where it is heard (on Follow each frame, when set) and
    /// destroys its object once the item's length has played.
    /// </summary>
    public class AudioPlayer : MonoBehaviour
    {
        public AudioItem Item;
        public Transform Follow;
        private float m_Time;

        void Update()
        {
            m_Time += Time.deltaTime;
            if (m_Time >= Item.Length)
            {
                Destroy(gameObject);
            }
        }

        void LateUpdate()
        {
            if (Follow != null)
            {
                transform.position = Follow.position;
            }
        }
    }
}
