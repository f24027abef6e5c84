// Stand-in for NGUI's UIAnchor: keeps the camera whose view the object is anchored to. Nothing is
// laid out.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	/// <summary>
	/// The camera whose view the anchor follows.
	/// </summary>
	public Camera uiCamera = null;
}
