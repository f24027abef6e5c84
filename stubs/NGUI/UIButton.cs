// Stand-in for NGUI's UIButton: a button that runs its onClick delegates (with UIButton.current set)
// when it is clicked while enabled; disabling it puts it in the Disabled state.
using System.Collections.Generic;

public class UIButton : UIButtonColor
{
	/// <summary>
	/// The button whose onClick delegates are running.
	/// </summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	bool m_is_enabled = true;

	public override bool isEnabled
	{
		get { return enabled && m_is_enabled; }
		set
		{
			if (m_is_enabled != value)
			{
				m_is_enabled = value;
				SetState(value ? State.Normal : State.Disabled, false);
			}
		}
	}

	void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}
