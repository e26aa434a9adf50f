using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The HUD's gamepad: it tells when the player switches to another of its characters.
	/// The HUD's skill buttons as the gamepad names them, and the characters a skill aimed at one
	/// ally (direct targeting) may pick.
	/// </summary>
	public class HudGamepadComponent : Component
	{
		/// <summary>
		/// The character the player picked for the next direct-targeting skill.
		/// </summary>
		public DirectTargetingCharacter SelectedDirectTargetingCharacter { get; private set; }

		// The move joystick's state, and each skill button's.
		public ButtonState JoystickState { get; } = new ButtonState();

		public Dictionary<HudSkillButtonId, ButtonState> SkillButtonStates { get; } = new Dictionary<HudSkillButtonId, ButtonState>();

		// A skill button dragged over its cancel zone or its auto-mode lock zone.
		public bool IsInCancelZone { get; set; }

		public bool IsInLockZone { get; set; }

		// Where the player touches the screen (ratios of its size) and whether the touch is down;
		// the same for the MOBA's camera drag and for a skill's aim moved over the screen.
		public Vector2 ScreenTouchPosition { get; private set; }

		public bool IsScreenTouched { get; private set; }

		public Vector2 CameraDragPosition { get; private set; }

		public bool IsCameraDragged { get; private set; }

		public Vector2 SkillHoverPosition { get; private set; }

		public event EventHandler<SwitchCharacterEventArgs> SwitchCharacterEvent;

		public void OnSwitchCharacter(CharacterSpawnInfo characterSpawnInfo)
		{
			SwitchCharacterEvent?.Invoke(this, new SwitchCharacterEventArgs { CharacterSpawnInfo = characterSpawnInfo });
		}

		/// <summary>
		/// The player's characters, in the world's order.
		/// </summary>
		public List<DirectTargetingCharacter> GetDirectTargetingCharacters()
		{
			return World.EnumerateActiveComponents<CharacterComponent>().Where(c => c.IsPlayer).Select(c => new DirectTargetingCharacter { Character = c }).ToList();
		}

		public void SetDirectTargetingCharacter(DirectTargetingCharacter character)
		{
			SelectedDirectTargetingCharacter = character;
		}

		public void UpdateJoystickButton(Vector2 ratio, bool isDragging)
		{
			JoystickState.Ratio = ratio;
			JoystickState.IsDragging = isDragging;
		}

		public void UpdateSkillButton(HudSkillButtonId id, Vector2 ratio, bool isDragging, bool isDisabled)
		{
			if (!SkillButtonStates.TryGetValue(id, out ButtonState state))
				SkillButtonStates[id] = state = new ButtonState();
			state.Ratio = ratio;
			state.IsDragging = isDragging;
			state.IsDisabled = isDisabled;
		}

		public void ScreenTouch(Vector2 position, bool isTouched)
		{
			ScreenTouchPosition = position;
			IsScreenTouched = isTouched;
		}

		public void MOBACameraDragZone(Vector2 position, bool isDragged)
		{
			CameraDragPosition = position;
			IsCameraDragged = isDragged;
		}

		public void HoverMoveSkill(Vector2 position) => SkillHoverPosition = position;

		public class SwitchCharacterEventArgs : EventArgs
		{
			public CharacterSpawnInfo CharacterSpawnInfo { get; set; }
		}

		public enum HudSkillButtonId
		{
			Attack,
			Skill1,
			Skill2,
			Skill3,
			Skill4,
			Skill5,
			MOD0,
			MOD1,
			MOD2,
			btn_attackMinion,
			btn_attackBuilding,
		}

		/// <summary>
		/// One of the player's characters as a direct-targeting skill shows it.
		/// </summary>
		public class DirectTargetingCharacter
		{
			public CharacterComponent Character { get; set; }

			public string HeroID => Character.HeroID;

			// A dead character can't be picked.
			public bool Targetable => !Character.IsDead;
		}

		/// <summary>
		/// A HUD button's state as the player drags it: the drag's ratio of the button's reach.
		/// </summary>
		public class ButtonState
		{
			public Vector2 Ratio { get; set; }

			public bool IsDragging { get; set; }

			public bool IsDisabled { get; set; }
		}
	}
}
