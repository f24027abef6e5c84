/*
 * Holds static account state and turns cached server tables, static data and player details into
 * values for the rest of the game. The Request methods only build MdNetParam objects that name an
 * action and its numbered keys against the account or game server URL, and the caller sends them.
 * ValidateBirthday checks month and day text, pads it to two digits for RequestSubmitBirthday, and
 * broadcasts an error when the input is rejected.
 */
using System;
using System.Collections;
using System.Collections.Generic;

#pragma warning disable 0618

public class AccountModel
{
    /// <summary>
    /// 1*24*60*60 is 86400, one day when counted in seconds; nothing here changes it.
    /// </summary>
    private static long m_regist_overdue_time = 1 * 24*60*60;

    private static bool m_is_new_game = false;

    /// <summary>
    /// Days per month indexed from zero; February allows 29, so a leap-day birthday passes without
    /// knowing the year.
    /// </summary>
    private static readonly int[] MONTH_DAYS = { 31,29,31,30,31,30,31,31,30,31,30,31 };

    private static bool is_relaod = false;
    
    //属性AccountStatus
    public static int AccountLoginStatus
    {
        // Read from the cached table on every access, so the value follows the latest stored
        // reply.
        get { return ParseAccountLoginStatus(); }
    }
    
    //属性AccountOverdueTime
    public static long AccountRegistOverdueTime
    {
        get { return m_regist_overdue_time; }
    }

    //属性AccountNewGame
    public static bool AccountNewGame
    {
        get { return m_is_new_game; }
        set { m_is_new_game = value; }
    }
    
    //属性AccountReload
    public static bool AccountReload { get => is_relaod; set => is_relaod = value; }

    public static void Init()
    {
        // Clears the new-game flag and requests a reload, so Init must run before a new session
        // reads these flags.
        AccountModel.AccountNewGame = false;
        AccountModel.AccountReload = true;
    }
    
    //获取设备列表
    public static List<MultiDeviceBrief> GetMultiDeviceBriefList()
    {
        Dictionary<int,DocmBaseData.Account> temp_accounts = DocmData.GetAccountDict();

        List<MultiDeviceBrief> list = new List<MultiDeviceBrief>();
        // Dictionary keys are used as list indexes, so the accounts must be keyed 0 through
        // Count-1, and a gap throws KeyNotFoundException. Entry 0 gets m_id 0 and display number
        // 1.
        for (int i = 0; i < temp_accounts.Count; i++)
        {
            MultiDeviceBrief state = new MultiDeviceBrief();
            state.m_id = i;
            state.m_num = i + 1;
            state.m_num_icon = string.Empty;
            state.desc = temp_accounts[i].name;
            
            list.Add(state);
        }

        return list;
    }

    //获取账号信息
    public static AccountInfo GetAccountInfo()
    {
        AccountInfo info = new AccountInfo();

        PlayerDetail player_detail = PlayerModel.GetSelfPlayerDetail();
        
        info.m_player_name = player_detail.m_user_name;
        info.m_player_level = player_detail.m_level;
        info.m_player_mail = AccountUtil.AccountMail;
        
        return info;
    }
    
    //解析RID
    public static string ParseAccountRid()
    {
        DataTable table = DataManager.GetTable("account_user_node");
        // Gives an empty string when the table or its data is absent, so callers check for empty
        // rather than null.
        if (table != null && table.m_data != null)
        {
            JSONObject data = table.m_data;
            return data["rid"].str;
        }

        return string.Empty;
    }
    
    //解析账号登录状态
    private static int ParseAccountLoginStatus()
    {
        DataTable table = DataManager.GetTable("op_account_status");
        if (table != null && table.m_data != null)
        {
            JSONObject data = table.m_data;

            // A missing table, missing data or missing field all give 0, so 0 also means not yet
            // known. The long field is cast to int.
            if (data.HasField("status"))
            {
                return (int)data["status"].l;
            }
        }

        return 0;
    }

    #region 消息请求

    //自动登录
    public static MdNetParam RequestAutoLogin()
    {
        MdNetParam param = new MdNetParam(Const.s_account_url,"login", 24);
        
        string account_mail = AccountUtil.AccountMail;
        // The stored password is sent unchanged, while RequestLogin hashes the typed password with
        // GetPasswordMD5 first.
        string account_password = AccountUtil.AccountPassword;
        
        param.AddParam("key0",account_mail);
        param.AddParam("key1",account_password);
        param.AddParam("key2",string.Empty);
        param.AddParam("key3",Const.ACCOUNT_LOGIN_PLATFROM);

        return param;
    }
        
