using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// The effects a character plays in reaction to its animation's events, chosen for its
	/// element and awakening, coloured for its side; the effects it spawned are kept so they can
	/// be taken away (all of them, or those of one event).
	/// </summary>
	internal abstract class CharacterVFXComponent : CharacterFXComponent, ICharacterVFXComponent
	{
		/// <summary>
		/// An effect's template, and how it is chosen and attached.
		/// </summary>
		public class VFX
		{
			public string VFXPath { get; set; }

			public bool UseAutomaticTemplateSelectionByElement { get; set; }

			public bool UseAutomaticAwakenedTemplateSelection { get; set; }

			/// <summary>
			/// The object the effect is spawned under: the character's.
			/// </summary>
			public virtual GameObject GetAttachment(GameObject character) => character;
		}

		/// <summary>
		/// An effect played when the animation sends the named event.
		/// </summary>
		public class VFXByEvent : VFX
		{
			public string EventName { get; set; }
		}

		/// <summary>
		/// Whether effects are shown at all (the graphics settings decide; shown when unset).
		/// </summary>
		public static ShouldEnableVFXDelegate ShouldEnableVFX { get; set; }

		/// <summary>
		/// The template used when the one for the character's element or awakening is missing.
		/// </summary>
		public string MissingVFXPath { get; set; }

		protected Element element;

		protected bool awakened;

		/// <summary>
		/// The character's side as the player sees it (none off a fight's character).
		/// </summary>
		protected CharacterRole? characterRole;

		readonly List<GameObject> monitoredVFXs = new List<GameObject>();

		readonly Dictionary<string, List<GameObject>> vfxsByEvent = new Dictionary<string, List<GameObject>>();

		protected abstract IEnumerable<VFXByEvent> GetVFXByEvents();

		/// <summary>
		/// Spawns the effects the character shows for its state (none here).
		/// </summary>
		protected virtual Task SpawnVFXs(CancellationToken ct) => Task.CompletedTask;

		protected bool ShouldSpawn() => Active && (ShouldEnableVFX?.Invoke() ?? true);

		public override void OnStart()
		{
			base.OnStart();
			CharacterComponent character = GetComponent<CharacterComponent>();
			if (character == null)
				return;
			element = character.Element;
			// Awakened heroes are named after their base hero with "_awk".
			awakened = character.HeroID?.EndsWith("_awk") == true;
			if (character.Faction != null)
				characterRole = character.IsPlayer ? CharacterRole.Player : character.Faction.IsAllyWithPlayer() ? CharacterRole.Ally : CharacterRole.Enemy;
		}

		public override void OnStop()
		{
			base.OnStop();
			UnspawnVFXs();
		}

		/// <summary>
		/// Keeps a spawned effect, to take it away with the others.
		/// </summary>
		protected void AddVFXToMonitor(GameObject vfx)
		{
			monitoredVFXs.RemoveAll(x => x.IsDisposed());
			monitoredVFXs.Add(vfx);
		}

		/// <summary>
		/// Takes away every effect the component spawned.
		/// </summary>
		protected virtual void UnspawnVFXs()
		{
			foreach (GameObject vfx in monitoredVFXs)
				if (!vfx.IsDisposed())
					vfx.Destroy();
			monitoredVFXs.Clear();
			vfxsByEvent.Clear();
		}

		protected override void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
		{
			if (string.IsNullOrEmpty(e.EventName) || !ShouldSpawn())
				return;
			foreach (VFXByEvent vfxByEvent in GetVFXByEvents().Where(x => x.EventName == e.EventName))
				MoreAsync.FireAndForgetTask(PlayVFXForEvent(vfxByEvent, CancellationToken));
		}

		async Task PlayVFXForEvent(VFXByEvent vfxByEvent, CancellationToken ct)
		{
			string vfxPath = VFXUtil.ChooseTemplatePathBasedOnElementAndAwakening(element, awakened, vfxByEvent.VFXPath, MissingVFXPath,
				vfxByEvent.UseAutomaticTemplateSelectionByElement, vfxByEvent.UseAutomaticAwakenedTemplateSelection);
			if (string.IsNullOrEmpty(vfxPath))
				return;
			GameObject vfx = await vfxByEvent.GetAttachment(GameObject).AddGameObjectFromFileAsync(vfxPath, null, null, null, CreateOptions.EnableCreation, ct);
			if (vfx == null)
				return;
			if (ct.IsCancellationRequested)
			{
				vfx.Destroy();
				return;
			}
			if (characterRole.HasValue)
				vfx.AllComponents.OfType<SkillMarkerComponent>().ForEach(x => x.CharacterRole = characterRole.Value);
			vfx.CanSave = false;
			AddVFXToMonitor(vfx);
			if (!vfxsByEvent.TryGetValue(vfxByEvent.EventName, out List<GameObject> spawned))
				vfxsByEvent[vfxByEvent.EventName] = spawned = new List<GameObject>();
			spawned.Add(vfx);
		}

		/// <summary>
		/// Takes away the effects that the named event spawned.
		/// </summary>
		public void DestroyVFXForEvent(string eventName)
		{
			if (!vfxsByEvent.TryGetValue(eventName, out List<GameObject> spawned))
				return;
			foreach (GameObject vfx in spawned)
				if (!vfx.IsDisposed())
					vfx.Destroy();
			vfxsByEvent.Remove(eventName);
		}
	}
}
