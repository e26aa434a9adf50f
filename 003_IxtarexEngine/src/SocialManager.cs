/*
 * Creates a social user object for each session whose profile loads, on the server only. OnCreate
 * subscribes ProfileLoaded to the world's profile-loaded event, and OnDestroy removes that
 * handler. The handler starts CreateSocial without awaiting it, using the level cancellation
 * token, so profile loading does not wait on creation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Social Manager responsible for handling social components for each profile/session
	/// </summary>
	public class SocialManager : ManagerBase
	{
		/// <summary>
		/// The root is looked up or added by the name Social on first use, then cached in
		/// managerRoot.
		/// </summary>
		protected override GameObject ManagerRoot => managerRoot ?? (managerRoot = GameObject.GetChildByName("Social") ??
																				   GameObject.AddGameObject(
																					   name: "Social"));

		private GameObject managerRoot;

		private async Task CreateSocial(Session session, CancellationToken ct)
		{
			// The created object is not used further here.
			var social = await CreateUserObjectAsync(session, ct);
		}

		protected virtual bool NeedsCrmForSession(Session session)
		{
			return true;
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			World.AddHandler<ProfileComponent.ProfileEventArgs>(
				ProfileComponent.ProfileLoaded, ProfileLoaded);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			World.RemoveHandler<ProfileComponent.ProfileEventArgs>(
				ProfileComponent.ProfileLoaded, ProfileLoaded);
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
		}

		void ProfileLoaded(object sender, ProfileComponent.ProfileEventArgs e)
		{
			if (SceneExtentions.IsServer(World))
			{
				CreateSocial(e.Profile.Session, World.LevelCancellationToken).FireAndForgetTask();
			}
		}

		public class SocialEventArgs : RoutedEventArgs
		{
			public readonly SocialComponent Social;

			public SocialEventArgs(SocialComponent socialComponent)
			{
				Social = socialComponent;
			}

		}
	}
}
