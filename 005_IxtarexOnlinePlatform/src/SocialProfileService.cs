/*
 * Reads and updates a user's social profile through the Session. Each method logs its call at
 * debug level; failures are logged and swallowed, so the read returns null and the updates simply
 * return. LeaveAllGroups uses the read to find the user's groups and leaves each one through
 * ClanService, one at a time.
 */
namespace Ixtarex.OnlinePlatform
{
    using System.Threading.Tasks;
    using System.Threading;
    using System;
    using Newtonsoft.Json.Linq;
    using Ixtarex.Logs;

    public class SocialProfileService : Service
    {
        public async Task<SocialProfile> GetSocialProfile(CancellationToken ct, Credential credential)
        {
            Log.Debug($"{nameof(SocialProfileService)}.{nameof(GetSocialProfile)}(credential:{credential})", nameof(SocialProfileService));
            using (var request = SocialProfileApi.GetSocialProfile(Session, credential))
            {
                try
                {
                    // Calls Session.JsonRequest directly, which is the same path the inherited
                    // JsonRequest helper takes.
                    var response = await Session.JsonRequest(request, ct);
                    var json = response.Token as JObject;
                    // A token that is not an object makes the as-cast null, and the ?. then
                    // returns null without deserializing.
                    return json?.ToObject<SocialProfile>();
                }
                catch (Exception ex)
                {
                    Log.Error($"{nameof(SocialProfileService)}.{nameof(GetSocialProfile)}(credential:{credential})", nameof(SocialProfileService), ex);
                    return null;
                }
            }
        }

        public async Task UpdateSocialProfile(CancellationToken ct, string name = null, string language = null, string country = null)
        {
            Log.Debug($"{nameof(SocialProfileService)}.{nameof(UpdateSocialProfile)}(name:{name}, language:{language}, country:{country})", nameof(SocialProfileService));
            using (var request = SocialProfileApi.UpdateSocialProfile(Session, name, language, country))
            {
                try
                {
                    // No reply body is read, so only an exception counts as failure here.
                    await Session.Federation.SendRequest(request, ct);
                }
                catch (Exception ex)
                {
                    Log.Error($"{nameof(SocialProfileService)}.{nameof(UpdateSocialProfile)}(name:{name}, language:{language}, country:{country})", nameof(SocialProfileService), ex);
                    // Ends the method without rethrowing, so the failure reaches the log but never
                    // the caller.
                    return;
                }
            }
        }

        public async Task UpdateStatusLine(CancellationToken ct, string statusLine = null)
        {
            Log.Debug($"{nameof(SocialProfileService)}.{nameof(UpdateStatusLine)}(statusLine:{statusLine})", nameof(SocialProfileService));
            using (var request = SocialProfileApi.UpdateStatusLine(Session, statusLine))
            {
                try
                {
                    await Session.Federation.SendRequest(request, ct);
                }
                catch (Exception ex)
                {
                    Log.Error($"{nameof(SocialProfileService)}.{nameof(UpdateStatusLine)}(statusLine:{statusLine})", nameof(SocialProfileService), ex);
                    return;
                }
            }
        }

        public async Task LeaveAllGroups(CancellationToken ct, Credential credential)
        {
            var socialProfile = await GetSocialProfile(ct, credential);

            // Null covers both a failed fetch and a reply that is not an object; in either case no
            // clans are left.
            if (socialProfile != null)
            {
                // The leaves are awaited one after another. If one throws, the remaining groups
                // are skipped and the exception reaches the caller, because nothing here catches
                // it.
                foreach (var clanId in socialProfile.Groups)
                {
                    await Session.GetService<ClanService>().LeaveClan(clanId, ct);
                }
            }
        }
    }
}
