// Stand-in for NGUI's Localization (used by type only here).
using UnityEngine;

public class Localization : MonoBehaviour
{
}
