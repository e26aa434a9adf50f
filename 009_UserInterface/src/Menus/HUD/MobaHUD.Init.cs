/*
 * Builds the MOBA-mode HUD in one pass. It sets the HUD state and runs the base initialisation,
 * then creates, positions and parents every panel, text field and button the mode uses: team and
 * player scores, kill feed, portraits, minimap, countdown, death overlay, talent menus, quick chat
 * and command buttons. A game preference decides whether two extra attack buttons are built and
 * the skill buttons are moved, and that same check is repeated where those buttons are parented
 * and registered for touch. Bridges and world components are cached before RefreshAnchoring runs.
 * The method ends by setting starting texts, registering touch-map targets and, on desktop only,
 * preparing keyboard hints.
 */
using System.Collections.Generic;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using UserInterface.Assets;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Menus.Setting;
using UserInterface.Utilities;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Menus.HUD
{
	using Ixtarex.Engine.UI.Controls;
	using UserInterface.Menus.HUD.Controls;
	using UserInterface.Menus.HUD;

	public partial class MobaHUD : HUD, IFastAccess
	{
		#region API
		protected override void Init()
		{
			// The state is set before base.Init() runs, so it already reads InitRun while the base
			// initialisation is in progress.
			_currentState = MobaHUDStates.InitRun;
			base.Init();
			btn_slowMode.Visible = false;
			mc_timerSeparator.Visible = false;

			// Every right-anchored input below adds IphonexRightInputOffset to a fixed base
			// distance, so changing that offset shifts all of them together.
			btn_skill4.Anchor(Control.HAnchorType.Right, (610 + IphonexRightInputOffset));
			// Emptying the pool here means any health bars pooled from an earlier run are not
			// reused by this one.
			_healthBarsPool.Clear();
			((HUDSkillVfxButton)btn_skill4).SetLabel("skills.moba_recall_name");

			// The sixth skill button is built in code, scaled to 80%, and given the shared cancel
			// zone. As a directional button it is handled like the other aimed skills.
			btn_skill6 = new HUDSkillButton(this);
			btn_skill6.Name = "btn_skill6";
			btn_skill6.ScaleX = btn_skill6.ScaleY = 0.8f;
			btn_skill6.Anchor(Control.HAnchorType.Right, 1000 + IphonexRightInputOffset);
			btn_skill6.Anchor(Control.VAnchorType.Bottom, 45);

			btn_skill6.AddCancelZone(mc_cancelZone);
			btn_skill6.IsDirectionalButton = true;

			// A missing GamePreferencesComponent is treated as "off" through the ?? false
			// fallback. The same check appears again when these buttons are parented and
			// registered for touch, and the two extra buttons are only created inside this branch.
			// All three checks must stay in agreement.
			if (Stage.World.GetGlobalComponent<GamePreferencesComponent>()?.IsAdvancedMobaHudOn ?? false)
			{
				// In the advanced layout the main attack button is drawn at full scale. The two
				// smaller attack buttons beside it are drawn at half scale.
				btn_attack.ScaleX = 1f;
				btn_attack.ScaleY = 1f;

				btn_attackMinion = new HUDSkillButton(this);
				btn_attackMinion.Name = "btn_attackMinion";
				btn_attackMinion.ScaleX = 0.5f;
				btn_attackMinion.ScaleY = 0.5f;
				btn_attackMinion.SkillButtonId = HudGamepadComponent.HudSkillButtonId.btn_attackMinion;
				btn_attackMinion.IsDirectionalButton = true;
				btn_attackMinion.Multitouch = InteractiveObject.MultitouchMode.MouseEvents;
				btn_attackMinion.IsNormalAttack = true;
				// The icon base is 218 by 218. An X of -109 is exactly half the width, which
				// centres the icon horizontally, while -105 places it 4 units lower than exact
				// vertical centring would.
				btn_attackMinion.IconBasePath = "./Menus/assets/png/";
				btn_attackMinion.IconBaseWidth = 218;
				btn_attackMinion.IconBaseHeight = 218;
				btn_attackMinion.IconBaseX = -109;
				btn_attackMinion.IconBaseY = -105;

				btn_attackBuilding = new HUDSkillButton(this);
				btn_attackBuilding.Name = "btn_attackBuilding";
				btn_attackBuilding.ScaleX = 0.5f;
				btn_attackBuilding.ScaleY = 0.5f;
				btn_attackBuilding.SkillButtonId = HudGamepadComponent.HudSkillButtonId.btn_attackBuilding;
				btn_attackBuilding.IsDirectionalButton = true;
				btn_attackBuilding.Multitouch = InteractiveObject.MultitouchMode.MouseEvents;
				btn_attackBuilding.IsNormalAttack = true;
				btn_attackBuilding.IconBasePath = "./Menus/assets/png/";
				btn_attackBuilding.IconBaseWidth = 218;
				btn_attackBuilding.IconBaseHeight = 218;
				btn_attackBuilding.IconBaseX = -109;
				btn_attackBuilding.IconBaseY = -105;

				// These offsets form the advanced layout. The attack button sits nearest the
				// corner, the minion and building attack buttons sit on either side of it, and
				// skills 1 to 3 fan out around them. The anchor offsets on the two small buttons
				// are negative (-25 and -5).
				btn_attack.Anchor(Control.HAnchorType.Right, 75 + IphonexRightInputOffset);
				btn_attack.Anchor(Control.VAnchorType.Bottom, 55);

				btn_attackMinion.Anchor(Control.HAnchorType.Right, 250 + IphonexRightInputOffset);
				btn_attackMinion.Anchor(Control.VAnchorType.Bottom, -25);

				btn_attackBuilding.Anchor(Control.HAnchorType.Right, (-5 + IphonexRightInputOffset));
				btn_attackBuilding.Anchor(Control.VAnchorType.Bottom, 225);

				btn_skill1.Anchor(Control.HAnchorType.Right, (390 + IphonexRightInputOffset));
				btn_skill1.Anchor(Control.VAnchorType.Bottom, 75);

				btn_skill2.Anchor(Control.HAnchorType.Right, (285 + IphonexRightInputOffset));
				btn_skill2.Anchor(Control.VAnchorType.Bottom, 260);

				btn_skill3.Anchor(Control.HAnchorType.Right, (88 + IphonexRightInputOffset));
				btn_skill3.Anchor(Control.VAnchorType.Bottom, 380);
			}

			// The AI lock zone is removed from skills 1 to 3 only. btn_skill4 and btn_skill6 are
			// not touched here.
			btn_skill1.RemoveAILockZone();
			btn_skill2.RemoveAILockZone();
			btn_skill3.RemoveAILockZone();
			mc_cancelZone.Visible = false;

			// Most centred elements in this method use -Root.X as their centre offset, so they
			// share one reference line. The exceptions are the talents button, which adds 50 to
			// it, and the scoreboard, which uses 0.
			tf_timer.Anchor(Control.HAnchorType.Center, -Root.X);
			tf_timer.Anchor(Control.VAnchorType.Top, 110);

			// The off-screen marker component reference is reset to null during each Init.
			_offScreenMarkersComponent = null;

			// The health bar holder and its children ignore the mouse, so bars drawn over the play
			// area cannot catch touches.
			mc_healthBarsHolder.MouseChildren = false;
			mc_healthBarsHolder.MouseEnabled = false;

			// Only the first boss health bar, at index 0, is hidden here.
			GetBossHealthBar(0).Visible = false;

			// The team score panel is 583 wide. Its children use local coordinates: the elapsed
			// time runs from X 235 to 345, centred at 290, and the team scores are centred at
			// 110+70=180 and 330+70=400. That places the two scores 110 units on either side of
			// the timer.
			mc_teamScore = new ContainerBase();
			mc_teamScore.Name = "mc_score";
			mc_teamScore.AnchorBounds = new Rectangle(0, 0, 583, 154);
			mc_teamScore.Anchor(Control.HAnchorType.Center, -Root.X);
			mc_teamScore.Anchor(Control.VAnchorType.Top, 0);
			// UpdateLayout is called after the anchors are set, so the panel takes its anchored
			// position before children are added.
			mc_teamScore.UpdateLayout();
			mc_teamScore.MouseEnabled = false;
			mc_interfaceHolder.AddChild(mc_teamScore);
			mc_teamScore.Show();

			mc_teamScoreBg = new BitmapBase(Assets.menuHUDmoba.hudmoba_bg_score);
			mc_teamScoreBg.Name = "mc_scoreBg";
			mc_teamScore.AddChild(mc_teamScoreBg);

			tf_elapsedTime = new TextBase();
			tf_elapsedTime.Name = "tf_elapsedTime";
			tf_elapsedTime.FontName = "LatinTitle";
			tf_elapsedTime.FontSize = 45;
			tf_elapsedTime.Width = 110;
			tf_elapsedTime.X = 235;
			tf_elapsedTime.Y = 22;
			tf_elapsedTime.Filters = TextColors.BasicShadow;
			mc_teamScore.AddChild(tf_elapsedTime);

			tf_scoreTeam1 = new TextBase();
			tf_scoreTeam1.Name = "tf_scoreTeam1";
			tf_scoreTeam1.FontName = "LatinTitle";
			tf_scoreTeam1.FontSize = 55;
			tf_scoreTeam1.Width = 140;
			tf_scoreTeam1.X = 110;
			tf_scoreTeam1.Y = 27;
			tf_scoreTeam1.Filters = TextColors.BasicShadow;
			mc_teamScore.AddChild(tf_scoreTeam1);

			tf_scoreTeam2 = new TextBase();
			tf_scoreTeam2.Name = "tf_scoreTeam2";
			tf_scoreTeam2.FontName = "LatinTitle";
			tf_scoreTeam2.FontSize = 55;
			tf_scoreTeam2.Width = 140;
			tf_scoreTeam2.X = 330;
			tf_scoreTeam2.Y = 27;
			tf_scoreTeam2.Filters = TextColors.BasicShadow;
			mc_teamScore.AddChild(tf_scoreTeam2);

			// The kill feed's anchor bounds are only 1 unit wide. Centring it therefore puts its
			// origin on the centre line, and its content grows from that point.
			mc_killNotification = new MobaHUDKillNotification();
			mc_killNotification.Name = "mc_killNotification";
			mc_killNotification.AnchorBounds = new Rectangle(0, 0, 1, 600);
			mc_killNotification.Anchor(Control.HAnchorType.Center, -Root.X);
			mc_killNotification.Anchor(Control.VAnchorType.Top, 181);
			mc_interfaceHolder.AddChild(mc_killNotification);
			mc_killNotification.Show();

			// The team list is not created here. It reuses the existing list_champions, renamed
			// and re-anchored, and is added to the interface holder.
			list_team = list_champions;
			list_team.Name = "list_team";
			list_team.AnchorBounds = new Rectangle(0, 0, 505, 100);
			list_team.Anchor(Control.HAnchorType.Center, -Root.X);
			list_team.Anchor(Control.VAnchorType.Top, 0);
			list_team.UpdateLayout();
			mc_interfaceHolder.AddChild(list_team);

			// The opponent list shares the team list's bounds and anchors. Its items are built
			// through CreateOpponentPortraitItem.
			list_opponent = new ListBase();
			list_opponent.Name = "list_opponent";
			list_opponent.AnchorBounds = new Rectangle(0, 0, 505, 100);
			list_opponent.Anchor(Control.HAnchorType.Center, -Root.X);
			list_opponent.Anchor(Control.VAnchorType.Top, 0);
			list_opponent.UpdateLayout();
			list_opponent.CreateItemFunction = CreateOpponentPortraitItem;
			mc_interfaceHolder.AddChild(list_opponent);

			// In the player stats strip, each icon is followed by its number field, which is 100
			// wide. Kills run from icon X 60 to text X 100, deaths from 190 to 225, and assists
			// from 312 to 345.
			mc_playerScore = new ContainerBase();
			mc_playerScore.Name = "mc_playerScore";
			mc_playerScore.AnchorBounds = new Rectangle(0, 0, 434, 66);
			mc_playerScore.Anchor(Control.HAnchorType.Right, IphonexEdgeOffset);
			mc_playerScore.Anchor(Control.VAnchorType.Top, 10);
			mc_interfaceHolder.AddChild(mc_playerScore);
			mc_playerScore.MouseChildren = false;
			mc_playerScore.MouseEnabled = false;
			mc_playerScore.Show();

			mc_playerScoreBg = new BitmapBase(Assets.menuHUDmoba.hudmoba_bg_playerStats);
			mc_playerScoreBg.Name = "mc_playerScoreBg";
			mc_playerScoreBg.X = 10;
			// This subtracts from the bitmap's current Y rather than setting a fixed value, so it
			// moves the background 15 units up from where it was created.
			mc_playerScoreBg.Y -= 15;
			mc_playerScore.AddChild(mc_playerScoreBg);

			mc_playerKillIcon = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_playerStats_kills);
			mc_playerKillIcon.Name = "mc_playerKillIcon";
			mc_playerKillIcon.X = 60;
			mc_playerScore.AddChild(mc_playerKillIcon);

			mc_playerDeathIcon = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_playerStats_deaths);
			mc_playerDeathIcon.Name = "mc_playerDeathIcon";
			mc_playerDeathIcon.X = 190;
			mc_playerScore.AddChild(mc_playerDeathIcon);

			mc_playerAssistIcon = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_playerStats_assists);
			mc_playerAssistIcon.Name = "mc_playerAssistIcon";
			mc_playerAssistIcon.X = 312;
			mc_playerScore.AddChild(mc_playerAssistIcon);

			tf_playerKill = new TextBase();
			tf_playerKill.Name = "tf_playerKill";
			tf_playerKill.FontName = "BebasNeue";
			tf_playerKill.FontSize = 50;
			tf_playerKill.Width = 100;
			tf_playerKill.X = 100;
			tf_playerKill.Y = 30;
			tf_playerKill.Filters = TextColors.BasicShadow;
			mc_playerScore.AddChild(tf_playerKill);

			tf_playerDeath = new TextBase();
			tf_playerDeath.Name = "tf_playerDeath";
			tf_playerDeath.FontName = "BebasNeue";
			tf_playerDeath.FontSize = 50;
			tf_playerDeath.Width = 100;
			tf_playerDeath.X = 225;
			tf_playerDeath.Y = 30;
			tf_playerDeath.Filters = TextColors.BasicShadow;
			mc_playerScore.AddChild(tf_playerDeath);

			tf_playerAssist = new TextBase();
			tf_playerAssist.Name = "tf_playerAssist";
			tf_playerAssist.FontName = "BebasNeue";
			tf_playerAssist.FontSize = 50;
			tf_playerAssist.Width = 100;
			tf_playerAssist.X = 345;
			tf_playerAssist.Y = 30;
			tf_playerAssist.Filters = TextColors.BasicShadow;
			mc_playerScore.AddChild(tf_playerAssist);

			// The settings column is 66 wide at IphonexEdgeOffset. The minimap is anchored at 68
			// plus that same offset, which puts it just to the right of this column.
			mc_settings = new ContainerBase();
			mc_settings.Name = "mc_settings";
			mc_settings.AnchorBounds = new Rectangle(0, 0, 66, 374);
			mc_settings.Anchor(Control.HAnchorType.Left, IphonexEdgeOffset);
			mc_settings.Anchor(Control.VAnchorType.Top, 0);
			mc_interfaceHolder.AddChild(mc_settings);
			mc_settings.Show();

			BitmapBase mc_settingsBg = new BitmapBase(Assets.menuHUDmoba.hudmoba_bg_playerStats);
			mc_settingsBg.Name = "mc_settingsBg";

			btn_options = new SimpleButton(Assets.menuHUDmoba.hudmoba_icon_settings_options, true);
			btn_options.Name = "btn_options";
			btn_options.X = 32;
			btn_options.Y = 30;

			btn_sound = new SimpleButton(Assets.menuHUDmoba.hudmoba_icon_settings_sounds, true);
			btn_sound.Name = "btn_sound";
			btn_sound.X = 32;
			btn_sound.Y = 30;

			btn_voice = new SimpleButton(Assets.menuHUDmoba.hudmoba_icon_settings_microphone, true);
			btn_voice.Name = "btn_voice";
			btn_voice.X = 32;
			btn_voice.Y = 100;

			// The latency icon is centred on the container's origin. The 60-wide text at X -30 is
			// centred under it, 35 units lower.
			mc_latency = new ContainerBase();
			mc_latency.Name = "mc_latency";
			mc_latency.X = 32;
			mc_latency.Y = 30;
			mc_latencyIcon = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_settings_latency_green);
			mc_latencyIcon.Name = "mc_latencyIcon";
			mc_latencyIcon.Center();
			mc_latency.AddChild(mc_latencyIcon);
			tf_latency = new TextBase();
			tf_latency.Name = "tf_latency";
			tf_latency.FontSize = 40;
			tf_latency.Width = 60;
			tf_latency.X = -30;
			tf_latency.Y = 35;
			mc_latency.AddChild(tf_latency);
			mc_settings.AddChild(mc_latency);
			mc_latency.Show();

			// The shop button starts hidden. Its gold text is 198 wide at X -98, so its midpoint
			// is 1 unit right of the button's origin, and the currency icon is raised 28 above the
			// centre.
			btn_shop = new SimpleButton(Assets.menuHUDmoba.hudmoba_btn_shop, true);
			btn_shop.Name = "btn_shop";
			btn_shop.Anchor(Control.HAnchorType.Left, 35 + IphonexEdgeOffset);
			btn_shop.Anchor(Control.VAnchorType.Top, 390);
			btn_shop.Visible = false;
			mc_interfaceHolder.AddChild(btn_shop);

			BitmapBase coinWaller = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_shopCurrency);
			coinWaller.Name = "mc_icon";
			coinWaller.Center();
			coinWaller.Bitmap.Y -= 28;
			btn_shop.Content.AddChild(coinWaller);

			tf_shopGold = new TextBase();
			tf_shopGold.Name = "tf_shopGold";
			tf_shopGold.FontName = "BebasNeue";
			tf_shopGold.FontSize = 70;
			tf_shopGold.TextColor = 0xFFCB18;
			tf_shopGold.Filters = TextColors.BasicShadow;
			tf_shopGold.Width = 198;
			tf_shopGold.X = -98;
			tf_shopGold.Y = 52;
			btn_shop.Content.AddChild(tf_shopGold);

			// The countdown holder sits at X 1024. Every text inside is 1024 wide at X -512, so
			// each one is centred on the holder's X.
			mc_countdownHolder = new Sprite();
			mc_countdownHolder.Name = "mc_countdownHolder";
			mc_countdownHolder.MouseEnabled = false;
			mc_countdownHolder.MouseChildren = false;
			mc_countdownHolder.X = 1024;
			mc_countdownHolder.Y = 250;
			AddChild(mc_countdownHolder);

			// This copy sits at the same position as tf_countdown but starts fully transparent
			// (Alpha 0). It has a wider, stronger glow (64/32 against 48/24).
			tf_countdownBg = new TextBase();
			tf_countdownBg.Name = "tf_countdownBg";
			tf_countdownBg.X = -512;
			tf_countdownBg.Y = -6;
			tf_countdownBg.FontName = "LatinTitle";
			tf_countdownBg.FontSize = 200;
			tf_countdownBg.TextColor = 0xFFDBBB;
			tf_countdownBg.Width = 1024;
			tf_countdownBg.Filters = new Filter[]
			{
				new GlowFilter(Color32.FromARGB(0xCCF6D5B6), 64f, 32f)
			};
			tf_countdownBg.Alpha = 0;
			mc_countdownHolder.AddChild(tf_countdownBg);

			tf_countdown = new TextBase();
			tf_countdown.Name = "tf_countdown";
			tf_countdown.X = -512;
			tf_countdown.Y = -6;
			tf_countdown.FontName = "LatinTitle";
			tf_countdown.FontSize = 200;
			tf_countdown.TextColor = 0xFFDBBB;
			tf_countdown.Width = 1024;
			tf_countdown.Filters = new Filter[]
			{
				new GlowFilter(Color32.FromARGB(0xBBF6D5B6), 48f, 24f)
			};
			mc_countdownHolder.AddChild(tf_countdown);

			// This second holder has the same position as the countdown holder but is a separate
			// sprite. Its text can therefore be shown or moved apart from the main countdown.
			mc_countdownDecoHolder = new Sprite();
			mc_countdownDecoHolder.Name = "mc_countdownDecoHolder";
			mc_countdownDecoHolder.MouseEnabled = false;
			mc_countdownDecoHolder.MouseChildren = false;
			mc_countdownDecoHolder.X = 1024;
			mc_countdownDecoHolder.Y = 250;
			AddChild(mc_countdownDecoHolder);

			tf_countdownDeco = new TextBase();
			tf_countdownDeco.Name = "tf_countdownDeco";
			tf_countdownDeco.X = -512;
			tf_countdownDeco.Y = -6;
			tf_countdownDeco.FontName = "LatinTitle";
			tf_countdownDeco.FontSize = 200;
			tf_countdownDeco.TextColor = 0xFFDBBB;
			tf_countdownDeco.Width = 1024;
			tf_countdownDeco.Filters = new Filter[]
			{
				new GlowFilter(Color32.FromARGB(0xBBF6D5B6), 48f, 24f)
			};
			mc_countdownDecoHolder.AddChild(tf_countdownDeco);
			// The minimap and quick chat screens cover Global.Master. They are nearly transparent
			// and start hidden. Both are inserted into the touch map further down.
			mc_minimapScreen = Draw.DrawRectangle(Global.Master, 0x000000);
			mc_minimapScreen.Name = "mc_minimaplocker";
			mc_minimapScreen.Alpha = 0.0001f;
			mc_minimapScreen.Visible = false;
			AddChild(mc_minimapScreen);

			mc_quickChatScreen = Draw.DrawRectangle(Global.Master, 0x000000);
			mc_quickChatScreen.Name = "mc_quickChatScreen";
			mc_quickChatScreen.Alpha = 0.0001f;
			mc_quickChatScreen.Visible = false;
			AddChild(mc_quickChatScreen);

			// The drag zone keeps the stage's aspect ratio with 480 on the short side. A 1920x1080
			// stage gives a ratio of about 1.78 and a size of about 853x480, and 1080x1920 gives
			// 480x853. A square stage, with a ratio of exactly 1, takes the else branch and gets
			// 480x480. The float casts keep the division fractional.
			float ratio = Stage.StageWidth / (float)Stage.StageHeight;
			if (ratio > 1)
			{
				mc_hiddenDragZone = Draw.DrawRectangle(480 * ratio, 480, 0x000000);
			}
			else
			{
				mc_hiddenDragZone = Draw.DrawRectangle(480, 480 * ((float)Stage.StageHeight / Stage.StageWidth), 0x000000);
			}
			mc_hiddenDragZone.Name = "mc_hiddenDragZone";
			mc_hiddenDragZone.Alpha = 0.0001f;
			mc_hiddenDragZone.Multitouch = InteractiveObject.MultitouchMode.MouseEvents;

			mc_hiddenDragZoneHolder = new ContainerBase();
			mc_hiddenDragZoneHolder.Name = "mc_hiddenDragZoneHolder";
			mc_hiddenDragZoneHolder.AddChild(mc_hiddenDragZone);
			mc_hiddenDragZoneHolder.Anchor(Control.HAnchorType.Right, 100 + IphonexRightInputOffset);
			mc_hiddenDragZoneHolder.Anchor(Control.VAnchorType.Top, 80);
			// Inserting at mc_inputsHolder's current index places the drag zone holder directly
			// beneath the inputs holder in draw order.
			AddChildAt(mc_hiddenDragZoneHolder, GetChildIndex(mc_inputsHolder));
			mc_hiddenDragZoneHolder.Show();

			mc_minimapInterfaceHolder = new Sprite();
			mc_minimapInterfaceHolder.Name = "mc_minimapInterfaceHolder";
			mc_minimapInterfaceHolder.MouseEnabled = false;

			mc_miniMap = new MobaHUDMinimap();
			mc_miniMap.Name = "mc_miniMap";
			// UpdateAnchorBound is called before the anchors are applied, so the minimap is
			// positioned using its computed bounds.
			mc_miniMap.UpdateAnchorBound();
			mc_miniMap.Anchor(Control.HAnchorType.Left, 68 + IphonexEdgeOffset);
			mc_miniMap.Anchor(Control.VAnchorType.Top, 0);

			mc_death = new ContainerBase();
			mc_death.Name = "mc_death";
			mc_death.Visible = false;

			// The death backdrop is a full-screen layer at 30% opacity that takes taps. It is
			// added before mc_death and btn_debug, so both draw above it.
			mc_deathBg = Draw.DrawRectangle(Global.Master, 0x000000);
			mc_deathBg.Name = "mc_deathBg";
			mc_deathBg.Alpha = 0.3f;
			mc_deathBg.Multitouch = InteractiveObject.MultitouchMode.Tap;
			mc_deathBg.Visible = false;
			AddChild(mc_deathBg);
			PositionUtilities.SetFullScreen(mc_deathBg, Stage);

			AddChild(mc_death);

			AddChild(btn_debug);

			tf_respawnTime = new TextBase();
			tf_respawnTime.Name = "tf_respawnTime";
			tf_respawnTime.FontName = "BebasNeue";
			tf_respawnTime.FontSize = 80;
			tf_respawnTime.Width = 1024;
			// Global.Master.Center.X minus 512 (integer 1024/2) with a width of 1024 centres the
			// respawn text horizontally. Its Y is 480 above the master rectangle's bottom.
			tf_respawnTime.X = Global.Master.Center.X - (1024 / 2);
			tf_respawnTime.Y = Global.Master.Bottom - 480;
			mc_death.AddChild(tf_respawnTime);

			// The death panel's anchor bounds are the whole master rectangle, anchored at the top
			// and centred on -Root.X.
			mc_death.AnchorBounds = Global.Master;
			mc_death.Anchor(Control.VAnchorType.Top, 0);
			mc_death.Anchor(Control.HAnchorType.Center, -Root.X);

			// The attack and skill 1 to 3 buttons are reparented into this holder. The two extra
			// attack buttons join them only when the advanced preference is on.
			mc_skillBtnsHolder = new Sprite();
			mc_skillBtnsHolder.Name = "mc_skillBtnsHolder";
			AddChild(mc_skillBtnsHolder);

			mc_skillBtnsHolder.AddChild(btn_attack);

			if (Stage.World.GetGlobalComponent<GamePreferencesComponent>()?.IsAdvancedMobaHudOn ?? false)
			{
				mc_skillBtnsHolder.AddChild(btn_attackMinion);
				mc_skillBtnsHolder.AddChild(btn_attackBuilding);
			}

			mc_skillBtnsHolder.AddChild(btn_skill1);
			mc_skillBtnsHolder.AddChild(btn_skill2);
			mc_skillBtnsHolder.AddChild(btn_skill3);

			AddChild(mc_minimapInterfaceHolder);

			btn_ping = new SimpleButton(Assets.menuHUDmoba.hudmoba_btn_ping, true);
			btn_ping.Name = "btn_ping";
			BitmapBase coin = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_ping);
			coin.Name = "mc_icon";
			coin.Center();
			coin.Bitmap.Y += 3;
			btn_ping.Content.AddChild(coin);
			// The ping button copies the shop button's X and Y once, at this moment, and sits 40
			// units above it. It is parented to the minimap holder, not the interface holder.
			btn_ping.X = btn_shop.X;
			btn_ping.Y = btn_shop.Y - 40;
			btn_ping.Multitouch = InteractiveObject.MultitouchMode.MouseEvents;
			btn_ping.SfxTouchEnd = "sfx_ui_ping_minimap";

			mc_minimapInterfaceHolder.AddChild(btn_ping);

			// The command column is 91 wide and anchored by IphonexRightCameraOffset. Its buttons
			// are stacked every 90 units, at Y 0, 90, 180 and 270.
			mc_commands = new ContainerBase();
			mc_commands.Name = "mc_commands";
			mc_commands.AnchorBounds = new Rectangle(0, 0, 91, 500);
			mc_commands.Anchor(Control.HAnchorType.Right, IphonexRightCameraOffset);
			mc_commands.Anchor(Control.VAnchorType.Top, 95);
			mc_interfaceHolder.AddChild(mc_commands);
			mc_commands.Multitouch = InteractiveObject.MultitouchMode.MouseEvents;
			mc_commands.Show();

			btn_commandsAttack = new SimpleButton(Assets.menuHUDmoba.hudmoba_bg_commands);
			btn_commandsAttack.Name = "btn_commandsAttack";
			btn_commandsAttack.Y = 0;
			// The attack, defence and rally command buttons have their touch-end sound cleared.
			// The chat button below keeps its default.
			btn_commandsAttack.SfxTouchEnd = "";
			BitmapBase commandsAttack = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_commands_attack);
			commandsAttack.Name = "mc_icon";
			commandsAttack.X = 11;
			commandsAttack.Y = 6;
			btn_commandsAttack.Multitouch = InteractiveObject.MultitouchMode.MouseEvents;
			btn_commandsAttack.Content.AddChild(commandsAttack);
			mc_commands.AddChild(btn_commandsAttack);

			btn_commandsDefence = new SimpleButton(Assets.menuHUDmoba.hudmoba_bg_commands);
			btn_commandsDefence.Name = "btn_commandsDefence";
			btn_commandsDefence.SfxTouchEnd = "";
			btn_commandsDefence.Y = 90;
			BitmapBase commandsDefence = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_commands_defend);
			commandsDefence.Name = "mc_icon";
			commandsDefence.X = 11;
			commandsDefence.Y = 6;
			btn_commandsDefence.Multitouch = InteractiveObject.MultitouchMode.MouseEvents;
			btn_commandsDefence.Content.AddChild(commandsDefence);
			mc_commands.AddChild(btn_commandsDefence);

			btn_commandsRally = new SimpleButton(Assets.menuHUDmoba.hudmoba_bg_commands);
			btn_commandsRally.Name = "btn_commandsRally";
			btn_commandsRally.SfxTouchEnd = "";
			btn_commandsRally.Y = 180;
			BitmapBase commandsRally = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_commands_rally);
			commandsRally.Name = "mc_icon";
			commandsRally.X = 11;
			commandsRally.Y = 6;
			btn_commandsRally.Multitouch = InteractiveObject.MultitouchMode.MouseEvents;
			btn_commandsRally.Content.AddChild(commandsRally);
			mc_commands.AddChild(btn_commandsRally);

			btn_commandsChat = new SimpleButton(Assets.menuHUDmoba.hudmoba_bg_commands);
			btn_commandsChat.Name = "btn_commandsChat";
			btn_commandsChat.Y = 270;

			BitmapBase commandsChat = new BitmapBase(Assets.menuHUDmoba.hudmoba_icon_commands_chat);
			commandsChat.Name = "mc_icon";
			commandsChat.X = 11;
			commandsChat.Y = 6;
			btn_commandsChat.Multitouch = InteractiveObject.MultitouchMode.MouseEvents;
			btn_commandsChat.Content.AddChild(commandsChat);

			mc_minimapInterfaceHolder.AddChild(mc_miniMap);
			mc_miniMap.Show();

			mc_talentSelection = new MobaHUDTalentSelection(880, 100);
			mc_talentSelection.Name = "mc_talentSelection";
			mc_talentSelection.X = 438;
			mc_talentSelection.Anchor(Control.VAnchorType.Bottom, 150);
			// The lambda calls OnTalentSelectionClosed when the selection panel reports that it
			// has closed.
			mc_talentSelection.OnClosed = () => OnTalentSelectionClosed();
			AddChild(mc_talentSelection);

			btn_talents = new SimpleButton(Assets.menuHUDmoba.hudmoba_btn_skillsMenu);
			btn_talents.Name = "btn_talents";
			// Shifting the background bitmap by half its size makes the button's origin its
			// centre. HitRect is measured afterwards so the touch area follows the moved bitmap;
			// measuring it first would leave the hit area offset from the art.
			btn_talents.AssetBackground.Bitmap.X = -0.5f * btn_talents.AssetBackground.Bitmap.Width;
			btn_talents.AssetBackground.Bitmap.Y = -0.5f * btn_talents.AssetBackground.Bitmap.Height;
			btn_talents.HitRect = btn_talents.AssetBackground.GetBounds(btn_talents);
			// The 250-wide label at X -125 is centred under the icon, 50 units down. It is added
			// to Content so it draws with the button.
			btn_talents.Textfield.Width = 250;
			btn_talents.Textfield.X = -125;
			btn_talents.Textfield.Y = 50;
			btn_talents.Textfield.FontSize = 30;
			btn_talents.Content.AddChild(btn_talents.Textfield);
			btn_talents.LabelID = "hud.hud_talents";
			// The anchor bounds come from the background's size, so the bottom-centre anchor
			// aligns the whole button. The centre offset is 50 units right of the other centred
			// elements.
			btn_talents.AnchorBounds = new Rectangle(0, 0, btn_talents.AssetBackground.Width, btn_talents.AssetBackground.Height);
			btn_talents.Anchor(Control.HAnchorType.Center, -Root.X + 50);
			btn_talents.Anchor(Control.VAnchorType.Bottom, 5);
			btn_talents.UpdateLayout();
			btn_talents.IgnoreSpamDisable = false;
			AddChild(btn_talents);

			// The talent tree is built at 1200 by 630 and uses matching anchor bounds, so its
			// layout size and anchoring size agree.
			mc_talentTree = new MobaHUDTalentsTree(1200, 630);
			mc_talentTree.AnchorBounds = new Rectangle(0, 0, 1200, 630);
			mc_talentTree.Name = "mc_talentTree";
			mc_talentTree.Anchor(Control.HAnchorType.Center, -Root.X);
			mc_talentTree.Anchor(Control.VAnchorType.Bottom, 200);
			mc_talentTree.UpdateLayout();
			AddChild(mc_talentTree);

			mc_scoreboard = new MobaHUDScoreboard();
			mc_scoreboard.Name = "mc_scoreboard";
			mc_scoreboard.Anchor(Control.HAnchorType.Center, 0);
			mc_scoreboard.Anchor(Control.VAnchorType.Top, 100);
			mc_interfaceHolder.AddChild(mc_scoreboard);

			mc_quickChat = new MobaHUDQuickChat();
			mc_quickChat.Name = "mc_quickChat";
			mc_quickChat.Anchor(Control.HAnchorType.Right, IphonexRightInputOffset);
			mc_quickChat.Anchor(Control.VAnchorType.Top, 0);
			mc_interfaceHolder.AddChild(mc_quickChat);
			// GetGlobalComponent<MOBADataComponent>() is dereferenced directly here, so this call
			// requires that component to exist.
			mc_quickChat.RefreshData(Stage.World.GetGlobalComponent<MOBADataComponent>().MOBAQuickChat);

			// A loading text that already exists is kept as it is. Only when none exists is a new
			// one built and added.
			if (tf_loading == null)
			{
				tf_loading = new TextBase();
				tf_loading.Name = "tf_warning";
				tf_loading.Width = 1024;
				tf_loading.X = Global.Master.Center.X - (1024 / 2);
				tf_loading.Y = 300;
				tf_loading.FontName = "BebasNeue";
				tf_loading.FontSize = 100;
				tf_loading.TextColor = 0xEAECF6;
				tf_loading.Filters = TextColors.BasicShadow;
				tf_loading.StringID = "hud.moba_waiting_for_players_to_connect";
				AddChild(tf_loading);
			}

			// FontSize is assigned twice. The later value, 100, is the one in effect. The text
			// starts empty.
			tf_IdleWarning = new TextBase();
			tf_IdleWarning.Name = "tf_IdleWarning";
			tf_IdleWarning.FontSize = 45;
			tf_IdleWarning.Width = 1024;
			tf_IdleWarning.X = Global.Master.Center.X - (1024 / 2);
			tf_IdleWarning.Y = 200;
			tf_IdleWarning.FontName = "BebasNeue";
			tf_IdleWarning.FontSize = 100;
			tf_IdleWarning.TextColor = 0xEAECF6;
			tf_IdleWarning.Filters = TextColors.BasicShadow;
			tf_IdleWarning.Text = "";
			AddChild(tf_IdleWarning);

			// The three HUD components are all read from the scene child named "UI", and each
			// result is used without a null check. RefreshAnchoring runs after every anchored
			// element above exists.
			_soundBridge = Root.GetBridge<SoundBridge>();
			_minimapComponent = Stage.World.GetGlobalComponent<MinimapComponent>();
			_multiplayerComponent = Stage.World.GetGlobalComponent<MultiplayerComponent>();
			_mobaBridge = Root.GetBridge<MultiplayerBridge>();
			_hudComponent = Stage.World.SceneComponents.GetChildByName("UI").GetComponent<HudComponent>();
			_gamepadComponent = Stage.World.SceneComponents.GetChildByName("UI").GetComponent<HudGamepadComponent>();
			_healthBarsComponent = Stage.World.SceneComponents.GetChildByName("UI").GetComponent<HudHealthBarsComponent>();
			_pingComponent = Stage.World.GetGlobalComponent<PingComponent>();
			_controlModeManager = Stage.World.GetGlobalComponent<ControlModeManager>();
			RefreshAnchoring();

			tf_shopGold.Text = "";
			tf_scoreTeam1.Text = "0";
			tf_scoreTeam2.Text = "0";
			tf_elapsedTime.Text = "00:00";

			tf_playerKill.Text = "0";
			tf_playerDeath.Text = "0";
			tf_playerAssist.Text = "0";

			tf_latency.Text = "";

			// A fresh portrait dictionary is made on each Init, replacing any map from an earlier
			// run.
			_mobaPortraitsByChampion = new Dictionary<PlayerComponent, HUDChampionPortrait>();

			// RegisterTouchMapTarget's result is inserted at touch map indices 1, 2 and 3 in turn,
			// which sets the order of the drag zone, minimap screen and quick chat screen. The
			// remaining targets are registered without being added to mc_touchMap.
			mc_touchMap.AddChildAt(RegisterTouchMapTarget(mc_hiddenDragZone), 1);
			mc_touchMap.AddChildAt(RegisterTouchMapTarget(mc_minimapScreen), 2);
			mc_touchMap.AddChildAt(RegisterTouchMapTarget(mc_quickChatScreen), 3);
			RegisterTouchMapTarget(btn_move);
			RegisterTouchMapTarget(btn_attack);

			// These two registrations must stay behind the preference check, because the two
			// buttons are only built when it is on.
			if (Stage.World.GetGlobalComponent<GamePreferencesComponent>()?.IsAdvancedMobaHudOn ?? false)
			{
				RegisterTouchMapTarget(btn_attackMinion);
				RegisterTouchMapTarget(btn_attackBuilding);
			}

			RegisterTouchMapTarget(mc_teamScoreBg);
			RegisterTouchMapTarget(btn_talents);
			RegisterTouchMapTarget(mc_cancelZone);
			RegisterTouchMapTarget(btn_skill1);
			RegisterTouchMapTarget(btn_skill2);
			RegisterTouchMapTarget(btn_skill3);
			RegisterTouchMapTarget(btn_skill4);
			RegisterTouchMapTarget(btn_skill6);
			RegisterTouchMapTarget(btn_ping);
			RegisterTouchMapTarget(btn_commandsAttack);
			RegisterTouchMapTarget(btn_debug);
			RegisterTouchMapTarget(btn_commandsDefence);
			RegisterTouchMapTarget(btn_commandsRally);
			RegisterTouchMapTarget(mc_miniMap.HitZone);
			RegisterTouchMapTarget(btn_activeFPS, true);
			RegisterTouchMapTarget(btn_debug, true);

			// On desktop, hints are set up first. The toggle is set to "True" in gamepad mode
			// before RefreshKeyboardHint, so the refresh sees that value.
			if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.DESKTOP)
			{
				SetupHint();
				if (ControlModeManager.IsGamePadMode())
				{
					HintMenuKeyboard.toggleHint = "True";
				}
				RefreshKeyboardHint();
			}
		}
		#endregion
	}
}
