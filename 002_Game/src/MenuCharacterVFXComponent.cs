/*
 * Spawns a character's menu effects, driven by its animation state machine. When active, the
 * component hooks the morpheme update-end event. Each time the "IsIdle" tag becomes active,
 * SpawnVFXs loads spawn-animation and permanent effect templates in parallel and then calls
 * OnMorphemeSpawnVFX. By default that callback switches matching character materials to the
 * "Menus" technique. A permanent effect keeps its loaded object in vfx and is toggled through
 * active. Discrete animation events named in its EventsToDisable turn it off, and UnspawnVFXs
 * drops the stored handles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	[KeepInHeadlessMode(false)]
	[Component("Util/Menu Character VFX", false)]
	internal class MenuCharacterVFXComponent : CharacterVFXComponent
	{
		public class MenuVFX : CharacterVFXComponent.VFX
		{
			public bool WorldSpace { get; set; } = false;

			/// <summary>
			/// World-space effects are parented to the world root instead of the attachment the
			/// base class picks on the character.
			/// </summary>
			public override GameObject GetAttachment(GameObject character) =>
				WorldSpace ? character.World.Root : base.GetAttachment(character);
		}

		public class PermanentVFX : MenuVFX
		{
			[TemplateIgnore(true)]
			public GameObject vfx;

			[TemplateIgnore(true)]
			public bool KeepInIdleBreak
			{
				// The flag is stored as the absence of IdleBreakEventName in EventsToDisable.
				// Setting it false adds the name once, and setting it true removes it, so an
				// "idlebreak_vfx" event deactivates the effect unless the flag is set.
				get { return !EventsToDisable.Contains(MenuCharacterVFXComponent.IdleBreakEventName); }
				set {
					if (value) {
						EventsToDisable.Remove(MenuCharacterVFXComponent.IdleBreakEventName);
					}
					else {
						if (!EventsToDisable.Contains(MenuCharacterVFXComponent.IdleBreakEventName)) {
							EventsToDisable.Add(MenuCharacterVFXComponent.IdleBreakEventName);
						}
					}
				}
			}

			[Browsable(false)]
			public List<string> EventsToDisable { get; set; } = new List<string>();
			public bool active
			{
				get => _active;
				set
				{
					// The value is kept even while vfx is null; PlayPermanentVFX applies it to the
					// object once loading finishes.
					_active = value;
					if (vfx != null) {
						vfx.Enabled = value;
					}
				}
			}

			public bool DisableOnLowEnd { get; set; } = true;
			public bool PlayDuringSpawnAnimation { get; set; } = true;

			bool _active = true;
		}

		public delegate void OnMorphemeSpawnVFXDelegate(GameObject go);

		/// <summary>
		/// Static, so it applies to every instance and skips each permanent effect flagged
		/// DisableOnLowEnd.
		/// </summary>
		public static bool DisablePermanentVFX = false;

		public const string IdleBreakEventName = "idlebreak_vfx";

		CharacterAnimatorComponent characterAnimator;
		bool wasInIsIdle;	   // We need this to know if we are entering in the IsIdle state during the Morpheme update

		public List<CharacterVFXComponent.VFXByEvent> VFXByEvents { get; set; } = new List<CharacterVFXComponent.VFXByEvent>();

		[FileName("*.tx", "*.*")]
		public List<MenuVFX> SpawnAnimationVFXs { get; set; } = new List<MenuVFX>();

		public List<PermanentVFX> PermanentVFXs { get; set; } = new List<PermanentVFX>();

		[TemplateIgnore(true)]
		public bool SpawnWorldSpaceVFX { get; set; } = false;

		/// <summary>
		/// Invoked with a null check after each idle-triggered spawn, so it may be replaced or
		/// cleared.
		/// </summary>
		public OnMorphemeSpawnVFXDelegate OnMorphemeSpawnVFX = InitMenuVFX;

		protected override FXContext Context { get { return FXContext.Menu; } }

		protected override void OnCreate()
		{
			base.OnCreate();
			characterAnimator = GetComponent<CharacterAnimatorComponent>();
		}

		public override void OnStart()
		{
			base.OnStart();

			// An inactive component never subscribes to update-end, so it never spawns on entering
			// idle.
			if (!Active)
				return;

			characterAnimator.Morpheme.MorphemeUpdateEndEvent += OnMorphemeUpdateEnd;
		}

		public override void OnStop()
		{
			base.OnStop();

			characterAnimator.Morpheme.MorphemeUpdateEndEvent -= OnMorphemeUpdateEnd;
		}

		protected override IEnumerable<CharacterVFXComponent.VFXByEvent> GetVFXByEvents()
		{
			return VFXByEvents;
		}

		protected override async System.Threading.Tasks.Task SpawnVFXs(System.Threading.CancellationToken ct)
		{
			if (!ShouldSpawn())
				return;

			List<System.Threading.Tasks.Task> tasks = new List<System.Threading.Tasks.Task>();

			// Spawn VFXs that must play during this animation
			if (characterAnimator.CharacterStateIndex == MorphemeCharacterState.Spawn) {
				// The path is resolved from element and awakening, and an empty result skips that
				// effect.
				foreach (CharacterVFXComponent.VFX spawnAnimationVFX in SpawnAnimationVFXs) {
					string vfxPath = VFXUtil.ChooseTemplatePathBasedOnElementAndAwakening(element, awakened,
																spawnAnimationVFX.VFXPath, MissingVFXPath,
																spawnAnimationVFX.UseAutomaticTemplateSelectionByElement,
																spawnAnimationVFX.UseAutomaticAwakenedTemplateSelection);
					if (!string.IsNullOrEmpty(vfxPath))
						tasks.Add(PlaySpawnAnimationVFX(ct, spawnAnimationVFX, vfxPath));
				}
			}

			foreach (PermanentVFX permanentVFX in PermanentVFXs) {
				if (permanentVFX.DisableOnLowEnd && DisablePermanentVFX)
					continue;

				if (!SpawnWorldSpaceVFX && permanentVFX.WorldSpace)
					continue;

				// An effect plays in the Spawn state if PlayDuringSpawnAnimation is set. In the
				// Menu or Init state it plays while "IsIdle" is active, or while "IsIdleBreak" is
				// active if KeepInIdleBreak is set. For example, during an idle break only effects
				// whose EventsToDisable lacks "idlebreak_vfx" are spawned.
				if ((characterAnimator.CharacterStateIndex == MorphemeCharacterState.Spawn
						&& permanentVFX.PlayDuringSpawnAnimation)
						|| ((characterAnimator.CharacterStateIndex == MorphemeCharacterState.Menu
							|| characterAnimator.CharacterStateIndex == MorphemeCharacterState.Init)
						&& (characterAnimator.Morpheme.IsTagActive("IsIdle")
							|| (permanentVFX.KeepInIdleBreak
								&& characterAnimator.Morpheme.IsTagActive("IsIdleBreak")))))
				{
					tasks.Add(PlayPermanentVFX(ct, permanentVFX));
				}
			}

			// All loads run concurrently; a cancellation thrown by any of them propagates from
			// here.
			await
			System.Threading.Tasks.Task.WhenAll(tasks);
		}

		private async System.Threading.Tasks.Task PlayPermanentVFX(System.Threading.CancellationToken ct, PermanentVFX permanentVFX)
		{
			// Set before the null check, so an already loaded effect is simply re-enabled without
			// reloading.
			permanentVFX.active = true;
			if (permanentVFX.vfx == null) {
				string vfxPath = VFXUtil.ChooseTemplatePathBasedOnElementAndAwakening(element, awakened,
																permanentVFX.VFXPath, MissingVFXPath,
																permanentVFX.UseAutomaticTemplateSelectionByElement,
																permanentVFX.UseAutomaticAwakenedTemplateSelection);
				if (!string.IsNullOrEmpty(vfxPath)) {
					permanentVFX.vfx =
					await permanentVFX.GetAttachment(GameObject).AddGameObjectFromFileAsync
					(
						vfxPath, null, null, null,
						CreateOptions.EnableCreation, ct
					);
					// On cancellation the freshly created object is destroyed and the handle
					// cleared before throwing, so a later spawn loads it again.
					if (ct.IsCancellationRequested) {
						permanentVFX.vfx?.Destroy();
						permanentVFX.vfx = null;
						ct.ThrowIfCancellationRequested();
					}
					if (permanentVFX.WorldSpace) {
						// Root-parented effects start at the parent's world position because they
						// no longer inherit the character's transform.
						permanentVFX.vfx.WorldPosition = GameObject.Parent.WorldPosition;
					}
					if (characterRole.HasValue) {
						permanentVFX.vfx.AllComponents.OfType<SkillMarkerComponent>().
							ForEach(x => x.CharacterRole = characterRole.Value);
					}
					// Applies the flag instead of assuming true, since a disabling event may have
					// arrived during the await.
					permanentVFX.vfx.Enabled = permanentVFX.active;
					permanentVFX.vfx.CanSave = false;

					AddVFXToMonitor(permanentVFX.vfx);
				}
			}
		}

		private async System.Threading.Tasks.Task<GameObject> PlaySpawnAnimationVFX(System.Threading.CancellationToken ct,
																					CharacterVFXComponent.VFX spawnAnimationVFX,
																					string usedVFXPath)
		{
			// Spawn-animation effects are not stored on the component; the object is only returned
			// and monitored.
			GameObject go = await spawnAnimationVFX.GetAttachment(GameObject).AddGameObjectFromFileAsync
								(
									usedVFXPath, null, null, null,
									CreateOptions.EnableCreation, ct
								);
			if (ct.IsCancellationRequested) {
				go?.Destroy();
				ct.ThrowIfCancellationRequested();
			}
			if (characterRole.HasValue) {
				go.AllComponents.OfType<SkillMarkerComponent>().ForEach(x => x.CharacterRole = characterRole.Value);
			}
			go.CanSave = false;

			AddVFXToMonitor(go);

			return go;
		}

		protected override void UnspawnVFXs()
		{
			base.UnspawnVFXs();

			// Release the handle to the vfx game objects
			PermanentVFXs.ForEach(x => x.vfx = null);
		}

		protected override void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
		{
			base.OnMorphemeDiscreteEvent(sender, e);

			foreach (PermanentVFX permanentVFX in PermanentVFXs) {
				// One event name can deactivate several permanent effects at once.
				if (permanentVFX.EventsToDisable.Contains(e.EventName)) {
					permanentVFX.active = false;
				}
			}
		}

		private async void OnMorphemeUpdateEnd(object sender, EventArgs e)
		{
			try {
				bool isInIsIdle = characterAnimator.Morpheme.IsTagActive("IsIdle");
				// Edge detection: across updates where IsIdle reads false, true, true, only the
				// second update spawns.
				bool justEnteredInIsIdle = !wasInIsIdle && isInIsIdle;
				wasInIsIdle = isInIsIdle;

				if (justEnteredInIsIdle) {
					// The token is captured before awaiting so the check after the spawn uses the
					// same one.
					System.Threading.CancellationToken ct = CancellationToken;
					await SpawnVFXs(ct);

					// Skips the spawn callback when the spawn was cancelled mid-way.
					ct.ThrowIfCancellationRequested();

					OnMorphemeSpawnVFX?.Invoke(GameObject);
				}
			}
			catch (OperationCanceledException) { }  // Volontary empty catch statement

		}

		private static void InitMenuVFX(GameObject go)
		{
			if (go != null) {
				// Only active materials whose file name contains "Characters" and whose technique
				// is "Menus_Dialogue" or "Menus_Fade" are switched; a null object is ignored.
				go.AllActiveComponents.OfType<MaterialComponent>()
					.Where(x => x.FileName.Contains("Characters")
						&& (x.Technique == "Menus_Dialogue" || x.Technique == "Menus_Fade"))
					.ForEach(x => x.Technique = "Menus");
			}
		}
	}
}
