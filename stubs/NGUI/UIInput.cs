// Stand-in for NGUI's UIInput: a text field whose value shows in its label (or defaultText while
// empty), limited to characterLimit characters. Changing value runs onChange, Submit runs onSubmit,
// and getting the focus (a tap: OnClick, or UICamera.selectedObject) runs onSelect, each with
// UIInput.current set to the input. SetInputHide keeps whether the phone keyboard's own text box is
// hidden. There is no keyboard: the host types by setting value and submitting.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>
	/// The input whose delegates are running.
	/// </summary>
	public static UIInput current;

	/// <summary>
	/// The input that has the focus.
	/// </summary>
	public static UIInput selection;

	/// <summary>
	/// The label that shows the text (by default the first one at or under the input).
	/// </summary>
	public UILabel label;

	/// <summary>
	/// The most characters the value holds; 0 for no limit.
	/// </summary>
	public int characterLimit = 0;

	/// <summary>
	/// Whether the phone keyboard's own text box is hidden while typing.
	/// </summary>
	public bool hideInput = false;

	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public List<EventDelegate> onSelect = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";

	bool mDoInit = true;

	void Awake()
	{
		Init();
	}

	/// <summary>
	/// Finds the label and takes its text as the default text when none is set.
	/// </summary>
	void Init()
	{
		if (!mDoInit)
		{
			return;
		}
		mDoInit = false;
		if (label == null)
		{
			label = GetComponentInChildren<UILabel>();
		}
		if (label != null && string.IsNullOrEmpty(mDefaultText) && string.IsNullOrEmpty(mValue))
		{
			mDefaultText = label.text;
		}
	}

	public string value
	{
		get
		{
			Init();
			return mValue;
		}
		set
		{
			Init();
			if (value == null)
			{
				value = "";
			}
			if (characterLimit > 0 && value.Length > characterLimit)
			{
				value = value.Substring(0, characterLimit);
			}
			if (mValue != value)
			{
				mValue = value;
				UpdateLabel();
				ExecuteOnChange();
			}
		}
	}

	/// <summary>
	/// The text shown while the value is empty.
	/// </summary>
	public string defaultText
	{
		get
		{
			Init();
			return mDefaultText;
		}
		set
		{
			Init();
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	void UpdateLabel()
	{
		if (label != null)
		{
			label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
		}
	}

	void ExecuteOnChange()
	{
		if (current == null && EventDelegate.IsValid(onChange))
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}

	/// <summary>
	/// Hands the value in: runs onSubmit.
	/// </summary>
	public void Submit()
	{
		if (current == null)
		{
			current = this;
			EventDelegate.Execute(onSubmit);
			current = null;
		}
	}

	public void SetInputHide(bool hide)
	{
		hideInput = hide;
	}

	/// <summary>
	/// A tap on the input gives it the focus.
	/// </summary>
	public void OnClick()
	{
		if (enabled && NGUITools.GetActive(gameObject))
		{
			UICamera.selectedObject = gameObject;
		}
	}

	void OnSelect(bool isSelected)
	{
		if (isSelected)
		{
			selection = this;
			if (current == null)
			{
				current = this;
				EventDelegate.Execute(onSelect);
				current = null;
			}
		}
		else if (selection == this)
		{
			selection = null;
		}
	}
}
