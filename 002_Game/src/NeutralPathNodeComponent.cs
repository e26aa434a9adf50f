/*
 * Describes a waypoint for neutral characters: how long a character stays there and which
 * pre-spawn animation plays. The stay is either a fixed value or drawn uniformly between a minimum
 * and a maximum. Arrival is reported through an event, and a leaving list records characters told
 * to go until NodeLeft removes them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Component = Ixtarex.Engine.Component;

namespace Game
{
	public class ObjectArrivedEventArgs : EventArgs
	{
		internal NeutralPathNodeComponent node;
		internal GameObject characterObject;

		internal ObjectArrivedEventArgs(NeutralPathNodeComponent node, GameObject characterObject)
		{
			this.node = node;
			this.characterObject = characterObject;
		}
	}

	[Component("AI/Neutral Path Node", false)]
	[Scriptable]
	public class NeutralPathNodeComponent : Component, IPreSpawnAnimationData
	{
		public PreSpawnAnimation PreSpawnAnimation { get; set; }

		[VisibleIf("IsSkill")]
		[Choice("AnimationNames_Values")]
		public int SkillIndex { get; set; } = -1;

		public bool OrientWithGameObject { get; set; } = false;

		[TemplateIgnore(true)]
		[Browsable(false)]
		public float TimeSpentAtNode
		{
			get
			{
				if (!UseRandomDuration)
				{
					return DurationOfStay;
				}

				// Example: min 2, max 5 and NextDouble 0.5 give 2 + 0.5 × 3 = 3.5. The random
				// generator is created in OnStart, so a random stay needs the component to have
				// started.
				return MinDurationOfStay + (float)random.NextDouble() * (MaxDurationOfStay - MinDurationOfStay);
			}
		}



		public bool UseRandomDuration { get; set; }

		/// <summary>
		/// Inverse of UseRandomDuration, so VisibleIf can show DurationOfStay only for fixed stays.
		/// </summary>
		private bool DoNotUseRandomDuration
		{
			get
			{
				return !UseRandomDuration;
			}
		}

		[VisibleIf("DoNotUseRandomDuration")]
		public float DurationOfStay { get; set; } = 0f;

		[VisibleIf("UseRandomDuration")]
		public float MinDurationOfStay { get; set; } = 0f;

		[VisibleIf("UseRandomDuration")]
		public float MaxDurationOfStay { get; set; } = 1f;

		[VisibleIf("IsSkill")]
		[FileName("All", "*.json")]
		[Category("Pre Spawn Skill Animation")]
		public string AnimationFile { get; set; } = "3d/Animations/Morpheme/skill_index.json";

		[VisibleIf("IsSkill")]
		[Choice("AnimationGroups_Values")]
		[Category("Pre Spawn Skill Animation")]
		public string AnimationGroup { get; set; }

		private bool IsSkill { get 
			{
				return this.PreSpawnAnimation == PreSpawnAnimation.Skill;
			} 
		}

		private Dictionary<string, string> AnimationGroups_Values
		{
			get
			{
				return this.GetAnimationSets(AnimationFile);
			}
		}

		/// <summary>
		/// Choice list for SkillIndex, read from AnimationFile within the selected AnimationGroup.
		/// </summary>
		private Dictionary<string, int> AnimationNames_Values
		{
			get
			{
				return this.GetAnimationNames(AnimationFile, AnimationGroup);
			}
		}

		[Scriptable]
		public event EventHandler<ObjectArrivedEventArgs> CharacterArrivedEvent;

		public void OnObjectArrived(GameObject gameObject)
		{
			CharacterArrivedEvent?.Invoke(this, new ObjectArrivedEventArgs(this, gameObject));
		}

		[Scriptable]
		public void LeaveNode(GameObject gameObject)
		{
			objectsLeaving.Add(gameObject);
		}

		public void NodeLeft(GameObject gameObject)
		{
			objectsLeaving.Remove(gameObject);
		}

		/// <summary>
		/// LeaveNode adds without checking for duplicates, and NodeLeft removes only one entry. So
		/// after two LeaveNode calls for an object, it takes two NodeLeft calls before this returns
		/// false.
		/// </summary>
		public bool IsDone(GameObject gameObject)
		{
			return objectsLeaving.Contains(gameObject);
		}

		public override void OnStart()
		{
			base.OnStart();
			random = new System.Random();
		}

		private System.Random random;

		private List<GameObject> objectsLeaving = new List<GameObject>();
	}
}
