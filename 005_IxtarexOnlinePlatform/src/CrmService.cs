/*
 * Hands out one Crm per credential, creating it on first request with this service's Session and
 * returning that same instance on later calls.
 */
using System.Collections.Generic;

namespace Ixtarex.OnlinePlatform
{
    public class CrmService : Service
    {
        public Crm GetCRM()
            => GetCRM(Credential.Me);

        public Crm GetCRM(Credential credential)
        {
            // Entries are added but never removed, so an equal credential always gets back the Crm
            // built on its first call.
            if (!configurations.ContainsKey(credential))
            {
                configurations[credential] = new Crm(Session, credential);
            }
            return configurations[credential];
        }

        private Dictionary<Credential, Crm> configurations = new Dictionary<Credential, Crm>();
    }
}
