// Stand-in for NGUI's UIToggle (used by type only here).
using UnityEngine;

public class UIToggle : MonoBehaviour
{
}
