/*
 * Connection states; each DescriptionAttribute text can be read through reflection.
 */
using System.ComponentModel;

namespace Pomelo.DotNetClient
{
    public enum NetWorkState
    {
        /// <summary>
        /// This is value 0, so an unset field of this type reads as CLOSED.
        /// </summary>
        [Description("initial state")]
        CLOSED = 0,

        [Description("connecting server")]
        CONNECTING = 1,

        [Description("server connected")]
        CONNECTED = 2,

        [Description("disconnected with server")]
        DISCONNECTED = 3,

        [Description("connect timeout")]
        TIMEOUT = 4,

        [Description("netwrok error")]
        ERROR = 5,
    }
}
