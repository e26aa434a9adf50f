/*
 * Raises AgeGatingDoneEvent on clients once the player profile has loaded, or on demand through
 * DispatchAgeGatingDone. OnStart subscribes to the world's ProfileLoaded event only when no
 * profile exists yet. The handler unsubscribes itself, copies age and gender into local storage
 * when none is stored, and may then fire the event. OnStop drops the subscription.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Util;

namespace Game
{
	public class AgeGatingArgs : EventArgs
	{
	}

	public class AgeGatingComponent : Component
	{
		public event EventHandler<AgeGatingArgs> AgeGatingDoneEvent;

		public override void OnStart()
		{
			base.OnStart();

			if (!World.IsServer())
			{
				if (World.GetProfile() == null)
				{
					// Removing before adding keeps the handler from being registered twice if
					// OnStart runs again.
					World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, this.ProfileLoaded);

					World.AddHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, this.ProfileLoaded);
				}
			}
		}

		void ProfileLoaded(object sender, EventArgs e)
		{
			PlayerProfileComponent profile = ((ProfileComponent.ProfileEventArgs)e).Profile as PlayerProfileComponent;
			World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, this.ProfileLoaded);

			// Fires only when age gating is not yet done and either the age is nonzero or the
			// world is headless; a zero age on a non-headless client fires nothing.
			if (!(profile.MyUserDetails.Age == 0 && !World.Headless) && !profile.IsAgeGatingDone())
			{
				// Get returns 0 when no age is stored, so an age already in storage is never
				// overwritten.
				if(World.LocalStorage != null && World.LocalStorage.Get<int>("age", 0) == 0)
				{
					World.LocalStorage.Set("age", profile.MyUserDetails.Age);
					World.LocalStorage.Set("gender", profile.MyUserDetails.Gender);
				}

				AgeGatingDoneEvent?.Invoke(sender, new AgeGatingArgs());
			}
		}

		public override void OnStop()
		{
			base.OnStop();

			if (!World.IsServer())
			{
				World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, this.ProfileLoaded);
			}
		}

		public void DispatchAgeGatingDone()
		{
			AgeGatingDoneEvent?.Invoke(World.GetProfile(), new AgeGatingArgs());
		}
	}
}
