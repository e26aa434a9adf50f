/*
 * Exception carrying an HTTP response body and a numeric status code, which the lobby handler
 * writes back to the client.
 */
using System;
using System.Net;

namespace Ixtarex.Engine.LocalAnubis
{
    public class HTTPException : Exception
    {
        public string Response { get; private set; }
        public int ResponseCode { get; private set; }
        /// <summary>
        /// The enum is cast to int so both constructors store the same numeric code.
        /// </summary>
        public HTTPException(string response, HttpStatusCode responseCode) : this(response, (int)responseCode)
        {
        }

        public HTTPException(string response, int responseCode) : base(response)
        {
            Response = response;
            ResponseCode = responseCode;
        }
    }
}
