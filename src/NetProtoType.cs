using Pomelo.DotNetClient;

/// <summary>
/// The service a request goes to, sent as ClientRequest.service_type and as the package type; the
/// values are the request PackageType values, and the server answers with the value plus one.
/// A request that names none goes out as CLIENT__COMMAND_REQ (NetParam.Init).
/// </summary>
public enum NetProtoType
{
    /// <summary>The game server before a player is bound to it (first login, guide finish).</summary>
    NETPROTO_SERVERURL = PackageType.CLIENT__LOGIN_CENTER_REQ,
    NETPROTO_RANKURL = PackageType.CLIENT__RANK_REQ,
    NETPROTO_CHAT = PackageType.CLIENT__CHAT_PROXY_REQ,
    /// <summary>The static and op data (init, update, getdata), answered as a general command.</summary>
    NETPROTO_POPDATAURL = PackageType.CLIENT__COMMAND_REQ,
    NETPROTO_ACCOUNT_URL = PackageType.CLIENT_ACCOUNT_PROXY_REQ,
}
