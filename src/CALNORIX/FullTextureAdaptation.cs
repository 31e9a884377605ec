using UnityEngine;

namespace CALNORIX
{
    /// <summary>
    /// Sizes the UITexture on its object so that its texture covers the whole screen while keeping
    /// the texture's aspect ratio; the side that overflows is cut by the screen edge.
    /// </summary>
    public class FullTextureAdaptation : MonoBehaviour
    {
        public void Refresh()
        {
            UITexture tex = GetComponent<UITexture>();
            if (tex == null || tex.mainTexture == null)
            {
                return;
            }
            float texAspect = (float)tex.mainTexture.width / tex.mainTexture.height;
            float screenAspect = (float)Screen.width / Screen.height;
            if (texAspect > screenAspect)
            {
                tex.height = Screen.height;
                tex.width = Mathf.FloorToInt(Screen.height * texAspect + 0.5f);
            }
            else
            {
                tex.width = Screen.width;
                tex.height = Mathf.FloorToInt(Screen.width / texAspect + 0.5f);
            }
        }
    }
}
