/*
 * Provides three action blocks that play skill animations. The first reads a JSON file of
 * animation groups and offers a group dropdown and an animation dropdown. The chosen animation is
 * stored as its index and played on the owner's SkillComponent. A derived block plays the same
 * index on the DroneComponent of a connected instance instead. A third block plays the normal or
 * alternative auto-attack animation. It then writes a clip name to its result, chosen from the
 * character animator's active Morpheme tags.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

using Newtonsoft.Json;
using Ixtarex.Templates;
using Connection = Ixtarex.Sequences.Connection;


/**
 * This Block allows setting an Animation from a JSON (e.g.: skill_index.json).
 * The 2 dropdown choices allow to first select the Animation Group (each key of the JSON is a list)
 * and then the Animation Name in this list (to get the animation Index used inside Morpheme).
 */
namespace Game.SequenceBlocks
{
	[SequenceBlock("Play Skill Animation", Category = "Skills")]
	public class SkillPlayAnimationBlock : ActionBlock
	{
		/// <summary>
		/// File name of the last successful load, compared with AnimationFile to detect a changed
		/// file.
		/// </summary>
		private string animationSetsFileName;

		// maps each animation in each group to its morpheme index
		Dictionary<string, Dictionary<string, int>> animationSets = new Dictionary<string, Dictionary<string, int>>();

		[BlockProperty, FileName("JSON Files (*.json)", "*.json")]
		public string AnimationFile { get; set;} = "3d/Animations/Morpheme/skill_index.json";

		/// <summary>
		/// Each group maps an animation name to its position in the JSON list. For
		/// ["bind_pose","idle","run"], idle maps to 1 and run maps to 2, because bind_pose is
		/// skipped but still takes up position 0. If a name appears twice, its first position is
		/// kept. Empty or missing text leaves the earlier sets untouched.
		/// </summary>
		private void LoadAnimationFile() {
			string json = AssetStream.ReadAllText( AnimationFile, false );
			if ( !string.IsNullOrEmpty( json ) )
			{
				animationSets.Clear();
				var tempEventSets = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>( json );
				foreach ( var set in tempEventSets )
				{
					if ( animationSets.ContainsKey( set.Key ) )
						continue;
					var animationsIndexesMap = new Dictionary<string, int>();
					animationSets.Add( set.Key, animationsIndexesMap );
					foreach ( var animation in set.Value )
					{
						// ignore the reserved bind pose animation
						if ( !animationsIndexesMap.ContainsKey( animation ) && animation != "bind_pose" )
							animationsIndexesMap.Add( animation, set.Value.IndexOf( animation ) );
					}
				}
				// Recorded only after a successful load, so a failed read is retried on the next
				// dropdown query.
				animationSetsFileName = AnimationFile;
			}
		}

		// returns the list of groups, to be displayed in the Animation Group dropdown list
		protected Dictionary<string, object> AnimationGroup_Values {
			get {
				// The && binds first, so the file is reloaded when the sets are empty and a file
				// is set, or when AnimationFile differs from the last loaded file.
				if ( animationSets.Count == 0 && !string.IsNullOrEmpty (AnimationFile) || animationSetsFileName != AnimationFile )
					LoadAnimationFile ();
				var values = new Dictionary<string, object>();
				// "(None)" maps to "", the default AnimationGroup, so an unset group shows as
				// None.
				values.Add("(None)", "");
				animationSets.Keys.ForEach( v => values.Add( v, v ) );
				return values;
			}
		}

		[BlockProperty, Choice("AnimationGroup_Values")]
		public string AnimationGroup { get; set;} = "";


		// returns the animations of the selected group and their morpheme index, to be displayed in the Animation Name dropdown list
		protected Dictionary<string, object> AnimationName_Values {
			get {
				// Unlike the group list, this does not reload when AnimationFile changes.
				if ( animationSets.Count == 0 && !string.IsNullOrEmpty (AnimationFile) )
					LoadAnimationFile ();
				var animationsAndIndex = new Dictionary<string, object> ();
				// -1 matches the AnimationName default and stands for no animation.
				animationsAndIndex.Add ("(None)", -1);
				Dictionary<string, int> animationNamesAndCodeIndexDictionary;
				if (!string.IsNullOrEmpty (AnimationGroup) && animationSets.TryGetValue (AnimationGroup, out animationNamesAndCodeIndexDictionary)) {
					// Each entry shows the animation name and stores its index.
					animationNamesAndCodeIndexDictionary.ForEach (x => animationsAndIndex.Add (x.Key, x.Value));
				}
				return animationsAndIndex;
			}
		}

		[BlockProperty, Choice("AnimationName_Values")]
		public int AnimationName { get; set;} = -1;


		public override string Text {
			get {
				string animationName = string.Empty;
				return string.Format ("PlayAnimation({0})", animationName);
			}
		}

