// Stand-in for NGUI's UISlider (used by type only here).
using UnityEngine;

public class UISlider : MonoBehaviour
{
}
