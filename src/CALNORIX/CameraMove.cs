using UnityEngine;
using LuaInterface;

namespace CALNORIX
{
    /// <summary>
    /// Moves a camera to a point while changing its field of view. ChangeFieldOfView prepares the
    /// move, StartChange starts it: with lerp it runs over the next `duration` seconds, else it
    /// lands at once. The finish callback is called once at the end of each move.
    /// </summary>
    public class CameraMove : MonoBehaviour
    {
        public float duration = 1f;

        private Transform m_Camera;
        private float m_FieldFrom;
        private float m_FieldTo;
        private bool m_Lerp;
        private Vector3 m_PosFrom;
        private Vector3 m_PosTo;
        private float m_Time;
        private bool m_Moving;
        private LuaFunction m_FinishCallback;

        /// <summary>
        /// camera is the transform to move, this object's own when null; the field of view changes
        /// on its Camera, if it has one.
        /// </summary>
        public void ChangeFieldOfView(Transform camera, int field1, int field2, bool lerp, Vector3 toPos, Vector3 offset)
        {
            m_Camera = camera != null ? camera : transform;
            m_FieldFrom = field1;
            m_FieldTo = field2;
            m_Lerp = lerp;
            m_PosTo = toPos + offset;
        }

        public void StartChange()
        {
            if (m_Camera == null)
            {
                return;
            }
            m_PosFrom = m_Camera.position;
            m_Time = 0;
            m_Moving = true;
            Apply(m_Lerp ? 0 : 1);
        }

        public void SetMoveFinishCallback(LuaFunction func)
        {
            m_FinishCallback = func;
        }

        void Update()
        {
            if (m_Moving)
            {
                m_Time += Time.deltaTime;
                Apply(duration > 0 ? m_Time / duration : 1);
            }
        }

        private void Apply(float t)
        {
            t = Mathf.Clamp01(t);
            m_Camera.position = Vector3.Lerp(m_PosFrom, m_PosTo, t);
            Camera cam = m_Camera.GetComponent<Camera>();
            if (cam != null)
            {
                cam.fieldOfView = Mathf.Lerp(m_FieldFrom, m_FieldTo, t);
            }
            if (t >= 1)
            {
                m_Moving = false;
                if (m_FinishCallback != null)
                {
                    m_FinishCallback.Call();
                }
            }
        }
    }
}
