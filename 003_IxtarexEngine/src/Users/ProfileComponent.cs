using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A player's profile: a user component whose loading the world tells through ProfileLoaded
	/// (other managers make the player's other objects then) and ProfileUnloaded.
	/// </summary>
	public class ProfileComponent : UserComponentBase
	{
		public class ProfileEventArgs : RoutedEventArgs
		{
			public ProfileEventArgs(ProfileComponent profile)
			{
				Profile = profile;
			}

			public ProfileComponent Profile { get; private set; }
		}

		public static readonly RoutedEvent<ProfileEventArgs> ProfileLoaded = new RoutedEvent<ProfileEventArgs>();

		public static readonly RoutedEvent<ProfileEventArgs> ProfileUnloaded = new RoutedEvent<ProfileEventArgs>();

		/// <summary>
		/// The profile has loaded once it has initialized: the world is told then.
		/// </summary>
		protected override async System.Threading.Tasks.Task InitAsync(System.Threading.CancellationToken ct)
		{
			await base.InitAsync(ct);
			OnProfileLoaded();
		}

		/// <summary>
		/// Tells the world that the profile has loaded.
		/// </summary>
		protected void OnProfileLoaded()
		{
			World.RaiseEvent(ProfileLoaded, new ProfileEventArgs(this));
		}

		protected void OnProfileUnloaded()
		{
			World.RaiseEvent(ProfileUnloaded, new ProfileEventArgs(this));
		}
	}
}
