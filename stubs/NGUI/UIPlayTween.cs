// Stand-in for NGUI's UIPlayTween: plays the tweens of its target (tweenTarget, or its own object;
// with includeChildren the tweens below it too) of its tweenGroup, forward or in reverse; when all
// of them have ended it runs its onFinished delegates and, as disableWhenFinished says, switches the
// target off. A target without tweens has finished at once.
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	/// <summary>
	/// The UIPlayTween whose onFinished delegates are running.
	/// </summary>
	public static UIPlayTween current;

	public GameObject tweenTarget;

	public int tweenGroup = 0;

	public Direction playDirection = Direction.Forward;

	/// <summary>
	/// Whether each play starts the tweens from their beginning.
	/// </summary>
	public bool resetOnPlay = false;

	/// <summary>
	/// Whether a tween that is not running starts from its beginning.
	/// </summary>
	public bool resetIfDisabled = false;

	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;

	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;

	public bool includeChildren = false;

	public List<EventDelegate> onFinished = new List<EventDelegate>();

	/// <summary>
	/// Gets the message callWhenFinished when the tweens have ended.
	/// </summary>
	public GameObject eventReceiver;

	public string callWhenFinished;

	UITweener[] mTweens;
	int mActive = 0;
	bool mForward = true;

	/// <summary>
	/// One that a placeholder gains on demand stands for the play tween of a window prefab, which
	/// hides the window when it is played back.
	/// </summary>
	void Awake()
	{
		if (Engine.IsPlaceholder(gameObject))
		{
			disableWhenFinished = DisableCondition.DisableAfterReverse;
		}
	}

	/// <summary>
	/// Plays the target's tweens forward (true) or in reverse (false); playDirection Reverse turns
	/// this round and Toggle plays each tween the other way from where it stands.
	/// </summary>
	public void Play(bool is_forward)
	{
		mActive = 0;
		GameObject go = (tweenTarget == null) ? gameObject : tweenTarget;

		if (!NGUITools.GetActive(go))
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay)
			{
				return;
			}
			NGUITools.SetActive(go, true);
		}

		if (playDirection == Direction.Reverse)
		{
			is_forward = !is_forward;
		}
		mForward = is_forward;

		mTweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();

		for (int i = 0; i < mTweens.Length; ++i)
		{
			UITweener tw = mTweens[i];
			if (tw.tweenGroup != tweenGroup)
			{
				continue;
			}
			++mActive;

			if (resetOnPlay || (resetIfDisabled && !tw.enabled))
			{
				tw.Play(is_forward);
				tw.ResetToBeginning();
			}
			if (playDirection == Direction.Toggle)
			{
				tw.Toggle();
			}
			else
			{
				tw.Play(is_forward);
			}
			EventDelegate.Add(tw.onFinished, OnTweenFinished, true);
		}

		if (mActive == 0)
		{
			Finish(go);
		}
	}

	void OnTweenFinished()
	{
		if (mActive > 0 && --mActive == 0)
		{
			Finish((tweenTarget == null) ? gameObject : tweenTarget);
		}
	}

	void Finish(GameObject go)
	{
		if ((disableWhenFinished == DisableCondition.DisableAfterForward && mForward)
			|| (disableWhenFinished == DisableCondition.DisableAfterReverse && !mForward))
		{
			NGUITools.SetActive(go, false);
		}

		UIPlayTween before = current;
		current = this;
		EventDelegate.Execute(onFinished);
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		}
		current = before;
	}
}
