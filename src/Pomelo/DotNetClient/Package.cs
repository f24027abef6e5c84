using System.Collections.Generic;
using client_netio_protocol;

namespace Pomelo.DotNetClient
{
    /// <summary>
    /// One package read from the socket: its type from the header and the responses of its body.
    /// SocketNet matches a package to its request by the seq of the first response, so a package
    /// handed on always holds at least one response.
    /// </summary>
    public class Package
    {
        public PackageType m_type;
        public List<ClientResponse> m_response_list;

        public Package(PackageType type, List<ClientResponse> response_list)
        {
            m_type = type;
            m_response_list = response_list;
        }
    }
}
