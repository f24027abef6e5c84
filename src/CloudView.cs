/*
 * Plays a cloud transition over a scene change and holds it until the requested actions report
 * back. view_init reads the per-scene resource list and collects the cloud tweeners. view_open
 * closes the listed windows while the clouds cover the screen, then runs PreAssetDownload, which
 * starts ShowLoadProgress; the two share the size counters and m_has_finish. After that it
 * broadcasts each requested action and waits until ActionEnd has removed every entry from
 * m_last_action, then closes itself. view_close plays the clouds back out and hides the root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CloudView : WindowBaseView
{
	private UIPlayTween m_tweener;
	private NeedTrans m_need_trans;
	/// <summary>
	/// Longest authored duration among the cloud tweeners; multiplied by m_close_rate it matches
	/// the slowest tween after SetAnimationTime scales them.
	/// </summary>
	private float m_wait_time;
	private long m_load_total_size;
	private long m_load_cur_size;
	/// <summary>
	/// Set only by ShowLoadProgress; PreAssetDownload waits on it before it returns.
	/// </summary>
	private bool m_has_finish;
	/// <summary>
	/// Actions still pending for the current open; ActionEnd removes entries as their ":end"
	/// messages arrive.
	/// </summary>
	private List<string> m_last_action = new List<string>();
	private InstantianObjList list_item_list = new InstantianObjList();
	private List<UITweener> m_cloud_line_tweener = new List<UITweener>();
	/// <summary>
	/// Factor applied to every cloud tween duration and to the open and close waits; 0.3 turns a 2s
	/// tween into 0.6s.
	/// </summary>
	private float m_close_rate = 0.3f;
	/// <summary>
	/// Maps a scene name to an object whose keys are package names and whose values are arrays of
	/// asset names.
	/// </summary>
	private JSONObject m_scene_resource_json = new JSONObject(JSONObject.Type.OBJECT);
	public override void view_init(Hashtable map) {
        Debuger.LogWarning("CloudView view_init.");
        m_ui_container.Prepare(new string[] { "cloud_left", "cloud_right", "cloud_under", "load_progress_root"});
		TextAsset res_data = Resources.Load("Config/scene_resources") as TextAsset;
		m_scene_resource_json = new JSONObject(res_data.text);
		Resources.UnloadAsset(res_data);
        Transform traLeft = m_ui_container["cloud_left"].transform;
        // Only direct children of cloud_left and cloud_right are checked, and children without a
        // UITweener are ignored.
        for (int i = 0; i < traLeft.childCount; i++) {
            UITweener tweener = traLeft.GetChild(i).GetComponent<UITweener>();
            if (tweener != null) {
                m_cloud_line_tweener.Add(tweener);
                if (tweener.duration > m_wait_time) {
                    m_wait_time = tweener.duration;
                }
            }
        }
        Transform traRight = m_ui_container["cloud_right"].transform;
        for (int i = 0; i < traRight.childCount; i++) {
            UITweener tweener = traRight.GetChild(i).GetComponent<UITweener>();
            if (tweener != null) {
                m_cloud_line_tweener.Add(tweener);
                if (tweener.duration > m_wait_time) {
                    m_wait_time = tweener.duration;
                }
            }
		}
		m_tweener = GetComponent<UIPlayTween>();
		m_tweener.tweenTarget = m_trans.gameObject;
		// Scales every collected duration down by m_close_rate, while m_wait_time keeps the
		// unscaled maximum.
		SetAnimationTime(false);
		window_depth = Const.LAYER_BASIC + 86;
	}

	public override IEnumerator view_open(Hashtable map) {
		Debuger.LogWarning("CloudView view_open.");
		// Stops a view_close started by name so its delayed root deactivation cannot hide the
		// overlay that is opening.
		StopCoroutine("view_close");
		m_ui_container.root.active = true;
		m_ui_container["load_progress_root"].active = false;

		// action_param, action_list and action_close_list are required; if any is missing, the
		// overlay closes itself at once.
		Hashtable action_param = (Hashtable)map["action_param"];
		if (action_param == null) {
			MsgManager.Broadcast(MsgHelper.Action("Cloud", Constant.k_action_close), new Hashtable());
			yield break;
		}

		List<string> action_list = (List<string>)action_param["action_list"];
		if (action_list == null) {
			MsgManager.Broadcast(MsgHelper.Action("Cloud", Constant.k_action_close), new Hashtable());
			yield break;
		}

		// Optional; when absent it stays empty and each action gets a fresh Hashtable.
		List<Hashtable> action_param_list = new List<Hashtable>();
		if (action_param.Contains("action_param_list")) {
			action_param_list = (List<Hashtable>)action_param["action_param_list"];
		}

		Hashtable call_back_action = new Hashtable();
		if (action_param.Contains("call_back_action")) {
			call_back_action = (Hashtable)action_param["call_back_action"];
		}

		List<string> action_close_list = (List<string>)action_param["action_close_list"];
		if (action_close_list == null) {
			MsgManager.Broadcast(MsgHelper.Action("Cloud", Constant.k_action_close), new Hashtable());
			yield break;
		}

		m_last_action.Clear();
		m_last_action.AddRange(action_list);

		m_tweener.Play(true);
		m_ui_container["cloud_under"].clickable = true;
		// Waits for the shortened tween to cover the screen plus one frame. For example, a longest
		// tween of 2s gives 2 × 0.3 = 0.6s.
		yield return new WaitForSeconds(m_wait_time * m_close_rate + Time.deltaTime);
		// Windows are closed while the clouds hide them.
		for (int i = 0; i < action_close_list.Count; i++) {
			MsgManager.Broadcast(action_close_list[i], new Hashtable());
		}

        string new_scene = (string)action_param["new_scene"];
		yield return StartCoroutine(PreAssetDownload(new_scene));
        // For the world map, the current server id is set again when the per-server lake table is
        // absent from DataManager.
        if (new_scene == "WorldMap")
        {
            int svrId = MapModel.GetMapSvrId();
            DataTable lake_tb = DataManager.GetTable("op_" + svrId + "_all_lake");
            if (lake_tb == null)
            {
                MapModel.SetMapSvrId(MapModel.GetMapSvrId());
            }
        }
		for (int i = 0; i < action_list.Count; i++) {
			Hashtable h = new Hashtable();
			// When action_param_list is non-empty it is indexed alongside action_list, so it must
			// hold at least as many entries.
			if (action_param_list.Count > 0) {
				h = action_param_list[i];
			}
			// The listener is added before the broadcast so an end message sent during the
			// broadcast is still caught.
			MsgManager.AddListener(action_list[i] + ":end", ActionEnd);
			MsgManager.Broadcast(action_list[i], h);
		}

		yield return new WaitForSeconds(Time.deltaTime);
		// Polls every frame until every action has sent its end message; an action that never
		// sends one keeps the overlay open.
		while (m_last_action.Count > 0) {
			yield return null;
		}
		// Each end listener is removed once all the actions have finished.
		for (int i = 0; i < action_list.Count; i++) {
			MsgManager.RemoveListener(action_list[i] + ":end", ActionEnd);
		}
		yield return new WaitForSeconds(Time.deltaTime);
		MsgManager.Broadcast(MsgHelper.Action("Cloud", Constant.k_action_close), new Hashtable());
		foreach (DictionaryEntry de in call_back_action)
		{
		}

		yield return false;
	}

	public override IEnumerator view_close(Hashtable map) {
		m_tweener.Play(false);
		m_ui_container["cloud_under"].clickable = false;
		yield return new WaitForSeconds(m_wait_time * m_close_rate);
		Debuger.Log("CloudView active false.");
		m_ui_container.root.active = false;
	}

	/// <summary>
	/// Removes only the first pending action whose string starts with the "plugin" value, so each
	/// end message clears one entry.
	/// </summary>
	private void ActionEnd (Hashtable map) {
		string plugin = (string)map["plugin"];
		for (int i = 0; i < m_last_action.Count; i++) {
			string act = m_last_action[i];
			if (act.StartsWith(plugin)) {
				m_last_action.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// forward divides by m_close_rate and the default branch multiplies by it, so the two undo
	/// each other: 2s × 0.3 = 0.6s, and 0.6s / 0.3 = 2s.
	/// </summary>
	private void SetAnimationTime(bool forward = true) {
		for (int i=0; i<m_cloud_line_tweener.Count; i++) {
			if (forward) {
				m_cloud_line_tweener[i].duration = m_cloud_line_tweener[i].duration / m_close_rate;
			} else {
				m_cloud_line_tweener[i].duration = m_cloud_line_tweener[i].duration * m_close_rate;
			}
		}
	}

	/// <summary>
	/// One pending download: its package, its asset name and the AssetInfo whose m_size feeds the
	/// progress counters.
	/// </summary>
	struct PreAsset {
		public string m_pkg_name;
		public string m_asset_name;
		public AssetInfo m_ai;
	}

	/// <summary>
	/// Builds the list of assets the target scene still lacks, requests them, and returns once they
	/// are all downloaded and the progress bar has finished.
	/// </summary>
	private IEnumerator PreAssetDownload(string new_scene) {
		m_load_total_size = 0;
		m_load_cur_size = 0;

		List<PreAsset> resource_list = new List<PreAsset>();
		// Entries with no AssetInfo are logged and skipped, so they neither block the wait nor
		// count toward the total size.
		if (m_scene_resource_json.HasField(new_scene)) {
			JSONObject resources = m_scene_resource_json[new_scene];
			for (int i = 0; i < resources.keys_count; i++) {
				string pkg_name = resources.keys_at(i);
				JSONObject assets = resources[pkg_name];
				for (int j = 0; j < assets.list_count; j++) {
					string asset_name = assets[j].str;
					if (!AssetUpdateManager.IsAssetDownloaded(pkg_name, asset_name)) {
						PreAsset pa = new PreAsset();
						pa.m_pkg_name = pkg_name;
						pa.m_asset_name = asset_name;
						pa.m_ai = AssetUpdateManager.GetAssetInfo(pa.m_pkg_name, pa.m_asset_name);
						if (pa.m_ai != null) {
							resource_list.Add(pa);
						} else {
							Debug.LogError("PreAssetDownload Error:" + pkg_name + ", " + asset_name);
						}
					}
				}
			}
        }

        // The world map also needs files named after the current server, which the static config
        // cannot list.
        if (new_scene == "WorldMap")
        {
            int svrId = MapModel.GetMapSvrId();
            string lake_data_file = "op_" + svrId + "_all_lake.bytes.txt";
            if (!AssetUpdateManager.IsAssetDownloaded("static_files", lake_data_file))
            {
                PreAsset pa = new PreAsset();
                pa.m_pkg_name = "static_files";
                pa.m_asset_name = lake_data_file;
                pa.m_ai = AssetUpdateManager.GetAssetInfo(pa.m_pkg_name, pa.m_asset_name);
                if(pa.m_ai != null)
                    resource_list.Add(pa);
            }
            // download worldmap res
            int svr_manor_res_id = ServerModel.GetSerManorResId(MapModel.GetMapSvrId());
            string worldmap_prefix = "prefab%scene%worldmap%prefab%";
            string bundle_suffix_str = ".assetbundle";
            // Builds the bundle name from the prefix, two fixed numbers and the manor resource id;
            // id 3 gives "prefab%scene%worldmap%prefab%8-20-3.assetbundle".
            string worldmap_res = worldmap_prefix + string.Empty + 8 + "-" + 20 + "-" + svr_manor_res_id + bundle_suffix_str;
            if (!AssetUpdateManager.IsAssetDownloaded("asset_bundle", worldmap_res))
            {
                PreAsset pa = new PreAsset();
                pa.m_pkg_name = "asset_bundle";
                pa.m_asset_name = worldmap_res;
                pa.m_ai = AssetUpdateManager.GetAssetInfo(pa.m_pkg_name, pa.m_asset_name);
                if(pa.m_ai != null)
                    resource_list.Add(pa);
            }
            // Same name as above with "a1" inserted before the suffix.
            string hightlight_light = worldmap_prefix + string.Empty + 8 + "-" + 20 + "-" + svr_manor_res_id + "a1" + bundle_suffix_str;
            if (!AssetUpdateManager.IsAssetDownloaded("asset_bundle", hightlight_light))
            {
                PreAsset pa = new PreAsset();
                pa.m_pkg_name = "asset_bundle";
                pa.m_asset_name = hightlight_light;
                pa.m_ai = AssetUpdateManager.GetAssetInfo(pa.m_pkg_name, pa.m_asset_name);
                if(pa.m_ai != null)
                    resource_list.Add(pa);
            }
            List<string> addition_list = DragonSkinModel.GetWorldMapDragonSkinAdditionRes();
            foreach (string prefab_res in addition_list) {
                string bundle_name = prefab_res + bundle_suffix_str;
                if (!AssetUpdateManager.IsAssetDownloaded("asset_bundle", bundle_name))
                {
                    PreAsset pa = new PreAsset();
                    pa.m_pkg_name = "asset_bundle";
                    pa.m_asset_name = bundle_name;
                    pa.m_ai = AssetUpdateManager.GetAssetInfo(pa.m_pkg_name, pa.m_asset_name);
                    if(pa.m_ai != null)
                        resource_list.Add(pa);
                }
            }

            List<string> theme_icon_list = MapModel.GetThemeWorldMapRes(MapModel.GetMapSvrId());
            for(int i=0; i<theme_icon_list.Count; i++) {
                string bundle_name = theme_icon_list[i] + bundle_suffix_str;
                if (!AssetUpdateManager.IsAssetDownloaded("atlas", bundle_name)) 
                {
                    PreAsset pa = new PreAsset();
                    pa.m_pkg_name = "atlas";
                    pa.m_asset_name = bundle_name;
                    pa.m_ai = AssetUpdateManager.GetAssetInfo(pa.m_pkg_name, pa.m_asset_name);
                    if(pa.m_ai != null)
                        resource_list.Add(pa);
                }
            }
        }

		// The total size is summed before progress starts, so the ratio's denominator stays fixed
		// while downloads finish.
		foreach (PreAsset pa in resource_list) {
			m_load_total_size += pa.m_ai.m_size;
			AssetUpdateManager.TryDownLoadAsset(pa.m_ai, 11, true);
		}

		// Not awaited. Its first lines run before StartCoroutine returns, so m_has_finish is reset
		// to false before the wait below can read it.
		StartCoroutine(ShowLoadProgress());

        while (resource_list.Count > 0)
        {
            // Walks backwards so RemoveAt does not shift entries that have not been checked yet.
            for (int i = resource_list.Count - 1; i >= 0; i--)
            {
                PreAsset pa = resource_list[i];
                if (AssetUpdateManager.IsAssetDownloaded(pa.m_pkg_name, pa.m_asset_name))
                {
                    m_load_cur_size += pa.m_ai.m_size;
                    resource_list.RemoveAt(i);
                }
            }
            // Downloads are polled every 0.2s; m_load_cur_size grows by each finished asset's
            // size.
            yield return new WaitForSeconds(0.2f);
        }
		
		// Both conditions gate the return: every asset is downloaded and the progress bar has
		// reached 100.
		while (!m_has_finish) {
			yield return new WaitForEndOfFrame();	
		}
		yield break;
	}

	/// <summary>
	/// With nothing to download, the bar stays hidden and the download wait is released at once.
	/// Otherwise, each frame the bar eases toward the byte ratio.
	/// </summary>
	private IEnumerator ShowLoadProgress() {
		m_has_finish = false;
		if (m_load_total_size > 0) {
			m_ui_container["load_progress_root"].active = true;
			m_ui_container["load_progress_root"].sliderValue = 0;
			m_ui_container["load_progress_root"].text = "0%";

			while (!m_has_finish) {
				// Moves 40% of the way toward the ratio, rounded up to a whole percent. With a
				// slider at 0 and a ratio of 0.5, the result is 20; on the next frame, lerp(0.2,
				// 0.5, 0.4) = 0.32 gives 32.
				int progress = Mathf.CeilToInt(100f * Mathf.Lerp(m_ui_container["load_progress_root"].sliderValue, 1f * m_load_cur_size / m_load_total_size, 0.4f));
				m_ui_container["load_progress_root"].sliderValue = progress / 100f;
				string extra_info = string.Empty;
				// Non-release builds also show the bytes loaded over the total in MB, to two
				// decimals.
				if (!Const.IS_RELEASE) {
					extra_info += "     " + (m_load_cur_size / 1024f / 1024f).ToString("f2") + "MB/" + (m_load_total_size / 1024f / 1024f).ToString("f2") + "MB";
				}
				m_ui_container["load_progress_root"].text = DocmData.GetEscLabel(138, progress.ToString()) + extra_info;
				// Because of CeilToInt, 100 is reached even when the lerp only gets close to 1.
				if (progress == 100) {
					yield return new WaitForSeconds(0.1f);
					m_ui_container["load_progress_root"].active = false;
					m_has_finish = true;
                }
                else
                {
					yield return new WaitForEndOfFrame();					
				}
			}
		} else {
			m_has_finish = true;
		}
		yield break;
	}
}
