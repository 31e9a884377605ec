// Stand-in for NGUI's UILabel (used by type only here).
using UnityEngine;

public class UILabel : UIWidget
{
}
