// Stand-in for NGUI's UIGrid (used by type only here).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
}
