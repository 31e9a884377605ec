// Stand-in for NGUI's TweenAlpha (used by type only here).
using UnityEngine;

public class TweenAlpha : MonoBehaviour
{
}
