// Stand-in for NGUI's UIPanel: a clip region (centre x, y and size z, w) moved by clipOffset.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int depth;
    public Vector2 clipOffset;
    public Vector4 baseClipRegion = new Vector4(0, 0, 300, 200);
    public Camera anchorCamera;

    public float width { get { return baseClipRegion.z; } }
    public float height { get { return baseClipRegion.w; } }

    public Vector4 finalClipRegion
    {
        get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); }
    }
}
