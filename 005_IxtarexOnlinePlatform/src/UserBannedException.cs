/*
 * An OnlineRequestFailedException that also carries the BannedFrom record describing the ban. The
 * constructors that take a response or an existing failure all end in the list form, which stores
 * the ban info, responses and request and sets Reason from the status code.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;


namespace Ixtarex.OnlinePlatform
{
    public class UserBannedException : OnlineRequestFailedException
    {
        public BannedFrom BanInfo { get; protected set; }

        public UserBannedException(BannedFrom bannedFrom, string message)
            : base(message, (HttpResponseMessage)null)
        {
            BanInfo = bannedFrom;
        }

        /// <summary>
        /// Wraps an existing failure again, keeping its message, responses, request and inner
        /// exception.
        /// </summary>
        public UserBannedException(BannedFrom bannedFrom, OnlineRequestFailedException e)
            : this(bannedFrom, e.Message, e.Responses, e.FedRequest, e.InnerException)
        {

        }

        /// <summary>
        /// A single response becomes a one-element list, even when that response is null.
        /// </summary>
        public UserBannedException(BannedFrom bannedFrom, string message, HttpResponseMessage failedRequestResponse = null, FedRequestMessage request = null, Exception innerException = null)
            : this(bannedFrom, message, new List<HttpResponseMessage> { failedRequestResponse }, request, innerException)
        {
        }

        public UserBannedException(BannedFrom bannedFrom, string message, List<HttpResponseMessage> failedRequestResponses, FedRequestMessage request = null, Exception innerException = null)
            : base(message, failedRequestResponses, request, innerException)
        {
            BanInfo = bannedFrom;
            Responses = failedRequestResponses;
            FedRequest = request;
            // Reason reports the status of Response, for example "Failed with code Forbidden";
            // with no response it ends after "code ".
            Reason = $"Failed with code {Response?.StatusCode}";
        }
    }
}
