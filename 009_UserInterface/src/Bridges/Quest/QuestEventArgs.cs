/*
 * Carries a single QuestEventType that tells listeners which kind of quest event happened. The
 * type is fixed by the constructor but can still be replaced later through the public setter.
 */
using Game;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using MinigameCommon;
using newQuestSystemInterfaces;
using System;
using UserInterface.Bridges.Setting;
using UserInterface.GameDataComponent;
using UserInterface.LegacyData;
using UserInterface.Managers;
using UserInterface.Menus;
using UserInterface.Menus.MEPanel;
using UserInterface.Menus.Arena;
using UserInterface.Menus.Bases;
using UserInterface.Menus.Champions;
using UserInterface.Menus.Combat;
using UserInterface.Menus.Debug;
using UserInterface.Menus.Popups;
using UserInterface.Menus.Research;
using UserInterface.Menus.Setting;
using UserInterface.Menus.Shop;
using UserInterface.Menus.Social;
using UserInterface.Menus.Story;

namespace UserInterface.Bridges.Quest
{
	public class QuestEventArgs
    {
		public QuestEventType Type { get; set; }

        /// <summary>
        /// Takes the event type as its only argument, so an instance always has a type assigned.
        /// </summary>
        public QuestEventArgs (QuestEventType type)
        {
            Type = type;
        }
    }
}
