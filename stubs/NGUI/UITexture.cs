// Stand-in for NGUI's UITexture: shows mainTexture through uvRect.
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Rect uvRect = new Rect(0, 0, 1, 1);
}
