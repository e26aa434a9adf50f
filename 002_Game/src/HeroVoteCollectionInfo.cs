using System;
using Ixtarex.Engine;
using Ixtarex.Templates;


namespace Game
{
	/// A class to store information about the Hero Vote Collection.
	public class HeroVoteCollectionInfo
	{
		/// <summary>
		/// Date of the player's last hero vote.
		/// </summary>
		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Default)]
		[TemplateIgnore(false)]
		public DateTime LastVoteDate { get; set; }
	}
}
