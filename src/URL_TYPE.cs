using UnityEngine;

/// <summary>
/// url类型
/// </summary>
internal enum URL_TYPE
{
    /// <summary>
    /// Members are implicitly numbered 0 to 4; reordering them changes their values.
    /// </summary>
    server_url,                   //服务器url
    static_url,                   //静态加载url
    account_url,                  //帐号服务器url
    socket_url,                  //服务器url
    init_url,                    //获取服务器列表url
}
