/*
 * Requests scene asset bundles in response to game messages, so the files are present before those
 * scenes load. Each trigger reads the scene's package-to-file lists from a JSON config under
 * Resources, sometimes adds extra files, and passes every file to AssetUpdateManager with a true
 * flag and a per-scene priority value. On load_over it checks the world map, the dragon scene and
 * the free map together. Decoration updates, age changes and finished troop training each trigger
 * a single check of their own.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PreAssetDownLoadModel
{
    private static JSONObject m_scene_resource_json;
    private static string m_building_path = "prefab/scene/FreeMap/Prefab/";
    private static string m_pkg_name = "asset_bundle";


    public static void Init()
    {
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_decoration_update"), action_decoration_pre_download);
        MsgManager.AddListener(MsgHelper.Action("system", "load_over"), check_predownload_resource);
        MsgManager.AddListener(MsgHelper.Action("system", "action_age_change_end"), CheckAndDownLoadBuild);
        MsgManager.AddListener(MsgHelper.Action("system", "train_troop_finish"), action_world_map_pre_download);
    }

    private static void check_predownload_resource(Hashtable map)
    {
        action_check_world_map_pre_download(map);
        action_check_dragon_pre_download(map);
        CheckAndDownLoadBuild(map);
    }

    private static void check_dragon_trial_anim(Hashtable map)
    {
        // Trial animations are requested only when BuildingModel reports building 63, under the
        // asset_bundle package at priority 1.
        if (BuildingModel.HasBuilding(63))
        {
            Dictionary<string, List<string>> dragon_trial_resource = new Dictionary<string, List<string>>();
            dragon_trial_resource.Add("asset_bundle", DragonTrialModel.GetMonsterAnimNameList(DragonTrialModel.GetDragonTrialMonsterInfo()));
            pre_download_resource(dragon_trial_resource, 1);

        }
    }

    private static void action_decoration_pre_download(Hashtable map)
    {
        JSONObject decoration_info = UserData.GetDecorationJson();
        JSONObject decoration_json = decoration_info["decoration_list"];

        if (JSONObject.IsValid(decoration_json))
        {
            for (int i = 0; i < decoration_json.list_count; i++)
            {
                // Decoration keys are building ids in text form; int.Parse throws if one is not
                // numeric.
                BuildingAttribute building_attr = BuildingModel.GetBuildingAttribute(int.Parse(decoration_json.keys[i]));
                string path = m_building_path + building_attr.m_icon_id;
                // Bundle names use % in place of /, so icon id 12 becomes
                // prefab%scene%FreeMap%Prefab%12.assetbundle, requested at priority 5.
                string bundleName = path.Replace("/", "%");
                AssetUpdateManager.IsAssetDownloaded(m_pkg_name, bundleName + ".assetbundle", true, 5);
            }
        }
    }
    /*
     * 在load世界地图之前检查里面需要的资源有没有
     */
    private static void action_check_world_map_pre_download(Hashtable map)
    {
        // Gated on the highest castle-function building level being above 2. The
        // train_troop_finish listener calls the world-map download directly, without this gate.
        int maxLVOfMonstermuseum = BuildingModel.GetMaxLevelByFunction(BuildingModel.FUNC_CASTLE);
        if (maxLVOfMonstermuseum > 2)
        {
            action_world_map_pre_download(map);
        }
    }
    
    /*
     * 在load龙的主页场景之前检查里面需要的资源有没有
     */
    private static void action_check_dragon_pre_download(Hashtable map)
    {
        // Requires a FUNC_QINTYPE building above level 0 before it requests trial animations and
        // the DragonScene files.
        int dragonLab_max_lv = BuildingModel.GetMaxLevelByFunction(BuildingModel.FUNC_QINTYPE);
        if (dragonLab_max_lv > 0)
        {
            check_dragon_trial_anim(map);
            action_dragon_pre_download(map);
        }
    }

    private static void action_dragon_pre_download(Hashtable map)
    {
        Dictionary<string, List<string>> dragon_resource = GetSceneResource("DragonScene");
        pre_download_resource(dragon_resource, 0);
    }

    private static void action_world_map_pre_download(Hashtable map)
    {
        Dictionary<string, List<string>> world_map_resource = GetSceneResource("WorldMap");
        AddAdditionWorldSceneRes(ref world_map_resource);
        pre_download_resource(world_map_resource, 3);
    }

    public static void CheckAndDownLoadBuild(Hashtable map)
    {
        // Free-map files are requested only once PlayerModel.Age is above 0.
        int age = PlayerModel.Age();
        if (age > 0)
        {
            Dictionary<string, List<string>> free_map_resource = GetSceneResource("FreeMap");
            pre_download_resource(free_map_resource, 4);
        }
    }

    public static Dictionary<string, List<string>> GetSceneResource(string scene)
    {
        // The config is parsed on first use and cached for the process. The TextAsset is unloaded
        // as soon as its text is parsed.
        if (m_scene_resource_json == null)
        {
            m_scene_resource_json = new JSONObject(JSONObject.Type.OBJECT);
            TextAsset scene_resource_ta = (TextAsset)Resources.Load("Config/scene_resources");
            m_scene_resource_json = new JSONObject(scene_resource_ta.text);
            Resources.UnloadAsset(scene_resource_ta);
        }

        Dictionary<string, List<string>> scene_resource = new Dictionary<string, List<string>>();
        // A scene missing from the config yields an empty dictionary, so nothing is requested.
        // Each key is a package name, and its array holds file names.
        if (m_scene_resource_json.HasField(scene))
        {
            JSONObject single_scene_resource = m_scene_resource_json[scene];
            for (int i = 0, scene_count = single_scene_resource.keys_count; i < scene_count; i++)
            {
                string first_file_name = single_scene_resource.keys_at(i);
                JSONObject second_file_name = single_scene_resource[first_file_name];
                List<string> resource_list = new List<string>();
                for (int j = 0, second_count = second_file_name.list_count; j < second_count; j++)
                {
                    string realName = second_file_name[j].str;
                    resource_list.Add(realName);
                }
                scene_resource.Add(first_file_name, resource_list);
            }
        }
        return scene_resource;
    }

    public static void pre_download_resource(Dictionary<string, List<string>> resource_dic, int priority)
    {
        foreach ( KeyValuePair<string, List<string>> item in resource_dic)
        {
            string package_name = item.Key;
            List<string> list = item.Value;

            for(int i = 0; i < list.Count; i++)
            {
                // Every file in every package is passed with the same priority value.
                AssetUpdateManager.IsAssetDownloaded(package_name, list[i], true, priority);
            }
        }
    }

    public static void AddAdditionWorldSceneRes(ref Dictionary<string, List<string>> dic)
    {
        List<string> dragonSkinAdditionRes = DragonSkinModel.GetWorldMapDragonSkinAdditionRes();
        for (int i = 0; i < dragonSkinAdditionRes.Count; i++)
        {
            // Each skin file gets the .assetbundle suffix in place and is merged into the
            // asset_bundle package, which is created if the scene config had none.
            dragonSkinAdditionRes[i] = dragonSkinAdditionRes[i] + ".assetbundle";
        }

        if (!dic.ContainsKey(m_pkg_name))
        {
            dic.Add(m_pkg_name, dragonSkinAdditionRes);
        }
        else
        {
            List<string> tempList = dic[m_pkg_name];
            tempList.AddRange(dragonSkinAdditionRes);
            dic[m_pkg_name] = tempList;
        }
    }
}
