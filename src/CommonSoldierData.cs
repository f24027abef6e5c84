using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The army a march takes when the player picks one of the troop presets instead of choosing
/// troops by hand. The chosen preset is kept on the device (PlayerPrefs), so the same one is
/// offered the next time.
/// </summary>
public class CommonSoldierData
{
    private const string ARMY_WAY_SEL_INDEX_KEY = "army_way_sel_index";

    private static CommonSoldierData s_instance;

    public static CommonSoldierData Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new CommonSoldierData();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// The preset id chosen last; 0 when none was chosen yet.
    /// </summary>
    public int getArmyWaySelIndex()
    {
        return PlayerPrefs.GetInt(ARMY_WAY_SEL_INDEX_KEY, 0);
    }

    /// <summary>
    /// The preset's army in the command form of a march ("n0:n1:..." by troop id): each planned
    /// troop at its share of the march limit, but never more than the player owns. An id without a
    /// preset (0, or above the presets the VIP level gives) has no army and gives an empty string.
    /// For example, a share of 2500 of a limit of 40000 is 10000 troops.
    /// </summary>
    public string getNoRepArmy(int troop_preset_id)
    {
        List<TroopSize> army = new List<TroopSize>();
        if (troop_preset_id < 1 || troop_preset_id > TroopPresetModel.GetTroopPresetNum())
        {
            return MarchSelectModel.GetTroopCommandDesc(army);
        }
        TroopPreset troop_preset = TroopPresetModel.GetTroopPresetById(troop_preset_id);
        long max_troop_num = TroopPresetModel.GetMaxTroopNum();
        for (int i = 0; i < troop_preset.m_troop_list.Count; i++)
        {
            TroopBrief troop = troop_preset.m_troop_list[i];
            long num = troop.m_plan_rate * max_troop_num / 10000L;
            if (num > troop.m_own)
            {
                num = troop.m_own;
            }
            if (num > 0)
            {
                TroopSize troop_size = new TroopSize();
                troop_size.m_id = troop.m_id;
                troop_size.m_num = (int)num;
                army.Add(troop_size);
            }
        }
        return MarchSelectModel.GetTroopCommandDesc(army);
    }
}
