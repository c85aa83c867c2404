// Stands in for the QueryMaster library: only the members the callers use.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace QueryMaster
{
    public class Rcon : IDisposable
    {
        internal const int SERVERDATA_AUTH = 3;
        internal const int SERVERDATA_AUTH_RESPONSE = 2;
        internal const int SERVERDATA_EXECCOMMAND = 2;
        internal const int SERVERDATA_RESPONSE_VALUE = 0;

        private readonly TcpClient _client;
        private int _nextId = 10;

        internal Rcon(TcpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Sends one command and returns the text of its response.
        /// </summary>
        public string SendCommand(string command)
        {
            var stream = _client.GetStream();
            int id = ++_nextId;
            WritePacket(stream, id, SERVERDATA_EXECCOMMAND, command ?? string.Empty);

            while (true)
            {
                var packet = ReadPacket(stream);
                if (packet.Id == id && packet.Type == SERVERDATA_RESPONSE_VALUE)
                {
                    return packet.Body;
                }
            }
        }

        public void Dispose()
        {
            _client.Close();
        }

        internal static void WritePacket(Stream stream, int id, int type, string body)
        {
            byte[] bodyBytes = Encoding.UTF8.GetBytes(body);
            var buffer = new byte[14 + bodyBytes.Length];
            BitConverter.GetBytes(10 + bodyBytes.Length).CopyTo(buffer, 0);
            BitConverter.GetBytes(id).CopyTo(buffer, 4);
            BitConverter.GetBytes(type).CopyTo(buffer, 8);
            bodyBytes.CopyTo(buffer, 12);
            stream.Write(buffer, 0, buffer.Length);
            stream.Flush();
        }

        internal static (int Id, int Type, string Body) ReadPacket(Stream stream)
        {
            int size = BitConverter.ToInt32(ReadExactly(stream, 4), 0);
            if (size < 10)
            {
                throw new InvalidDataException($"Invalid RCON packet size {size}.");
            }

            byte[] data = ReadExactly(stream, size);
            int bodyLength = size - 10;
            while (bodyLength > 0 && data[8 + bodyLength - 1] == 0)
            {
                bodyLength--;
            }

            return (BitConverter.ToInt32(data, 0), BitConverter.ToInt32(data, 4), Encoding.UTF8.GetString(data, 8, bodyLength));
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = stream.Read(buffer, offset, count - offset);
                if (read == 0)
                {
                    throw new EndOfStreamException("RCON connection closed by the server.");
                }

                offset += read;
            }

            return buffer;
        }
    }
}
