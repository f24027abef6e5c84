/*
 * Builds rows of a data kind by reflection from the matching data table and keeps them per type
 * together with that table's sequence number. Every lookup fetches the table from DataManager
 * again and rebuilds the rows only when the sequence number differs from the stored one, so a
 * changed table shows up on the next call. The single instance is created on first access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

/// <summary>
/// Rows of the HUD's data kinds (FlagData, HeroData, ...) by id. A kind's rows come from the data
/// table named after it ("game_" and the kind's name in snake case without "Data", e.g.
/// HeroMedalData from "game_hero_medal"): an object of rows keyed by id, each row's fields named
/// as the kind's fields without "m_". They are read again when the table has changed.
/// </summary>
public class DataLookupsCache
{
    private static DataLookupsCache s_instance;

    private Dictionary<Type, Dictionary<int, object>> m_rows = new Dictionary<Type, Dictionary<int, object>>();
    /// <summary>
    /// A missing table is stored as -1. Its empty rows are therefore cached and returned until the
    /// table appears with a sequence number of its own.
    /// </summary>
    private Dictionary<Type, long> m_rows_seq = new Dictionary<Type, long>();

    public static DataLookupsCache Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new DataLookupsCache();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// The row of that id, null when there is none.
    /// </summary>
    public T SearchDataByID<T>(int id) where T : class, new()
    {
        object row;
        return GetRows<T>().TryGetValue(id, out row) ? (T)row : null;
    }

    /// <summary>
    /// Builds a new dictionary on each call, so callers can change it without touching the cache.
    /// The row objects themselves are shared with the cache.
    /// </summary>
    public Dictionary<int, T> getKVList<T>() where T : class, new()
    {
        Dictionary<int, T> list = new Dictionary<int, T>();
        foreach (KeyValuePair<int, object> pair in GetRows<T>())
        {
            list.Add(pair.Key, (T)pair.Value);
        }
        return list;
    }

    private Dictionary<int, object> GetRows<T>() where T : class, new()
    {
        Type type = typeof(T);
        DataTable table = DataManager.GetTable(GetTableName(type));
        long seq = table != null ? table.m_seq_num : -1;
        Dictionary<int, object> rows;
        long loaded_seq;
        // Both dictionaries must hold the type and the stored number must equal the table's
        // current one. Otherwise the rows are rebuilt.
        if (m_rows.TryGetValue(type, out rows) && m_rows_seq.TryGetValue(type, out loaded_seq) && loaded_seq == seq)
        {
            return rows;
        }

        rows = new Dictionary<int, object>();
        if (table != null && JSONObject.IsValid(table.m_data))
        {
            JSONObject data = table.m_data;
            BetterList<string> keys = data.keys;
            for (int i = 0, imax = data.keys_count; i < imax; i++)
            {
                int id;
                // Keys that are not integers are skipped. Keys that parse to the same id, such as
                // "7" and "07", leave only the later row.
                if (int.TryParse(keys[i], out id))
                {
                    rows[id] = ParseRow<T>(id, data[keys[i]]);
                }
            }
        }
        m_rows[type] = rows;
        m_rows_seq[type] = seq;
        return rows;
    }

    /// <summary>
    /// For example, HeroMedalData drops "Data" to become HeroMedal and then game_hero_medal. Every
    /// capital after the first gets its own underscore, so runs of capitals are split letter by
    /// letter.
    /// </summary>
    private static string GetTableName(Type type)
    {
        string name = type.Name;
        if (name.EndsWith("Data"))
        {
            name = name.Substring(0, name.Length - 4);
        }
        StringBuilder builder = new StringBuilder("game_");
        for (int i = 0; i < name.Length; i++)
        {
            if (char.IsUpper(name[i]) && i > 0)
            {
                builder.Append('_');
            }
            builder.Append(char.ToLowerInvariant(name[i]));
        }
        return builder.ToString();
    }

    private static T ParseRow<T>(int id, JSONObject json) where T : class, new()
    {
        T row = new T();
        // Only public instance fields are set. m_id always takes the row key. Fields with no
        // matching key, or of a type other than string, int, long or List<int>, keep their
        // defaults.
        FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public);
        for (int i = 0; i < fields.Length; i++)
        {
            FieldInfo field = fields[i];
            if (field.Name == "m_id")
            {
                field.SetValue(row, id);
                continue;
            }
            string key = field.Name.StartsWith("m_") ? field.Name.Substring(2) : field.Name;
            if (json == null || !json.HasField(key))
            {
                continue;
            }
            JSONObject value = json[key];
            if (field.FieldType == typeof(string))
            {
                field.SetValue(row, value.str);
            }
            else if (field.FieldType == typeof(int))
            {
                // The long value is cut to int here, and the same happens for each list item
                // below.
                field.SetValue(row, (int)value.l);
            }
            else if (field.FieldType == typeof(long))
            {
                field.SetValue(row, value.l);
            }
            else if (field.FieldType == typeof(List<int>))
            {
                List<int> list = new List<int>();
                for (int j = 0; j < value.list_count; j++)
                {
                    list.Add((int)value[j].l);
                }
                field.SetValue(row, list);
            }
        }
        return row;
    }
}
