/*
 * Defines an empty component whose Start and OnDestroy do nothing.
 */
using UnityEngine;



namespace CALNORIX

{
    public class RoleCreateHolder : MonoBehaviour
    {



        // Use this for initialization
        void Start()

        {
        }



        void OnDestroy()

        {
        }
    }

}
