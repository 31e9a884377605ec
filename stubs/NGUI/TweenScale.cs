// Stand-in for NGUI's TweenScale (used by type only here).
using UnityEngine;

public class TweenScale : MonoBehaviour
{
}
