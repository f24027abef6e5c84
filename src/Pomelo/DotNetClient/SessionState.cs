/*
 * Two receive states, one for a packet's head and one for its body.
 */
using System.ComponentModel;

namespace Pomelo.DotNetClient
{
    public enum SessionState
    {
        [Description("recieving pkg head")]
        RECIEVING_HEAD = 0,

        [Description("recieving pkg body")]
        RECIEVING_BODY = 1,
    }
}
