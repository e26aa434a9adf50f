/*
 * Plays a spawn sequence in which the character stands as a stone figurine, riding an animated
 * attach point, then comes to life. The constructor spawns the animation and base objects, swaps
 * the character materials to a stone shader and sets the spawn animation state. Update counts down
 * an optional start delay, then a pose timer that fades the stone effect, and then ends the pose
 * through a morpheme event or at once. Update returns true only after the vfx animator's destroy
 * callback restores the materials and destroys the spawned objects, while AnimationOverEvent fires
 * separately when the character returns to gameplay.
 */
using System;
using System.Linq;
using Ixtarex.Engine;
using Game.Character;
using Ixtarex.Util;

namespace Game.RigAnimations
{
	class FigurineSpawn : BaseRigAnimation
	{
		public event EventHandler AnimationOverEvent;

		private VisualCharacterLoaderComponent visualLoader;
		private GameObject animation;
		private VfxAnimatorComponent vfxAnimator;
		private GameObject attachPoint;
		private GameObject baseGO;

		private string animationSoundLabel;
		private Time delay;
		private bool over;
		private bool interrupted;
		private Time poseTimer;

		public CharacterAnimatorComponent CharacterAnimator { get; private set; }

		public FigurineSpawn(CharacterAnimatorComponent characterAnimator, string animationBDAE, string baseBDAE, string figurineSpawnSound, Element characterElement, Time delay, Time poseTimerBonus, bool interrupted)
		{
			CharacterAnimator = characterAnimator;

			visualLoader = characterAnimator.GameObject.Parent.AllActiveComponents.OfType<VisualCharacterLoaderComponent>().FirstOrDefault();
			animation = characterAnimator.GameObject.Parent.AddGameObjectFromFile(animationBDAE, position: characterAnimator.GameObject.Parent.WorldPosition);
			vfxAnimator = animation.GetComponent<VfxAnimatorComponent>();
			vfxAnimator.DestroyDelegate = FigurineAnimationEnd;
			attachPoint = animation.Children.First();
			baseGO = characterAnimator.GameObject.AddGameObjectFromFile(baseBDAE, position: characterAnimator.GameObject.WorldPosition);
			baseGO.AllComponents.OfType<CharacterElementalSkinComponent>().FirstOrDefault(x => x.Element == characterElement && x.Gameplay)?.Apply();

			Vector3 scale = characterAnimator.GameObject.AppliedScale;
			// The base object cancels the character's applied scale, so a scale of 2 gives the
			// base a local scale of 0.5 on that axis.
			baseGO.LocalScale = new Vector3(1f / scale.X, 1f / scale.Y, 1f / scale.Z);

			this.interrupted = interrupted;

			if (interrupted)
			{
				// An interrupted spawn is given a 1 millisecond delay, so the animation starts
				// disabled and its sound is held back until Resume lets Update run out the delay.
				delay = Time.FromMilliseconds(1f);
			}

			this.delay = delay;
			// With a delay, the sound is stored and played when the delay runs out; without one,
			// it plays at once if a label was given.
			if (delay > Time.Zero)
			{
				animation.Enabled = false;
				animationSoundLabel = figurineSpawnSound;
			}
			else if (!string.IsNullOrEmpty(figurineSpawnSound))
			{
				CharacterAnimator.World.Audio?.PlaySound(figurineSpawnSound, CharacterAnimator.GameObject.Parent);
			}

			StartCharacterSpawnAnimation();

			// The pose lasts the animator's configured duration plus the given bonus, counted only
			// after the delay has run out.
			poseTimer = characterAnimator.FigurineSpawnPoseDuration + poseTimerBonus;
		}

		public override bool Update(Time dt)
		{
			// While interrupted, no timer advances, but the character still follows the attach
			// point below.
			if (!interrupted)
			{
				if (delay > Time.Zero)
				{
					delay -= dt;

					if (delay <= Time.Zero)
					{
						animation.Enabled = true;

						if (!string.IsNullOrEmpty(animationSoundLabel))
						{
							CharacterAnimator.World.Audio?.PlaySound(animationSoundLabel, CharacterAnimator.GameObject.Parent);
						}
					}
				}
				else
				{
					if (poseTimer > Time.Zero)
					{
						poseTimer -= dt;

						// The stone intensity stays at 1 until the last quarter second of the
						// pose, then falls to 0; with 0.1 seconds left it is 0.4.
						float t = GameMath.Clamp01(poseTimer.Seconds / 0.25f);

						foreach (MaterialComponent materialComponent in visualLoader.Materials)
						{
							materialComponent.SetPropertyValue("StoneIntensity", t);
						}

						if (poseTimer <= Time.Zero)
						{
							// With a spawn animation, completion waits for the morpheme spawn_done
							// event; otherwise the character returns to gameplay immediately.
							if (CharacterAnimator.UseFigurineSpawnAnimation)
							{
								CharacterAnimator.SendMorphemeMessage(MorphemeMessage.PoseToSpawn);
								CharacterAnimator.Morpheme.OnDiscreteEvent += OnMorphemeDiscreteEvent;
							}
							else
							{
								SpawnAnimationFinished();
							}

							vfxAnimator.TriggerEnd();
						}
					}
				}
			}

			// Until the animation end callback runs, the character is pinned to the attach point's
			// world position and rotation every update.
			if (!over)
			{
				CharacterAnimator.GameObject.WorldPosition = attachPoint.WorldPosition;
				CharacterAnimator.GameObject.WorldRotation = attachPoint.WorldRotation;
			}

			return over;
		}

		public void Resume()
		{
			interrupted = false;
		}

		private void StartCharacterSpawnAnimation()
		{
			CharacterAnimator.SetFloat(MorphemeID.SpawnIndex, 3f);
			CharacterAnimator.CharacterStateIndex = MorphemeCharacterState.Spawn;

			foreach (MaterialComponent materialComponent in visualLoader.Materials)
			{
				materialComponent.FileName = "Shaders/Characters/Characters_Stone.bdae";
				materialComponent.SetPropertyValue("StoneSampler", "3d/Characters/_texture/stone.tga");
				materialComponent.SetPropertyValue("StoneIntensity", 1f);
			}
		}

		/// <summary>
		/// Runs as the vfx animator's destroy delegate: it marks the sequence over, resets the
		/// character's local transform, restores the normal shader and destroys both spawned
		/// objects.
		/// </summary>
		private void FigurineAnimationEnd()
		{
			over = true;
			CharacterAnimator.GameObject.LocalPosition = Vector3.Zero;
			CharacterAnimator.GameObject.LocalRotation = Quaternion.Identity;

			foreach (MaterialComponent materialComponent in visualLoader.Materials)
			{
				materialComponent.FileName = "Shaders/Characters/Characters.bdae";
			}

			animation.Destroy();
			baseGO.Destroy();
		}

		void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
		{
			// The handler unsubscribes itself from the sending morpheme component, so the spawn
			// finishes only once.
			if (e.TrackName == "spawn_done")
			{
				(sender as MorphemeComponent).OnDiscreteEvent -= OnMorphemeDiscreteEvent;
				SpawnAnimationFinished();
			}
		}

		private void SpawnAnimationFinished()
		{
			CharacterAnimator.CharacterStateIndex = MorphemeCharacterState.Gameplay;

			AnimationOverEvent?.Invoke(this, EventArgs.Empty);
		}
	}
}
