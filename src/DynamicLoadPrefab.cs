using UnityEngine;

/// <summary>
/// A prefab that PrefabCtrl.DownloadPrefab waits for, on an object of its own under the parent
/// that will hold the art: while it is there the tile counts as loading (CanReuse). Every half
/// second it asks whether the download has ended; then it goes away and hands the prefab over.
/// Stop makes it go away without handing anything over.
/// </summary>
public class DynamicLoadPrefab : MonoBehaviour
{
    public const string OBJ_NAME = "dynamic_load_prefab";

    private const float CHECK_INTERVAL = 0.5f;

    private string m_path;
    private string m_asset_key;
    private Callback<GameObject> m_callback;
    private float m_next_check_time;

    public void Init(string path, string asset_key, Callback<GameObject> callback)
    {
        m_path = path;
        m_asset_key = asset_key;
        m_callback = callback;
        m_next_check_time = Time.realtimeSinceStartup + CHECK_INTERVAL;
    }

    void Update()
    {
        if (Time.realtimeSinceStartup < m_next_check_time)
        {
            return;
        }
        m_next_check_time = Time.realtimeSinceStartup + CHECK_INTERVAL;
        if (!AssetUpdateManager.IsAssetDownloaded(PrefabCtrl.m_pkg_name, m_asset_key))
        {
            return;
        }
        Callback<GameObject> callback = m_callback;
        GameObject prefab = ResourceManager.Load(m_path) as GameObject;
        // Gone before the callback, so the art it puts under the parent finds no loader beside it.
        Stop();
        if (callback != null)
        {
            callback(prefab);
        }
    }

    public void Stop()
    {
        m_callback = null;
        Object.DestroyImmediate(gameObject);
    }
}
