// Stand-in for NGUI's TweenRotation (used by type only here).
using UnityEngine;

public class TweenRotation : MonoBehaviour
{
}
