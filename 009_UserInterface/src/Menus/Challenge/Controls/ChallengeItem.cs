/*
 * Displays one challenge entry as a card and keeps its visuals in step with the entry's state. The
 * constructor builds a fixed layout: frame, glow, reward visuals, labels, and start and claim
 * buttons. RefreshDisplay then redraws everything from ItemVO's flags. Touch handlers are attached
 * when the card is added to the stage and detached, with its VFX released, when it is removed. A
 * claim runs from the claim button through PlayClaimAnimation, which blocks stage input, to
 * ClaimRewardRequest after a timer, and on to OnClaimHandler, which marks the item claimed and
 * restores input. The IFastAccess region maps member names to integer tokens so members can be
 * read and written by token.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Filters;
using Game;

using UserInterface.Assets;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Components;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Rewards;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.GearItem;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Tutorial;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tutorial;

using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using UserInterface.Utilities;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.VFX;

namespace UserInterface.Menus.Challenge.Controls
{
	public class ChallengeItem : Sprite, IFastAccess
	{
		/// <summary>
		/// Frame bounds, captured once in the constructor. UpdateLocalBounds returns them, so
		/// children added later do not change the card's reported size; the claim button is also
		/// centered on this width.
		/// </summary>
		Rectangle BoundsRect;

		/// <summary>
		/// Holds the frame, glow, rewards, count, buttons and news icon. tf_label, tf_desc, the
		/// completed icons, the lock icon and mc_vfxHolder are direct children instead, so the 0.25
		/// alpha RefreshDisplay sets for locked items does not fade them.
		/// </summary>
		protected Sprite mc_content;

		/// <summary>
		/// Created lazily by DisplayPulse; the claim touch removes it from the display list and
		/// sets it back to null.
		/// </summary>
		protected TutorialHighlight mc_pulse;
		protected NewsIcon mc_news;
		protected BitmapBase mc_background;

		protected BitmapBase mc_glow;

		/// <summary>
		/// Shows image-based rewards; RefreshDisplay picks its image and size from the first
		/// reward's type.
		/// </summary>
		protected BitmapBase mc_rewardIcon;
		protected BitmapBase mc_locked;

		protected BitmapBase mc_completeIcon1;
		protected BitmapBase mc_completeIcon2;
		protected VFX vfx_completed = null;

		/// <summary>
		/// Groups every reward visual so RefreshDisplay can dim them together to 0.5 alpha once the
		/// item is claimed.
		/// </summary>
		protected Sprite mc_rewardHolder;
		protected ChampionPortraitItem mc_portrait;
		protected ChampionShardsPortraitItem mc_championShardPortrait;
		protected GearFullInfoItem mc_gearItem;
		protected TextBase tf_rewardAmount;

		protected TextBase tf_desc;
		protected TextBase tf_label;
		protected TextBase tf_count;
		protected SimpleButton btn_start;
		protected VFXButton btn_claim;

		/// <summary>
		/// Parent of every instance created by PlayVFX; ReleaseVFXs empties it in one call.
		/// </summary>
		protected WorldDisplay mc_vfxHolder;

		/// <summary>
		/// Tracks VFX created by PlayVFX so each can be handed back to the root's VfxManager.
		/// </summary>
		protected List<VFX> list_vfxInstances = new List<VFX>();

		/// <summary>
		/// Stage whose input PlayClaimAnimation disabled. It is kept so input can be restored even
		/// after the card's own Stage becomes null; RestoreClaimInput clears it.
		/// </summary>
		private Stage claimStage;

		/// <summary>
		/// Checked before the stage lookup in PlayVFX and RefreshDisplay, so VFX can be created
		/// while the card is not on a stage. RefreshDisplay assigns it when given a root.
		/// </summary>
		public RootManager rootClass { get; set; }

		public int Index { get; set; } = -1;

		public ChallengeItemVO ItemVO { get; set; }

		/// <summary>
		/// The getter reports the icon's visibility. The setter also starts or releases the icon's
		/// animation, and RefreshDisplay and PlayClaimAnimation always set it to false.
		/// </summary>
		public bool HasNews
		{
			get { return mc_news.Visible; }
			set
			{
				mc_news.Visible = value;

				if (value)
					mc_news.PlayAnimation();
				else
					mc_news.ReleaseAnimation();
			}
		}

		/// <summary>
		/// Setting true shows or repositions the pulse through DisplayPulse. Setting false does
		/// nothing; only the claim touch removes the pulse, and RefreshDisplay hides it.
		/// </summary>
		public bool ShowPulse
		{
			get { return mc_pulse != null && mc_pulse.Visible; }
			internal set
			{
				if (value)
					DisplayPulse();
			}
		}

		public SimpleButton ButtonStart { get { return btn_start; } }

		public SimpleButton ButtonClaim { get { return btn_claim; } }

		/// <summary>
		/// Children are added in draw order, later on top, so mc_vfxHolder, added last, draws above
		/// every other part of the card.
		/// </summary>
		public ChallengeItem()
		{
			mc_content = new Sprite()
			{
				Name = "mc_content"
			};
			AddChild(mc_content);

			mc_background = new BitmapBase(menuMissions.mission_frame)
			{
				Name = "mc_background"
			};
			mc_content.AddChild(mc_background);

			// Read right after the frame is added and before any other child, so the rectangle
			// covers the frame alone.
			BoundsRect = mc_background.GetBounds(this);

			mc_glow = new BitmapBase(menuMissions.mission_item_glow_blue)
			{
				Name = "mc_glow",
				X = 100f,
				Y = 3f,
				Visible = false
			};
			mc_content.AddChild(mc_glow);

			mc_rewardHolder = new Sprite()
			{
				Name = "mc_rewardHolder"
			};
			mc_content.AddChild(mc_rewardHolder);

			mc_rewardIcon = new BitmapBase()
			{
				Name = "mc_rewardIcon",
				X = 210f,
				Y = 80f
			};
			mc_rewardHolder.AddChild(mc_rewardIcon);

			mc_portrait = new ChampionPortraitItem()
			{
				Name = "mc_portrait",
				ScaleX = 0.7f,
				ScaleY = 0.7f,
				X = 220f,
				Y = 99f,
				Visible = false
			};
			mc_portrait.UseTapEvent = true;
			mc_rewardHolder.AddChild(mc_portrait);

			mc_championShardPortrait = new ChampionShardsPortraitItem()
			{
				Name = "mc_championShardPortrait",
				ScaleX = 0.75f,
				ScaleY= 0.75f,
				X = 125,
				Y = 5,
				Visible = false
			};
			mc_rewardHolder.AddChild(mc_championShardPortrait);

			mc_gearItem = new GearFullInfoItem()
			{
				Name = "mc_gearItem",
				ScaleX = 0.75f,
				ScaleY = 0.75f,
				X = 150,
				Y = 13,
				Visible = false
			};
			mc_rewardHolder.AddChild(mc_gearItem);

			tf_rewardAmount = new TextBase()
			{
				Name = "tf_rewardAmount",
				MouseEnabled = false,
				X = 280f,
				Y = 78f,
				FontName = "BebasNeue",
				FontSize = 50,
				Width = 140,
				Align = TextFormatAlign.Right
			};
			mc_rewardHolder.AddChild(tf_rewardAmount);

			tf_label = new TextBase()
			{
				Name = "tf_label",
				MouseEnabled = false,
				X = 0,
				Y = 360,
				Width = 427,
				TextColor = 0xC4F6FF,
				FontName = "BebasNeue",
				FontSize = 50,
				Align = TextFormatAlign.Center,
				IsUpperCase = true
			};
			AddChild(tf_label);

			mc_completeIcon1 = new BitmapBase(menuMissions.mission_icon_completed)
			{
				Name = "mc_completeIcon1"
			};
			// Both completed icons are centered, then placed at the same point (214, 250) so they
			// overlap; PlayClaimAnimation fades them in with different easing.
			mc_completeIcon1.Center();
			mc_completeIcon1.X = 214;
			mc_completeIcon1.Y = 250;
			AddChild(mc_completeIcon1);

			mc_completeIcon2 = new BitmapBase(menuMissions.mission_icon_completed_02)
			{
				Name = "mc_completeIcon2"
			};
			mc_completeIcon2.Center();
			mc_completeIcon2.X = 214;
			mc_completeIcon2.Y = 250;
			AddChild(mc_completeIcon2);

			mc_locked = new BitmapBase(menuMissions.mission_icon_locked_blue)
			{
				Name = "mc_locked",
				X = 180,
				Y = 300,
				Visible = false
			};
			AddChild(mc_locked);

			tf_count = new TextBase()
			{
				Name = "tf_count",
				MouseEnabled = false,
				X = 88,
				Y = 295,
				Width = 250,
				TextColor = 0xC4F6FF,
				FontName = "BebasNeue",
				FontSize = 50
			};
			mc_content.AddChild(tf_count);

			// The start button's background is scaled to 0.62, and the button is centered before
			// being positioned at (212, 365).
			btn_start = new SimpleButton(commonButton.btn_large, true);
			btn_start.AssetBackground.ScaleX = btn_start.AssetBackground.ScaleY = 0.62f;
			btn_start.Textfield.Width = 240;
			btn_start.Center();
			btn_start.RefreshTextDisplay();
			btn_start.Name = "btn_start";
			btn_start.X = 212;
			btn_start.Y = 365;
			btn_start.Textfield.FontSize = 45;
			btn_start.Textfield.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0x66000000), 6, 6, 2, false) };
			btn_start.LabelID = "menu.missions_start_now";
			mc_content.AddChild(btn_start);

			btn_claim = new VFXButton(commonButton.btn_large_orange, true, 0.74f);
			btn_claim.Name = "btn_claim";
			btn_claim.ScaleX = btn_claim.ScaleY = 0.48f;
			// Horizontal center of the frame, taken from the bounds captured above.
			btn_claim.X = BoundsRect.Width * 0.5f;
			btn_claim.Y = 354;
			btn_claim.Textfield.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0x66000000), 6, 6, 2, false) };
			// The label sits 10 units higher (-30 instead of -20) when the current language is
			// Modern Standard Arabic.
			btn_claim.Textfield.Y = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? -30 : -20;
			btn_claim.Textfield.FontSize = 70;
			btn_claim.LabelID = "menu.common_btn_claim";
			mc_content.AddChild(btn_claim);

			mc_news = new NewsIcon(NewsIconType.New)
			{
				Name = "mc_news",
				X = 390,
				Y = 288,
				ScaleX = 1.2f,
				ScaleY = 1.2f,
				Visible = false
			};
			mc_content.AddChild(mc_news);

			tf_desc = new TextBase()
			{
				Name = "tf_desc",
				MouseEnabled = false,
				X = 10,
				Y = 155,
				Width = 415,
				Height = 150,
				TextColor = 0x6CC0F8,
				FontName = "Roboto",
				FontSize = 30,
				Multiline = true,
				AntiSpillType = AntiSpillType.FinalGlyphOnly,
				IsUpperCase = false
			};
			AddChild(tf_desc);

			mc_vfxHolder = new WorldDisplay
			{
				Name = "mc_vfxHolder",
			};
			AddChild(mc_vfxHolder);

			btn_claim.SfxTouchEnd = "sfx_ui_button_claim_reward";

			// Only the stage events are subscribed here; touch handlers are attached and detached
			// with each add and remove, so repeated cycles do not stack subscriptions.
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		/// <summary>
		/// The reward icon, the shard portrait and the gear item share one handler. mc_portrait is
		/// not wired here.
		/// </summary>
		private void AddedToStageHandler(object sender, System.EventArgs e)
		{
			btn_start.TouchEnd += StartBtnTouchEndHandler;
			btn_claim.TouchEnd += ClaimBtnTouchEndHandler;
			mc_rewardIcon.TouchEnd += RewardIconTouchEndHandler;
			mc_championShardPortrait.TouchEnd += RewardIconTouchEndHandler;
			mc_gearItem.TouchEnd += RewardIconTouchEndHandler;
		}

		private void RemovedFromStageHandler(object sender, System.EventArgs e)
		{
			// Tracked VFX are handed back to the VfxManager before the touch handlers are
			// detached.
			ReleaseVFXs();
			btn_start.TouchEnd -= StartBtnTouchEndHandler;
			btn_claim.TouchEnd -= ClaimBtnTouchEndHandler;
			mc_rewardIcon.TouchEnd -= RewardIconTouchEndHandler;
			mc_championShardPortrait.TouchEnd -= RewardIconTouchEndHandler;
			mc_gearItem.TouchEnd -= RewardIconTouchEndHandler;
		}

		private void RewardIconTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Opens details for the first reward only; an item with no VO or an empty reward list
			// does nothing.
			if (ItemVO != null && ItemVO.Rewards.Count > 0)
			{
				((Stage?.GetChildByName(Global.RootName) as RootManager).GetBridge<PlayerProfileBridge>()).ShowRewardDetails(ItemVO.Rewards[0]);
			}
		}

		/// <summary>
		/// The pulse is removed, not just hidden, so a later DisplayPulse builds a fresh one at
		/// whichever button is then visible.
		/// </summary>
		private void ClaimBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (mc_pulse != null)
			{
				RemoveChild(mc_pulse);
				mc_pulse = null;
			}

			btn_claim.ReleaseVFX();
			// The claim request itself is sent later, from PlayClaimAnimation's second timer.
			PlayClaimAnimation();
		}

		/// <summary>
		/// Reply callback for ClaimReward. If the card has left the stage or lost its VO, only the
		/// throbber and the stage input are restored.
		/// </summary>
		protected virtual void OnClaimHandler(UserInterfaceRequestResponse response)
		{
			if (Stage == null || ItemVO == null)
			{
				(claimStage?.GetChildByName(Global.RootName) as RootManager)?.GetControl<Throbber>().TransactionEnd("ChallengeClaimReward");
				RestoreClaimInput();
				return;
			}

			RootManager root = (Stage.GetChildByName(Global.RootName) as RootManager);

			// A timeout shows the root's timeout alert with response.TimeoutHandled. Success marks
			// the item claimed and shows its rewards. Any other status shows a generic error, and
			// ItemVO stays unclaimed.
			if (response.Status == UserInterfaceRequestResponse.RequestStatus.TIMEOUT)
			{
				root.TimeoutAlert(false, null, null, response.TimeoutHandled);
			}
			else if (response.Status == UserInterfaceRequestResponse.RequestStatus.SUCCESS)
			{
				// IsClaimed is set before RefreshDisplay, so the refresh shows the claimed state:
				// completed icons and label, claim button hidden, rewards dimmed.
				ItemVO.IsClaimed = true;
				RefreshDisplay();
				// Full-screen claims push the Rewards menu with every reward; otherwise only the
				// first reward animates on the card.
				if (ItemVO.CheckIfFullscreenClaim())
					root.MenuStack.Push(typeof(Rewards), new RewardsParams(ItemVO.Rewards));
				else
					PlayRewardAnimation();
			}
			else
			{
				root.GetControl<GenericAlert>().Alert(
					"menu.error_transaction_unknown_title",
					"error_transaction_unknown_body",
					"menu.common_btn_ok",
					"menu.common_btn_cancel");
			}

			// Ends the transaction under the same key that ClaimRewardRequest began it with.
			root.GetControl<Throbber>().TransactionEnd("ChallengeClaimReward");
			// Re-enables the input PlayClaimAnimation disabled.
			if (!Stage.MouseEnabled)
			{
				Stage.MouseEnabled = true;
				Stage.MouseChildren = true;
			}
		}

		/// <summary>
		/// Does nothing when claimStage is null, so repeated calls are harmless.
		/// </summary>
		private void RestoreClaimInput()
		{
			if (claimStage != null)
			{
				claimStage.MouseEnabled = true;
				claimStage.MouseChildren = true;
				claimStage = null;
			}
		}

		/// <summary>
		/// Skipped while the tutorial is running. The pulse is centered on the claim button when it
		/// is visible, otherwise on the start button.
		/// </summary>
		public void DisplayPulse()
		{
			if (DisplayObjectUtilities.GetRoot(this)?.GetBridge<TutorialBridge>().IsTutorialRunning == true)
				return;

			if (mc_pulse == null)
			{
				Vector2 v = btn_claim.Visible ? btn_claim.GetBounds(this).Center : btn_start.GetBounds(this).Center;

				mc_pulse = new TutorialHighlight()
				{
					Name = "mc_pulse",
					X = v.X,
					Y = v.Y,
				};
				AddChild(mc_pulse);
				mc_pulse.Show();
			}
			else
			{
				// An existing pulse is hidden and shown again at the current button's center, so
				// its show animation replays.
				mc_pulse.Hide();

				Vector2 v = btn_claim.Visible ? btn_claim.GetBounds(this).Center : btn_start.GetBounds(this).Center;

				mc_pulse.X = v.X;
				mc_pulse.Y = v.Y;
				mc_pulse.Show();
			}
		}

		/// <summary>
		/// Plays the confirm sound and asks ChallengeBridge to redirect to this item's mission;
		/// nothing happens without a VO or a stage.
		/// </summary>
		protected virtual void StartBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (ItemVO == null || Stage == null)
				return;

			RootManager rootObject = (Stage.GetChildByName(Global.RootName) as RootManager);

			rootObject.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
			rootObject.GetBridge<ChallengeBridge>().MissionRedirection(ItemVO, true);

		}

		/// <summary>
		/// Sends the request only for an item that is completed and not yet claimed. A throbber
		/// transaction keyed "ChallengeClaimReward" starts first, and OnClaimHandler receives the
		/// reply.
		/// </summary>
		protected virtual void ClaimRewardRequest()
		{
			if (ItemVO == null || Stage == null)
				return;

			if (ItemVO.IsCompleted && !ItemVO.IsClaimed)
			{
				RootManager rootObject = (Stage.GetChildByName(Global.RootName) as RootManager);

				rootObject.GetControl<Throbber>().TransactionBegin("ChallengeClaimReward", null, true);

				rootObject.GetBridge<ChallengeBridge>().ClaimReward(ItemVO, OnClaimHandler);
			}
		}

		/// <summary>
		/// Claim sequence: swap to the completed label, block all stage input, fade in icons and
		/// label, then start the VFX and send the request on timers. Input stays blocked until
		/// OnClaimHandler runs or the claim is abandoned.
		/// </summary>
		private void PlayClaimAnimation()
		{
			// Releases any completed-state VFX left from an earlier run before starting again.
			if(vfx_completed != null)
			{
				ReleaseVFX(vfx_completed);
				vfx_completed = null;
			}

			tf_label.StringID = "menu.missions_completed";
			tf_label.Filters = new Filter[1] { new GlowFilter(Color32.FromARGB(0x6635AFE5), 25f, 25f, 3f, false) };

			btn_claim.Visible = false;
			HasNews = false;
			tf_desc.Text = "";

			// Input is blocked on the whole stage, and that stage is remembered so
			// RestoreClaimInput can reopen it later.
			Stage.MouseChildren = false;
			Stage.MouseEnabled = false;
			claimStage = Stage;

			// Without a VO, stage or parent, input is reopened and nothing animates.
			if (ItemVO == null || Stage == null || Parent == null)
			{
				RestoreClaimInput();
				return;
			}

			mc_completeIcon2.Alpha = 0f;
			mc_completeIcon1.Alpha = 0f;
			// The label starts 35 units above its resting Y and tweens back down. From the
			// constructor's Y of 360, it runs from 325 to 360.
			float end = tf_label.Y;
			tf_label.Y -= 35;
			tf_label.Alpha = 0f;

			// Icon 1 fades in without easing and icon 2 with Back.EaseOut, both after the same
			// delay; the label starts earlier.
			TweenMax.To(mc_completeIcon1, 100, new { alpha = 1, delay = 200 });
			TweenMax.To(tf_label, 100, new { alpha = 1f, delay = 100,  y = end });
			TweenMax.To(mc_completeIcon2, 100, new { alpha = 1f, delay = 200, ease = new Ixtarex.Engine.UI.Animation.Tween.EaseDelegate(Back.EaseOut) });

			mc_completeIcon2.Visible = true;
			mc_completeIcon1.Visible = true;
			tf_label.Visible = true;

			// Start VFX
			TweenDelegate onStartVFX = new TweenDelegate((ITween tween, object param) =>
			{
				// The completion VFX plays once (loop false) and is tracked only through
				// list_vfxInstances.
				PlayVFX("3d/VFX/menus/missions/vfx_menus_missions_completed.bdae", 213, 210, 117, false);

				// The frame dips to 0.4 alpha and back once (yoyo with one loop).
				TweenMax.To(mc_background, 80, new { alpha = 0.4f, yoyo = true, loop = 1 });
			});

			TweenDelegate onVFXComplete = new TweenDelegate((ITween tween, object param) =>
			{
				if (vfx_completed != null)
				{
					ReleaseVFX(vfx_completed);
					vfx_completed = null;
				}

				// If the card left the stage or lost its VO during the animation, no request is
				// sent and input is restored.
				if (Stage == null || ItemVO == null)
				{
					RestoreClaimInput();
					return;
				}

				ClaimRewardRequest();
			});

			// Two timers on this card: at 190 the VFX starts, and at 600 it is released and the
			// claim request goes out.
			TweenMax.To(this, 190, new { onComplete = onStartVFX });
			TweenMax.To(this, 600, new { onComplete = onVFXComplete });
		}
		
		/// <summary>
		/// The root comes from rootClass or, failing that, the stage. With no root, null is
		/// returned and nothing is added. Otherwise the instance is scaled, placed, parented to
		/// mc_vfxHolder and tracked.
		/// </summary>
		public VFX PlayVFX(string filename, float posX, float posY, float scale, bool loop = true, VFXManager.ReleaseMode releaseMode = VFXManager.ReleaseMode.AUTO_RELEASE)
		{
			VFX instance = null;

			RootManager root = rootClass ?? (Stage?.GetChildByName(Global.RootName) as RootManager);
			if (root != null)
			{ 
				instance = root.VfxManager.GetInstance(filename, releaseMode);
				instance.Name = "mc_instance";
				instance.UniformScale = scale;
				instance.Loop = loop;
				instance.X = posX;
				instance.Y = posY;

				mc_vfxHolder.AddChild(instance);
				list_vfxInstances.Add(instance);
			}
			return instance;
		}

		/// <summary>
		/// Works only while on a stage; off stage, the instance stays tracked and parented.
		/// </summary>
		public void ReleaseVFX(VFX vfx)
		{
			if (Stage != null)
			{
				(Stage.GetChildByName(Global.RootName) as RootManager).VfxManager.ReleaseInstance(vfx);
				list_vfxInstances.Remove(vfx);
				mc_vfxHolder.RemoveChild(vfx);
			}
		}

		/// <summary>
		/// Needs both a stage and a root. It releases every tracked instance, clears the list, then
		/// removes all children of the holder.
		/// </summary>
		public void ReleaseVFXs()
		{
			if (Stage != null)
			{
				RootManager rootManager = Stage.GetChildByName(Global.RootName) as RootManager;
				if (rootManager != null)
				{
					foreach (VFX vfx in list_vfxInstances)
					{
						rootManager.VfxManager.ReleaseInstance(vfx);
					}

					list_vfxInstances.Clear();
					mc_vfxHolder.RemoveAllChildren();
				}
			}
		}

		/// <summary>
		/// Always the frame rectangle from the constructor, whatever the card's current children.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return BoundsRect;
		}

		/// <summary>
		/// A passed root is stored first, even when ItemVO is null and the refresh stops there.
		/// </summary>
		public virtual void RefreshDisplay(RootManager _root = null)
		{
			if (_root != null)
				rootClass = _root;

			if (ItemVO == null)
				return;

			// Hidden but kept; DisplayPulse shows it again.
			if (mc_pulse != null)
			{
				mc_pulse.Visible = false;
			}

			mc_content.Alpha = 1f;
			// Special and current frames are drawn at a -42 offset; resetting to 0 first makes the
			// default frame start at the origin.
			mc_background.Bitmap.X = 0;
			mc_background.Bitmap.Y = 0;

			// Ready items move the description up from 155 to 132.
			tf_desc.Y = ItemVO.IsReady ? 132 : 155;

			// Special items get the orange style whatever their progress. In-progress or ready
			// items get the current-mission frame, and all others the plain frame.
			if (ItemVO.IsSpecial)
			{
				mc_background.Img = menuMissions.mission_frame_orange;

				mc_background.Bitmap.X = -42;
				mc_background.Bitmap.Y = -42;

				tf_desc.TextColor = 0xD38F35;
				tf_count.TextColor = 0xD38F35;
				mc_locked.LoadBitmap(menuMissions.mission_icon_locked_orange);
				mc_glow.LoadBitmap(menuMissions.mission_item_glow_orange);
			}
			else if (ItemVO.IsInProgress || ItemVO.IsReady)
			{
				mc_background.Img = menuMissions.mission_frame_currentMission;
				mc_locked.LoadBitmap(menuMissions.mission_icon_locked_blue);
				mc_glow.LoadBitmap(menuMissions.mission_item_glow_blue);

				mc_background.Bitmap.X = -42;
				mc_background.Bitmap.Y = -42;

				// The description is bright only when the item is ready and not completed, in
				// progress or claimed; otherwise it is the dim blue.
				tf_desc.TextColor = !ItemVO.IsCompleted && ItemVO.IsReady && !ItemVO.IsInProgress && !ItemVO.IsClaimed ? 0x6CC0F8u : 0x546CC8u;
				tf_count.TextColor = 0xC4F6FF;
			}
			else
			{
				mc_background.Img = menuMissions.mission_frame;
				mc_locked.LoadBitmap(menuMissions.mission_icon_locked_blue);
				mc_glow.LoadBitmap(menuMissions.mission_item_glow_blue);

				tf_count.TextColor = 0xA1BFFE;
				tf_desc.TextColor = 0x546CC8;
				tf_count.TextColor = 0xC4F6FF;
			}

			// For example, CurrentCount 3 and GoalCount 10 give "3 / 10". The count shows only for
			// incomplete items with a positive goal that are in progress or ready.
			tf_count.Text = ItemVO.CurrentCount + " / " + ItemVO.GoalCount;
			tf_count.Visible = !ItemVO.IsCompleted && ItemVO.GoalCount > 0 && (ItemVO.IsInProgress || ItemVO.IsReady);

			tf_desc.StringID = ItemVO.DescriptionStrId;

			btn_start.Visible = ItemVO.IsReady && !ItemVO.IsCompleted;

			// VFX tracked from an earlier refresh are released first, so only one start VFX plays.
			ReleaseVFXs();
			// Special items get the final start VFX at (213, 210), others the standard one at
			// (214, 207). Both use scale 117 and PlayVFX's default looping.
			if (btn_start.Visible)
			{
				if (ItemVO.IsSpecial)
				{
					PlayVFX("3d/VFX/menus/missions/vfx_menus_missions_final_start.bdae", 213, 210, 117);
				}
				else
				{
					PlayVFX("3d/VFX/menus/missions/vfx_menus_missions_start.bdae", 214, 207, 117);
				}
			}

			btn_claim.Visible = ItemVO.IsCompleted && !ItemVO.IsClaimed;
			mc_rewardHolder.Alpha = ItemVO.IsCompleted && ItemVO.IsClaimed ? 0.5f : 1f;
			if (btn_claim.Visible)
			{
				// The claim VFX runs on the button through the root's VfxManager, so a root from
				// rootClass or the stage is needed here.
				RootManager root = rootClass ?? (Stage?.GetChildByName(Global.RootName) as RootManager);

				btn_claim.VfxManager = root.VfxManager;
				btn_claim.PlayVFX("3d/VFX/menus/missions/vfx_menus_missions_button_claim.bdae", 0, -20, 230);
			}
			else
			{
				btn_claim.ReleaseVFX();
			}

			HasNews = false;

			// Completed icons and the description never show together.
			mc_completeIcon1.Visible = ItemVO.IsCompleted && ItemVO.IsClaimed;
			mc_completeIcon2.Visible = mc_completeIcon1.Visible;
			tf_desc.Visible = !mc_completeIcon1.Visible;

			// Filters are cleared on every refresh; only the claimed branch adds the glow back.
			tf_label.Filters = new Filter[0];
			mc_locked.Visible = false;
			mc_glow.Visible = true;

			// Label states: in progress shows the label unless the claim button is visible, and
			// claimed shows the completed text with a glow. Locked items (not completed, ready or
			// in progress) fade the content and show the lock. Anything else hides the label.
			if (ItemVO.IsInProgress)
			{
				tf_label.Visible = !btn_claim.Visible;
				tf_label.Text = "!In Progress";
			}
			else if (ItemVO.IsCompleted && ItemVO.IsClaimed)
			{
				tf_label.Visible = !btn_claim.Visible && !btn_start.Visible;
				tf_label.StringID = "menu.missions_completed";
				tf_label.Filters = new Filter[1] { new GlowFilter(Color32.FromARGB(0x6635AFE5), 25f, 25f, 3f, false) };
				mc_glow.Visible = false;
			}
			else if(!ItemVO.IsCompleted && !ItemVO.IsReady && !ItemVO.IsInProgress)
			{
				tf_label.Visible = false;
				tf_label.Text = "";
				mc_content.Alpha = 0.25f;

				// Locked state
				mc_locked.Visible = true;

				if (ItemVO.IsSpecial)
				{
					// Added after the earlier ReleaseVFXs, so this locked VFX stays until the next
					// refresh or removal.
					PlayVFX("3d/VFX/menus/missions/vfx_menus_missions_final_locked.bdae", 214, 207, 117);
				}				
		    }
			else
			{
				tf_label.Visible = false;
			}

			// Every reward visual is hidden first; the branches below show at most one.
			mc_portrait.Visible = false;
			mc_gearItem.Visible = false;
			mc_rewardIcon.Visible = false;
			mc_championShardPortrait.Visible = false;

			tf_rewardAmount.Visible = true;
			if (ItemVO.Rewards.Count > 0)
			{
				// A non-empty RepresentIcon overrides the type-specific art. It is sized 160 by
				// 160 and centered, then its height is set to 162.
				if (ItemVO.RepresentIcon != null && ItemVO.RepresentIcon.Length > 0)
				{
					mc_rewardIcon.Img = ItemVO.RepresentIcon;
					mc_rewardIcon.Visible = true;
					mc_rewardIcon.Bitmap.Width = 160;
					mc_rewardIcon.Bitmap.Height = 160;
					mc_rewardIcon.Center();
					mc_rewardIcon.Bitmap.Height = 162;
				}
				else
				{
					// The first reward's type picks the image and size. The stone, shard and
					// essence icons come from CurrencyData by reward Id with a "_loaded/" prefix.
					// Champions, shards and gear use their own controls, and the default case
					// keeps whatever image mc_rewardIcon already holds.
					switch (ItemVO.Rewards[0].Type)
					{
						case RewardType.PvpCurrency:
							mc_rewardIcon.Img = _loaded.Pvp;
							mc_rewardIcon.Bitmap.Width = 145;
							mc_rewardIcon.Bitmap.Height = 145;
							mc_rewardIcon.Center();
							mc_rewardIcon.Bitmap.Y += 2f;
							mc_rewardIcon.Visible = true;
							break;
						case RewardType.Energy:
						case RewardType.EnergyPVP:
							mc_rewardIcon.Img = ItemVO.Rewards[0].IconPath;
							mc_rewardIcon.Visible = true;
							mc_rewardIcon.Bitmap.Width = 120;
							mc_rewardIcon.Bitmap.Height = 120;
							mc_rewardIcon.Center();
							break;
						case RewardType.Hard:
							mc_rewardIcon.Img = _loaded.icon_hard;
							mc_rewardIcon.Visible = true;
							mc_rewardIcon.Bitmap.Width = 160;
							mc_rewardIcon.Bitmap.Height = 160;
							mc_rewardIcon.Center();
							mc_rewardIcon.Bitmap.Y -= 4f;
							break;
						case RewardType.Soft:
							mc_rewardIcon.Img = _loaded.icon_soft;
							mc_rewardIcon.Bitmap.Width = 145;
							mc_rewardIcon.Bitmap.Height = 145;
							mc_rewardIcon.Center();
							mc_rewardIcon.Bitmap.X -= 2f;
							mc_rewardIcon.Bitmap.Y -= 2f;
							mc_rewardIcon.Visible = true;
							break;
						case RewardType.GuildCurrency:
							mc_rewardIcon.Img = _loaded.GuildCurrency_small;
							mc_rewardIcon.Bitmap.Width = 145;
							mc_rewardIcon.Bitmap.Height = 145;
							mc_rewardIcon.Center();
							mc_rewardIcon.Bitmap.X -= 2f;
							mc_rewardIcon.Bitmap.Y -= 2f;
							mc_rewardIcon.Visible = true;
							break;
						case RewardType.PlayerXP:
							mc_rewardIcon.Img = _loaded.icon_doubleXP;
							mc_rewardIcon.Bitmap.Width = 160;
							mc_rewardIcon.Bitmap.Height = 160;
							mc_rewardIcon.Center();
							mc_rewardIcon.Visible = true;
							break;
						case RewardType.SummoningStone:
						case RewardType.RareStone:
						case RewardType.LegendaryStone:
						case RewardType.FireStone:
						case RewardType.WaterStone:
						case RewardType.NatureStone:
						case RewardType.LightDarkStone:
							mc_rewardIcon.Img = "_loaded/" + CurrencyData.GetCurrencyIconPath(ItemVO.Rewards[0].Id);
							mc_rewardIcon.Bitmap.Width = 170;
							mc_rewardIcon.Bitmap.Height = 170;
							mc_rewardIcon.Center();
							mc_rewardIcon.Visible = true;
							break;
						case RewardType.Shard:
							mc_rewardIcon.Img = "_loaded/" + CurrencyData.GetCurrencyIconPath(ItemVO.Rewards[0].Id);
							mc_rewardIcon.Bitmap.Width = 150;
							mc_rewardIcon.Bitmap.Height = 150;
							mc_rewardIcon.Center();
							mc_rewardIcon.Visible = true;
							break;

						case RewardType.Essence:
							mc_rewardIcon.Img = "_loaded/" + CurrencyData.GetCurrencyIconPath(ItemVO.Rewards[0].Id);
							mc_rewardIcon.Bitmap.Width = 132;
							mc_rewardIcon.Bitmap.Height = 132;
							mc_rewardIcon.Center();
							mc_rewardIcon.Bitmap.Y += 3;
							mc_rewardIcon.Visible = true;
							break;
						case RewardType.Champion:
							mc_portrait.ChampionVO = ItemVO.Rewards[0].ChampionVO;
							mc_portrait.Visible = true;
							break;
						case RewardType.ChampionShards:
							mc_championShardPortrait.HeroId = ItemVO.Rewards[0].Id;
							mc_championShardPortrait.Visible = true;
							mc_rewardIcon.Visible = false;
							break;
						case RewardType.Gear:
							mc_gearItem.GearVO = ItemVO.Rewards[0].GearVO;
							mc_gearItem.Visible = true;
							break;
						default:
							mc_rewardIcon.Visible = true;
							mc_rewardIcon.Bitmap.Width = 160;
							mc_rewardIcon.Bitmap.Height = 160;
							mc_rewardIcon.Center();
							break;
					}
				}

				// A positive RepresentRewardAmount replaces the first reward's amount; for
				// example, 1500 gives "+" followed by the formatted 1500.
				if (ItemVO.RepresentRewardAmount > 0)
				{
					tf_rewardAmount.Text = "+" + TextUtilities.FormatNumber(ItemVO.RepresentRewardAmount);
				}
				else
				{
					tf_rewardAmount.Text = "+" + TextUtilities.FormatNumber(ItemVO.Rewards[0].Amount);
				}
			}
		}

		/// <summary>
		/// ElementAtOrDefault passes null when Rewards is empty. The reward appears at (210, 90),
		/// and RewardAnimationComplete runs after a 1500 delay.
		/// </summary>
		private void PlayRewardAnimation()
		{
			SimpleReward reward = new SimpleReward(ItemVO.Rewards.ElementAtOrDefault(0), 1f);
			reward.X = 210;
			reward.Y = 90;
			reward.AssetReward.AmountField.Width = 120;
			reward.AssetReward.AmountField.AntiSpillType = AntiSpillType.FinalGlyphOnly;
			reward.AssetReward.AmountField.Filters = new Filter[0];
			AddChild(reward);
			reward.PlayAnimation();

			Ixtarex.Engine.UI.Animation.Tween.DelayedCall(1500f, RewardAnimationComplete, null);
		}

		/// <summary>
		/// Dispatches enter and then exit of the "menu_victory_rewardPopup" tutorial view; nothing
		/// is dispatched once the card is off the stage.
		/// </summary>
		private void RewardAnimationComplete(object param)
		{
			RootManager root = (Stage?.GetChildByName(Global.RootName) as RootManager);
			root?.GetBridge<TutorialBridge>().DispatchEnterView("menu_victory_rewardPopup", true);

			if (root == null)
				return;

			root.GetBridge<TutorialBridge>().DispatchExitView("menu_victory_rewardPopup");
		}

		/// <summary>
		/// Setting any value plays the reward animation; the getter always returns true.
		/// </summary>
		public bool DebugClaim
		{
			get
			{
				return true;
			}

			set
			{
				PlayRewardAnimation();
			}
		}

		#region IFastAccess

		/// <summary>
		/// Built on the first __FastMethod call and shared by all instances.
		/// </summary>
		private static Dictionary<FastTokenKey, Int32> __FastAccessMap;

		/// <summary>
		/// A synchronized static method locks on the type, so the map is built and read by one
		/// thread at a time.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected new static Int32 __FastMethod(FastTokenKey fastTokenKey, Int32 level)
		{
			if (__FastAccessMap == null)
			{ __FastAccessMap = new Dictionary<FastTokenKey, Int32>() {
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "BoundsRect"), 1},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "mc_content"), 2},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "mc_pulse"), 3},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "mc_news"), 4},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "mc_background"), 5},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "mc_glow"), 6},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "mc_rewardIcon"), 7},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "mc_locked"), 8},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "mc_completeIcon1"), 9},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "mc_completeIcon2"), 10},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "vfx_completed"), 11},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "mc_rewardHolder"), 12},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "mc_portrait"), 13},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "mc_championShardPortrait"), 14},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "mc_gearItem"), 15},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "tf_rewardAmount"), 16},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "tf_desc"), 17},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "tf_label"), 18},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "tf_count"), 19},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "btn_start"), 20},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "btn_claim"), 21},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "mc_vfxHolder"), 22},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "list_vfxInstances"), 23},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "rootClass"), 24},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "Index"), 25},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "ItemVO"), 26},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "HasNews"), 27},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "ShowPulse"), 28},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "ButtonStart"), 29},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "ButtonClaim"), 30},
            {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Challenge.Controls.ChallengeItem", "DebugClaim"), 31},
          }; }

			Int32 res;
			// Members not found here are looked up in Sprite with level + 1. The result holds the
			// token in the low bits and the level from bit 24 up: tf_label at level 0 gives 18,
			// and a match one level up gives token | (1 << 24).
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out res))
				return (Sprite.__FastMethod(fastTokenKey, level + 1));

			return (res | (level << 24));
		}

		/// <summary>
		/// Level 0 addresses this class's members; any other level goes to the base with one level
		/// fewer.
		/// </summary>
		void IFastAccess.SetFastValue(Int32 token, Int32 level, Object value)
		{
			if (level == 0)
				switch (token)
				{
					case 1: BoundsRect = (Rectangle)value; return;
					case 2: mc_content = (Sprite)value; return;
					case 3: mc_pulse = (TutorialHighlight)value; return;
					case 4: mc_news = (NewsIcon)value; return;
					case 5: mc_background = (BitmapBase)value; return;
					case 6: mc_glow = (BitmapBase)value; return;
					case 7: mc_rewardIcon = (BitmapBase)value; return;
					case 8: mc_locked = (BitmapBase)value; return;
					case 9: mc_completeIcon1 = (BitmapBase)value; return;
					case 10: mc_completeIcon2 = (BitmapBase)value; return;
					case 11: vfx_completed = (VFX)value; return;
					case 12: mc_rewardHolder = (Sprite)value; return;
					case 13: mc_portrait = (ChampionPortraitItem)value; return;
					case 14: mc_championShardPortrait = (ChampionShardsPortraitItem)value; return;
					case 15: mc_gearItem = (GearFullInfoItem)value; return;
					case 16: tf_rewardAmount = (TextBase)value; return;
					case 17: tf_desc = (TextBase)value; return;
					case 18: tf_label = (TextBase)value; return;
					case 19: tf_count = (TextBase)value; return;
					case 20: btn_start = (SimpleButton)value; return;
					case 21: btn_claim = (VFXButton)value; return;
					case 22: mc_vfxHolder = (WorldDisplay)value; return;
					case 23: list_vfxInstances = (List<VFX>)value; return;
					case 24: rootClass = (RootManager)value; return;
					case 25: Index = (Int32)value; return;
					case 26: ItemVO = (ChallengeItemVO)value; return;
					// Goes through the property setter, so the news animation starts or stops as
					// well.
					case 27: HasNews = (Boolean)value; return;
					case 28: ShowPulse = (Boolean)value; return;
					// Tokens 29 and 30 name get-only properties, so writes to them are ignored.
					case 29: return;
					case 30: return;
					case 31: DebugClaim = (Boolean)value; return;
					// Unknown tokens at this level throw instead of falling through to the base.
					default: throw new FastAccessException(token);
				}

			base.__FastSetter(token, level - 1, value);
		}

		/// <summary>
		/// Mirrors SetFastValue, including the computed properties under tokens 27 to 31.
		/// </summary>
		Object IFastAccess.GetFastValue(Int32 token, Int32 level)
		{
			if (level == 0)
				switch (token)
				{
					case 1: return BoundsRect;
					case 2: return mc_content;
					case 3: return mc_pulse;
					case 4: return mc_news;
					case 5: return mc_background;
					case 6: return mc_glow;
					case 7: return mc_rewardIcon;
					case 8: return mc_locked;
					case 9: return mc_completeIcon1;
					case 10: return mc_completeIcon2;
					case 11: return vfx_completed;
					case 12: return mc_rewardHolder;
					case 13: return mc_portrait;
					case 14: return mc_championShardPortrait;
					case 15: return mc_gearItem;
					case 16: return tf_rewardAmount;
					case 17: return tf_desc;
					case 18: return tf_label;
					case 19: return tf_count;
					case 20: return btn_start;
					case 21: return btn_claim;
					case 22: return mc_vfxHolder;
					case 23: return list_vfxInstances;
					case 24: return rootClass;
					case 25: return Index;
					case 26: return ItemVO;
					case 27: return HasNews;
					case 28: return ShowPulse;
					case 29: return ButtonStart;
					case 30: return ButtonClaim;
					case 31: return DebugClaim;
					default: throw new FastAccessException(token);
				}

			return (base.__FastGetter(token, level - 1));
		}

		#endregion IFastAccess
	}
}
