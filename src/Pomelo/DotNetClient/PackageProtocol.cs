// The framing of the game socket (client and server speak the same):
//
//   package = header (8 bytes) + body (body_length bytes)
//   header  = package type   : 4 bytes, unsigned, big-endian (a PackageType value)
//             body_length    : 4 bytes, unsigned, big-endian (bytes of the body that follows)
//   body    = one or more protobuf messages, each preceded by its own length as 4 bytes
//             unsigned big-endian (protobuf-net's PrefixStyle.Fixed32BigEndian)
//
// Client to server: the body holds one ClientRequest. The package type is the request's
// service_type: CLIENT__COMMAND_REQ 2003 for game commands, CLIENT__LOGIN_CENTER_REQ 34060,
// CLIENT__RANK_REQ 2012, CLIENT__CHAT_PROXY_REQ 34077, CLIENT_ACCOUNT_PROXY_REQ 34079 (see
// NetProtoType), and CLIENT__HEARTBEAT_REQ 2001 for the heartbeat, which the client sends every
// HEARTBEAT_INTERVAL seconds while connected (a ClientRequest with seq 0 and no command).
// ClientRequest.req_url holds the request as text (UTF-8): the host, "?", "request=", then
// "key=value" pairs joined by '&' with URL-escaped values, among them command=<cmd> and the
// caller's key0, key1, ...; ClientRequest.cmd repeats the command and seq the request's number.
//
// Server to client: the body holds one or more ClientResponse. A reply carries the request's
// seq and the reply type (request type plus one: 2004, 34061, 2013, 34078, 34080) both as the
// package type and as each response's service_type; ret_code 0 is success; game_time is the
// server's time in seconds, which the client takes as its game clock; table_dom_data lists the
// tables (table_name, updt_type 0 = the whole table, dom_type 0 = JSON text in UTF-8, dom_data).
// Without a request the server may push CLIENT__DATA_PUSH_RSP 2008 (tables, seq 0) or ask for a
// refresh with 2014/2015/2020-2023 (a response with no tables). A heartbeat is answered with
// CLIENT__HEARTBEAT_RSP 2002, which the client consumes itself.

using System;
using System.Collections.Generic;
using System.IO;
using client_netio_protocol;
using ProtoBuf;

namespace Pomelo.DotNetClient
{
    public class PackageProtocol
    {
        public const int HEADER_LENGTH = 8;
        /// <summary>
        /// A larger body length can only come from a broken stream.
        /// </summary>
        public const int MAX_BODY_LENGTH = 64 * 1024 * 1024;

        /// <summary>
        /// Encodes a request package: the header with the request's service_type, then the request.
        /// </summary>
        public static byte[] encode(ClientRequest request)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                Serializer.SerializeWithLengthPrefix(ms, request, PrefixStyle.Fixed32BigEndian);
                return encode((PackageType)request.service_type, ms.ToArray());
            }
        }

        /// <summary>
        /// Encodes a response package (the server's side of the framing).
        /// </summary>
        public static byte[] encode(PackageType type, List<ClientResponse> response_list)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                for (int i = 0; i < response_list.Count; i++)
                {
                    Serializer.SerializeWithLengthPrefix(ms, response_list[i], PrefixStyle.Fixed32BigEndian);
                }
                return encode(type, ms.ToArray());
            }
        }

        public static byte[] encode(PackageType type, byte[] body)
        {
            byte[] bytes = new byte[HEADER_LENGTH + body.Length];
            WriteUInt32((uint)type, bytes, 0);
            WriteUInt32((uint)body.Length, bytes, 4);
            Array.Copy(body, 0, bytes, HEADER_LENGTH, body.Length);
            return bytes;
        }

        /// <summary>
        /// Reads the header at the start of bytes; false when the body length cannot be right.
        /// </summary>
        public static bool decodeHeader(byte[] bytes, out PackageType type, out int body_length)
        {
            type = (PackageType)ReadUInt32(bytes, 0);
            uint length = ReadUInt32(bytes, 4);
            if (length > MAX_BODY_LENGTH)
            {
                body_length = 0;
                return false;
            }
            body_length = (int)length;
            return true;
        }

        /// <summary>
        /// Decodes a whole response package (header and body), as the socket or a file holds it.
        /// </summary>
        public static Package decode(byte[] bytes)
        {
            PackageType type;
            int body_length;
            if (bytes == null || bytes.Length < HEADER_LENGTH || !decodeHeader(bytes, out type, out body_length)
                || bytes.Length - HEADER_LENGTH < body_length)
            {
                throw new InvalidDataException("[PackageProtocol] broken package");
            }
            byte[] body = new byte[body_length];
            Array.Copy(bytes, HEADER_LENGTH, body, 0, body_length);
            return decodeBody(type, body);
        }

        public static Package decodeBody(PackageType type, byte[] body)
        {
            List<ClientResponse> response_list = new List<ClientResponse>();
            using (MemoryStream ms = new MemoryStream(body))
            {
                foreach (ClientResponse response in Serializer.DeserializeItems<ClientResponse>(ms, PrefixStyle.Fixed32BigEndian, 0))
                {
                    response_list.Add(response);
                }
            }
            return new Package(type, response_list);
        }

        /// <summary>
        /// Decodes the body of a request package (the server's side of the framing).
        /// </summary>
        public static ClientRequest decodeRequest(byte[] body)
        {
            using (MemoryStream ms = new MemoryStream(body))
            {
                return Serializer.DeserializeWithLengthPrefix<ClientRequest>(ms, PrefixStyle.Fixed32BigEndian);
            }
        }

        private static void WriteUInt32(uint value, byte[] bytes, int offset)
        {
            bytes[offset] = (byte)(value >> 24);
            bytes[offset + 1] = (byte)(value >> 16);
            bytes[offset + 2] = (byte)(value >> 8);
            bytes[offset + 3] = (byte)value;
        }

        private static uint ReadUInt32(byte[] bytes, int offset)
        {
            return ((uint)bytes[offset] << 24) | ((uint)bytes[offset + 1] << 16) | ((uint)bytes[offset + 2] << 8) | bytes[offset + 3];
        }
    }
}
