/*
 * Message type codes; each response code is its request code plus one.
 */
namespace Pomelo.DotNetClient
{
    public enum PackageType
    {
        /// <summary>
        /// This is zero, so an unset value reads as invalid.
        /// </summary>
        CLIENT__INVALID = 0,
        /// <summary>
        /// Sits just below the first real code, 2001.
        /// </summary>
        CLIENT__BEGIN = 2000,
        CLIENT__HEARTBEAT_REQ = 2001,
        CLIENT__HEARTBEAT_RSP = 2002,
        CLIENT__COMMAND_REQ = 2003,
        CLIENT__COMMAND_RSP = 2004,
        CLIENT__LOGIN_REQ = 2005,
        CLIENT__LOGIN_RSP = 2006,
        CLIENT__DATA_PUSH_REQ = 2007,
        CLIENT__DATA_PUSH_RSP = 2008,
        /// <summary>
        /// Has no response code, and 2010 goes to the chat request instead.
        /// </summary>
        CLIENT__CREATE_NEW_PLAYER_REQ = 2009,
        CLIENT__CHAT_REQ = 2010,
        CLIENT__CHAT_RSP = 2011,
        CLIENT__RANK_REQ = 2012,
        CLIENT__RANK_RSP = 2013,
        CLIENT__INC_REFRESH_RSP = 2014,
        CLIENT__ALL_REFRESH_RSP = 2015,
        CLIENT__INC_REFRESH_GROUP_LIST_RSP = 2020,
        CLIENT__INC_REFRESH_FRIEND_LIST_RSP = 2021,
        CLIENT__INC_REFRESH_INVITELIST_RSP = 2022,
        CLIENT__ALL_REFRESH_EVENT_RSP = 2023,
        /// <summary>
        /// A second range far above the 2000s block; the plus-one pairing still holds, so 34060
        /// pairs with 34061.
        /// </summary>
        CLIENT__LOGIN_CENTER_REQ = 34060,
        CLIENT__LOGIN_CENTER_RSP = 34061,
        CLIENT__CHAT_PROXY_REQ = 34077,
        CLIENT__CHAT_PROXY_RSP = 34078,
        CLIENT_ACCOUNT_PROXY_REQ = 34079,
        CLIENT_ACCOUNT_PROXY_RSP = 34080,
    }
}
