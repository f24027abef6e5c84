/*
 * Reads the reward-show entries that UserData holds and turns one of them into a RewardShowBrief,
 * which can then be mapped to displayable Matter items. Entries can be found by show type, by
 * chest, or parsed directly from JSON. The parsed brief carries rewards, equipment levels, suit,
 * medicament outcome and monster-core id.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// m_is_valid is set only when GetRewardShowBriefByType finds a matching entry. The other fields
/// are filled by whichever method built the brief.
/// </summary>
public struct RewardShowBrief {
    public bool m_is_valid;
    public int m_show_type;
    public List<Reward> m_reward_list;
    public Chest m_chest;
    public int m_get_type;
    public int m_lv;
    public int m_suit_id;
    public bool m_is_success;
    public bool m_is_perfect;
    public Medicament m_medicament;
    public int m_material_id;
    public int m_chest_num;
    public void Init() { m_is_valid = false; }
}

public class RewardShowModel {

    public RewardShowModel() {

    }

    /// <summary>
    /// Every entry is scanned without stopping early, so if several entries share the type, the
    /// last one wins. When none match, m_is_valid stays false and m_reward_list stays null.
    /// </summary>
    static public RewardShowBrief GetRewardShowBriefByType(int type) {
        JSONObject reward_show_data = UserData.GetRewardShowNewJson();
        RewardShowBrief result = new RewardShowBrief();
        result.Init();
        if (JSONObject.IsValid(reward_show_data)) {
            for (int i = 0, imax = reward_show_data.list_count; i < imax; ++i) {
                JSONObject data = reward_show_data[i];
                if(data["type"].n1 == type) {
                    result.m_is_valid = true;
                    result.m_show_type = (int)data["type"].n;
                    result.m_reward_list = DataUtil.ParseRewardList(data["reward"]);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Expects "type", "get_type", "reward" and "info" fields to be present. Optional parts of
    /// "info" are read only when they exist.
    /// </summary>
    static public RewardShowBrief ParseRewardShowBrief(JSONObject reward_show) {
        RewardShowBrief result = new RewardShowBrief();
        result.m_show_type = (int)reward_show["type"].n;
        result.m_get_type = (int)reward_show["get_type"].n;
        result.m_reward_list = new List<Reward>();
        for (int i = 0; i < reward_show["reward"].list_count; ++i) {
            Reward reward_data = DataUtil.ParseReward(reward_show["reward"][i]);
            // An equipment reward takes its level from info.equip at the same index as the reward,
            // so the two arrays must line up.
            if(reward_data.m_type == (int)RewardType.EQUIP && reward_show["info"].HasField("equip")) {
                reward_data.m_level = reward_show["info"]["equip"][i].n1;
            }
            result.m_reward_list.Add(reward_data);
        }
        if (reward_show["info"].HasField("suit_equip") && reward_show["info"]["suit_equip"].HasField("suit_id")) {
            result.m_suit_id = EquipmentModel.GetSuitIdByThemeId(reward_show["info"]["suit_equip"]["suit_id"].n1);
        }
        if(reward_show["info"].HasField("medicament")) {
            JSONObject medicament_data = reward_show["info"]["medicament"];
            // The success and perfect flags are true only when the stored value is exactly 1.
            result.m_is_success = medicament_data["success"].n1 == 1;
            result.m_is_perfect = medicament_data["perfect"].n1 == 1;
            // A medicament is parsed only when its info list is non-empty.
            if(medicament_data.HasField("info") && medicament_data["info"].list_count > 0) {
                result.m_medicament = MedicamentModel.ParseMedicament(medicament_data["info"], medicament_data["id"].l);
            }
        }
        if(reward_show["info"].HasField("monster_core")) {
            JSONObject monster_core_data = reward_show["info"]["monster_core"];
            result.m_material_id = monster_core_data["id"].n1;
        }
        return result;
    }

    static public RewardShowBrief GetOpenChestRewardBrief(int chest_id) {
        JSONObject reward_show_data = UserData.GetRewardShowNewJson();
        RewardShowBrief result = new RewardShowBrief();
        JSONObject show_data = null;
        // The first entry that is either an open-chest show or carries this chest id is taken;
        // entries without chest info (a reward pack, a castle image) are passed over.
        for (int i = 0, imax = reward_show_data.list_count; i < imax; ++i) {
            if (reward_show_data[i]["type"].n1 == (int)REWARD_SHOW_TYPE.OPEN_CHEST) {
                show_data = reward_show_data[i];
                break;
            }
            if (reward_show_data[i].HasField("info") && reward_show_data[i]["info"].HasField("chest") && chest_id == reward_show_data[i]["info"]["chest"]["id"].n1) {
                show_data = reward_show_data[i];
                break;
            }
        }
        // If nothing matched, the brief stays empty: no chest and no rewards.
        if (show_data == null) {
            return result;
        }
        result.m_show_type = show_data["type"].n1;
        result.m_get_type = show_data["get_type"].n1;
        if (result.m_get_type == (int)REWARD_WINDOW_GET_TYPE.OPEN_CHEST) {
            // For an open-chest show type, the chest id comes from info.lord_image and the count
            // is 1. Otherwise, both the id and the count come from info.chest.
            result.m_chest = result.m_show_type == (int)REWARD_SHOW_TYPE.OPEN_CHEST ? ItemModel.GetChestById(show_data["info"]["lord_image"]["id"].n1) : ItemModel.GetChestById(show_data["info"]["chest"]["id"].n1);
            result.m_chest_num = result.m_show_type == (int)REWARD_SHOW_TYPE.OPEN_CHEST ? 1 : show_data["info"]["chest"]["num"].n1;
            // Rewards are filled only when the get type is OPEN_CHEST. For other get types,
            // m_reward_list stays null.
            result.m_reward_list = new List<Reward>();
            for (int i = 0; i < show_data["reward"].list_count; ++i) {
                result.m_reward_list.Add(DataUtil.ParseReward(show_data["reward"][i]));
            }
        }
        return result;
    }

    /// <summary>
    /// The brief must carry a reward list, since its Count is read directly. Reward types not
    /// handled by GetMatterTypeByReward are looked up with matter type -1.
    /// </summary>
    static public List<Matter> GetMatterListByRewardShowBrief(RewardShowBrief show_brief) {
        List<Matter> result = new List<Matter>();
        for (int i = 0; i < show_brief.m_reward_list.Count; ++i) {
            Matter show_matter = new Matter();
            show_matter.m_id = -1;
            Reward reward = show_brief.m_reward_list[i];
            int matter_type = GetMatterTypeByReward(reward);
            show_matter = MatterModel.GetMatterById(matter_type, (int)reward.m_id);
            show_matter.m_num = (int)reward.m_num;
            result.Add(show_matter);
        }
        return result;
    }

    /// <summary>
    /// Only equipment, talent and the two outing-material reward types are mapped; every other type
    /// gives -1.
    /// </summary>
    static private int GetMatterTypeByReward(Reward reward) {
        int matter_type = -1;
        switch((RewardType)reward.m_type) {
            case RewardType.EQUIP: {
                matter_type = (int)MatterType.MATTER_TYPE_EQUIP;
                break;
            }
            case RewardType.TALENT: {
                matter_type = (int)MatterType.MATTER_TYPE_TALENT;
                break;
            }
            case RewardType.OUTING_MATERIAL: {
                matter_type = (int)MatterType.MATTER_TYPE_MATERIAL;
                break;
            }
            case RewardType.OUTING_MATERIAL_OTHER: {
                matter_type = (int)MatterType.MATTER_TYPE_EPIC_MATERIAL;
                break;
            }
        }
        return matter_type;
    }
}
