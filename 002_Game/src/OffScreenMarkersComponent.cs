/*
 * Keeps one marker per tracked GameObject and, on every update (including while paused), projects
 * its world position to a screen ratio. A marker counts as visible only when that point falls
 * outside the unit screen rectangle. Listeners get UpdateOffScreenMarker only when something
 * changed: the visibility flipped, the point moved while visible, or UpdateMarker asked for a
 * refresh. AddMarker registers a marker, UpdateMarker edits its fields, and RemoveMarker drops it
 * and raises RemoveOffScreenMarker.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	[Component("UI/OffScreenMarkers", false)]
	[KeepInHeadlessMode(false)]
	public class OffScreenMarkersComponent : Component, IFastAccess
	{
		public class OffscreenMarker
		{
			/// <summary>
			/// Setters are internal, so outside the assembly only listeners read these values from
			/// the callback.
			/// </summary>
			public OffscreenMarkerType Type { get; internal set; }
			public OffscreenMarkerHealthDescription HealthDescription { get; internal set; }
			public bool Visible { get; internal set; }
			public string ImagePath { get; internal set; }
			public Vector2 ScreenPosition { get; internal set; }
			public object Data { get; internal set; }
			/// <summary>
			/// Set by UpdateMarker and cleared right after the next notification, so it forces
			/// exactly one extra callback.
			/// </summary>
			internal bool ForceUpdate { get; set; }

			/// <summary>
			/// Cached in AddMarker. When it is non-null, the projected point is lifted by half of
			/// the character's health bar offset.
			/// </summary>
			internal CharacterComponent Character { get; set; }
		}

		public delegate void UpdateOffScreenMarkerDelegate(GameObject id, OffscreenMarker data);
		public delegate void RemoveOffScreenMarkerDelegate(GameObject id);

		public UpdateOffScreenMarkerDelegate UpdateOffScreenMarker;
		public RemoveOffScreenMarkerDelegate RemoveOffScreenMarker;

		private Dictionary<GameObject, OffscreenMarker> offscreenMarkers = new Dictionary<GameObject, OffscreenMarker>();

		/// <summary>
		/// The screen in ratio space, from (0,0) to (1,1). A projected point inside it means the
		/// object is on screen and its marker is hidden.
		/// </summary>
		private Rect screen = new Rect(Vector2.Zero, Vector2.One);

		public OffScreenMarkersComponent()
		{
			// Keeps markers tracking the camera while the game is paused.
			this.UpdateOnPause = true;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			foreach (var pair in this.offscreenMarkers)
			{
				Vector3 worldPosition = pair.Key.WorldPosition;
				if(pair.Value.Character != null)
				{
					// For example, an offset of (0,2,0) moves the tested point up by (0,1,0).
					worldPosition += pair.Value.Character.HealthBarPositionOffset/2;
				}

				Vector2 pos = this.World.MainCamera.WorldToScreenRatio(worldPosition);
				// Here visible means off screen. For example, a point at (1.2, 0.5) lies outside
				// the rectangle, so visible is true.
				bool visible = !this.screen.Contains(pos);

				// A hidden marker whose point moves raises no callback. Only a flip, a move while
				// visible, or a forced update does.
				if (pair.Value.ForceUpdate ||
					visible != pair.Value.Visible ||
					(visible && pos != pair.Value.ScreenPosition))
				{
					pair.Value.ScreenPosition = pos;
					pair.Value.Visible = visible;
					this.UpdateOffScreenMarker?.Invoke(pair.Key, pair.Value);
					pair.Value.ForceUpdate = false;
				}
			}
		}

		public override void OnStop()
		{
			base.OnStop();
			this.offscreenMarkers.Clear();
		}

		public void AddMarker(GameObject source, OffscreenMarkerType type, OffscreenMarkerHealthDescription healthDescription, string imagePath, object data = null)
		{
			Vector2 posOnScreen = this.World.MainCamera.WorldToScreenRatio(source.WorldPosition);

			// Adding the same source twice is ignored, and the first marker keeps its type, image
			// and data. Visible starts false, so the first callback comes only once the object is
			// off screen.
			if (!this.offscreenMarkers.ContainsKey(source))
			{
				this.offscreenMarkers.Add(source, new OffscreenMarker
				{
					Type = type,
					HealthDescription = healthDescription,
					ImagePath = imagePath,
					ScreenPosition = this.World.MainCamera.WorldToScreenRatio(source.WorldPosition),
					Data = data,
					Character = source.GetComponent<CharacterComponent>()
				});
			}
		}

		public void RemoveMarker(GameObject source)
		{
			this.offscreenMarkers.Remove(source);
			// The callback fires even when the source was never registered.
			this.RemoveOffScreenMarker?.Invoke(source);
		}

		public void UpdateMarker(GameObject source, OffscreenMarkerType? type = null,
		                         OffscreenMarkerHealthDescription? healthDescription = null, string imagePath = null,
		                         object data = null)
		{
			if (this.offscreenMarkers.TryGetValue(source, out OffscreenMarker marker))
			{
				if (type != null) { marker.Type = type.Value; }
				if (healthDescription != null) { marker.HealthDescription = healthDescription.Value; }
				if (imagePath != null) { marker.ImagePath = imagePath; }
				if (data != null) { marker.Data = data; }

				// Only visible markers force a callback. A hidden marker's edits reach listeners
				// with the next visibility flip, since the whole marker is passed then.
				marker.ForceUpdate = marker.Visible;
			}
		}
	}
}
