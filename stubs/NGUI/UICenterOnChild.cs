// Stand-in for NGUI's UICenterOnChild (used by type only here).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
}
