using System.Collections.Generic;
using UnityEngine;
using Nirvana;

namespace CALNORIX
{
    /// <summary>
    /// Shared state of the model-preview camera rigs (RenderTextureCreator).
    /// </summary>
    public static class RenderCamerHolder
    {
        /// <summary>
        /// The rigs in use.
        /// </summary>
        public static List<GameObject> m_camera = new List<GameObject>();

        /// <summary>
        /// How many rigs hold a layer.
        /// </summary>
        public static int now_layer;

        /// <summary>
        /// The layers the rigs hold.
        /// </summary>
        public static List<int> layers = new List<int>();

        /// <summary>
        /// The rig prefab: src/Resources/RenderCamerHolder.json.
        /// </summary>
        public static AssetID GetRenderCamera()
        {
            return new AssetID("render", "RenderCamerHolder");
        }

        /// <summary>
        /// Forgets destroyed rigs and lets only the lights of the active rigs shine.
        /// </summary>
        public static void SetLight()
        {
            m_camera.RemoveAll(rig => rig == null);
            foreach (GameObject rig in m_camera)
            {
                foreach (Light light in rig.GetComponentsInChildren<Light>(true))
                {
                    light.enabled = rig.activeInHierarchy;
                }
            }
        }
    }
}
