/*
 * Gives StreamReader a ReadLineAsync overload that takes a CancellationToken and hands it to
 * WithCancellation.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;


namespace Ixtarex.Util
{
    public static class MoreStreamReader
    {
        public static async Task<string> ReadLineAsync(this StreamReader reader, CancellationToken ct)
        {
            return await reader.ReadLineAsync().WithCancellation(false, ct);
        }
    }
}
