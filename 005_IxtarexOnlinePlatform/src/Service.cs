/*
 * Base for the platform services. Each one reaches federation, cancellation and JSON requests
 * through the Session assigned to it.
 */
namespace Ixtarex.OnlinePlatform
{
    using System.Threading.Tasks;
    using System.Threading;

    public abstract class Service
    {
        /// <summary>
        /// Assigned from inside the assembly; the members below dereference it without a null
        /// check.
        /// </summary>
        public Session Session { get; internal set; }

        protected Federation Federation => Session.Federation;

        protected CancellationToken CancellationToken => Session.CancellationToken;

        protected Task<JsonResponse> JsonRequest(FedRequestMessage request, CancellationToken ct)
            => Session.JsonRequest(request, ct);
    }
}
