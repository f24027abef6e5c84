/// <summary>
/// Texts looked up by a string key ("Group.Name") and the wild monster kinds of a report's
/// target. The texts are the "doc_ar_string" table, an object of key to text; a key that the
/// table lacks gives the key itself.
/// </summary>
public class Datas
{
    public const string AR_STRING_TABLE = "doc_ar_string";

    public static string getArString(string key)
    {
        DataTable table = DataManager.GetTable(AR_STRING_TABLE);
        if (table != null && JSONObject.IsValid(table.m_data) && table.m_data.HasField(key))
        {
            return table.m_data[key].AsString();
        }
        return key;
    }

    public class WildMonster
    {
        /// <summary>
        /// Report.m_target_wild_type of the monster targets, as SVR_WILD_TYPE numbers them.
        /// </summary>
        public class WildType
        {
            public const int HIVE = (int)SVR_WILD_TYPE.MONSTER_NEST;
            public const int HATCH_NEST = (int)SVR_WILD_TYPE.ELITE_MONSTER;
            public const int FIELD_BOSS = (int)SVR_WILD_TYPE.DARK_BOSS;
        }
    }
}
