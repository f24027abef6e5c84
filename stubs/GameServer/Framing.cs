// Stand-in for the game server: the server's side of the socket framing that the client's
// PackageProtocol (src/Pomelo/DotNetClient) reads and writes.
//
//   package = header (8 bytes) + body
//   header  = package type (4 bytes, big-endian) + body length (4 bytes, big-endian)
//   body    = protobuf messages, each preceded by its length (4 bytes, big-endian)
//
// A request body holds one ClientRequest; a reply body holds ClientResponse messages.

using System.Collections.Generic;
using System.IO;
using client_netio_protocol;
using ProtoBuf;

namespace GameServer
{
    public static class Framing
    {
        public const int HEADER_LENGTH = 8;
        /// <summary>The client's limit too; a larger body length can only come from a broken stream.</summary>
        public const int MAX_BODY_LENGTH = 64 * 1024 * 1024;

        /// <summary>
        /// Reads one package; false when the connection ended. A broken header throws.
        /// </summary>
        public static bool ReadPackage(Stream stream, out int type, out byte[] body)
        {
            body = null;
            type = 0;
            byte[] header = new byte[HEADER_LENGTH];
            if (!ReadFully(stream, header))
            {
                return false;
            }
            type = (int)ReadUInt32(header, 0);
            uint length = ReadUInt32(header, 4);
            if (length > MAX_BODY_LENGTH)
            {
                throw new InvalidDataException("body length " + length + " in a package of type " + type);
            }
            body = new byte[length];
            return ReadFully(stream, body);
        }

        /// <summary>
        /// The ClientRequest of a request body; null for an empty body.
        /// </summary>
        public static ClientRequest DecodeRequest(byte[] body)
        {
            using (MemoryStream ms = new MemoryStream(body))
            {
                return Serializer.DeserializeWithLengthPrefix<ClientRequest>(ms, PrefixStyle.Fixed32BigEndian);
            }
        }

        /// <summary>
        /// A whole reply package: the header with the given type, then the responses.
        /// </summary>
        public static byte[] EncodeReply(int type, List<ClientResponse> response_list)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(new byte[HEADER_LENGTH], 0, HEADER_LENGTH);
                for (int i = 0; i < response_list.Count; i++)
                {
                    Serializer.SerializeWithLengthPrefix(ms, response_list[i], PrefixStyle.Fixed32BigEndian);
                }
                byte[] bytes = ms.ToArray();
                WriteUInt32((uint)type, bytes, 0);
                WriteUInt32((uint)(bytes.Length - HEADER_LENGTH), bytes, 4);
                return bytes;
            }
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            int offset = 0;
            while (offset < buffer.Length)
            {
                int read = stream.Read(buffer, offset, buffer.Length - offset);
                if (read <= 0)
                {
                    return false;
                }
                offset += read;
            }
            return true;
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
