using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's assets by their path under Resources (prefabs, text, textures, animations).
/// Loaded assets are kept until UnLoad. A prefab the game does not ship loads as a blank
/// placeholder named after it (the Unity stand-in), so windows and items can still be made.
/// </summary>
public class ResourceManager
{
    private static Dictionary<string, Object> s_asset_dic = new Dictionary<string, Object>();

    /// <summary>
    /// The asset at path (a prefab when nothing else of that name is there); call_back, when
    /// given, gets it too.
    /// </summary>
    public static Object Load(string path, Callback<Object> call_back = null)
    {
        Object asset = null;
        if (!string.IsNullOrEmpty(path))
        {
            if (!s_asset_dic.TryGetValue(path, out asset) || asset == null)
            {
                asset = Resources.Load(path);
                if (asset == null)
                {
                    asset = Resources.Load(path, typeof(GameObject));
                }
                if (asset != null)
                {
                    s_asset_dic[path] = asset;
                }
            }
        }
        if (asset == null)
        {
            Debuger.LogError("[ResourceManager] not found: " + path);
        }
        if (call_back != null)
        {
            call_back(asset);
        }
        return asset;
    }

    /// <summary>
    /// A new object made from the prefab at path, named as the prefab.
    /// </summary>
    public static GameObject LoadInstantiate(string path)
    {
        GameObject prefab = Load(path) as GameObject;
        if (prefab == null)
        {
            return null;
        }
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.name = prefab.name;
        return go;
    }

    /// <summary>
    /// Puts a new object of the animation prefab at path under parent (named as the prefab, at
    /// the parent's place and scale), then calls call_back.
    /// </summary>
    public static GameObject LoadAnimation(Transform parent, string path, Callback call_back = null)
    {
        GameObject go = LoadInstantiate(path);
        if (go != null && parent != null)
        {
            go.transform.SetParent(parent, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.layer = parent.gameObject.layer;
        }
        if (call_back != null)
        {
            call_back();
        }
        return go;
    }

    /// <summary>
    /// Loads the icon into the object's texture (IconCtrl). With is_default false an icon the game
    /// does not ship is not used and false comes back, so the caller can fall back to a default.
    /// </summary>
    public static bool LoadIcon(Transform obj, string icon_name, string pkg_name, bool is_default)
    {
        Texture tex = IconCtrl.LoadTexture(icon_name, pkg_name);
        // A texture without pixels is the blank stand-in of an icon that is not shipped.
        if (tex == null || (!is_default && tex.width <= 0))
        {
            return false;
        }
        return IconCtrl.SetTexture(obj, tex, true);
    }

    /// <summary>
    /// Lets go of the asset at path.
    /// </summary>
    public static void UnLoad(string path)
    {
        Object asset;
        if (path == null || !s_asset_dic.TryGetValue(path, out asset))
        {
            return;
        }
        s_asset_dic.Remove(path);
        if (asset != null && !(asset is GameObject))
        {
            Resources.UnloadAsset(asset);
        }
    }
}
