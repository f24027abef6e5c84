/*
 * Maps the floating word ids of FloatWordDefines to text keys through a fixed dictionary. The
 * dictionary is built once, when the single instance is first created on access. getData never
 * throws for an unknown id and returns an empty string instead.
 */
using System.Collections.Generic;

/// <summary>
/// The text key (for Datas.getArString) of each floating word of FloatWordDefines.
/// </summary>
public class FloatWordData
{
    private static FloatWordData s_instance;

    /// <summary>
    /// The initializer adds entries one by one, so two constants with the same value would make
    /// building the instance throw.
    /// </summary>
    private Dictionary<int, string> m_word_dic = new Dictionary<int, string>()
    {
        { FloatWordDefines.GOLD_COST, "Common.GemSpeedup" },
        { FloatWordDefines.RESOURCE_REWARD_LIMIT, "Dg.StrRewardResourceLimit" },
        { FloatWordDefines.MATTER_REWARD_LIMIT, "Dg.StrRewardMaterialLimit" },
        { FloatWordDefines.ITEM_REWARD_LIMIT, "Dg.StrRewardItemLimit" },
        { FloatWordDefines.IN_BATTLE, "Dg.StrForbidInWarSpeedup" },
        { FloatWordDefines.STRING_1, "Cs.Str1Content" },
        { FloatWordDefines.STRING_2, "Cs.Str2Content" },
        { FloatWordDefines.BOUNTY_TARGET_UPDATE, "Bounty.UpdateToast" },
        { FloatWordDefines.BOUNTY_BUY_SUCCESS, "Bounty.BuySuccessToast" },
        { FloatWordDefines.NOT_ENOUGH_PACKAGE, "Tip.NoSpaceForItem" },
        { FloatWordDefines.NPC_UNLOCK_TIP, "Npc.TipUnlockNpc" },
        { FloatWordDefines.LIMIT_REWARD, "Dg.StrRewardReachLimit" },
        { FloatWordDefines.NO_FORTRESS, "TroopAttack.NoFortress" },
        { FloatWordDefines.ATTACK_NOT_VALID, "TroopAttack.NotVaild" },
        { FloatWordDefines.NO_PERMISSION_BUILD, "AllianceBuildings.NoPermission" },
        { FloatWordDefines.NO_ENOUGH_INVENTORY, "Items.NoMoreInventory" },
    };

    public static FloatWordData Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new FloatWordData();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// The text key of the word, empty for a kind that has none.
    /// </summary>
    public string getData(int word_id)
    {
        string key;
        return m_word_dic.TryGetValue(word_id, out key) ? key : string.Empty;
    }
}