		public SkillPlayAnimationBlock()
		{
			InConnection = AddInput("in");
			OutConnection = AddOutput("out");
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			// With no owner object or no SkillComponent, nothing is played, but the flow still
			// continues to "out".
			GameObject skillOwner = context.GetScriptOwner().GetGameObject();
			SkillComponent skill = null != skillOwner ? skillOwner.GetComponent<SkillComponent>() : null;
			if(null != skill)
			{
				skill.PlaySkillAnimation(AnimationName);
			}
			result.Set(OutConnection, BehaviorTreeFlowResult.Running, true);
		}

		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }
	}

	/// <summary>
	/// Plays the selected animation index on a drone. Without a connected instance that has a
	/// DroneComponent, it throws instead of continuing.
	/// </summary>
	[SequenceBlock("Play Drone Animation", Category = "Skills")]
	public class DronePlayAnimationBlock : SkillPlayAnimationBlock
	{
		public DronePlayAnimationBlock()
		{
			InstanceConnection = AddInstance ("instance", false);
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			DroneComponent drone = null;
			if (InstanceConnection.Connected) {
				drone = (InstanceConnection.GetValue (context) as GameObject)?.GetComponent<DroneComponent> ();
			}
			if (null == drone)
				throw new SequenceException (String.Format ("An instance containing a {0} must be provided to {1}", nameof(DroneComponent), nameof(DronePlayAnimationBlock)));
			// As in the base block, the flow continues to "out".
			drone.PlaySkillAnimation (AnimationName);
			result.Set(OutConnection, BehaviorTreeFlowResult.Running, true);

		}
		public Connection InstanceConnection { get; private set; }
	}

	[SequenceBlock("Play Auto Attack Animation", Category = "Skills")]
	public class SkillPlayAutoAttackAnimationBlock : ActionBlock
	{
		private AutoAttackSkillComponent autoAttackSkill;
		private CharacterAnimatorComponent characterAnimator;

		public enum AutoAttackAnimationType
		{
			Normal,
			Alternative
		}

		[BlockProperty]
		public AutoAttackAnimationType AnimationType { get; set;}

		[BlockProperty]
		public bool IsSpecialAnimation { get; set;}

		/// <summary>
		/// The final return covers enum values outside the two named members.
		/// </summary>
		public override string Text {
			get {
				switch (AnimationType) {
				case AutoAttackAnimationType.Normal:
					return IsSpecialAnimation ? "PlaySpecialAutoAttackAnimation()" : "PlayAutoAttackAnimation()";
				case AutoAttackAnimationType.Alternative:
					return IsSpecialAnimation ? "PlaySpecialAlternativeAutoAttackAnimation()" : "PlayAlternativeAutoAttackAnimation()";
				}

				return IsSpecialAnimation ? "PlaySpecialAutoAttackAnimation()" : "PlayAutoAttackAnimation()";
			}
		}

		public SkillPlayAutoAttackAnimationBlock()
		{
			InConnection = AddInput("in");
			OutConnection = AddOutput("out");
			ResultConnection = AddResult( "clip", null );
		}

		public override void Init(IScriptContext context)
		{
			base.Init(context);
			var owner = context.GetScriptOwner().GetGameObject();
			this.autoAttackSkill = owner?.GetComponent<AutoAttackSkillComponent>();
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			// The Normal type plays skill animation index 0, and the Alternative type plays index
			// 1.
			int index = 0;
			switch (AnimationType) {
			case AutoAttackAnimationType.Normal:
				index = 0;
				break;
			case AutoAttackAnimationType.Alternative:
				index = 1;
				break;
			}

			// Set before playing, so the skill knows whether the new animation is the special one.
			autoAttackSkill.IsCurrentAnimationSpecial = IsSpecialAnimation;

			autoAttackSkill.PlaySkillAnimation(index);

			// Fetched once from the skill owner's character and kept for later runs.
			if (null == this.characterAnimator)
			{
				this.characterAnimator = autoAttackSkill?.SkillOwner.GetComponent<CharacterComponent>().GetAnimator<CharacterAnimatorComponent>();
			}

			// Without an animator, the "clip" result is not written on this run.
			if (null != this.characterAnimator)
			{
				if (IsSpecialAnimation)
				{
					ResultConnection.SetValue( "Atk_Special", context );
				}
				else if (this.autoAttackSkill.IsSkillAnimationPlaying == false || this.characterAnimator.Morpheme.IsTagActive("IsAttackSp")
					|| ( (this.characterAnimator.UseAttack3AnimationState && this.characterAnimator.Morpheme.IsTagActive("IsAttack3")) || (!this.characterAnimator.UseAttack3AnimationState && this.characterAnimator.Morpheme.IsTagActive("IsAttack2")) ) )
				{
					ResultConnection.SetValue( "Atk_A", context );
				}
				else if (this.characterAnimator.Morpheme.IsTagActive("IsAttack1"))
				{
					ResultConnection.SetValue( "Atk_B", context );
				}
				else if (this.characterAnimator.UseAttack3AnimationState && this.characterAnimator.Morpheme.IsTagActive("IsAttack2"))
				{
					ResultConnection.SetValue( "Atk_C", context );
				}
				else
				{
					// An empty string means none of the tag cases matched.
					ResultConnection.SetValue( "", context );
				}
			}

			result.Set(OutConnection, BehaviorTreeFlowResult.Running, true);
		}

		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }
		public Connection ResultConnection { get; private set; }
	}

}
