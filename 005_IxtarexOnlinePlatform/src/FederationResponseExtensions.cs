/*
 * Reads an HttpContent fully and decodes it as UTF-8 for debug output, returning an empty string
 * when the content is null.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Ixtarex.OnlinePlatform
{
	public static class FederationResponseExtensions
	{
		public static async Task<string> ToDebugString(this HttpContent content)
		{
			if (content == null)
			{
				return "";
			}

			var bytes = await content.ReadAsByteArrayAsync();
			return Encoding.UTF8.GetString(bytes);
		}
	}
}
