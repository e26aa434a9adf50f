/*
 * Base class for HTTPServer request handlers. HTTPServer awaits HandleMessage for each request,
 * and subclasses can use ParseQueryString to read parameters from either the URL or a form body.
 */
using Ixtarex.Util;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine.LocalAnubis
{
    public abstract class HTTPServerMessageHandler
    {
        internal protected abstract Task HandleMessage(HttpListenerContext context, CancellationToken cancellationToken);

        protected HTTPServerMessageHandler()
        {
        }

        /// <summary>
        /// GET requests use the URL's query string. Form-urlencoded bodies are read in full using
        /// the request's encoding. Every other request gets an empty collection.
        /// </summary>
        protected virtual NameValueCollection ParseQueryString(HttpListenerRequest request)
        {
            if (HttpMethod.Get.Method == request.HttpMethod)
            {
#pragma warning disable CS0618
                return request.Url.Query.ParseQueryString();
#pragma warning restore CS0618
            }

            if (request.ContentType.StartsWith("application/x-www-form-urlencoded"))
            {
                using (StreamReader reader = new StreamReader(request.InputStream, request.ContentEncoding))
                {
#pragma warning disable CS0618
                    return reader.ReadToEnd().ParseQueryString();
#pragma warning restore CS0618
                }
            }

            return new NameValueCollection();
        }
    }
}
