/*
 * Keeps a cache of per-module hash strings read from OpData's md5 JSON, together with the sequence
 * number of the md5 table they came from. The first CheckAndUpdateMd5 call, or the first call
 * after Init, only fills that cache. Later calls act only when the table's sequence number has
 * grown. They then either report the modules whose hash changed or new modules, or, when such a
 * module carries the reload flag, clear the cache and ask for a full reload, which makes the next
 * call refill it. RequestGetData builds the request for one module's data.
 */
using System.Collections.Generic;


public class Md5Detail
{
    public string module_name;
    public string m_md5;
    public bool m_need_reload;
}


public class Md5Model
{


    public static void Init()
    {
        m_module_md5_list = new Dictionary<string, Md5Detail>();
        m_last_md5_seq = -1;
    }


    public static List<Md5Detail> GetMd5List()
    {
        List<Md5Detail> md5_list = new List<Md5Detail>();

        JSONObject md5_json = OpData.GetMd5Json();
        if (!JSONObject.IsValid(md5_json))
        {
            UnityEngine.Debug.LogError("the md5 json is invalid");
            return md5_list;
        }

        BetterList<string> module_names = md5_json.keys;

        foreach (string module_name in module_names)
        {
            JSONObject md5 = md5_json[module_name];
            Md5Detail m5 = new Md5Detail();
            m5.module_name = module_name;
            m5.m_md5 = md5[0].str;
            // Each module's value is an array of the hash string and a flag, where 1 marks a
            // module whose change needs a full reload.
            m5.m_need_reload = (md5[1].l == 1 ? true : false);
            md5_list.Add(m5);
        }

        return md5_list;
    }

    public static bool IsInitModuleMd5()
    {
        // A sequence number of -1 marks the cache as not yet filled.
        return !(m_last_md5_seq == -1);
    }

    public static string GetModuleMd5(string module_name)
    {
        if (m_module_md5_list.ContainsKey(module_name))
        {
            return m_module_md5_list[module_name].m_md5;
        }
        return string.Empty;
    }

    public static void InitModuleMd5List()
    {
        DataTable d_table = OpData.GetMd5Table();
        // A missing table returns before the sequence number is set, so the cache still counts as
        // not filled.
        if (d_table == null)
        {
            UnityEngine.Debug.LogError("The Md5 table is null");
            return;
        }
        List<Md5Detail> md5_list = GetMd5List();
        for (int i = 0; i < md5_list.Count; i++)
        {
            Md5Detail m5 = md5_list[i];
            // Replaces entries for listed modules but keeps modules no longer in the JSON.
            if (m_module_md5_list.ContainsKey(m5.module_name))
            {
                m_module_md5_list.Remove(m5.module_name);
            }
            m_module_md5_list.Add(m5.module_name, m5);
        }
        m_last_md5_seq = d_table.m_seq_num;
    }

    public static void CheckAndUpdateMd5(ref bool need_reload, ref List<string> need_update_modules)
    {
        need_reload = false;
        need_update_modules = new List<string>();

        DataTable d_table = OpData.GetMd5Table();
        // The first call only fills the cache and reports no updates.
        if (!IsInitModuleMd5())
        {
            InitModuleMd5List();
            return;
        }
        if (d_table != null && m_last_md5_seq < d_table.m_seq_num)
        {
            List<Md5Detail> md5_list = GetMd5List();
            for (int i = 0; i < md5_list.Count; i++)
            {
                Md5Detail m5 = md5_list[i];
                if (m_module_md5_list.ContainsKey(m5.module_name))
                {
                    Md5Detail old_md5 = m_module_md5_list[m5.module_name];
                    if (m5.m_md5 != old_md5.m_md5)
                    {
                        // On a reload the cache and sequence are reset and modules already
                        // collected are dropped, so the caller gets need_reload true with an empty
                        // list.
                        if (m5.m_need_reload)
                        {
                            // request for reload the table data
                            need_reload = true;
                            m_last_md5_seq = -1;
                            m_module_md5_list.Clear();
                            need_update_modules.Clear();
                            return;
                        }
                        else
                        {
                            m_module_md5_list.Remove(m5.module_name);
                            m_module_md5_list.Add(m5.module_name, m5);
                            need_update_modules.Add(m5.module_name);
                        }
                    }
                }
                else
                {
                    if (m5.m_need_reload)
                    {
                        // request for reload the game data
                        need_reload = true;
                        m_last_md5_seq = -1;
                        m_module_md5_list.Clear();
                        need_update_modules.Clear();
                        return;
                    }
                    else
                    {
                        m_module_md5_list.Remove(m5.module_name);
                        m_module_md5_list.Add(m5.module_name, m5);
                        need_update_modules.Add(m5.module_name);
                    }
                }
            }
            // The sequence number advances only when the loop finishes without a reload.
            m_last_md5_seq = d_table.m_seq_num;
        }
    }

    public static MdNetParam RequestGetData(string module_name, string lake_name = "")
    {
        MdNetParam param = new MdNetParam(Const.s_static_url, "getdata", 16, false, false, false, false, false);
        param.AddParam("key0", module_name);
        // Only the new_maintain module also sends the account mail.
        if (module_name == "new_maintain")
            param.AddParam("key1", AccountUtil.AccountMail);

        return param;
    }

    static Dictionary<string, Md5Detail> m_module_md5_list = new Dictionary<string,Md5Detail>();
    static long m_last_md5_seq = -1;

}
