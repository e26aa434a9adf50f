/*
 * Builds the team selection screen's display tree in Init. It first fetches five bridges and
 * creates a tween cancellation token, then creates every named child through Add, which names and
 * places the child and attaches it to the parent given. Each parent must therefore be created
 * before its children. The children form groups: a content holder shifted right with the leader,
 * both team lists, ratings, element rows and the versus marker; tab and champion holders on the
 * left; battle buttons, help and timers on the right; a one-instance VFX pool; and the
 * continuous-play check boxes with a hidden locked panel.
 */
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Controls.TeamLoadoutList;
using UserInterface.Menus.Help.Controls;
using UserInterface.Menus.TeamSelection.Controls;

namespace UserInterface.Menus.TeamSelection
{
	/// <summary>
	/// The team selection's own creation (plain): its bridges, and its components as the other
	/// team screens build theirs (the guild war's defense); art is blank.
	/// </summary>
	public partial class TeamSelection
	{
		protected override void Init()
		{
			base.Init();
			_gameplayBridge = Root.GetBridge<GameplayBridge>();
			_missionBridge = Root.GetBridge<MissionBridge>();
			_inventoryBridge = Root.GetBridge<InventoryBridge>();
			_playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
			_pvpBridge = Root.GetBridge<AsyncPVPBridge>();
			_cancellationToken = new TweenCancellationToken();

			// Children of mc_contentHolder are placed relative to it, so x 800 inside it lands at
			// 537 + 800 = 1337 on the screen.
			mc_contentHolder = Add(this, new Sprite(), "mc_contentHolder", 537f, 0f);
			mc_leaderHolder = Add(mc_contentHolder, new Sprite(), "mc_leaderHolder", 0f, 700f);
			// The leader button gets an empty first text and a label key; the leader's skill texts
			// sit 200 pixels to its right.
			btn_leader = Add(mc_leaderHolder, new IconTextButton(Assets.commonButton.btn_large, "", "menu.teamselection_leader"), "btn_leader", 0f, 0f);
			tf_leaderSkillLabel = Add(mc_leaderHolder, new TextBase(), "tf_leaderSkillLabel", 200f, 0f);
			tf_leaderSkillValue = Add(mc_leaderHolder, new TextBase(), "tf_leaderSkillValue", 200f, 50f);
			tf_tip = Add(mc_contentHolder, new TextBase(), "tf_tip", 0f, 900f);
			// The team list shows TeamSelectionChampionPortrait rows, while the opponent list at x
			// 800 uses the list's default construction.
			list_team = Add(mc_contentHolder, new TeamLoadoutList(typeof(TeamSelectionChampionPortrait)), "list_team", 0f, 300f);
			teamBattleRating = Add(mc_contentHolder, new BattleRating(), "teamBattleRating", 0f, 200f);
			list_opponents = Add(mc_contentHolder, new TeamLoadoutList(), "list_opponents", 800f, 300f);
			opponentBattleRating = Add(mc_contentHolder, new BattleRating(), "opponentBattleRating", 800f, 200f);
			// Each side's element border, holder and label share one position (0,802 for the team,
			// 800,802 for the opponent) and are stacked in the order they are added.
			mc_teamElementBorder = Add(mc_contentHolder, new BitmapBase(), "mc_teamElementBorder", 0f, 802f);
			mc_opponentElementBorder = Add(mc_contentHolder, new BitmapBase(), "mc_opponentElementBorder", 800f, 802f);
			mc_teamElementHolder = Add(mc_contentHolder, new Sprite(), "mc_teamElementHolder", 0f, 802f);
			mc_opponentElementHolder = Add(mc_contentHolder, new Sprite(), "mc_opponentElementHolder", 800f, 802f);
			tf_teamElementLabel = Add(mc_contentHolder, new TextBase(), "tf_teamElementLabel", 0f, 802f);
			tf_opponentElementLabel = Add(mc_contentHolder, new TextBase(), "tf_opponentElementLabel", 800f, 802f);
			mc_vs = Add(mc_contentHolder, new Sprite(), "mc_vs", 650f, 400f);
			// Placed inside mc_vs at its origin, so the effect moves with the versus marker.
			vfx_vs = Add(mc_vs, new BitmapBase(), "vfx_vs", 0f, 0f);
			mc_elementWheel = Add(mc_contentHolder, new BitmapBase(), "mc_elementWheel", 650f, 800f);
			mc_bossDeco = Add(mc_contentHolder, new BitmapBase(), "mc_bossDeco", 1100f, 300f);
			btn_bossStrategy = Add(mc_contentHolder, new SimpleButton(), "btn_bossStrategy", 1100f, 700f);

			mc_tabHolder = Add(this, new Sprite(), "mc_tabHolder", 0f, 0f);
			btn_tabChampions = Add(mc_tabHolder, new CommonTabButton(), "btn_tabChampions", 48f, 40f);
			btn_tabFriends = Add(mc_tabHolder, new CommonTabButton(), "btn_tabFriends", 280f, 40f);
			mc_championsHolder = Add(this, new Sprite(), "mc_championsHolder", 0f, 0f);
			tf_myChampion = Add(mc_championsHolder, new TextBase(), "tf_myChampion", 48f, 100f);
			// The same rectangle serves as both rectangle arguments of both list settings.
			var rectChampions = new Rectangle(0, 0, 450, 990);
			listSettings = new ListSettings(new TopAlignedList(), typeof(TeamSelectionChampionPortrait), rectChampions, rectChampions, 0.8f, 3, 16, 16, false, 0.1f, 0.1f, 0.75f, 20);
			list_champions = Add(mc_championsHolder, new DragDropScrollList(listSettings), "list_champions", 48f, 140f);
			// These settings match the champion list's in every argument except the row type.
			friendListSettings = new ListSettings(new TopAlignedList(), typeof(FriendRepChampionItem), rectChampions, rectChampions, 0.8f, 3, 16, 16, false, 0.1f, 0.1f, 0.75f, 20);
			// The friends' list occupies the same spot (48,140) in mc_championsHolder as the
			// champion list.
			list_friendsRep = Add(mc_championsHolder, new DragDropScrollList(friendListSettings), "list_friendsRep", 48f, 140f);
			mc_friendRefreshTimeHolder = Add(mc_championsHolder, new Sprite(), "mc_friendRefreshTimeHolder", 48f, 1000f);
			mc_friendRefreshTimer = Add(mc_friendRefreshTimeHolder, new TimerText(), "mc_friendRefreshTimer", 0f, 0f);

			btn_fakeBattle = Add(this, new PlaceholderButton(), "btn_fakeBattle", 1100f, 990f);
			// Starts hidden.
			btn_fakeBattle.Visible = false;
			btn_battle = Add(this, new PurchaseButton(), "btn_battle", 1500f, 990f);
			// The battle and auto-battle buttons are placed at the same point, 1500,990.
			btn_autoBattle = Add(this, new PurchaseButton4(), "btn_autoBattle", 1500f, 990f);
			btn_help = Add(this, new SimpleButton(), "btn_help", 1980f, 175f);
			btn_arenaSeasonEffects = Add(this, new SimpleButton(), "btn_arenaSeasonEffects", 1800f, 175f);
			mc_seasonEndTimer = Add(this, new TimerText(), "mc_seasonEndTimer", 1500f, 175f);

			cmp_vfxPool = Add(this, new VFXPool("3d/VFX/menus/teamselection/vfx_menus_teamselection_burning.bdae", 1), "cmp_vfxPool", 0f, 0f);
			// The pool holds a single instance of the burning effect, and vfx_burning takes it
			// straight away.
			vfx_burning = cmp_vfxPool.GetInstance();

			mc_continuosPlayHolder = Add(this, new Sprite(), "mc_continuosPlayHolder", 1500f, 900f);
			mc_autoReplayCheckBox = Add(mc_continuosPlayHolder, new Sprite(), "mc_autoReplayCheckBox", 0f, 0f);
			// The check boxes' marks start unchecked (a tap on a box checks it).
			Add(mc_autoReplayCheckBox, new BitmapBase(), "mc_fullAuto", 0f, 0f).Visible = false;
			Add(mc_autoReplayCheckBox, new BitmapBase(), "mc_lockedAuto", 0f, 0f);
			mc_afterLossCheckBox = Add(mc_continuosPlayHolder, new Sprite(), "mc_afterLossCheckBox", 0f, 60f);
			Add(mc_afterLossCheckBox, new BitmapBase(), "mc_fullLoss", 0f, 0f).Visible = false;
			// 300 pixels above its holder, so the panel's top is at y 600 on the screen. It starts
			// fully transparent.
			mc_locked = Add(mc_continuosPlayHolder, new Sprite(), "mc_locked", 0f, -300f);
			mc_locked.Alpha = 0f;
			Add(mc_locked, new NineSliceBase(Assets.menuTutorial.tutorial_bark, 630f, 300f, 2f), "mc_background", 0f, 0f);
			tf_lockedTitle = Add(mc_locked, new TextBase(), "tf_lockedTitle", 20f, 20f);
			// The 600 by 200 hint list at 20,80 fits inside the 630 by 300 background (20 + 600 =
			// 620, 80 + 200 = 280).
			list_locked = Add(mc_locked, new ScrollableListBase(ListStrategies.VERTICAL, typeof(HintListItem), new Rectangle(0f, 0f, 600f, 200f), null, 1f, 1, 0f, 0f), "list_locked", 20f, 80f);
		}

		/// <summary>
		/// Returns the child typed as T, so a field can be created, named, placed and attached in
		/// one expression.
		/// </summary>
		private static T Add<T>(DisplayObjectContainer parent, T child, string name, float x, float y) where T : DisplayObject
		{
			child.Name = name;
			child.X = x;
			child.Y = y;
			parent.AddChild(child);
			return child;
		}
	}
}
