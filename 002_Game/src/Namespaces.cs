// The game's namespaces that files name in a using directive but that hold no type of their own.
namespace Game.Components.Online { }
namespace Game.Output { }
namespace Game.Utilities { }
namespace Game.Infonew.Templates { }
namespace Game.AB_Testing { }
namespace Game.ConfigurationFiles { }
namespace Game.DHC.Utils { }
namespace Game.Factions { }
namespace Game.Gui { }
namespace Game.Http { }
namespace Game.LocalNotifications { }
namespace Game.Logic { }
namespace Game.Managers { }
namespace Game.Maps { }
namespace Game.Meta.Gacha { }
namespace Game.Net { }
namespace Game.Notifications { }
namespace Game.Proto { }
namespace Game.Quests { }
namespace Game.Scripts.Generated { }
namespace Game.Shops { }
namespace Game.SpaceEvents.TacCom { }
namespace Game.TargetingShapes { }
namespace Game.Tasks { }
namespace Game.UI.Battlefeed { }
namespace Game.Weather { }
namespace Game.Utils { }
namespace Game.Localization { }
namespace Game.DeltaDNA { }
namespace Game.App { }
namespace Game.Cache { }
namespace Game.Hud { }
namespace Game.CYA { }
namespace Game.Data.GlobalData { }
namespace Game.GameLogic { }
namespace Game.LocalServerComponent { }
namespace Game.OmniMocksComponent { }

// The UI's extensions of levels and battle ratings: the clan screens import them with a "using
// static" directive and call none of their members (the members' levels and battle ratings are
// ClanExtensions').
namespace Game.UI
{
	public static class BattleRatingExtensions { }

	public static class LevelExtensions { }
}
