using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	public class MainCharacterManagerComponent : Component
	{
		/// <summary>
		/// The character the player controls and the camera follows; null while detached.
		/// </summary>
		public CharacterComponent CharacterFollowed { get; private set; }

		/// <summary>
		/// The faction of the character the player controls; null while detached.
		/// </summary>
		public FactionComponent playerFaction => CharacterFollowed?.Faction;

		public event EventHandler<MainCharacterChangedEventArgs> CharacterChangedEvent;

		public void Attach(CharacterComponent character)
		{
			CharacterFollowed = character;
			CharacterChangedEvent?.Invoke(this, new MainCharacterChangedEventArgs { CharacterFollowed = character });
		}

		public void Detach()
		{
			CharacterFollowed = null;
			CharacterChangedEvent?.Invoke(this, new MainCharacterChangedEventArgs());
		}
	}
}
