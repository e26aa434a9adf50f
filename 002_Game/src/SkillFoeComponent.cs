/*
 * Gives skills access to the character's FoeComponent, which is looked up on start. Its foe-death
 * events are passed on to skill subscribers between profiling push and pop calls. On a multiplayer
 * client, adds and removes are skipped. Queries return false when the character has no
 * FoeComponent.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Geometry;
using Ixtarex.Logs;
using Ixtarex.Sequences;

namespace Game
{
	[Scriptable]
	[FastAccessAttribute]
	internal class SkillFoeComponent : SkillEffectComponent
	{
		#region Fields

		private FoeComponent foeComponent;

		#endregion
		#region Properties

		/// <summary>
		/// Indicates whether or not the FoeComponent has any foes assigned.
		/// </summary>
		[Scriptable]
		public bool HasFoe
		{
			get
			{
				return foeComponent?.HasFoe ?? false;
			}
		}

		#endregion
		#region Events

		[Scriptable]
		public event EventHandler<FoeDeathEventArgs> FoeDeathEvent;

		#endregion
		#region Active Management

		public override void OnStart()
		{
			base.OnStart();
			foeComponent = Character.GetComponent<FoeComponent>();

			if (foeComponent != null)
			{
				foeComponent.FoeDeathEvent += OnFoeDeath;
			}
		}

		public override void OnStop()
		{
			base.OnStop();

			if (foeComponent != null)
			{
				foeComponent.FoeDeathEvent -= OnFoeDeath;
			}
		}

		#endregion
		#region FoeComponent Wrappers

		[Scriptable]
		public void AddFoe(GameObject newFoe)
		{
			// Multiplayer clients do not change foe lists; the call does nothing there.
			if (ApplicationRole.IsClientMultiplayer)
			{
				return;
			}

			foeComponent?.AddFoe(newFoe);
		}

		[Scriptable]
		public void RemoveFoe(GameObject foeToRemove)
		{
			if (ApplicationRole.IsClientMultiplayer)
			{
				return;
			}

			foeComponent?.RemoveFoe(foeToRemove, false);
		}

		[Scriptable]
		public bool IsFoe(GameObject go)
		{
			return foeComponent?.IsFoe(go) ?? false;
		}

		private void OnFoeDeath(object sender, FoeDeathEventArgs e)
		{
			// Skill profiling for skills that check if they have a foe
			if (FoeDeathEvent != null)
			{
				// The push runs only when someone is subscribed, and the pop after it keeps
				// profiling events paired.
				Skill.PushSkillProfilingEvent(nameof(FoeDeathEvent));
				FoeDeathEvent(this, e);
				Skill.PopSkillProfilingEvent();
			}
		}

		#endregion
	}
}
