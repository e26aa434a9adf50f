using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
    public partial class InboxComponent
    {
        /// <summary>
        /// The inbox messages the player keeps from the sender of a message event (its "from"
        /// name).
        /// </summary>
        public List<InboxMessage> GetInboxMessagesForEvent(JObject messageData, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            string from = messageData.SafeGetString("from");
            var profile = PlayerProfileSceneExtension.GetProfile(World);
            return profile?.InboxMessages.Where(x => x.From == from).ToList() ?? new List<InboxMessage>();
        }
    }
}
