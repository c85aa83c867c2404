// Stands in for the QueryMaster library: only the members the callers use.
using System;
using System.Net;
using System.Net.Sockets;

namespace QueryMaster
{
    public static class ServerQuery
    {
        /// <summary>
        /// Opens a TCP connection to the RCON endpoint. When <paramref name="throwExceptions"/> is false,
        /// a failed connection gives null instead of an exception.
        /// </summary>
        public static Server GetServerInstance(EngineType type, IPEndPoint endPoint, bool throwExceptions, int sendTimeout, int receiveTimeout)
        {
            if (endPoint == null)
            {
                throw new ArgumentNullException(nameof(endPoint));
            }

            var client = new TcpClient(endPoint.AddressFamily) { SendTimeout = sendTimeout, ReceiveTimeout = receiveTimeout };
            try
            {
                var result = client.BeginConnect(endPoint.Address, endPoint.Port, null, null);
                if (!result.AsyncWaitHandle.WaitOne(sendTimeout > 0 ? sendTimeout : -1))
                {
                    throw new TimeoutException($"Connecting to {endPoint} timed out.");
                }

                client.EndConnect(result);
                return new Server(client);
            }
            catch (Exception) when (!throwExceptions)
            {
                client.Close();
                return null;
            }
            catch
            {
                client.Close();
                throw;
            }
        }
    }
}
