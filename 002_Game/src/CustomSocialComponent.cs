/*
 * Handles social-network login for the game. LoginImpl mutes sounds while the platform library
 * logs in, reports the outcome through SendLoginEvent, and otherwise passes on to FinishLogin.
 * Twitch is split in two steps: LoginImpl leaves the request open and returns NONE. A later
 * FinalizeTwitchLogin call, carrying the Twitch user id, display name and token, then links the
 * credential and sends the final event.
 */
using System;
using Ixtarex.Engine;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Util;

[Component("Meta/Social", false)]
public class CustomSocialComponent : SocialComponent
{
    protected override async Task<SnsResult> LoginImpl(Sns sns, System.Threading.CancellationToken ct)
    {
        SnsResult result = SnsResult.NONE;
        // Muting is keyed by the network's name, and the finally block unmutes with the same key,
        // so sound comes back even if the login call throws.
        VoxManager.MuteAllSounds(sns.ToString(), 0.5f);
        try {
            if (CustomSocialComponent.socialLib.NeedsAutoLogin(sns))
            {
                result = await CustomSocialComponent.socialLib.TriggerAutoLogin(sns, ct);
            }
            else
            {
                result = await CustomSocialComponent.socialLib.Login(sns, ct);
            }
        } finally {
            VoxManager.UnmuteAllSounds(sns.ToString(), 0.5f);
        }
        // Cancellation takes priority over whatever result the library returned.
        // loggingUsers.Return is called on each early exit here except the Twitch one.
        if (ct.IsCancellationRequested)
        {
            loggingUsers.Return(sns);
            SendLoginEvent(sns, SnsResult.CANCEL, false, Ixtarex.OnlinePlatform.Credential.Me, string.Empty);
            return SnsResult.CANCEL;
        }
        else if (result != SnsResult.NONE)
        {
            loggingUsers.Return(sns);
            SendLoginEvent(sns, result, false, Ixtarex.OnlinePlatform.Credential.Me, string.Empty);
            return result;
        }
        else if (sns == Sns.TWITCH)
        {
            SendLoginEvent(sns, result, false, Ixtarex.OnlinePlatform.Credential.Me, "twitch");
            return result = SnsResult.NONE; // we have to wait for the twitch to call FinalizeTwitchLogin for us to know the twitch name
        }

        return await FinishLogin(sns, false, ct);
    }

    public async Task<SnsResult> FinalizeTwitchLogin(string userId, string displayName, string accessToken, System.Threading.CancellationToken ct)
    {
        // Works only while the library reports an active Twitch session; otherwise it sends
        // nothing and returns NONE.
        if (socialLib.IsLoggedIn(Sns.TWITCH))
        {
            SnsResult result = SnsResult.ERROR;
            // Request and Return bracket the link step in try/finally, so the network is released
            // even when FinishTwitchLogin rethrows.
            try
            {
                loggingUsers.Request(Sns.TWITCH);
                SendLoginEvent(Sns.TWITCH, SnsResult.INPROGRESS, false, Ixtarex.OnlinePlatform.Credential.Me, string.Empty);
                result = await FinishTwitchLogin(Sns.TWITCH, userId, displayName, accessToken, ct);
            }
            finally
            {
                loggingUsers.Return(Sns.TWITCH);
            }
            return result;
        }
        return SnsResult.NONE;
    }

    protected async Task<SnsResult> FinishTwitchLogin(Sns sns, string userId, string userName, string accessToken, System.Threading.CancellationToken ct)
    {
        SnsResult result = SnsResult.NONE;
        Ixtarex.OnlinePlatform.Credential credential = Ixtarex.OnlinePlatform.Credential.Me;
        string nameData = string.Empty;

        try
        {
            nameData = userName;
            credential = new Ixtarex.OnlinePlatform.Credential(sns.ToCredentialType(), userId);
            var token = accessToken;
            result = await TryLinkCredential(credential, nameData, token, false, ct);

            // A cancellation after linking is turned into CANCEL by the catch below. The finally
            // block then sees the token cancelled and sends no event.
            ct.ThrowIfCancellationRequested();

            if (result != SnsResult.NONE)
            {
                loggingUsers.Return(sns);
                return result;
            }
        }
        catch (OperationCanceledException e)
        {
            result = SnsResult.CANCEL;
        }
        catch (System.Exception ex)
        {
            result = SnsResult.ERROR;
            throw;
        }
        finally
        {
            // On success, error or a non-NONE early return, the event reports the linked
            // credential and user name.
            if (!ct.IsCancellationRequested)
            {
                SendLoginEvent(sns, result, false, credential, nameData);
            }
        }

        return result;
    }
}
