/*
 * Records when a hero was obtained and awakened and the player's vote on it, each setter going
 * through NotifySet from PropertyChanger; Count is not part of the template and only changes
 * through AddCount.
 */
using System;
using Ixtarex.Templates;
using Ixtarex.Engine;


namespace Game
{
	public partial class HeroCollectionInfo
	{
		private DateTime obtained;
		public DateTime Obtained
		{
			get { return obtained; }
			set { NotifySet(ref obtained, value); }
		}

		private DateTime obtainedAwakened;
		public DateTime ObtainedAwakened
		{
			get { return obtainedAwakened; }
			set { NotifySet(ref obtainedAwakened, value); }
		}

		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Default)]
		private HeroVote heroVote;
		public HeroVote HeroVote
		{
			get { return heroVote; }
			set { NotifySet(ref heroVote, value); }
		}
	}

	/// A class to store information about the Hero Collection.
	public partial class HeroCollectionInfo : PropertyChanger
	{
		[TemplateIgnore(false)]
		public int Count { get; private set; }

		public void AddCount()
		{
			Count++;
		}

		public bool IsInitialized()
		{
			// Only the date part is compared, so any time on the first day of year 1 counts as
			// unset; with both dates at their default, only a vote other than None makes this
			// true.
			return (Obtained.Date != DateTime.MinValue) || (ObtainedAwakened.Date != DateTime.MinValue) || (HeroVote != HeroVote.None);
		}
	}
}
