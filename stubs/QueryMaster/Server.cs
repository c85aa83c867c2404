// Stands in for the QueryMaster library: only the members the callers use.
using System;
using System.Net.Sockets;

namespace QueryMaster
{
    public class Server : IDisposable
    {
        private readonly TcpClient _client;

        internal Server(TcpClient client)
        {
            _client = client;
        }

        /// <summary>
        /// Authenticates with the RCON password; returns null when the server refuses it.
        /// </summary>
        public Rcon GetControl(string password)
        {
            var stream = _client.GetStream();
            const int authId = 1;
            Rcon.WritePacket(stream, authId, Rcon.SERVERDATA_AUTH, password ?? string.Empty);

            while (true)
            {
                var packet = Rcon.ReadPacket(stream);
                // a server may send an empty RESPONSE_VALUE before the AUTH_RESPONSE
                if (packet.Type != Rcon.SERVERDATA_AUTH_RESPONSE)
                {
                    continue;
                }

                return packet.Id == authId ? new Rcon(_client) : null;
            }
        }

        public void Dispose()
        {
            _client.Close();
        }
    }
}
