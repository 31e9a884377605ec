// Stand-in for NGUI's UIDragScrollView (used by type only here).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
