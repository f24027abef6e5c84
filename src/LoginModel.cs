/*
 * Resolves localized config assets and labels for login. A language setting id is mapped to the
 * language string used in file names. The loading-tips JSON is loaded with an English fallback.
 * Account and error label JSON come from two TextAssets cached in static fields, and labels are
 * looked up by language index and then by id. The class derives from MonoBehaviour, but every
 * member is static, and the only state it holds is the two cached assets.
 */
using UnityEngine;

public class LoginModel : MonoBehaviour {
	
	public static JSONObject GetLoginLoadingJson() {
		// The file name uses the language string, for example "Config/loading_german". If the
		// asset is missing or does not parse, the English file is loaded instead.
		TextAsset text = Resources.Load("Config/loading_"+GetCurLanguageString()) as TextAsset;
		JSONObject json = text != null ? new JSONObject(text.text) : null;
		if (json==null || !JSONObject.IsValid(json))
		{
			text = Resources.Load("Config/loading_english") as TextAsset;
			json=new JSONObject(text.text);
		}
		return json;
	}

	public static string GetCurLanguageString() {
		int lang = ConfigUtil.GetIntField(ConfigType.LANGUAGE);
		return GetCurLanguageString(lang);
	}
	
	public static string GetCurLanguageString(int language){
		string lang = "english";
		// Setting 3, and any unlisted value, falls back to "english".
		switch (language) {
		case 0:
			lang = "english";
			break;
		case 1:
			lang = "german";
			break;
		case 2:
			lang = "french";
			break;
		case 4:
			lang = "spain";
			break;
		case 5:
			lang = "russian";
			break;
		case 6:
			lang = "chinese";
			break;
		default:
			lang = "english";
			break;
		}
		return lang;
	}

	public static string GetCurDocName() {
		var doc_name = "document_english.bytes.txt";
		int language = ConfigUtil.GetIntField(ConfigType.LANGUAGE);
		// The name follows the language setting, so setting 2 gives "document_french.bytes.txt".
		doc_name = "document_" + GetCurLanguageString() + ".bytes.txt";
		return doc_name;
	}

	public static string GetCurSubDocName() {
		var subDocName = "sub_document_english.bytes.txt";
		int language = ConfigUtil.GetIntField(ConfigType.LANGUAGE);
		subDocName = "sub_document_" + GetCurLanguageString() + ".bytes.txt";
		return subDocName;
	}

    public static string GetLakeName()
    {
        // One file per server, for example server 7 gives "op_7_all_lake.bytes.txt".
        string lakeName = "op_" + PlayerModel.GetSelfPlayerDetail().m_svr_id + "_all_lake.bytes.txt";
        return lakeName;
    }


    public static int GetLangId(SystemLanguage lang)
    {
        int ret = 0;

        LANGUAGE_TYPE langType = LANGUAGE_TYPE.ENGLISH;
        // Both Chinese and ChineseSimplified map to CHINESE. Any other device language maps to
        // English, and the enum's integer value is returned.
        switch (lang)
        {
            case SystemLanguage.English:
                langType = LANGUAGE_TYPE.ENGLISH;
                break;
            case SystemLanguage.German:
                langType = LANGUAGE_TYPE.GERMAN;
                break;
            case SystemLanguage.French:
                langType = LANGUAGE_TYPE.FRENCH;
                break;
            case SystemLanguage.Spanish:
                langType = LANGUAGE_TYPE.SPAIN;
                break;
            case SystemLanguage.Russian:
                langType = LANGUAGE_TYPE.RUSSIAN;
                break;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                langType = LANGUAGE_TYPE.CHINESE;
                break;
            default:
                langType = LANGUAGE_TYPE.ENGLISH;
                break;
        }

        ret = (int)langType;

        return ret;
    }

	private static TextAsset m_account_text;
	public static JSONObject GetLoginAccountJson() {
		// The asset is loaded once and then kept, but its text is parsed into a new JSONObject on
		// every call.
		if(m_account_text == null) {
			m_account_text = Resources.Load("Config/doc_account") as TextAsset;
		}
		JSONObject json = new JSONObject(m_account_text.text);
		if (json == null) {
			Debug.LogError("account_english ERROR!");
			return null;
		}
		return json;
	}

	private static TextAsset m_error_text;
	public static JSONObject GetAccountErrJson() {
		if (m_error_text == null) {
			m_error_text = Resources.Load("Config/doc_loading_err") as TextAsset;
		}
		JSONObject json = new JSONObject(m_error_text.text);
		if (json == null) {
			Debug.LogError("account_err_english ERROR!");
			return null;
		}
		return json;
	}

	public static string GetLoginAccountLabel(int id) {
		return GetLoginAccountLabel(id.ToString());
	}
	
	public static string GetLoginAccountLabel(string id) {
		JSONObject json = GetLoginAccountJson();
		int index = ConfigUtil.GetIntField(ConfigType.LANGUAGE);
		if (JSONObject.IsValid(json) && json.HasField("data")) {
			var doc_data = json["data"];
			// "data" is indexed first by the language setting and then by the id string. A missing
			// id yields an empty string.
			if (doc_data[index][id] != null) {
				return doc_data[index][id]["info"].str;
			}
		}
		return string.Empty;
	}



	//account err
	public static string GetAccountErrLabel(int id) {
		JSONObject json = GetAccountErrJson();
		int index = ConfigUtil.GetIntField(ConfigType.LANGUAGE);		
		if (JSONObject.IsValid(json) && json.HasField("data")) {
			var doc_data = json["data"];
			// The same lookup as the account labels, applied to the error document with the id
			// converted to a string.
			if (doc_data[index][id.ToString()] != null) {
				return doc_data[index][id.ToString()]["info"].str;
			}
		}
		return string.Empty;
	}
	
	public static string GetRandomLoginLoadingDesc() {
		JSONObject json = GetLoginLoadingJson();
		if (JSONObject.IsValid(json) && json.HasField("data")) {
			var doc_data = json["data"];
			var count = doc_data.list_count;
			// Random.Range with int arguments excludes the upper bound, so the index lies between
			// 0 and count - 1.
			var index = UnityEngine.Random.Range(0, count);
			return doc_data[index].str;
		}
		// Null, not an empty string, is returned when the loading JSON has no usable "data".
		return null;
	}

	public static MdNetParam RequestLoginGet(string msg,bool abandon = false) {
		// abandon is passed as the first flag of the request, and msg goes in as key0.
		var request_param = new MdNetParam (Const.s_server_url, "login_get", 0, abandon, false, false, false, false);
		request_param.AddParam ("key0", msg);		
		return request_param;
	}
}
