using UnityEngine;

namespace CALNORIX
{
    /// <summary>
    /// Marks a model; TopPoint is the node at the top of the model, used to measure its height.
    /// </summary>
    public class ActorObject : MonoBehaviour
    {
        public Transform TopPoint;
    }
}
