using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Build switches, server addresses and game constants. The addresses are set at start: the
/// socket endpoint by SetContent from the settings file (ConfigUtil), the request hosts by
/// GameStart.SetHost. The requests themselves all go over the socket (MdNetParam), so the hosts
/// only tell the services apart.
/// </summary>
public class Const
{
    #region build switches
    /// <summary>
    /// A developer build: debug logs, test servers, protocol files written.
    /// </summary>
    public static bool IS_RELEASE = false;
    public static bool WITH_ENCRYPT = true;
    public static bool WITH_GAME_CENTER = false;
    public static bool WITH_APPSFLYER = false;
    public static bool WITH_KOCHAVA = false;
    public static bool WITH_GOOGLECONVERSION = false;
    public static bool LOG_CLOSE = false;
    /// <summary>
    /// Release value; GameStart.SetHost turns the writing on for the test servers.
    /// </summary>
    public static bool WRITE_PROTOCOL = false;
    /// <summary>
    /// Off: the addresses of url_replace.lua or Config/UrlReplaceJson would replace the socket
    /// endpoint that the settings file gives.
    /// </summary>
    public static bool NEED_REPLACE_URL = false;
    /// <summary>
    /// 0 dev, 1 test (BACKSTAGE_SELECT_TYPE).
    /// </summary>
    public static int BACKSTAGE_SELECT = 0;
    public static bool ISFIRST_OPEN_WHITE = true;

    public static bool IsRleaseOrEditor()
    {
        return IS_RELEASE || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor;
    }
    #endregion

    #region version and app
    public static float CLIENT_VERSION = 1.0f;
    public static int CLIENT_AD_VERSION = 1;
    /// <summary>
    /// Seconds since 1970 when the client was built.
    /// </summary>
    public static long BUILD_VERSION_TIME = 1500000000;
    public static string APP_ID = "1";
    public static string BUGLY_APP_ID = string.Empty;
    public static string ACCOUNT_LOGIN_PLATFROM = "android";
    public static string ACCOUNT_TYPE = "email";
    public static string PrivacyPolicyUrl = string.Empty;
    public static string TermsOfServiceUrl = string.Empty;
    #endregion

    #region addresses
    public static string s_server_url = string.Empty;
    public static string m_rank_url = string.Empty;
    public static string s_chat_url = string.Empty;
    public static string s_static_url = string.Empty;
    public static string s_iap_url = string.Empty;
    public static string s_account_url = string.Empty;
    public static string s_help_url = string.Empty;
    public static string s_blog_url = string.Empty;
    /// <summary>
    /// A host holding this is a router address: MdNetParam puts the router params in its path.
    /// </summary>
    public static string s_route_flag = "module=";
    /// <summary>
    /// The socket endpoint of the start ("host:port" and its candidates); SetContent fills it.
    /// </summary>
    public static string s_socket_url = string.Empty;
    public static List<string> s_socket_url_list = new List<string>();
    public static string s_init_host = "127.0.0.1";
    public static int s_init_port = 0;
    #endregion

    #region request
    public const int GET_PARAM_LENGTH = 1024;
    /// <summary>
    /// Request type of the requests sent without encryption of their answer.
    /// </summary>
    public const int HTTP_NO_CRYPT = 37;
    public const int RET_SUCC = 0;
    /// <summary>
    /// Prefix of the messages that NetParamCtlModel broadcasts for an async request.
    /// </summary>
    public const string ASY_REQ_PREFIX = "asy_req_";
    /// <summary>
    /// Seconds between the regular refresh requests of DataRefreshCtl.
    /// </summary>
    public const int REQUEST_BASE_INTERVAL = 60;
    public const int REQUEST_UPDATE_INTERVAL = 300;
    public const int REQUEST_IAP_PROMOTE_INTERVAL = 600;
    public const int REQUEST_CHAT_GET_INTERVAL = 30;
    public const int REQUEST_EVENT_UPDATE_INTERVAL = 300;
    public const int REQUEST_ASSET_INTERVAL = 600;
    /// <summary>
    /// Seconds after an action ends before its data is fetched again.
    /// </summary>
    public const int FORCE_FRESH_ACTION_DELAY_TIME = 2;
    /// <summary>
    /// Seconds in the background after which the game starts again.
    /// </summary>
    public const int RELOAD_INTERVAL = 1800;
    /// <summary>
    /// Seconds in the background after which the socket connects again.
    /// </summary>
    public const int BACKGROUND_NET_RECONNECT_INTERVAL = 60;

    /// <summary>
    /// Request types of the requests sent as protobuf after the user agent.
    /// </summary>
    public enum SendProtoType
    {
        PbVerAfterUseragent = 36,
    }
    #endregion

