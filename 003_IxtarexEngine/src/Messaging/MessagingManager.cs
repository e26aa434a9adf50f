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
		}

		protected override void OnCreate()
		{
			base.OnCreate();
			World.AddHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
		}

		void ProfileLoaded(object sender, ProfileComponent.ProfileEventArgs e)
		{
			if (e.Profile.Session != null)
				CreateUserObjectAsync(e.Profile.Session, World.LevelCancellationToken).FireAndForgetTask();
		}
	}
}
