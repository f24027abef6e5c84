// Stand-in for NGUI's NGUITools: the helpers the callers use to switch objects on and off, add
// children, find a component up the hierarchy, find the camera that sees a layer and draw random
// numbers.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// Whether the object is there and active in the scene.
	/// </summary>
	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	/// <summary>
	/// Switches the object on or off.
	/// </summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
		{
			go.SetActive(state);
		}
	}

	/// <summary>
	/// A new empty child of parent, placed at its origin and on its layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.SetParent(parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// A copy of prefab made a child of parent, placed at its origin and on its layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;
		if (go != null)
		{
			go.name = prefab.name;
			if (parent != null)
			{
				Transform t = go.transform;
				t.SetParent(parent.transform, false);
				t.localPosition = Vector3.zero;
				t.localRotation = Quaternion.identity;
				t.localScale = Vector3.one;
				go.layer = parent.layer;
			}
		}
		return go;
	}

	/// <summary>
	/// The component of type T on go or on the nearest parent that has one, active or not; null if
	/// none has (no component is added on the way).
	/// </summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		T[] found = go.GetComponentsInParent<T>(true);
		return found.Length > 0 ? found[0] : null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		if (trans == null)
		{
			return null;
		}
		return FindInParents<T>(trans.gameObject);
	}

	/// <summary>
	/// The camera that draws the layer: a UICamera's camera first, then the main camera, then any
	/// enabled camera whose culling mask has the layer; null if none does.
	/// </summary>
	public static Camera FindCameraForLayer(int layer)
	{
		int layer_mask = 1 << layer;

		UICamera ui_camera = UICamera.FindCameraForLayer(layer);
		if (ui_camera != null && ui_camera.cachedCamera != null)
		{
			return ui_camera.cachedCamera;
		}

		Camera cam = Camera.main;
		if (cam != null && (cam.cullingMask & layer_mask) != 0)
		{
			return cam;
		}

		Camera[] cameras = Object.FindObjectsOfType<Camera>();
		for (int i = 0; i < cameras.Length; ++i)
		{
			cam = cameras[i];
			if (cam != null && cam.enabled && (cam.cullingMask & layer_mask) != 0)
			{
				return cam;
			}
		}
		return null;
	}

	/// <summary>
	/// A random whole number from min to max, both included.
	/// </summary>
	public static int RandomRange(int min, int max)
	{
		if (min == max)
		{
			return min;
		}
		return Random.Range(min, max + 1);
	}
}
