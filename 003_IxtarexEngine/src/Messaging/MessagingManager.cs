/*
 * Registers MessagingSessionComponent and AlertsComponent as user component types and listens for
 * ProfileLoaded while the manager exists. For each loaded profile with a session, it creates the
 * player's user object and raises SessionCreated with that object's messaging component.
 */
using System;
using System.Threading.Tasks;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Makes each player's messaging (MessagingSessionComponent) when the player's profile loads.
	/// </summary>
	public class MessagingManager : ManagerBase
	{
		public MessagingManager()
		{
			UserComponentTypes.Add(typeof(MessagingSessionComponent));
			UserComponentTypes.Add(typeof(AlertsComponent));
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			World.AddHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Removing the same handler stops later profile loads from reaching a destroyed
			// manager.
			World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
		}

		/// <summary>
		/// Raised when a player's messaging has been made.
		/// </summary>
		public event EventHandler<MessagingSessionComponent> SessionCreated;

		void ProfileLoaded(object sender, ProfileComponent.ProfileEventArgs e)
		{
			// Profiles without a session are skipped. Creation is started without being awaited,
			// so this handler returns before SessionCreated is raised.
			if (e.Profile.Session != null)
				CreateSession(e.Profile.Session).FireAndForgetTask();
		}

		async Task CreateSession(Ixtarex.OnlinePlatform.Session session)
		{
			GameObject user = await CreateUserObjectAsync(session, World.LevelCancellationToken);
			SessionCreated?.Invoke(this, user.GetComponent<MessagingSessionComponent>());
		}
	}
}
