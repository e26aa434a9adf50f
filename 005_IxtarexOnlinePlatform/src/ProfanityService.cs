using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform.Api;
using Newtonsoft.Json.Linq;
using Language = System.String;
using Result = System.String;
using Message = System.String;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    ///  ProfanityService
    /// </summary>
    public class ProfanityService: Service
    {
        /// <summary>
        /// Add a new bad word.
        /// </summary>
        /// <param name="word">Bad word.</param>
        /// <param name="language">Current application language.</param>
        /// <param name="isBadWord">Bad word check true/false.</param>
        /// <param name="ct">Cancel token.</param>
        public async Task AddWord(string word, string language, bool isBadWord, CancellationToken ct)
        {
            // Only awaited for completion; the response body is thrown away, and errors come up
            // from JsonRequest.
            using (var request = ProfanityApi.AddWord(Session, word, language, isBadWord))
            {
                await Session.JsonRequest(request, ct);
            }
        }

        /// <summary>
        /// Remove a bad word.
        /// </summary>
        /// <param name="word">Bad word.</param>
        /// <param name="language">Current application language.</param>
        /// <param name="ct">Cancel token.</param>
        public async Task RemoveWord(string word, string language, CancellationToken ct)
        {
            using (var request = ProfanityApi.RemoveWord(Session, word, language))
            {
                await Session.JsonRequest(request, ct);
            }
        }

        /// <summary>
        /// Shows the current bad words list.
        /// </summary>
        /// <param name="ct">Cancel token.</param>
        public async Task<Profanity> ShowWords(CancellationToken ct)
        {
            using (var request = ProfanityApi.ShowWords(Session))
            {
                var response = await Session.JsonRequest(request, ct);
                // Any non-object token gives the Profanity constructor a null.
                return new Profanity(response.Token as JObject);
            }
        }

        /// <summary>
        /// Filters a message by removing the bad words.
        /// </summary>
        /// <param name="language">Current language.</param>
        /// <param name="message">Message.</param>
        /// <param name="ct">Cancel token.</param>
        public async Task<FilteredMessage> FilterMessage(Language language, Message message, CancellationToken ct)
        {
            using (var request = ProfanityApi.FilterMessage(Session, language, message))
            {
                var response = await Session.JsonRequest(request, ct);
                var jObject = response.Token as JObject;
                
                // A cancellation after the response arrives returns null rather than throwing.
                if (ct.IsCancellationRequested)
                    return null;
                // The original language and message are passed along with the server result so the
                // caller has both.
                return new FilteredMessage(jObject,language,message);
            }
        }
    }
}
