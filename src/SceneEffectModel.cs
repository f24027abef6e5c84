/*
 * Builds the scene-effect settings for the player's current server from the "op_svr_conf" table's
 * "theme" list. If the table, its data or the server's entry is missing, the result is an empty
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneEffectModel {

    public SceneEffectModel() {

    }

    static public List<SceneEffectParam> GetSceneEffectParamList() {
        List<SceneEffectParam> result = new List<SceneEffectParam>();
        DataTable data_table = DataManager.GetTable("op_svr_conf");
        if (data_table != null && data_table.m_data != null) {
            JSONObject json_data = data_table.m_data;
            string server_id = UserData.GetServerId().ToString();
            if (JSONObject.IsValid(json_data) && json_data.HasField(server_id)) {
                JSONObject theme = json_data[server_id]["theme"];
                for (int i = 0; i < theme.list_count; ++i) {
                    result.Add(ParseSceneEffectParam(theme[i]));
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Each theme entry is a positional array of scene prefab, camera prefab and duration. In
    /// builds that are neither release nor encrypted, the duration is divided by 5, so 10 becomes
    /// 2.
    /// </summary>
    static private SceneEffectParam ParseSceneEffectParam(JSONObject json) {
        SceneEffectParam result = new SceneEffectParam();
        if (JSONObject.IsValid(json)) {
            result.scene_effect_prefab = json[0].str;
            result.camera_effect_prefab = json[1].str;
            result.duration = (int)json[2].l;
            if (!Const.IS_RELEASE && !Const.WITH_ENCRYPT) {
                result.duration /= 5f;
            }
        }
        return result;
    }
}
