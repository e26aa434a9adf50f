/*
 * Gives HttpContent a ReadAsStreamAsync overload that takes a CancellationToken and hands it to
 * WithCancellation.
 */
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;


namespace Ixtarex.Util
{
    public static class MoreHttpContent
    {
        public static async Task<Stream> ReadAsStreamAsync(this HttpContent httpContent, CancellationToken ct)
        {
            return await httpContent.ReadAsStreamAsync().WithCancellation(false, ct);
        }
    }
}
