// Stand-in for Unity's built-in components (UnityEngine): they keep their settings; nothing renders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        /// <summary>Perspective, from fieldOfView, the target texture's aspect (else the screen's) and the clip planes.</summary>
        public Matrix4x4 projectionMatrix
        {
            get
            {
                float aspect = targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height;
                float f = 1f / (float)System.Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
                float n = nearClipPlane;
                float r = farClipPlane;
                Matrix4x4 m = new Matrix4x4();
                m[0, 0] = f / aspect;
                m[1, 1] = f;
                m[2, 2] = -(r + n) / (r - n);
                m[2, 3] = -2 * r * n / (r - n);
                m[3, 2] = -1;
                return m;
            }
        }

        /// <summary>World to camera space, where the camera looks down -z.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                return Matrix4x4.Affine(p =>
                {
                    Vector3 q = transform.InverseTransformPoint(p);
                    return new Vector3(q.x, q.y, -q.z);
                });
            }
        }
    }

    public class Light : Behaviour
    {
        public int cullingMask = -1;
    }

    /// <summary>A shader value store; nothing draws.</summary>
    public class Material : Object
    {
        private Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();

        public void SetVector(string name, Vector4 value) { m_Vectors[name] = value; }

        public Vector4 GetVector(string name)
        {
            Vector4 v;
            m_Vectors.TryGetValue(name, out v);
            return v;
        }
    }

    public class Renderer : Component
    {
        /// <summary>
        /// A public field, so callers share this one array: unlike Unity, whose materials property
        /// hands back a copy that must be assigned back, changing an element here changes the
        /// renderer at once.
        /// </summary>
        public Material[] materials = { new Material() };
        public bool receiveShadows;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class BoxCollider : Component
    {
        public Vector3 size = Vector3.one;
    }

    public class Animator : Behaviour
    {
    }

    public class Skybox : Behaviour
    {
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
