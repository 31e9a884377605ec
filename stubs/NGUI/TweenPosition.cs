// Stand-in for NGUI's TweenPosition (used by type only here).
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
}
