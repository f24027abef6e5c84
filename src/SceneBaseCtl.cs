using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the scene controllers (FreeMap, WorldMap, ServerMap, DragonScene): plugins registered
/// with parent index 3, whose object (Plugin + SceneManager.SCENE_END) lies under the scene root.
/// Messages reach them as they reach windows; opening a scene makes it the current scene
/// (SceneManager.GetCurScene). Scenes open without the window sound.
/// </summary>
public class SceneBaseCtl : WindowBaseCtl
{
    public override IEnumerator action_open(Hashtable map)
    {
        yield break;
    }
}
