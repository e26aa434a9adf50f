using System.Collections.Generic;
using Ixtarex.OnlinePlatform.Api;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// The dictionary is never read; each call to GetMessaging builds a new Messaging object.
    /// </summary>
    public class MessagingService : Service
    {
        private Dictionary<string, Api.Messaging> messaging = new Dictionary<string, Api.Messaging>();

        /// <summary>
        /// Gets an instance of Messaging for the given reliable utility character.
        /// </summary>
        /// <param name="transport">URI reliable utility character.</param>
        /// <returns>An instance of Messaging.</returns>
        public Api.Messaging GetMessaging(string transport)
        {
            // A new instance per call, so two calls with the same transport share no state.
            return new Api.Messaging(Session, transport);
        }
    }
    
}
