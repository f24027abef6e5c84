/*
 * Decides whether game features are switched on and whether their unlock requirements are met. The
 * server switch JSON is checked first: a feature stays on unless its entry is exactly 1.
 * IsRequireMeeted then reads the feature's requirement lists from the game_func_open table, where
 * primary requirements set bits in a mask and a single met alternative clears it, and the mask is
 * turned into a check result. Local switches are separate and support one feature type.
 */
using System.Collections.Generic;

public class FuncOpenModel
{
    /// <summary>
    /// Feature switches that the model's callers name, beside TYPE_FUNC_OPEN's (0) and the port
    /// (2); nothing pins ACHIEVE, the achievements, so it takes the next free number.
    /// </summary>
    public enum PREDEF_FUNC_ID
    {
        ACHIEVE = 1,
    }

    public static bool HasFuncOpen(int func_open_type)
    {
        // A missing switch object or a missing entry both count as open, so features default to
        // on.
        JSONObject dataObject = OpData.GetFuncOpen();
        if (dataObject != null && JSONObject.IsValid(dataObject))
        {
            JSONObject jsonObject = dataObject;
            if (jsonObject.HasField(func_open_type.ToString()))
            {
                // A stored 1 means off and any other value means on. For example, an entry of 1
                // gives value 0 and false, while 0 gives true.
                int value = jsonObject[func_open_type.ToString()].l == 1L ? 0 : 1;
                return value == 1;
            }
        }

        return true;
    }

    /// <summary>
    /// Handles only the upgrade-bubble type, which it reads from local config; any other type is
    /// logged and treated as off.
    /// </summary>
    public static bool HasLocalFuncOpen(int func_open_type)
    {
        if(func_open_type== (int)TYPE_FUNC_OPEN.BUILDING_CAN_UPGRADE_BUBBLE)
        {
            return ConfigUtil.GetBoolField(ConfigType.MAIN_SCENE_BUBBLE);
        }
        else
        {
            UnityEngine.Debug.Log("can't find local switch type:"+func_open_type);
            return false;
        }
    }

    /// <summary>
    /// A feature is blocked when its server switch is off, when the table or its entry is missing,
    /// or when the parsed check result equals 3.
    /// </summary>
    public static bool IsRequireMeeted(int func_open_type)
    {
        if(!HasFuncOpen(func_open_type))
        {
            return false;
        }
        DataTable tbl = DataManager.GetTable("game_func_open");
        if (tbl != null && tbl.m_data != null)
        {
            JSONObject json = tbl.m_data; 
            if (json.HasField(func_open_type.ToString()))
            {
                CheckRequirement check_require = ParseRequireList(json[func_open_type.ToString()]);
                return (check_require.m_check_result != 3);
            }         
        }
        return false; 
    }

    /// <summary>
    /// Every r0 requirement goes into the list, and each unmet one sets the bit for its type. For
    /// example, unmet types 2 and 5 give mask 36. When anything in r0 is unmet, one met requirement
    /// in r1 clears the mask. The r1 requirements are never added to the list.
    /// </summary>
    static CheckRequirement ParseRequireList(JSONObject data)
    {
        ulong lack_classify = 0UL;
        List<Requirement> list = new List<Requirement>();
        CheckRequirement check_require = new CheckRequirement();
        bool is_meeted = true;
        Requirement require = new Requirement();

        if (JSONObject.IsValid(data))
        {
            JSONObject condition = data["r0"];
            if (JSONObject.IsValid(condition))
            {
                JSONObject content = condition;
                for (int i = 0; i < content.list_count; i++)
                {
                    require = DataUtil.ParseRequire(content.list_at(i));
                    if (!require.m_meeted)
                    {
                        is_meeted = false;
                        lack_classify |= 1UL << require.m_type;
                    }
                    list.Add(require);
                }
            }

            if (!is_meeted)
            {
                condition = data["r1"];
                if (JSONObject.IsValid(condition))
                {
                    JSONObject content = condition;
                    for (int i = 0; i < content.list_count; i++)
                    {
                        require = DataUtil.ParseRequire(content.list_at(i));
                        if (require.m_meeted && !is_meeted)
                        {
                            is_meeted = true;
                            lack_classify = 0;
                        }
                    }
                }
            }
        }

        check_require.m_require_list = list;
        check_require.m_lack_classify = lack_classify;
        check_require.m_check_result = 0;
        // The result depends only on the lack mask, so a cleared mask counts as fully met.
        check_require.m_check_result = DataUtil.GetRequireCheckResult(check_require.m_lack_classify);

        return check_require;
    }
}
