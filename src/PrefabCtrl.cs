using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the prefabs of the map's art. LoadPrefab puts a new object of a prefab under a parent at
/// once. DownloadPrefab hands over a prefab: at once when the game has it, or, for one that comes
/// with the asset downloads ("asset_bundle", keyed by its path with '/' as '%'), when its download
/// ends; the wait is a DynamicLoadPrefab under the parent that will hold the art, so StopLoadPrefab
/// of that parent drops it before a late prefab lands on a tile that shows something else now.
/// </summary>
public class PrefabCtrl
{
    /// <summary>
    /// The asset package the map's prefabs download in.
    /// </summary>
    public static string m_pkg_name = "asset_bundle";

    /// <summary>
    /// Download priority of the map's art: above the background downloads, as the map waits for
    /// it.
    /// </summary>
    private const int DOWNLOAD_PRIORITY = 10;

    /// <summary>
    /// The key of a prefab's path among the downloaded assets.
    /// </summary>
    public static string GetAssetKey(string path)
    {
        return (path + ".assetbundle").Replace("/", "%");
    }

    /// <summary>
    /// Puts a new object of the prefab at path under parent (named as the prefab, at the parent's
    /// place, on its layer) and calls back with it before returning; null when the prefab is not
    /// there.
    /// </summary>
    public static void LoadPrefab(Transform parent, string path, Callback<GameObject> callback)
    {
        GameObject obj = ResourceManager.LoadInstantiate(path);
        if (obj != null && parent != null)
        {
            obj.transform.parent = parent;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            Util.SetLayer(obj, parent.gameObject.layer);
        }
        if (callback != null)
        {
            callback(obj);
        }
    }

    /// <summary>
    /// Calls back with the prefab at path: at once when it is there, else once its download has
    /// ended (which this starts), unless StopLoadPrefab(parent) comes first.
    /// </summary>
    public static void DownloadPrefab(Transform parent, string path, Callback<GameObject> callback)
    {
        string asset_key = GetAssetKey(path);
        if (parent == null
            || !AssetUpdateManager.HasAssetKey(asset_key)
            || AssetUpdateManager.IsAssetDownloaded(m_pkg_name, asset_key, true, DOWNLOAD_PRIORITY))
        {
            GameObject prefab = ResourceManager.Load(path) as GameObject;
            if (callback != null)
            {
                callback(prefab);
            }
            return;
        }
        GameObject loader = new GameObject(DynamicLoadPrefab.OBJ_NAME);
        loader.transform.parent = parent;
        loader.transform.localPosition = Vector3.zero;
        loader.transform.localScale = Vector3.one;
        DynamicLoadPrefab dynamic_load = loader.AddComponent<DynamicLoadPrefab>();
        dynamic_load.Init(path, asset_key, callback);
    }

    /// <summary>
    /// Drops the downloads still waiting for parent: their prefabs will not be handed over.
    /// </summary>
    public static void StopLoadPrefab(Transform parent)
    {
        if (parent == null)
        {
            return;
        }
        List<DynamicLoadPrefab> load_list = new List<DynamicLoadPrefab>();
        for (int i = 0; i < parent.childCount; i++)
        {
            DynamicLoadPrefab dynamic_load = parent.GetChild(i).GetComponent<DynamicLoadPrefab>();
            if (dynamic_load != null)
            {
                load_list.Add(dynamic_load);
            }
        }
        for (int i = 0; i < load_list.Count; i++)
        {
            load_list[i].Stop();
        }
    }
}
