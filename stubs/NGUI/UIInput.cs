// Stand-in for NGUI's UIInput (used by type only here).
using UnityEngine;

public class UIInput : MonoBehaviour
{
}
