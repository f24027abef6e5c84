using UnityEngine;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The account the game logs in with, kept in the settings file (ConfigUtil) under ACCOUNT as an
/// object of mail, password (its MD5), rid and regist_time. IS_ACCOUNT_REPLACE marks that the
/// player asked for another account, which the login then lets the player pick.
/// </summary>
public class AccountUtil
{
    private static JSONObject GetAccountJson()
    {
        JSONObject account = ConfigUtil.GetField(ConfigType.ACCOUNT);
        if (JSONObject.IsValid(account) && account.IsTable())
        {
            return account;
        }
        return null;
    }

    private static string GetAccountString(string key)
    {
        JSONObject account = GetAccountJson();
        if (account != null && account.HasField(key))
        {
            return account[key].str;
        }
        return string.Empty;
    }

    public static string AccountMail
    {
        get { return GetAccountString("mail"); }
    }

    public static string AccountPassword
    {
        get { return GetAccountString("password"); }
    }

    /// <summary>
    /// The account's rid: the stored one, else the one the account server last sent.
    /// </summary>
    public static string AccountRid
    {
        get
        {
            string rid = GetAccountString("rid");
            return string.IsNullOrEmpty(rid) ? AccountModel.ParseAccountRid() : rid;
        }
    }

    public static long AccointRegistTime
    {
        get
        {
            JSONObject account = GetAccountJson();
            if (account != null && account.HasField("regist_time"))
            {
                return account["regist_time"].l;
            }
            return 0;
        }
    }

    public static bool IsAccountReplace
    {
        get { return ConfigUtil.GetBoolField(ConfigType.IS_ACCOUNT_REPLACE); }
    }

    public static bool HaveAccount()
    {
        return !string.IsNullOrEmpty(AccountMail);
    }

    /// <summary>
    /// The password as the account server takes it: the MD5 of its UTF-8 bytes in lowercase hex.
    /// </summary>
    public static string GetPasswordMD5(string password)
    {
        if (password == null)
        {
            password = string.Empty;
        }
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(password));
            StringBuilder builder = new StringBuilder(hash.Length * 2);
            for (int i = 0; i < hash.Length; i++)
            {
                builder.Append(hash[i].ToString("x2"));
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// Asks for another account: the next login lets the player pick one.
    /// </summary>
    public static void ReplaceAccount()
    {
        ConfigUtil.ModifyField(ConfigType.IS_ACCOUNT_REPLACE, new JSONObject(true));
    }

    /// <summary>
    /// Forgets the stored account.
    /// </summary>
    public static void ClearAccount()
    {
        ConfigUtil.ModifyField(ConfigType.ACCOUNT, new JSONObject(JSONObject.Type.OBJECT));
    }

    public static void Quit()
    {
        Application.Quit();
    }
}
