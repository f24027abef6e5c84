using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the scene views. A scene draws with the cameras of its own prefab, not with a window
/// camera; its views announce the end of their open and close themselves
/// ("Plugin:action_open:end").
/// </summary>
public class SceneBaseView : WindowBaseView
{
    protected override bool HasWindowCamera()
    {
        return false;
    }
}
