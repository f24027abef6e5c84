// Stand-in for NGUI's UIButtonColor: keeps the state of a button (normal, hovered, pressed,
// disabled) that pressing it changes.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	protected State mState = State.Normal;

	public State state
	{
		get { return mState; }
		set { SetState(value, false); }
	}

	/// <summary>
	/// Whether the button reacts to presses and clicks.
	/// </summary>
	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	/// <summary>
	/// Puts the button in state; instant skips the colour fade (there is none here).
	/// </summary>
	public virtual void SetState(State state, bool instant)
	{
		mState = state;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled)
		{
			SetState(isPressed ? State.Pressed : State.Normal, false);
		}
	}
}
