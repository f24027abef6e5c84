// Stand-in for NGUI's UICamera: the component on a UI camera through which input reaches the
// widgets. An event goes to an object as a message (Notify: SendMessage that needs no receiver), as
// NGUI sends OnPress(bool), OnClick(), OnSelect(bool), OnDrag(Vector2)...; the host delivers a tap
// on an object as OnPress(true), OnPress(false), OnClick(). Notify also records which camera handles
// the object (current, currentCamera: the one whose eventReceiverMask has its layer, else the one
// that draws it) and the touch (currentTouch). Setting selectedObject sends
// OnSelect(false) to the old selection and OnSelect(true) to the new one.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>
	/// What NGUI knows of a mouse or touch: the object under it and the object it pressed.
	/// </summary>
	public class MouseOrTouch
	{
		public GameObject current;
		public GameObject pressed;
	}

	/// <summary>
	/// The enabled UI cameras, deepest (drawn last, so first to get events) first.
	/// </summary>
	public static BetterList<UICamera> list = new BetterList<UICamera>();

	/// <summary>
	/// The UICamera of the last event.
	/// </summary>
	public static UICamera current = null;

	/// <summary>
	/// The camera of the last event.
	/// </summary>
	public static Camera currentCamera = null;

	/// <summary>
	/// The mouse or touch of the last event.
	/// </summary>
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	static GameObject mSelected;
	static int mNotifying = 0;

	/// <summary>
	/// The layers whose objects get their events through this camera.
	/// </summary>
	public LayerMask eventReceiverMask = -1;

	/// <summary>
	/// The Camera on the same object.
	/// </summary>
	public Camera cachedCamera
	{
		get
		{
			Camera[] cams = GetComponents<Camera>();
			return cams.Length > 0 ? cams[0] : null;
		}
	}

	/// <summary>
	/// The object that has the focus (an input being typed into); setting it moves the focus.
	/// </summary>
	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value)
			{
				return;
			}
			GameObject old = mSelected;
			mSelected = value;
			if (old != null)
			{
				Notify(old, "OnSelect", false);
			}
			if (value != null)
			{
				Notify(value, "OnSelect", true);
			}
		}
	}

	void OnEnable()
	{
		if (!list.Contains(this))
		{
			list.Add(this);
		}
		ReSortCamera();
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	/// <summary>
	/// Sorts the cameras by depth again (after a camera's depth changed), deepest first.
	/// </summary>
	public static void ReSortCamera()
	{
		list.Sort(CompareFunc);
	}

	static int CompareFunc(UICamera a, UICamera b)
	{
		Camera ca = a != null ? a.cachedCamera : null;
		Camera cb = b != null ? b.cachedCamera : null;
		float da = ca != null ? ca.depth : float.MinValue;
		float db = cb != null ? cb.depth : float.MinValue;
		if (da < db)
		{
			return 1;
		}
		if (da > db)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// The first UICamera whose camera draws the layer, or null.
	/// </summary>
	public static UICamera FindCameraForLayer(int layer)
	{
		int layer_mask = 1 << layer;
		for (int i = 0; i < list.size; ++i)
		{
			UICamera cam = list[i];
			if (cam == null)
			{
				continue;
			}
			Camera uc = cam.cachedCamera;
			if (uc != null && (uc.cullingMask & layer_mask) != 0)
			{
				return cam;
			}
		}
		return null;
	}

	/// <summary>
	/// The first UICamera that sends events to objects of the layer, or null.
	/// </summary>
	static UICamera FindEventCameraForLayer(int layer)
	{
		int layer_mask = 1 << layer;
		for (int i = 0; i < list.size; ++i)
		{
			UICamera cam = list[i];
			if (cam != null && (cam.eventReceiverMask & layer_mask) != 0)
			{
				return cam;
			}
		}
		return null;
	}

	/// <summary>
	/// Sends the event funcName (with obj, if the receiver takes an argument) to the scripts of an
	/// active object; nothing happens for an inactive or missing one.
	/// </summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		// An event handler that sends events on and on stops here.
		if (mNotifying > 10)
		{
			return;
		}
		if (!NGUITools.GetActive(go))
		{
			return;
		}

		++mNotifying;
		UICamera cam = FindEventCameraForLayer(go.layer);
		if (cam == null)
		{
			cam = FindCameraForLayer(go.layer);
		}
		if (cam == null && list.size > 0)
		{
			cam = list[0];
		}
		if (cam != null)
		{
			current = cam;
			currentCamera = cam.cachedCamera;
		}
		currentTouch.current = go;
		if (funcName == "OnPress")
		{
			currentTouch.pressed = (obj is bool && (bool)obj) ? go : null;
		}

		try
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
		finally
		{
			--mNotifying;
		}
	}
}
