/*
 * Pulls the IP address out of an endpoint; an endpoint that is not an IPEndPoint gives null.
 */
using System.Net;

namespace Ixtarex.Util
{
	public static class EndPointExtension
	{
		public static string GetIp(this EndPoint endpoint)
		{
			return (endpoint as IPEndPoint)?.Address?.ToString();
		}

		public static IPAddress GetIpAdress(this EndPoint endpoint)
		{
			return (endpoint as IPEndPoint)?.Address;
		}
	}
}
