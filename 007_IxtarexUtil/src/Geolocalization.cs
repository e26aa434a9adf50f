/*
 * Looks up the country of an IP address over HTTP, and tests whether an address falls in a list of
 * CIDR ranges. The range list is loaded once from the local file by default, since fromLocalFile
 * starts true and is never changed here. It is kept in a static field that all instances share.
 * Each load puts three fixed ranges first. Callers can add space-separated extra ranges for a
 * single query, and these never change the cached list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Util
{
	public class Geolocalization
	{
		public string GeolocalizationFile { get { return "Config/EdgeList.txt"; } }
		public string GeolocalizationUrl { get { return "http://ip.location.example/location/?ip="; } }
		public string EdgeListUrl { get { return "https://edgelist.example/dump/dump.edgelist"; } }
		public int EdgeListRequestTimeoutMS { get { return 2000; } }

		/// <summary>
		/// Replaceable hooks for the file access done in GetEdgeListFromFile.
		/// </summary>
		public static Func<string, Stream> FileOpenRead = File.OpenRead;
		public static Func<string, bool> FileExists = File.Exists;

		private bool fromLocalFile = true;

		public async Task<string> GetRegion(IPAddress ip, CancellationToken ct)
		{
			using (HttpClient httpClient = new HttpClient())
			{
				// The token is not passed to the request, so cancellation is seen only after the
				// response arrives.
				var httpResponse = await httpClient.GetStringAsync($"{GeolocalizationUrl}{ip}");
				ct.ThrowIfCancellationRequested();
				return Json.LoadObject(httpResponse)["country_info"]["iso2"].ToString();
			}
		}

		public Task<bool> IsInIxtarexEdgeList(IPAddress ip, CancellationToken ct)
		{
			return this.IsInIxtarexEdgeList(ip, "", ct);
		}

		public async Task<bool> IsInIxtarexEdgeList(IPAddress ip, string additionalRange, CancellationToken ct)
		{
			var edgeList = await this.GetEdgelist(additionalRange, ct);
			return edgeList != null && edgeList.Any(x => x.IsInRange(ip));
		}

		private static List<IpRange> edgeList = null;

		private async Task<List<IpRange>> GetEdgelist(string additionalRange, CancellationToken ct)
		{
			// The list is loaded only on the first call; concurrent first calls can each load it
			// and assign it.
			if (edgeList == null)
				edgeList = fromLocalFile ? (await this.GetEdgeListFromFile(ct)) : (await this.GetEdgeListFromURL(ct));

			if (!String.IsNullOrWhiteSpace(additionalRange)){
				var additionalEdgeList = additionalRange?.Trim()?.Split(' ')?.Select(x => IpRange.TryGetRange(x))?.Where(x => x != null)?.ToList();

				// Union returns a new list, so the cached list is left unchanged; IpRange keeps
				// reference equality, so only the same instance counts as a duplicate.
				return edgeList.Union(additionalEdgeList).ToList(); 
			}

			return edgeList;
		}

		private async Task<List<IpRange>> GetEdgeListFromURL(CancellationToken ct)
		{
			string list = "";
			using (HttpClient httpClient = new HttpClient())
			{
				try
				{
					httpClient.Timeout = TimeSpan.FromMilliseconds(EdgeListRequestTimeoutMS);
					var response = await httpClient.GetStringAsync(EdgeListUrl);
					list = response;
				}
				catch (HttpRequestException)
				{
				}
				// If the request throws HttpRequestException, list stays empty, so only the three
				// fixed ranges are returned.
				ct.ThrowIfCancellationRequested();
				return ParseList(list);
			}
		}

		private async Task<List<IpRange>> GetEdgeListFromFile(CancellationToken ct)
		{
			try
			{
				if (FileExists(GeolocalizationFile))
				{
					using (Stream stream = FileOpenRead(GeolocalizationFile))
					{
						if (stream.CanRead && stream.Length > 0)
						{
							using (var sr = new StreamReader(stream))
							{
								string list = await sr.ReadToEndAsync();
								ct.ThrowIfCancellationRequested();
								return ParseList(list);
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}

			// Reached when the file is missing, empty or unreadable, or when any exception is
			// caught, cancellation included, so the result holds just the three fixed ranges.
			return ParseList("");
		}

		private List<IpRange> ParseList(string list)
		{
			// Tokens are split on single spaces only; TryGetRange turns any token without exactly
			// one slash or with a bad address into null, and those are dropped.
			list = $"127.0.0.0/8 192.0.0.0/24 10.0.0.0/8 {list}";
			return list?.Trim()?.Split(' ')?.Select(x => IpRange.TryGetRange(x))?.Where(x => x != null)?.ToList();
		}

		private class IpRange
		{
			private byte[] networkMask;
			private int numberOfBits;

			public static IpRange TryGetRange(string ip)
			{
				try
				{
					return new IpRange(ip);
				}
				catch (Exception)
				{
					return null;
				}
			}

			public bool IsInRange(string ip)
			{
				return this.IsInRange(IPAddress.Parse(ip));
			}

			public bool IsInRange(IPAddress ip)
			{
				var ipAdressBytes = ip.GetAddressBytes();
				// The byte counts differ (4 for IPv4, 16 for IPv6), so an address never matches a
				// range of the other family.
				if (ipAdressBytes.Length != this.networkMask.Length)
				{
					return false;
				}

				var bits = this.numberOfBits;
				int offset = 0;
				do
				{
					if (bits < 8)
					{
						// The shift works on 16 bits and the cast keeps the low byte: for 3 bits,
						// 0xff >> 3 = 0x1F, and its complement gives 0xE0.
						byte mask = (byte)~(UInt16)(0xff >> bits);
						if ((ipAdressBytes[offset] & mask) != (this.networkMask[offset] & mask))
						{
							return false;
						}
						bits = 0;
					}
					else
					{
						if (this.networkMask[offset] != ipAdressBytes[offset])
						{
							return false;
						}
						bits -= 8;
					}
					++offset;
				}
				while (bits != 0);

				return true;
			}

			private IpRange(string ip)
			{
				var parts = ip?.Split('/');
				if (parts?.Length != 2){
					throw new ArgumentException("Invalid notation", "ip");
				}

				this.networkMask = IPAddress.Parse(parts[0]).GetAddressBytes();
				this.numberOfBits = Convert.ToInt32(parts[1], CultureInfo.InvariantCulture);
			}
			
		}
	}
}
