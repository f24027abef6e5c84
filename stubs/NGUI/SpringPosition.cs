// Stand-in for NGUI's SpringPosition: moves its object towards target in the frame loop, fast at
// first and slower as it nears (a spring of the given strength); once close it snaps onto target,
// switches itself off and calls onFinished.
using UnityEngine;

public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;

	public float strength = 10f;

	/// <summary>
	/// Whether target is a world position rather than a local one.
	/// </summary>
	public bool worldSpace = false;

	public bool ignoreTimeScale = false;

	public OnFinished onFinished;

	/// <summary>
	/// The squared distance left at which the spring snaps onto target (0.1% of the squared
	/// distance it started from).
	/// </summary>
	float mThreshold = 0f;

	Vector3 position
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set
		{
			if (worldSpace)
			{
				transform.position = value;
			}
			else
			{
				transform.localPosition = value;
			}
		}
	}

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;

		if (mThreshold == 0f)
		{
			mThreshold = (target - position).sqrMagnitude * 0.001f;
		}
		position = NGUIMath.SpringLerp(position, target, strength, delta);

		if (mThreshold >= (target - position).sqrMagnitude)
		{
			position = target;
			enabled = false;
			if (onFinished != null)
			{
				onFinished();
			}
		}
	}

	/// <summary>
	/// Springs go to pos (local) with the given strength, adding the component if go has none.
	/// </summary>
	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = null;
		SpringPosition[] comps = go.GetComponents<SpringPosition>();
		if (comps.Length > 0)
		{
			sp = comps[0];
		}
		else
		{
			sp = go.AddComponent<SpringPosition>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.mThreshold = 0f;
		if (!sp.enabled)
		{
			sp.enabled = true;
		}
		return sp;
	}

	/// <summary>
	/// Springs go to the world position pos at the strength a draggable camera uses to return inside
	/// its bounds (13), taking its first step in this frame rather than the next.
	/// </summary>
	public static SpringPosition BeginImmediately(GameObject go, Vector3 pos)
	{
		SpringPosition sp = Begin(go, pos, 13f);
		sp.worldSpace = true;
		sp.ignoreTimeScale = true;
		sp.Update();
		return sp;
	}
}
