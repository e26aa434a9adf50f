/*
 * Keeps a character unable to move, rotate, auto-attack or use skills while the Sleep buff is on
 * it. Buff added and removed events, subscribed once in the constructor, set the flag that
 * ShouldEnter reports. Only between Enter and Exit does the state also listen for damage, so that
 * a hit can strip the buff.
 */
using Ixtarex.Engine;

namespace Game.Character
{
	class AsleepState : CharacterState
	{
		private BuffData sleepBuff;
		private BuffComponent buff;
		private HealthComponent health;
		private bool asleep = false;

		private readonly string SleepBuffID = "Sleep";

		public AsleepState(CharacterComponent character) : base(character)
		{
			buff = character.Buff;
			buff.OnBuffAdded += OnBuffAdded;
			buff.OnBuffRemoved += OnBuffRemoved;

			health = character.Health;

			sleepBuff = character.World.GetGameDatabase().GetBuffData(SleepBuffID);
		}

		public override bool ShouldEnter()
		{
			return asleep;
		}

		public override void Enter()
		{
			base.Enter();
			// Exit unsubscribes this handler, so damage taken outside the state never touches the
			// buff.
			health.DamageReceivedEvent += OnDamageReceived;
		}

		public override void Exit()
		{
			base.Exit();
			health.DamageReceivedEvent -= OnDamageReceived;
		}

		void OnBuffAdded(object sender, BuffComponent.BuffEventArgs e)
		{
			if (e.Buff.Equals(sleepBuff))
			{
				asleep = true;
			}
		}

		void OnBuffRemoved(object sender, BuffComponent.BuffEventArgs e)
		{
			if (e.Buff.Equals(sleepBuff))
			{
				asleep = false;
				IsDone = true;
			}
		}

		void OnDamageReceived(object sender, DamageReceivedEventArgs e)
		{
			// Zero or negative amounts leave the sleep in place; any positive hit asks the buff
			// component to remove the Sleep buff, passing the inflictor along.
			if (e.Amount > 0f)
			{
				buff.RemoveBuff(sleepBuff, 1, null, e.Inflictor);
			}
		}

		public override bool CanMove => false;
		public override bool CanRotate => false;
		public override bool CanUseAutoAttack => false;
		public override bool CanUseSkill(SkillComponent skill)
		{
			return false;
		}
	}
}