    #region message directions
    public const string DIR_SYSTEM = "system";
    public const string DIR_DATA = "data";
    public const string DIR_ERROR = "Error";
    public const string DIR_SHOP = "Shop";
    #endregion

    #region data
    /// <summary>
    /// The supplementary table of a static table has this prefix before the table's name.
    /// </summary>
    public const string SUB_PREFIX = "sub_";
    /// <summary>
    /// Buff values are parts of 10000.
    /// </summary>
    public const int BASE_FACTOR_10000 = 10000;
    public const int LAYER_BASIC = 0;
    public const int MAIL_NUM_PER_PAGE = 20;
    public const int MAX_MAIL_NUM = 500;
    /// <summary>
    /// Seconds an alliance application mail may be answered.
    /// </summary>
    public const int MAIL_APPLICATION_VALID_TIME = 86400 * 3;
    public const int TASK_STATUS_NONE = 0;
    public const int DRAGON_STRENGTH_ENERGY_ID = 50001;
    public const int TEMPLE_ID = (int)BUILDING_ID.ALTAR;

    /// <summary>
    /// Indexes of the game_basic table (GameData.GetBasicFactor), beside the ones that callers
    /// write as numbers.
    /// </summary>
    public const int BASIC_INDEX_WORLD_MARCH_TIME = 10;
    public const int BASIC_INDEX_WORLD_INVASION_SPEED = 11;
    public const int BASIC_INDEX_WORLD_TRANSPORT_SPEED = 12;
    public const int BASIC_INDEX_WORLD_OCCUPY_SPEED = 13;
    public const int BASIC_INDEX_WORLD_SAILOUT_SPEED = 14;
    public const int BASIC_INDEX_SAIL_OUT_TIME_LIMIT = 15;
    public const int BASIC_INDEX_MARCH_TIME_LIMIT = 16;
    public const int BASIC_INDEX_WORLD_TRANSER_MAP_RANGE = 17;

    public enum BASIC_FACTOR_KEY
    {
        CAPITAL_TROOP_NUM_MAX = 18,
        KICK_TROOP_NUM_MAX = 19,
    }

    public enum KINGDOM_TITLE_TYPE
    {
        SELF_USE = 0,
        SUPER = 1,
    }

    /// <summary>
    /// SpeedUpBase.m_speedup_type.
    /// </summary>
    public class SPEEDUP_TYPE
    {
        public const int FREE = (int)global::SPEEDUP_TYPE.FREE_SPEED_UP;
        public const int GEM = (int)global::SPEEDUP_TYPE.INSTANT_SPEED_UP;
    }

    /// <summary>
    /// Chat.m_msg_type of the messages the client makes itself.
    /// </summary>
    public class CHAT_MSG_TYPE
    {
        public const int REPORT_SHARE = 3;
    }
    #endregion

    #region maps
    /// <summary>
    /// The city (free) map, in cells.
    /// </summary>
    public const int FREE_MAP_WIDTH = 100;
    public const int FREE_MAP_HEIGHT = 100;
    /// <summary>
    /// The water among the terrain kinds of a tile (WILD_NORMAL_TYPE 0 to 11, as
    /// MapModel.GetTileTypeByPos gives them to the march's road): the lake.
    /// </summary>
    public const int TILETYPE_HYPSOGRAPHY_WATER = (int)WILD_NORMAL_TYPE.LAKE;
    /// <summary>
    /// The server of the super throne.
    /// </summary>
    public const int SUPER_THRONE_SVR_ID = 9999;
    /// <summary>
    /// Positions on the world map (500 by 1200) are x * 10000 + y; the throne is at its middle.
    /// </summary>
    public const int THRONE_POS = 2500600;
    public const int SUPER_MANOR_TILE_ID = 2500600;
    public static List<int> MAP_CAPITAL_POS_LIST = new List<int>() { 1500300, 3500300, 1500900, 3500900 };
    public static List<int> MAP_IRON_THRONE_POS_LIST = new List<int>() { 2500300, 2500900, 1000600, 4000600 };
    public static List<int> MAP_IDOL_POS_LIST = new List<int>() { 2000450, 3000450, 2000750, 3000750 };
    #endregion

    /// <summary>
    /// Reads the settings of the start: the socket endpoint from the settings file.
    /// </summary>
    public static void SetContent()
    {
        s_init_host = ConfigUtil.GetStringField(ConfigType.SOCKET_HOST);
        s_init_port = ConfigUtil.GetIntField(ConfigType.SOCKET_PORT);
        s_socket_url = s_init_host + ":" + s_init_port;
        s_socket_url_list.Clear();
        s_socket_url_list.Add(s_socket_url);
    }
}
