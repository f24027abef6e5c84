using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scenes that Manager has made (plugins of parent index 3): the town (FreeMap), the world
/// map (WorldMap), the server map (ServerMap) and the dragon's lair (DragonScene). A scene object
/// is named plugin + SCENE_END; the current scene is the one opened last.
/// </summary>
public class SceneManager
{
    public const string SCENE_END = "_scene";

    /// <summary>
    /// The kind of the current scene (GetCurSceneType).
    /// </summary>
    public enum SceneType
    {
        NONE = 0,
        CITY = 1,
        WORLD = 2,
        SERVER = 3,
        DRAGON = 4,
    }

    private static string s_cur_scene = string.Empty;

    /// <summary>
    /// Called by Manager when a scene's object is destroyed.
    /// </summary>
    public static void RemoveScene(string plugin)
    {
        if (s_cur_scene == plugin)
        {
            s_cur_scene = string.Empty;
        }
    }

    public static void Clear()
    {
        s_cur_scene = string.Empty;
    }

    /// <summary>
    /// Called by Manager when a scene's action_open runs.
    /// </summary>
    public static void SetCurScene(string plugin)
    {
        s_cur_scene = plugin;
    }

    /// <summary>
    /// The plugin name of the current scene, string.Empty before any scene was opened.
    /// </summary>
    public static string GetCurScene()
    {
        return s_cur_scene;
    }

    public static int GetCurSceneType()
    {
        switch (s_cur_scene)
        {
            case "FreeMap":
                return (int)SceneType.CITY;
            case "WorldMap":
                return (int)SceneType.WORLD;
            case "ServerMap":
                return (int)SceneType.SERVER;
            case "DragonScene":
                return (int)SceneType.DRAGON;
        }
        return (int)SceneType.NONE;
    }

    /// <summary>
    /// The plugin name of the scene that trans lies in, string.Empty when it is in none.
    /// </summary>
    public static string GetSecneName(Transform trans)
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            if (t.name.EndsWith(SCENE_END))
            {
                return t.name.Substring(0, t.name.Length - SCENE_END.Length);
            }
        }
        return string.Empty;
    }
}
