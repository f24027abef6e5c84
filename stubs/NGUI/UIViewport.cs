// Stand-in for NGUI's UIViewport: keeps the area (between the topLeft and bottomRight objects, as
// seen by sourceCamera) that a scroll view's own camera shows. The camera itself is not set up;
// UIDraggableCamera reads the area's size from the two corners.
using UnityEngine;

public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;

	public Transform topLeft;

	public Transform bottomRight;
}
