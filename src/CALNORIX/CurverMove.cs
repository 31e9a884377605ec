using UnityEngine;
using LuaInterface;

namespace CALNORIX
{
    /// <summary>
    /// Flies its object to a target in `time` seconds along a curve: a quadratic Bezier whose
    /// control point is the midpoint moved by a random x in randX and a random y in randY (each a
    /// min, max range). The end follows the target if it moves; func is called once on arrival.
    /// A null target has nowhere to go: the object stays and func is called at once; so does a
    /// target destroyed in flight, on the next frame.
    /// </summary>
    public class CurverMove : MonoBehaviour
    {
        public float time = 1f;
        public Vector2 randX;
        public Vector2 randY;

        private Transform m_Target;
        private LuaFunction m_Func;
        private Vector3 m_Start;
        private Vector3 m_Offset;
        private float m_Elapsed;
        private bool m_Flying;

        public void SetPos(Transform target, LuaFunction func)
        {
            m_Target = target;
            m_Func = func;
            m_Start = transform.position;
            m_Offset = new Vector3(Random.Range(randX.x, randX.y), Random.Range(randY.x, randY.y), 0);
            m_Elapsed = 0;
            m_Flying = true;
            if (target == null)
            {
                Arrive();
            }
        }

        void Update()
        {
            if (!m_Flying)
            {
                return;
            }
            if (m_Target == null)
            {
                Arrive();
                return;
            }
            m_Elapsed += Time.deltaTime;
            float t = time > 0 ? Mathf.Clamp01(m_Elapsed / time) : 1;
            Vector3 end = m_Target.position;
            Vector3 control = (m_Start + end) / 2 + m_Offset;
            transform.position = m_Start * ((1 - t) * (1 - t)) + control * (2 * t * (1 - t)) + end * (t * t);
            if (t >= 1)
            {
                Arrive();
            }
        }

        private void Arrive()
        {
            m_Flying = false;
            if (m_Func != null)
            {
                m_Func.Call();
            }
        }
    }
}
