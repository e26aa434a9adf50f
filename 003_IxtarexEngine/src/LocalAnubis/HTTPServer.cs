/*
 * Serves HTTP on one listener prefix and passes every request through a fixed, ordered list of
 * message handlers. Start launches a background Run that loops on GetContextAsync and hands each
 * request to its own task, so slow handlers never block accepting. Stop cancels the shared token
 * and stops the listener, and Run's finally calls Stop when listening ends. An exception from any
 * handler becomes a 500 response with a plain-text body.
 */
using Ixtarex.Logs;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine.LocalAnubis
{
    public class HTTPServer : IDisposable
    {
        private HttpListener httpListener = null;

        public bool Started { get { return cancellationTokenSource != null; } }
        private CancellationTokenSource cancellationTokenSource = null;
        private readonly List<HTTPServerMessageHandler> messageHandlers;

        public HTTPServer(HTTPServerMessageHandler messageHandler, int portNumber, string prefix = "localhost", string scheme = "http")
            :this(new List<HTTPServerMessageHandler> { messageHandler }, portNumber, prefix, scheme)
        { }

        public HTTPServer(IEnumerable<HTTPServerMessageHandler> messageHandlers, int portNumber, string prefix = "localhost", string scheme = "http")
        {
            this.httpListener = new HttpListener();
            this.httpListener.Prefixes.Add(String.Format("{0}://{1}:{2}/", scheme, prefix, portNumber));
            // Copied, so later changes to the caller's collection do not affect this server.
            this.messageHandlers = new List<HTTPServerMessageHandler>(messageHandlers);
        }

        public void Start()
        {
            if (Started)
            {
                throw new InvalidOperationException("HTTP server is already started");
            }

            cancellationTokenSource = new CancellationTokenSource();
            this.httpListener.Start();
            // Not awaited; Start returns once the listener is running.
            Run().FireAndForgetTask();
        }

        public void Stop()
        {
            if (Started)
            {
                MoreAsync.CancelAndDispose(ref cancellationTokenSource);

                if (this.httpListener.IsListening)
                {
                    this.httpListener.Stop();
                }
            }
        }

        private async Task Run()
        {
            try
            {
                await Listen();
            }
            finally
            {
                // Stop runs however listening ends. The Started guard makes a repeat call do
                // nothing.
                Stop();
            }
        }

        private async Task Listen()
        {
            do
            {
                // Stopping the listener is what ends this wait, because GetContextAsync takes no
                // token.
                HttpListenerContext context = await this.httpListener.GetContextAsync();
                HandleMessage(context, cancellationTokenSource.Token).FireAndForgetTask();
            } while (!cancellationTokenSource.Token.IsCancellationRequested);
        }

        private async Task HandleMessage(HttpListenerContext context, CancellationToken ct)
        {
            try
            {
                // Every handler runs, in order, on every request. On success nothing here writes
                // or closes the response, so the handlers must finish it.
                foreach (HTTPServerMessageHandler handler in messageHandlers)
                {
                    await handler.HandleMessage(context, ct);
                }
            }
            catch (Exception e)
            {
                context.Response.StatusCode = 500;
                // Disposing the writer closes the response output stream, which sends the 500
                // response.
                using (StreamWriter writer = new StreamWriter(context.Response.OutputStream))
                {
                    writer.Write("Internal Server Error");
                    writer.Flush();
                }
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // abort HTTP listener
                    this.httpListener?.Abort();
                    // Abort drops the listener at once, and nulling the field keeps Dispose from
                    // touching it again.
                    this.httpListener = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
