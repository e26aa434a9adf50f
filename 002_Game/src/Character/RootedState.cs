/*
 * Roots a character while a root-category buff is on it: it cannot move, but it can still rotate,
 * attack and use skills. The buff events set the flag that ShouldEnter reports.
 */
using Ixtarex.Engine;

namespace Game.Character
{
	class RootedState : CharacterState
	{
		private BuffData rootBuff;

		private bool rooted = false;

		private readonly string RootBuffID = "Root";

		public RootedState(CharacterComponent character) : base(character)
		{
			BuffComponent buff = character.Buff;
			buff.OnBuffAdded += OnBuffAdded;
			buff.OnBuffRemoved += OnBuffRemoved;

			rootBuff = character.World.GetGameDatabase().GetBuffData(RootBuffID);
		}

		public override bool ShouldEnter()
		{
			return rooted;
		}

		void OnBuffAdded(object sender, BuffComponent.BuffEventArgs e)
		{
			// The match is by category, not by buff identity, so any buff sharing the Root buff's
			// category sets the flag, and removing any such buff clears it.
			if (e.Buff.Category == rootBuff.Category)
			{
				rooted = true;
			}
		}

		void OnBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
		{
			if (e.Buff.Category == rootBuff.Category)
			{
				rooted = false;
				IsDone = true;
			}
		}

		public override bool CanMove => false;
		public override bool CanRotate => true;
	}
}