    //登录
    public static MdNetParam RequestLogin(string email, string password)
    {
        MdNetParam param = new MdNetParam(Const.s_account_url,"login", 24);

        password = AccountUtil.GetPasswordMD5(password);
        
        param.AddParam("key0",email);
        param.AddParam("key1",password);
        param.AddParam("key2",string.Empty);
        param.AddParam("key3",Const.ACCOUNT_LOGIN_PLATFROM);

        return param;
    }
    
    //注册
    public static MdNetParam RequestRegist(string email, string password)
    {
        MdNetParam param = new MdNetParam(Const.s_account_url,"register", 24);

        password = AccountUtil.GetPasswordMD5(password);
        
        param.AddParam("key0",email);
        param.AddParam("key1",password);
        param.AddParam("key2",string.Empty);
        // The account type is placed at key3, so the platform moves to key4, unlike in the login
        // requests.
        param.AddParam("key3",Const.ACCOUNT_TYPE);
        param.AddParam("key4",Const.ACCOUNT_LOGIN_PLATFROM);

        return param;
    }
    
    //请求忘记密码
    public static MdNetParam RequestForgetPassword(string email)
    {
        MdNetParam param = new MdNetParam(Const.s_account_url,"forget_passwd", 24);
        
        param.AddParam("key0",email);
        
        return param;
    }
    
    //请求修改密码
    public static MdNetParam RequestChangePassword()
    {
        MdNetParam param = new MdNetParam(Const.s_account_url,"change_passwd", 24);
        
        string account_mail = AccountUtil.AccountMail;
        
        param.AddParam("key0",account_mail);
        
        return param;
    }
    
    //请求账号状态
    public static MdNetParam RequestAccountStatus()
    {
        MdNetParam param = new MdNetParam(Const.s_account_url,"check_account_status", 24);
        return param;
    }
    
    //请求多设备绑定检查
    public static MdNetParam RequestBindingProductCheck(string email, string password)
    {
        MdNetParam param = new MdNetParam(Const.s_account_url,"binding_product_check", 24);
        
        password = AccountUtil.GetPasswordMD5(password);
        
        param.AddParam("key0",email);
        param.AddParam("key1",password);
        param.AddParam("key2",string.Empty);
        
        return param;
    }
    
    //请求多设备绑定
    public static MdNetParam RequestBindingProduct(string email, string password)
    {
        MdNetParam param = new MdNetParam(Const.s_account_url,"binding_product", 24);
        
        password = AccountUtil.GetPasswordMD5(password);
        
        param.AddParam("key0",email);
        param.AddParam("key1",password);
        param.AddParam("key2",string.Empty);
        
        return param;
    }
    
    //请求提交生日
    public static MdNetParam RequestSubmitBirthday(string birthday)
    {
        // Goes to the game server URL, not the account URL, and uses the constructor without a
        // third argument.
        MdNetParam param = new MdNetParam(Const.s_server_url,"register_birthday");
        
        param.AddParam("key0",birthday);
        
        return param;
    }

    #endregion
    
    //验证生日
    public static bool ValidateBirthday(ref string month_str, ref string day_str)
    {
        bool is_right = false;

        int month;
        // A failed parse leaves 0, which fails the range check. Month is checked before
        // MONTH_DAYS[month-1], so 0 or 13 never indexes outside the array.
        int.TryParse(month_str, out month);

        int day;
        int.TryParse(day_str, out day);

        if (month >= 1 && month <= 12 && 
            day >= 1 && day <= MONTH_DAYS[month-1]) //2月31  2月29
        {
            
                // The caller's strings are rewritten in place: "2" and "9" become "02" and "09".
                // "2" with "30" is rejected.
                month_str = month.ToString("D2");
                day_str = day.ToString("D2");
                
                is_right = true;
        }
        
        if (!is_right)
        {
            // Rejected input opens the error view through a broadcast with status 0 and the text
            // for code 10276, and the method returns false.
            Hashtable data = new Hashtable();
            data.Add("status",0);
            data.Add("content", DocmData.GetErrorDesc(10276));
            MsgManager.Broadcast(MsgHelper.Action("Error","action_open"), data);
        }
        
        return is_right;
    }
}
