/*
 * View object for an activity journal event. Text ids and the image path are built from the event
 * type name, then a switch sets the redirection, the color and, for some types, the image or
 * label. A null info leaves every property at its default.
 */
using System;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.Agents;
using Ixtarex.Engine.Localization;
using UserInterface.Config;
using UserInterface.Managers;

namespace UserInterface.Bridges.LiveOps.VO
{
	public class EventVO : VariableObject
	{
		public ActivityJournalType Type{ get;set; }
		public string LabelStrId{ get;set; }
		public string TitleStrId{ get;set; }
		public string NameStrId{ get;set; }
		public string DescStrId{ get;set; }
		public string ImagePath{ get;set; }
		public DateTime EndDate{ get;set; }
		public string Redirection { get;set; }
		public string Id{ get;set; }
		public uint TextColor { get; set; }

		public EventVO(ActivityJournalEventInfo info)
		{
			if(info == null)
				return;

			Type = info.Type;

			// Ids are built from the enum name. For example, ChampionEvent gives
			// "menu.journal_event_title_ChampionEvent" and "./liveOps/events/event_img_ChampionEvent.png".
			LabelStrId = "menu.journal_event_label_new";
			TitleStrId = "menu.journal_event_title_" + info.Type;
			NameStrId = "menu.journal_event_name_" + info.Type;
			DescStrId = "menu.journal_event_desc_" + info.Type;
			ImagePath = "./liveOps/events/event_img_" + info.Type + ".png";
			EndDate = info.Expiration;

			// The China suffix applies only to the MOBA images, and other types keep the path
			// built from the type name.
			var locCode = GameApplication.Instance.World.IsChina() ? "_chinese" : "";

			switch(Type)
			{
				// Champion events get no color here, so TextColor stays 0 unless GetCurrentEvent
				// in the bridge sets it from the dungeon.
				case ActivityJournalType.ChampionEvent:
					Redirection = "menu_dungeon_champion";				
					break;
				case ActivityJournalType.MOBAOpen:
				case ActivityJournalType.MOBAAlwaysActive:
					ImagePath = "./liveOps/events/event_img_MOBAOpen" + locCode + ".png";
					Redirection = "menu_mobaLobby";
					TextColor = TextColors.BossDungeonWater;
					break;
				case ActivityJournalType.MOBAInMaintenance:
				case ActivityJournalType.MOBAClosed:
					ImagePath = "./liveOps/events/event_img_MOBAInMaintenance" + locCode + ".png";
					Redirection = "menu_mobaLobby";
					TextColor = TextColors.BossDungeonWater;
					break;
				case ActivityJournalType.StarterPack:
					Redirection = "menu_starterPack";
					TextColor = 0xFF731F;
					LabelStrId = "menu.journal_event_label_starterpack";
					break;
				// Every other type, including types not listed here, points at the exotic summon
				// menu.
				default:
					Redirection = "menu_gacha_exotic";
					TextColor = 0x6FFEA8;
					break;
			}

		}
	}
}
