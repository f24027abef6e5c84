// Stand-in for NGUI's UIRect: the base of widgets and panels, both of which carry an alpha (what
// TweenAlpha drives).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}
