/*
 * Reads and updates the social profile for this component's user, forwarding each call remotely
 * when the remote request says so. GetSocialProfile looks the profile up by FedId through either
 * the world's authentication session or the component's own session. UpdateSocialProfile uses the
 * component's session and, once finished and not cancelled, raises SocialProfileUpdated.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	public class SocialProfileComponent : SocialBaseComponent
	{
		public delegate void SocialProfileUpdatedHandler(SocialProfileComponent sender, SocialProfile socialProfile);

		public event SocialProfileUpdatedHandler SocialProfileUpdated;

		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Server)]
		public async Task<SocialProfile> GetSocialProfile(CancellationToken ct, bool useServerSession = true)
		{
			var remoteRequest = this.RemoteRequest();
			if (remoteRequest.ShouldInvoke)
				return (SocialProfile) await remoteRequest.InvokeAsync(ct, useServerSession);
			
			// By default the world's authentication session is used rather than this component's.
			var session = useServerSession ? World.Authentication.Session : Session;
			return await session?.GetService<SocialProfileService>()?.GetSocialProfile(ct, FedId);
		}

		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Server)]
		public async Task UpdateSocialProfile(CancellationToken ct, string name = null, string language = null, string country = null)
		{
			if (this.RemoteCall().CheckAndInvoke(ct, name, language, country)) return;
			
			// Without a session nothing is updated and no event is raised.
			if (Session == null)
				return;

			await Session.GetService<SocialProfileService>()?.UpdateSocialProfile(ct, name, language, country);
			ct.ThrowIfCancellationRequested();

			// The raised profile carries only the credential and the new name, not language or
			// country.
			SocialProfileUpdated?.Invoke(this, new SocialProfile()
			{
				Credential = Session.Credential,
				Name = name,
			});
		}
	}
}
