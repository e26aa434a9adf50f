/*
 * Static helper whose only method with a body opens a UDP socket to a fixed remote host and
 * returns the local address the socket gets bound to.
 */
using Ixtarex.Engine;
using System.Net;
using System.Net.Sockets;

namespace Game
{
    public static class UrlFixer
    {
        public static void RemoveAddress(
        string domain,
        string user)
        {
        }

        static string GetPublicIp()
        {
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP))
            {
                // Connecting a UDP socket sends no data; it makes the OS choose a route and local
                // interface, whose address LocalEndPoint then reports.
                socket.Connect("8.8.8.8", 65530);
                IPEndPoint endPoint = socket.LocalEndPoint as IPEndPoint;
                return endPoint.Address.ToString();
            }

        }

        static void URLACL(string url, string arg, string operation)
        {
        }
    }
}
