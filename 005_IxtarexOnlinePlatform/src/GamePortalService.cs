/*
 * Sends a named game portal request with its parameters. It first asks the Session for an access
 * token with the "auth" scope, then builds the request with that token and sends it through the
 * shared JSON path.
 */
namespace Ixtarex.OnlinePlatform
{
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading;
    using System.Threading.Tasks;

    public class GamePortalService : Service
    {
        public async Task<JsonResponse> SendRequest(string request, RequestParameters parameters, CancellationToken ct)
        {
            var token = await Session.GetAccessToken(new string[] { "auth" }, ct: ct);
            // The built request is disposed when the block exits, which happens only after the
            // response has been awaited.
            using (var fedRequest = GamePortalApi.SendRequest(Session, request, token, parameters))
            {
                var response = await JsonRequest(fedRequest, ct);

                return response;
            }
        }
    }
}
