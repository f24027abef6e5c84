using UnityEngine;

/// <summary>
/// Marks the root of a form in a window: a tap, drag or press on a widget under it (OnClickHandle,
/// OnDragHandle, OnPressHandle) sends, with its action, the values of every FormParam under the
/// form.
/// </summary>
public class Form : MonoBehaviour
{
}
