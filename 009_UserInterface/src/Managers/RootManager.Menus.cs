/*
 * Fills the menu registry: RegisterMenus passes each menu or pop-up class to MenuStack, and in two
 * cases also to PopUpStack, together with one of four layer fields: layer_debug, layer_menus,
 * layer_popUps or layer_tutorial. Debug tools and the fake MOBA lobby and room are registered only
 * when Profile.IsDeveloper is true. The redeem-code pop-up is registered only on the FBI platform.
 * Every other type is registered unconditionally. Because the method is protected virtual on a
 * partial RootManager, a subclass can override it, and an override that skips the base call
 * registers none of these types here.
 */
using System.Runtime.CompilerServices;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;

using UI = Ixtarex.Engine.UI.Flash;

using GAME = Game;


using UI2 = UserInterface;

namespace UserInterface.Managers
{
	public partial class RootManager : MovieClip, IFastAccess
	{
		/// <summary>
		/// Each call is a single RegisterMenuType call taking a Type and a layer, so adding a menu
		/// means adding one line in the right region with the layer it must appear on; the region
		/// names only group lines and change nothing at run time.
		/// </summary>
		protected virtual void RegisterMenus()
		{
			#region Debug Menus
			// Developer-only registrations: when IsDeveloper is false, none of the types in this
			// block is handed to MenuStack, including the two MOBA test menus at its end.
			if (Profile.IsDeveloper)
			{
				// Every debug tool goes on layer_debug, a layer no other registration in this
				// method uses.
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.DHDebugMenu			), layer_debug );
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.FontTest				), layer_debug	);
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.MouseEnabledTest		), layer_debug	);
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.VFXDemoMenu			), layer_debug	);
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.AnimationSandbox		), layer_debug	);
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.TweenMaxTest			), layer_debug	);
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.Cheat.Cheat			), layer_debug	);
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.ChampionSizePositionTest), layer_debug);
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.Sandbox.Sandbox		), layer_debug	);
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.SkipProgression		), layer_debug	);
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.ChangeLanguage		), layer_debug	);
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.WelcomeRedirection		), layer_debug	);
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.LoadingHintsTests		), layer_debug	);
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.BitmapFontTest		), layer_debug );
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.GearPresets			), layer_debug );
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.SimGacha				), layer_debug );
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Debug.DanceParty			), layer_debug );
				// The private matches' test lobby and the room it pushes (full menus, as the MOBA lobby).
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.MOBA.FakeMobaLobby			), layer_menus );
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.MOBA.FakeMobaRoom			), layer_menus );

			}
			#endregion

			#region Common Misc
            // Wallet sits with the common menus but uses layer_popUps, unlike the HUD registered
            // next to it.
            MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Wallet.Wallet                                   ), layer_popUps );            
			// HUD, Defeat and Victory are the plain-mode types; the MOBA region below registers
			// its own MobaHUD, MobaDefeat and MobaVictory as separate types on the same
			// layer_menus.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.HUD.HUD                                         ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActionResult.Defeat                             ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActionResult.Victory                            ), layer_menus );
			// The result add-ons (stat report and the two reward variants) use layer_popUps, while
			// the Defeat and Victory screens above them use layer_menus.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActionResult.StatReport                         ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActionResult.VictoryIncentivizeRewards          ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActionResult.VictoryAdsReplacementRewards		), layer_popUps );
			// CaptchaPopUp comes from the Controls namespace rather than Menus, yet it is
			// registered on MenuStack like any menu.
			MenuStack.RegisterMenuType( typeof( UserInterface.Controls.CommonMisc.CaptchaPopUp						), layer_popUps );
			#endregion

            #region MOBA Menus
			// MOBA match screens: the HUD and the result and score screens all take layer_menus.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.HUD.MobaHUD										), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActionResult.MobaDefeat							), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActionResult.MobaVictory						), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActionResult.MobaScore							), layer_menus );
			// JournalToday is the only ActivityJournal type in this block before the roadmap
			// pop-ups that uses layer_popUps; DailyQuests, Achievements, JournalGuide and Roadmap
			// use layer_menus.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActivityJournal.JournalToday                    ), layer_popUps );

			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Challenge.Challenge								), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActivityJournal.DailyQuests                     ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActivityJournal.Achievements					), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Quest.Quest									), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActivityJournal.JournalGuide					), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActivityJournal.Roadmap							), layer_menus );
			// RoadmapGoalPopUp and EngagementPopup are pop-ups belonging to the journal screens
			// above, so they take layer_popUps.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActivityJournal.RoadmapGoalPopUp				), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActivityJournal.EngagementPopup				), layer_popUps );

			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Coop.CoopMain									), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Coop.CoopStrategyPopUp							), layer_popUps );

			// Gacha and GachaResult are both full screens on layer_menus; the fusion-material and
			// weekly-champions views use layer_popUps.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Gacha.Gacha										), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Gacha.GachaResult								), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Gacha.FusionMaterialPopUp                       ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Gacha.WeeklyChampionsPopUp                      ), layer_popUps );

			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Help.Help                                       ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Help.Hints                                      ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Help.MOBAHelp									), layer_popUps );

			// Inventory screens: ChampionInventory and CollectionBook take layer_menus, and each
			// preview, rating, location and sell view takes layer_popUps.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Inventory.ChampionInventory                     ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Inventory.CollectionBook                        ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Inventory.GearSell                              ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Inventory.BossPreview                           ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Inventory.ChampionLocation						), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Inventory.ChampionRating						), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Inventory.ChampionPreview						), layer_popUps );
			
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Inventory.OutfitPreview							), layer_popUps );
			// CurrencyPreview is one of only two types registered on layer_tutorial; the other is
			// AccountConflict in the settings region.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Inventory.Controls.CurrencyPreview				), layer_tutorial );

			MenuStack.RegisterMenuType( typeof( UserInterface.Controls.LevelUp.LevelUpPopUp							), layer_popUps );
			
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.PowerUp.GearSubStatsRerollPreview				), layer_popUps );
			// ElixirLab comes from the Inventory namespace but is registered next to the gear
			// reroll preview, on layer_menus.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Inventory.ElixirLab								), layer_menus );

			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Leaderboards.Leaderboards						), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Inbox.Inbox										), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Main.Main										), layer_menus );

			MenuStack.RegisterMenuType( typeof( UserInterface.Controls.CommonMisc.RatingThisGame					), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Controls.CommonMisc.PushNotification					), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Controls.CommonMisc.RatingThisGameAndroid				), layer_popUps );

			// MOBA lobby flow: the lobbies, champion selection and mode selection use layer_menus,
			// while matchmaking and invitations use layer_popUps.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.MOBA.MobaLobby									), layer_menus	);
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.MOBA.MobaCustomLobby							), layer_menus	);
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.MOBA.MobaMatchmaking							), layer_popUps	);
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.MOBA.MobaInvitationPopUp						), layer_popUps	);
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.MOBA.MobaChampionSelection						), layer_menus	);
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.MOBA.MobaModeSelection							), layer_menus	);

			// Rivals comes from the Arena namespace but is registered in this region; the Arena
			// screen itself is registered further down.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Arena.Rivals									), layer_menus	);
			MenuStack.RegisterMenuType( typeof( UserInterface.Controls.Rewards.SelectiveRewards						), layer_popUps	);
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.MOBA.BaitAdsPopUp								), layer_popUps	);
			#endregion

            #region Power Up
			// Power-up screens and their result view are all full menus on layer_menus.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.PowerUp.PowerUp                                 ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.PowerUp.PowerUpResult                           ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.PowerUp.GearPowerUp                             ), layer_menus );
			#endregion

			#region Arena
			// Arena screen with its season-effects pop-up on layer_popUps.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Arena.Arena										), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Arena.ArenaSeasonEffectsPopUp					), layer_popUps );
			#endregion
			
			#region Settings Menus
			// Settings types come from both the Setting and Settings namespaces, so each name must
			// be kept fully qualified as written.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Setting.Setting                                 ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Setting.Credits                                 ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Settings.AgeGating                              ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Setting.AgeGatingEnterBirthday                  ), layer_popUps );
			// AccountConflict uses layer_tutorial rather than layer_popUps, like CurrencyPreview
			// above.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Setting.AccountConflict                         ), layer_tutorial );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Setting.CustomerCare                            ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Setting.RateCCServicePopUp                      ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Settings.Disclaimer                             ), layer_popUps );
			
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Settings.RealInfoRegistration                   ), layer_popUps );
			#endregion
			
			#region Settings Menus
			// This second region carries the same name as the one before it; the two regions only
			// group lines and register independently.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Settings.ParentalApproval                       ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Settings.CheckParentalConsent                   ), layer_popUps );
			#endregion
			
			#region Social Features
			// Social region: the same Chat and PlayerProfilePopUp types are registered here on
			// MenuStack with layer_menus and again below on PopUpStack with layer_popUps, so each
			// stack receives a different layer for the same type.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Social.Social                                   ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Social.RedeemCodePopUp							), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.HUD.SocialHub									), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Chat.Chat										), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Controls.Social.PlayerProfilePopUp					), layer_popUps );
			// The in-game HUD opens the chat and the profile card on the pop-up stack.
			PopUpStack.RegisterMenuType( typeof( UserInterface.Menus.Chat.Chat									), layer_popUps );
			PopUpStack.RegisterMenuType( typeof( UserInterface.Controls.Social.PlayerProfilePopUp					), layer_popUps );
			// After the two PopUpStack lines, registration returns to MenuStack for the COPPA
			// Facebook connect control, which comes from the HUD namespace.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.HUD.Controls.CoppaLegalPlayerConnectFacebook    ), layer_popUps );
			#endregion
			#region Technology Research
			// Research is the only type in its region.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Research.Research                               ), layer_menus );
			#endregion

			#region Shop
			// ShopView is the full shop screen; every other shop type, including the offer and
			// subscription confirmations, is registered as a pop-up.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Shop.ShopView                                   ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Shop.ChangeName                                 ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Shop.ShopStarterPacks                           ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Shop.Controls.ShopOutfitPurchasePopUp			), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Shop.Controls.ShopCascadingOfferPopUp			), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Shop.Controls.ShopMultipleOfferPopUp			), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Shop.Controls.ShopSubscriptionConfirmPopUp		), layer_popUps );
			#endregion

            #region Adventure
			// Adventure region: the mode screens and team selection use layer_menus, while
			// team-leader choice and Dialog use layer_popUps.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.SOLO.Adventure.Adventure                        ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.BossDungeon.BossDungeon                         ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.SOLO.SoloModes                                  ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Tower.Tower                                     ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.TeamSelection.TeamSelection                     ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.TeamSelection.SetTeamLeader                     ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.SOLO.Controls.Dialog                            ), layer_popUps );

			// Rewards and GachaRewards come from the Controls namespace and are registered on
			// MenuStack as pop-ups.
			MenuStack.RegisterMenuType( typeof( UserInterface.Controls.Rewards.Rewards                              ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Controls.Rewards.GachaRewards                         ), layer_popUps );

			// MockActionPhase is a full menu, while the buff, champion preview and rush
			// confirmation views around it use layer_popUps.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.MockActionPhase.MockActionPhase                 ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.SOLO.Adventure.Controls.ActiveBuffPopUp                 ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Inventory.SimpleChampionPreview                 ), layer_popUps );
			
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.SOLO.Controls.RushConfirmationPopUp                 ), layer_popUps );
			#endregion

			#region Guilds
			// Guild screens use layer_menus; only ChangeMessagePopup and GuildAdsPopUp use
			// layer_popUps.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Guild.Guild             ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Guild.GuildInfo         ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Guild.JoinGuild         ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Guild.CreateGuild       ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Guild.ChangeMessagePopup), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Guild.GuildAdsPopUp     ), layer_popUps );
			#endregion
			#region Guilds War
			// Guild war screens all use layer_menus except StartWarPopup and
			// GuardianSkillDetailsPopup.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.GuildWar.GuildWarWarriorsSelection  ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.GuildWar.GuildWar                   ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.GuildWar.GuildWarHub                ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.GuildWar.GuildWarDefense            ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.GuildWar.GuildWarAttack             ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.GuildWar.GuildwarGuardians          ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.GuildWar.GuildWarBattle             ), layer_menus );
			// GuildWarResult comes from the ActionResult namespace but is registered with the
			// guild war screens.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.ActionResult.GuildWarResult         ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.GuildWar.GuildWarBattleDetails      ), layer_menus );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.GuildWar.StartWarPopup              ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.GuildWar.GuardianSkillDetailsPopup  ), layer_popUps );
			#endregion
			#region MFT
			// Both handover-code pop-ups, one for retrieving a code and one for generating it,
			// come from Setting.Controls and use layer_popUps.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Setting.Controls.HandoverCodeRetrievingPopUp   ), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Setting.Controls.HandoverCodeGenerationPopUp   ), layer_popUps );
			#endregion
			
			#region Gamepad
			// Gamepad detection and the gamepad tutorial both use layer_popUps, not
			// layer_tutorial.
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Setting.Controls.GamepadDetectPopUp 		), layer_popUps );
			MenuStack.RegisterMenuType( typeof( UserInterface.Menus.HUD.TutorialGamepad 						), layer_popUps );
			#endregion
						
			#region Tutorial Hints!
			// TutorialContextualOption also uses layer_popUps, so it sits on the same layer as the
			// other pop-ups rather than on layer_tutorial.
			MenuStack.RegisterMenuType( typeof( UserInterface.Controls.Tutorial.TutorialContextualOption 		), layer_popUps );
			#endregion

			// Platform gate: RedeemCode is registered only when the current platform equals FBI;
			// on any other platform this type never reaches MenuStack. RedeemCodePopUp in the
			// social region is a separate type and is registered on every platform.
			if (Ixtarex.Engine.PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.FBI)
			{
				MenuStack.RegisterMenuType( typeof( UserInterface.Menus.Redeem.RedeemCode ), layer_popUps );
			}
		}
	}
}
