using System.Collections.Generic;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// The MOBA's minimap: a dot for each character and an icon's place for each other object the
	/// minimap component lists (positions are ratios of the map), the camera's frame, the last
	/// ping, and a zone that takes the player's touches.
	/// </summary>
	public class MobaHUDMinimap : Control
	{
		const uint AllyColor = 0x3FA9F5;
		const uint EnemyColor = 0xE8412C;
		const uint IconColor = 0xFFFFFF;
		const uint PingColor = 0xFFCB18;

		Sprite mc_map;

		Sprite mc_objects;

		Sprite mc_camera;

		Sprite mc_ping;

		Sprite mc_hitZone;

		// The last objects shown, by character.
		readonly Dictionary<CharacterComponent, Vector2> _positions = new Dictionary<CharacterComponent, Vector2>();

		// The map's size on screen.
		public float MapWidth { get; } = 374f;

		public float MapHeight { get; } = 365f;

		public Sprite HitZone => mc_hitZone;

		/// <summary>
		/// The map's turn in degrees (each side sees its own base at the bottom).
		/// </summary>
		public float RotationOffset
		{
			get { return mc_map.Rotation; }
			set { mc_map.Rotation = value; }
		}

		public MobaHUDMinimap()
		{
			mc_map = new Sprite { Name = "mc_map", X = MapWidth * 0.5f, Y = MapHeight * 0.5f };
			AddChild(mc_map);
			mc_objects = new Sprite { Name = "mc_objects", X = -MapWidth * 0.5f, Y = -MapHeight * 0.5f };
			mc_map.AddChild(mc_objects);
			mc_camera = new Sprite { Name = "mc_camera" };
			mc_objects.AddChild(mc_camera);
			mc_ping = new Sprite { Name = "mc_ping" };
			mc_objects.AddChild(mc_ping);
			mc_hitZone = new Sprite { Name = "mc_hitZone" };
			mc_hitZone.Graphics.BeginFill(0, 0f);
			mc_hitZone.Graphics.DrawRect(0, 0, MapWidth, MapHeight);
			mc_hitZone.Graphics.EndFill();
			AddChild(mc_hitZone);
		}

		public void RefreshData(List<MinimapComponent.MinimapObject> objects)
		{
			_positions.Clear();
			Graphics graphics = mc_objects.Graphics;
			graphics.Clear();
			foreach (MinimapComponent.MinimapObject minimapObject in objects)
			{
				uint color = IconColor;
				if (minimapObject.Character != null)
				{
					_positions[minimapObject.Character] = minimapObject.Position;
					color = minimapObject.Character.Faction?.IsPlayerFaction == true ? AllyColor : EnemyColor;
				}
				graphics.BeginFill(color);
				graphics.DrawRect(minimapObject.Position.X * MapWidth - 5f, minimapObject.Position.Y * MapHeight - 5f, 10f, 10f);
				graphics.EndFill();
			}
		}

		/// <summary>
		/// The camera's frame, in ratios of the map.
		/// </summary>
		public void DrawCameraBounds(Rect cameraRect)
		{
			Graphics graphics = mc_camera.Graphics;
			graphics.Clear();
			graphics.LineStyle(IconColor, 2f);
			graphics.DrawRect(cameraRect.Min.X * MapWidth, cameraRect.Min.Y * MapHeight, cameraRect.Width * MapWidth, cameraRect.Height * MapHeight);
		}

		/// <summary>
		/// Where the character stood at the last refresh, in ratios of the map (zero when it was not shown).
		/// </summary>
		public Vector2 GetMinimapObjPosByCharacter(CharacterComponent character)
		{
			return character != null && _positions.TryGetValue(character, out Vector2 position) ? position : Vector2.Zero;
		}

		/// <summary>
		/// Marks the place pinged (a ratio of the map) until the next ping.
		/// </summary>
		public void ShowPing(MOBAPingType pingType, Vector2 position)
		{
			Graphics graphics = mc_ping.Graphics;
			graphics.Clear();
			graphics.LineStyle(pingType == MOBAPingType.Attack ? EnemyColor : PingColor, 3f);
			graphics.DrawRect(position.X * MapWidth - 12f, position.Y * MapHeight - 12f, 24f, 24f);
		}
	}
}
