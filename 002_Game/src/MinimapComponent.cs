using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Component that handles the minimap
	/// </summary>
	[KeepInHeadlessMode(false)]
	public class MinimapComponent : Component, IFastAccess
	{
		/// <summary>
		/// Entry shown on the minimap; exactly one of Character or Icon is set, depending on which
		/// constructor built it.
		/// </summary>
		public struct MinimapObject
		{
			/// <summary>
			/// Character to make it easier to access
			/// </summary>
			public readonly CharacterComponent Character;
			/// <summary>
			/// Null when the entry represents a character; set only for icons registered through
			/// AddAdditionalIcon.
			/// </summary>
			public readonly IMinimapIcon Icon;

			/// <summary>
			/// Position of the object in the minimap in ratio, the y axis is reversed depending on the faction
			/// </summary>
			public readonly Vector2 Position;

			/// <summary>
			/// Rotation of the object in the minimap, the object will be flipped in the y axis if the character faction isn't the default one
			/// </summary>
			public readonly Angle Rotation;

			public MinimapObject(CharacterComponent character, Vector2 position, Angle rotation)
			{
				this.Character = character;
				this.Icon = null;
				this.Position = position;
				this.Rotation = rotation;
			}

			public MinimapObject(IMinimapIcon icon, Vector2 position, Angle rotation)
			{
				this.Character = null;
				this.Icon = icon;
				this.Position = position;
				this.Rotation = rotation;
			}
		}

		/// <summary>
		/// Receives the shared cached list, which is cleared and refilled on the next update, so
		/// handlers must copy it if they keep it.
		/// </summary>
		public delegate void UpdateMinimapDelegate(List<MinimapObject> visibleObjects, Rect cameraRect);

		/// <summary>
		/// Name of the faction that corresponds with the main character of the game and that will have the same orientation as the minimap texture
		/// </summary>
		public string DefaultFactionName { get; set; } = "Player";

		/// <summary>
		/// How often the minimap will update in frames
		/// </summary>
		public int UpdateRate { get; set; } = 1;

		/// <summary>
		/// Cached default faction.
		/// </summary>
		private FactionComponent defaultFaction;

		/// <summary>
		/// MainCharacterManagerComponent used to update the camera position in the minimap
		/// </summary>
		private MainCharacterManagerComponent mainCharacterManager;

		private MOBACameraFollowTargetOverrideComponent mobaCameraFollowOverride;

		/// <summary>
		/// Grid used to calculate the position in ratio of the objects to display in the minimap
		/// </summary>
		private GridComponent grid;

		/// <summary>
		/// Character that is currently being followed
		/// </summary>
		private CharacterComponent characterFollowed;

		/// <summary>
		/// Top down camera used to get the camera position to update
		/// </summary>
		private TopDownCameraComponent mainTopDownCamera;

		/// <summary>
		/// Invoked only on update frames while a faction character is being followed; never invoked
		/// when the minimap is disabled.
		/// </summary>
		public UpdateMinimapDelegate UpdateMinimap;

		/// <summary>
		/// Cached list of objects to display in the minimap.
		/// </summary>
		private List<MinimapObject> objects = new List<MinimapObject>(40);

		/// <summary>
		/// Counter of the number of frames since last update
		/// </summary>
		private int updateCounter;

		/// <summary>
		/// A set, so adding the same icon twice shows it once, and removing an icon that was never
		/// added does nothing.
		/// </summary>
		private HashSet<IMinimapIcon> additionalIcons = new HashSet<IMinimapIcon>();

		/// <summary>
		/// Zero means not yet measured; it is computed once on the first post update and then
		/// reused, so later camera zoom changes are not reflected.
		/// </summary>
		private Vector2 cameraHalfDimensions;

#region Component interface

		public override void OnPostStart()
		{
			base.OnPostStart();

			// The minimap only works in MOBA mode; otherwise the component disables itself and
			// drops its references so the update loop never touches them.
			if (this.World.GetGameplay() == null || this.World.GetGameplay().GameMode != GameMode.MOBA)
			{
				this.Enabled = false;
				
				this.characterFollowed = null;
				this.mainCharacterManager = null;
				this.mobaCameraFollowOverride = null;
				this.grid = null;
				this.mainTopDownCamera = null;

				return;
			}

			this.Enabled = true;

			// Assumes a MainCharacterManagerComponent exists in MOBA worlds; if none is found the
			// subscription on the next line throws.
			this.mainCharacterManager = this.World.EnumerateActiveComponents<MainCharacterManagerComponent>().FirstOrDefault();
			// Until this event reports a followed character, characterFollowed stays null and no
			// minimap update is sent.
			this.mainCharacterManager.CharacterChangedEvent += MainCharacterManager_CharacterChangedEvent;

			this.mobaCameraFollowOverride = this.mainCharacterManager.GetComponent<MOBACameraFollowTargetOverrideComponent>();
			this.grid = this.World.GetGlobalComponent<GridComponent>();
			// Stays null when no faction has DefaultFactionName, and then every faction is treated
			// as mirrored.
			this.defaultFaction = this.World.EnumerateActiveComponents<FactionComponent>().FirstOrDefault(x => x.Name == this.DefaultFactionName);
			this.cameraHalfDimensions = Vector2.Zero;
			this.mainTopDownCamera = this.World.EnumerateActiveComponents<TopDownCameraComponent>().FirstOrDefault(x => x.MainTopDownCamera);
		}

		public override void OnPostUpdate()
		{
			base.OnPostUpdate();

			//Calculate camera dimensions in ratio
			if (this.cameraHalfDimensions.IsZero)
			{
				var groundPlane = Plane.FromPointNormal(Vector3.Zero, Vector3.Up);
				// Projects the screen corners onto the ground plane at height zero to measure how
				// much of the grid the camera covers.
				var topLeftWorldPoint = groundPlane.IntersectWithLine(this.World.MainCamera.ScreenRatioToWorld(Vector2.Zero));
				var bottomRightWorldPoint = groundPlane.IntersectWithLine(this.World.MainCamera.ScreenRatioToWorld(Vector2.One));

				var cameraRect = new Rect(this.grid.GetPositionRatio(topLeftWorldPoint), this.grid.GetPositionRatio(bottomRightWorldPoint));
				// Half extents in grid ratio, so the camera rect can later be centred on the
				// camera target.
				this.cameraHalfDimensions = new Vector2(cameraRect.Width, cameraRect.Height) / 2;
			}

			this.updateCounter++;

			// With UpdateRate 3 the minimap refreshes on every third frame; a value of 1 or below
			// refreshes every frame.
			if (this.updateCounter >= this.UpdateRate)
			{
				this.updateCounter = 0;

				//If the character being followed belongs to a faction let's do some logic
				if (this.characterFollowed?.Faction != null)
				{
					this.objects.Clear();

					IEnumerable<CharacterComponent> visibleCharacters = this.characterFollowed.Faction.CharactersVisibleByTheFaction;

					// Evaluate on "visibility agents" when faction has fog of war
					if (this.characterFollowed.StateFlags.IsActive<Character.MOBAVisionRestrictedState>())
					{
						// Under vision restriction only characters reported by the visibility
						// provider for this faction are shown; non-character entries are filtered
						// out.
						visibleCharacters = this.characterFollowed.VisibilityProvider.GetVisibilityListForFaction(characterFollowed.Faction)
						                                          .Where(x => x is CharacterComponent)
						                                          .Select(x => x as CharacterComponent);
					}

					//Add characters
					foreach (var character in visibleCharacters)
					{
						// Skips characters whose game object has already been disposed but that
						// are still listed as visible.
						if (character.GameObject.IsDisposed()) { continue; }

						var position = this.grid.GetPositionRatio(character.Transform.Position);

						if (this.characterFollowed.Faction != this.defaultFaction)
						{
							// Mirrors both axes for the non-default faction, so a point at ratio
							// (0.2, 0.7) is drawn at (0.8, 0.3).
							position = Vector2.One - position;
						}

						var rotation = Angle.Zero;

						if (character.IsChampion)
						{
							// Only champions get a facing angle; all other characters keep
							// Angle.Zero.
							rotation = Ixtarex.Engine.Vector3.AngleAroundAxis(-Ixtarex.Engine.Vector3.Front, character.GameObject.Front,
							                                                   Ixtarex.Engine.Vector3.Up);
						}

						this.objects.Add(new MinimapObject(character, position, rotation));
					}

					//Add additional icons
					foreach (var icon in this.additionalIcons)
					{
						var position = this.grid.GetPositionRatio(icon.GameObject.WorldPosition);

						if (this.characterFollowed.Faction != this.defaultFaction)
						{
							position = Vector2.One - position;
						}

						this.objects.Add(new MinimapObject(icon, position, Angle.Zero));
					}

					//Calculate camera rect position
					var camerPosition = this.grid.GetPositionRatio(this.mainTopDownCamera.TargetPosition);

					if (this.characterFollowed.Faction != this.defaultFaction)
					{
						camerPosition = Vector2.One - camerPosition;
					}

					// With the camera at (0.5, 0.5) and half dimensions (0.1, 0.05) the rect spans
					// (0.4, 0.45) to (0.6, 0.55).
					var cameraRect = new Rect(camerPosition - this.cameraHalfDimensions, camerPosition + this.cameraHalfDimensions);

					//Notify
					this.UpdateMinimap?.Invoke(this.objects, cameraRect);
				}
			}
		}

		public override void OnStop()
		{
			base.OnStop();

			this.objects.Clear();
			this.additionalIcons.Clear();

			// The manager is null when OnPostStart returned early, so the unsubscribe is guarded.
			if (this.mainCharacterManager != null)
			{
				this.mainCharacterManager.CharacterChangedEvent -= MainCharacterManager_CharacterChangedEvent;
			}

			this.defaultFaction = null;
			this.mainCharacterManager = null;
			this.mobaCameraFollowOverride = null;
			this.grid = null;
			this.characterFollowed = null;
			this.mainTopDownCamera = null;
		}
#endregion

#region Event Handlers
		/// <summary>
		/// Handler for the event that is triggered when the camera is switch to a different character
		/// </summary>
		private void MainCharacterManager_CharacterChangedEvent(object sender, MainCharacterChangedEventArgs e)
		{
			// A null followed character is ignored, so the last followed character stays in use.
			if (e.CharacterFollowed != null)
			{
				this.characterFollowed = e.CharacterFollowed;
			}
		}
#endregion

#region Events
		/// <summary>
		/// Moves the camera to the pressed position of the minimap, or releases it
		/// </summary>
		public void UpdateMinimapCameraMovement(bool pressed, Vector2 ratio)
		{
			// All three references are null outside MOBA mode or after OnStop, so input is ignored
			// then.
			if (this.mobaCameraFollowOverride != null && this.grid != null && this.characterFollowed != null)
			{
				if (pressed)
				{
					if (this.characterFollowed.Faction != this.defaultFaction)
					{
						// Undoes the mirroring applied when drawing, so a press on a mirrored map
						// maps back to the true grid position.
						ratio = Vector2.One - ratio;
					}

					this.mobaCameraFollowOverride.MinimapPositionOverride = this.grid.GetPositionFromRatio(ratio);
				}
				else
				{
					// Clearing the override on release hands the camera back to its normal follow
					// behaviour.
					this.mobaCameraFollowOverride.MinimapPositionOverride = null;
				}
			}
		}
#endregion

		/// <summary>
		/// Adds an additional icon to the minimap
		/// </summary>
		/// <param name="newIcon">Icon to add</param>
		public void AddAdditionalIcon(IMinimapIcon newIcon)
		{
			this.additionalIcons.Add(newIcon);
		}

		/// <summary>
		/// Removes an icon added before
		/// </summary>
		/// <param name="iconToRemove">Icon to remove</param>
		public void RemoveAdditionalIcon(IMinimapIcon iconToRemove)
		{
			this.additionalIcons.Remove(iconToRemove);
		}
	}
}
