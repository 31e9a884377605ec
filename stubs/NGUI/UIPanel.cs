// Stand-in for NGUI's UIPanel: a clip region (centre x, y and size z, w) moved by clipOffset.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int depth;
    public Vector2 clipOffset;
    public Vector4 baseClipRegion = new Vector4(0, 0, 300, 200);

    /// <summary>The camera that draws the panel: the first enabled Camera on an active object whose cullingMask holds the panel's layer; null when there is none.</summary>
    public Camera anchorCamera
    {
        get
        {
            foreach (GameObject go in Engine.s_Objects)
            {
                Camera cam = go.GetComponent<Camera>();
                if (cam != null && cam.enabled && go.activeInHierarchy && (cam.cullingMask & (1 << gameObject.layer)) != 0)
                {
                    return cam;
                }
            }
            return null;
        }
    }

    public float width { get { return baseClipRegion.z; } }
    public float height { get { return baseClipRegion.w; } }

    public Vector4 finalClipRegion
    {
        get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); }
    }
}
