/*
 * Builds and plays the reveal screen for a champion granted by a reward. The constructor lays out
 * every child at fixed coordinates, puts a zero-alpha 2048 by 1154 rectangle and then this sprite
 * into the holder, and calls InitAnimState to move animated parts to their starting values. Start
 * loads the champion through RefreshData and runs a chain: Step1 waits, Step2 schedules staggered
 * tweens and VFX calls timed from the champion's displayed star count, and Step3 turns input on.
 * Touching skills or strengths then opens a shared preview panel, the portrait or hint pushes a
 * champion preview menu, and the close button raises AnimationComplete. Leaving the stage releases
 * VFX and unhooks touch handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;
using Game;

namespace UserInterface.Menus.Gacha.Controls
{
	public class GachaResultAnimation : Sprite
	{
		/// <summary>
		/// Raised only from the close button's touch-end handler, which passes this instance; input
		/// on the button is off until Step3.
		/// </summary>
		public event AnimationCompleteHandler AnimationComplete;

		public RootManager Root { get; private set; }

		public HeroReward RewardData { get; private set; }

		public ChampionVO ChampionVO { get; private set; }

		/// <summary>
		/// The getter always returns true and the written value is ignored; any assignment calls
		/// Start and then InitAnimState.
		/// </summary>
		public bool DebugReplayAnimation 
		{
			get => true;
			set 
			{
				Start();
				InitAnimState();
			}
		}

		/// <summary>
		/// Holds only the VFX built by CreateNewVfxInstance (the non-pooled path), so Destroy can
		/// detach their world game objects.
		/// </summary>
		private List<VFX> VfxInstances = new List<VFX>();
		/// <summary>
		/// The item whose selected look SetCurrentSelectedState toggles; it is replaced only when
		/// ShowPreview finds a skill or strength to show.
		/// </summary>
		private InteractiveObject CurrentSelectedPreview;

		public delegate void AnimationCompleteHandler (GachaResultAnimation animation);

		/// <summary>
		/// Receives both the event blocker and this sprite in the constructor, and Kill removes
		/// both from it.
		/// </summary>
		private Sprite ParentHolder;

		/// <summary>
		/// A rectangle at zero alpha that sits under this sprite in the holder; Step1 also tweens
		/// it with no properties, purely as a timer.
		/// </summary>
		private Sprite mc_eventBlocker;
		private GachaResultSkillPreview mc_skillPreview;
		private WorldDisplay mc_vfxHolder;

		private Sprite mc_topHolder;

		private ButtonBase btn_portrait;
		private AssetBase mc_portrait;
		private AssetBase mc_frame;
		private AssetBase mc_sagaframe;
		private ElementIcon mc_championElement;
		private BitmapBase mc_elementGlow;
		private TextBase tf_championName;
		private ButtonBase btn_hint;
		private BitmapBase mc_typeIcon;
		private TextBase tf_championType;
		private LinearStarComponent cmp_tier;
		private ListBase list_skills;
		private BitmapBase mc_separator;
		private TextBase tf_strengths;
		private ListBase list_strengths;

		private TextBase tf_title;
		private TextBase tf_description;
		private BitmapBase mc_descBackground;
		private SimpleButton btn_close;

		/// <summary>
		/// Children are added in draw order, so the VFX holder and skill preview, added last, cover
		/// the info layout.
		/// </summary>
		public GachaResultAnimation(Sprite holder, HeroReward rewardData)
		{
			base.Name = "mc_gachaAnimation";
			ParentHolder = holder;
			RewardData = rewardData;

			btn_close = new SimpleButton(commonButton.btn_large, true);
			btn_close.Name = "btn_close";
			btn_close.X = 1810f;
			btn_close.Y = 1057f;
			btn_close.LabelID = "menu.common_btn_ok";
			btn_close.Textfield.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(1711276032u), 6f, 6f, 2f, inner: false) };
			base.AddChild(btn_close);

			mc_descBackground = new BitmapBase(menuResultScreen.resultScreen_frame_infos);
			mc_descBackground.Name = "mc_descBackground";
			mc_descBackground.X = 760f;
			mc_descBackground.Y = 625f;
			mc_descBackground.Alpha = 0.6f;
			base.AddChild(mc_descBackground);

			tf_description = new TextBase();
			tf_description.Name = "tf_description";
			tf_description.X = 794;
			tf_description.Y = 740;
			tf_description.Width = 320;
			tf_description.Height = 240;
			tf_description.FontName = "Roboto";
			tf_description.FontSize = 30;
			tf_description.TextColor = 9869556u; //0x9698F4
			tf_description.Align = TextFormatAlign.Left;
			tf_description.VAlign = TextFormatVAlign.Middle;
			tf_description.Multiline = true;
			base.AddChild(tf_description);

			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.X = 792;
			tf_title.Y = 685;
			// The width comes from the description background bitmap, less 64 pixels, so
			// mc_descBackground must be created first.
			tf_title.Width = mc_descBackground.Width - 64;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 50;
			tf_title.TextColor = 9869556u;
			tf_title.StringID = "championinfo.champion_desc_label";
			base.AddChild(tf_title);

			list_strengths = new ListBase();
			list_strengths.Name = "list_strenghts";
			list_strengths.X = 47;
			list_strengths.Y = 626;
			// The list calls this per index once ItemCount is set; the handler reads ChampionVO,
			// so only RefreshData gives it a non-zero count.
			list_strengths.CreateItemFunction = StrengthsItemCreationHandler;
			base.AddChild(list_strengths);

			tf_strengths = new TextBase();
			tf_strengths.Name = "tf_strengths";
			tf_strengths.X = 43;
			tf_strengths.Y = 575;
			tf_strengths.FontName = "Roboto";
			tf_strengths.FontSize = 35;
			tf_strengths.TextColor = 15396086;
			tf_strengths.Align = TextFormatAlign.Left;
			tf_strengths.IsUpperCase = true;
			tf_strengths.StringID = "menu.common_label_strengths";
			base.AddChild(tf_strengths);

			mc_separator = new BitmapBase(menuResultScreen.resultScreen_separator);
			mc_separator.Name = "mc_separator";
			mc_separator.X = 47;
			mc_separator.Y = 536;
			base.AddChild(mc_separator);

			//Skills
			list_skills = new ListBase();
			list_skills.Name = "list_skills";
			list_skills.X = 45;
			list_skills.Y = 372;
			list_skills.CreateItemFunction = SkillsItemCreationHandler;
			base.AddChild(list_skills);

			//ChampionInfos
			mc_topHolder = new Sprite();
			mc_topHolder.Name = "mc_topHolder";
			base.AddChild(mc_topHolder);

			BitmapBase bmp_infobg = new BitmapBase(menuHeroInventory.infos_bg);
			bmp_infobg.Name = "mc_infoBackground";
			bmp_infobg.X = 345;
			bmp_infobg.Y = 188;
			mc_topHolder.AddChild(bmp_infobg);

			//Tier
			cmp_tier = new LinearStarComponent(61, true, false);
			cmp_tier.Name = "cmp_tier";
			cmp_tier.X = 594;
			cmp_tier.Y = 263;
			cmp_tier.ScaleX = cmp_tier.ScaleY = .8f;
			cmp_tier.TierMax = 6;
			mc_topHolder.AddChild(cmp_tier);

			BitmapBase mc_roleSeparator = new BitmapBase(menuHeroInventory.infos_separator);
			mc_roleSeparator.Name = "mc_roleSeparator";
			mc_roleSeparator.X = 533;
			mc_roleSeparator.Y = 198;
			mc_topHolder.AddChild(mc_roleSeparator);

			//Role
			tf_championType = new TextBase();
			tf_championType.Name = "tf_championType";
			tf_championType.X = 344;
			tf_championType.Y = 314;
			tf_championType.Width = 192;
			tf_championType.FontName = "Roboto";
			tf_championType.FontSize = 30;
			tf_championType.TextColor = 9869556u; //0x9698F4
			tf_championType.IsUpperCase = true;
			mc_topHolder.AddChild(tf_championType);

			mc_typeIcon = new BitmapBase();
			mc_typeIcon.Name = "mc_typeIcon";
			mc_typeIcon.X = 396;
			mc_typeIcon.Y = 202;
			mc_topHolder.AddChild(mc_typeIcon);

			btn_hint = new SimpleButton(commonButton.button_help, true);
			btn_hint.Name = "btn_hint";
			btn_hint.X = 910;
			btn_hint.Y = 120;
			mc_topHolder.AddChild(btn_hint);

			tf_championName = new TextBase();
			tf_championName.Name = "tf_championName";
			tf_championName.X = 463;
			tf_championName.Y = 122;
			tf_championName.Width = 398;
			tf_championName.FontName = "BebasNeue";
			tf_championName.FontSize = 100;
			tf_championName.TextColor = 15396086u; //0xEAECF6
			tf_championName.Filters = TextColors.GetShadowByColor(1144227u);
			mc_topHolder.AddChild(tf_championName);

			BitmapBase mc_elementSeparator = new BitmapBase(menuHeroInventory.infos_separator);
			mc_elementSeparator.Name = "mc_elementSeparator";
			mc_elementSeparator.X = 455;
			mc_elementSeparator.Y = 75;
			mc_elementSeparator.ScaleY = 0.7f;
			mc_topHolder.AddChild(mc_elementSeparator);

			mc_elementGlow = new BitmapBase();
			mc_elementGlow.Name = "mc_elementGlow";
			mc_elementGlow.X = 295;
			mc_elementGlow.Y = 37;
			mc_elementGlow.ScaleX = mc_elementGlow.ScaleY = 1.2f;
			mc_topHolder.AddChild(mc_elementGlow);

			mc_championElement = new ElementIcon();
			mc_championElement.Name = "mc_championElement";
			mc_championElement.X = 385;
			mc_championElement.Y = 122;
			mc_championElement.ScaleX = mc_championElement.ScaleY = .65f;
			mc_topHolder.AddChild(mc_championElement);

			//Portrait
			btn_portrait = new ButtonBase();
			btn_portrait.Name = "btn_portrait";
			btn_portrait.X = 47;
			btn_portrait.Y = 79;
			mc_topHolder.AddChild(btn_portrait);

			// The image path is assigned later in RefreshData with a "_loaded/" prefix.
			mc_portrait = new AssetBase(260, 275, true);
			mc_portrait.Name = "mc_portrait";
			btn_portrait.Content.AddChild(mc_portrait);

			mc_frame = new AssetBase(uiHeroPortrait.portrait_bg, 260, 275);
			mc_frame.Name = "mc_frame";
			btn_portrait.Content.AddChild(mc_frame);

			// Hidden here; RefreshData shows it only when the champion's saga is BurningSoul.
			mc_sagaframe = new AssetBase(menuSaga.saga_frame_portrait);
			mc_sagaframe.Name = "mc_sagaframe";
			mc_sagaframe.X = -48;
			mc_sagaframe.Y = -47;
			mc_sagaframe.ScaleX = 1.08f;
			mc_sagaframe.ScaleY = 1.08f;
			mc_sagaframe.Visible = false;
			btn_portrait.Content.AddChild(mc_sagaframe);

			// VFX are placed in this holder's coordinate space; CreateVfx converts each target's
			// bounds into it.
			mc_vfxHolder = new WorldDisplay();
			mc_vfxHolder.Name = "mc_vfxHolder";
			base.AddChild(mc_vfxHolder);

			mc_skillPreview = new GachaResultSkillPreview();
			mc_skillPreview.Name = "mc_skillPreview";
			mc_skillPreview.Content.X = 1120;
			mc_skillPreview.Content.Y = 188;
			mc_skillPreview.Visible = false;
			// Closing the preview calls OnPreviewClosed, which clears the selected look of the
			// touched item.
			mc_skillPreview.CloseMethod = OnPreviewClosed;
			base.AddChild(mc_skillPreview);
			mc_eventBlocker = Draw.DrawRectangle(2048f, 1154f, 1974840u);
			mc_eventBlocker.Name = "mc_eventBlocker";
			mc_eventBlocker.Alpha = 0f;
			ParentHolder.AddChild(mc_eventBlocker);
			ParentHolder.AddChild(this);
			// Input stays off during the reveal; Step3 turns it back on after the last tween.
			base.MouseChildren = false;
			base.MouseEnabled = false;
			InitAnimState();
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;

			// If the holder is already on the stage, the touch handlers are hooked directly here
			// rather than waiting for AddedToStage.
			if (Stage != null)
			{
				AddedToStageHandler(null, null);
			}
		}

		/// <summary>
		/// Works in two passes: non-pooled VFX have their game objects detached from the world
		/// hierarchy, then every VFX child of the holder is handed to the VFX manager before the
		/// holder is emptied. Root is set by RefreshData, which runs before any VFX is created.
		/// </summary>
		private void Destroy()
		{
			for (int i = 0; i < VfxInstances.Count; i++)
			{
				if (VfxInstances[i].GameObject != null)
				{
					VfxInstances[i].GameObject.Parent = null;
				}
			}
			VfxInstances.Clear();

			for (int i = 0; i < mc_vfxHolder.NumChildren; i++)
			{
				DisplayObject child = mc_vfxHolder.GetChildAt(i);
				if (child is VFX)
				{
					Root.VfxManager.ReleaseInstance(child as VFX);
				}
			}
			mc_vfxHolder.RemoveAllChildren();
		}

		/// <summary>
		/// Handlers are attached on stage entry and detached in RemovedFromStageHandler, keeping
		/// one subscription per stay on stage.
		/// </summary>
		private void AddedToStageHandler(object sender, EventArgs e)
		{
			btn_close.TouchEnd += CloseTouchEndHandler;
			btn_portrait.TouchEnd += HintTouchEndHandler;
			btn_hint.TouchEnd += HintTouchEndHandler;
			list_skills.ItemTouchEnd += SkillsItemTouchEndHandler;
			list_strengths.ItemTouchEnd += StrengthsItemTouchEndHandler;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			// Cleanup of the effects runs before the handlers are unhooked, on every removal from
			// the stage.
			Destroy();
			btn_close.TouchEnd -= CloseTouchEndHandler;
			btn_portrait.TouchEnd -= HintTouchEndHandler;
			btn_hint.TouchEnd -= HintTouchEndHandler;
			list_skills.ItemTouchEnd -= SkillsItemTouchEndHandler;
			list_strengths.ItemTouchEnd -= StrengthsItemTouchEndHandler;
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			AnimationComplete?.Invoke(this);
		}

		/// <summary>
		/// The portrait and hint button share this handler; ChampionVO is set by RefreshData, which
		/// runs before input is enabled.
		/// </summary>
		private void HintTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams (ChampionVO));
		}

		/// <summary>
		/// Items sit 175 pixels apart, so index 2 lands at X 350. The skill is the Value of the
		/// pair at that position in Skills' enumeration order, and is null when Skills is null.
		/// </summary>
		private DisplayObject SkillsItemCreationHandler(int itemIndex, object[] args)
		{
			ChampionInventorySkillItem item = new ChampionInventorySkillItem() {
				Name = "item_" + itemIndex,
				X = itemIndex * 175
			};
			item.ScaleX = item.ScaleY = .8f;
			item.SkillVO = ChampionVO.Skills?.ElementAtOrDefault(itemIndex).Value;
			item.AssetLevel.Visible = false;
			return item;
		}

		private void SkillsItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
			// Maps the touched item back to its skill by the same index lookup used at creation.
			var vo = ChampionVO.Skills?.ElementAtOrDefault(e.ItemIndex).Value;
			ShowPreview(e.DisplayItem as InteractiveObject, skillVO: vo);
		}

		/// <summary>
		/// Rows are 150 pixels apart, and the value passed to Animate grows by 65 per row: 1635,
		/// 1700, 1765 for indexes 0 to 2. ItemCount comes from Strengths.Count, so the index stays
		/// within the list.
		/// </summary>
		private DisplayObject StrengthsItemCreationHandler(int itemIndex, object[] args)
		{
			GachaResultStrenghtItem item = new GachaResultStrenghtItem();
			item.Name = "item_" + itemIndex;
			item.Y = itemIndex * 150;
			item.Strength = ChampionVO.Strengths.ElementAtOrDefault(itemIndex);
			item.StrengthData = Root.GetBridge<InventoryBridge>().GetStrengthData(item.Strength.Tag.ToString());
			item.RefreshDisplay(Root, true);
			item.Animate(1635 + 65 * itemIndex);
			return item;
		}

		private void StrengthsItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
			var strength = ChampionVO.Strengths?.ElementAtOrDefault(e.ItemIndex);
			var item = e.DisplayItem as InteractiveObject;
			// Touches on items whose MouseEnabled is false are ignored.
			if (item.MouseEnabled)
			{
				ShowPreview(item, strength: strength);
			}
		}

		/// <summary>
		/// Puts every animated part at the starting values Step2 tweens from: the info block 600
		/// pixels left and transparent, the strengths label off to the left, the description parts
		/// transparent, and the close button half its width past the right edge of the master
		/// width. It also empties the strengths list.
		/// </summary>
		private void InitAnimState()
		{
			list_strengths.ItemCount = 0;
			mc_topHolder.X = -600;
			mc_topHolder.Alpha = 0;
			mc_championElement.Visible = false;
			mc_elementGlow.Visible = false;
			list_skills.Visible = false;
			mc_separator.Alpha = 0;
			tf_strengths.X = -557;
			tf_strengths.Alpha = 0;
			tf_title.Alpha = 0;
			tf_description.Alpha = 0;
			mc_descBackground.Alpha = 0;
			btn_close.Alpha = 0;
			btn_close.Visible = false;
			btn_close.X = Config.Global.Master.Width + btn_close.Width * .5f;
		}

		/// <summary>
		/// Does nothing when off stage or without reward data. Root is taken from the display tree
		/// here, so it is null until the first full run. Level and star from the reward overwrite
		/// the preview champion's values, and the glow and class icon paths are built from
		/// lowercased enum names.
		/// </summary>
		public void RefreshData()
		{
			if (Stage == null || RewardData == null)
			{
				return;
			}

			Root = this.GetRoot();
			ChampionVO = Root.GetBridge<InventoryBridge>().GetPreviewChampion(RewardData.Id);
			ChampionVO.Level = RewardData.Level;
			ChampionVO.Star = (RewardData.Star);
			mc_portrait.Img = ("_loaded/" + ChampionVO.Portrait);
			mc_championElement.Element = ChampionVO.Element;
			mc_elementGlow.Img = "menuHeroInventory/glow_element_" + ChampionVO.Element.ToString().ToLower() + ".png";
			tf_championName.StringID = (ChampionVO.NameStrId);
			mc_typeIcon.Img = ("commonIcons/icon_class_" + ChampionVO.Type.ToString().ToLower() + ".png");
			tf_championType.StringID = (ChampionVO.TypeStrId);
			cmp_tier.Tier = ChampionVO.DisplayStar;
			list_skills.ItemCount = ChampionVO.Skills.Count;
			list_strengths.ItemCount = ChampionVO.Strengths?.Count ?? 0;
			tf_description.StringID = (ChampionVO.GetChampionInfoStrId());
			// Hide the description and title if we don't have informations about the class
			bool hasDescription = tf_description.PlainText != ChampionVO.GetChampionInfoStrId();
			// The check treats localized text equal to the raw ID as a missing string; the
			// background shares the title's and description's visibility.
			mc_descBackground.Visible = tf_title.Visible = tf_description.Visible = hasDescription;
			cmp_tier.ListTier.Visible = false;
			mc_sagaframe.Visible = ChampionVO.Saga == Game.Saga.BurningSoul;
		}

		/// <summary>
		/// RefreshData must come first because Step2's timings read ChampionVO.DisplayStar.
		/// </summary>
		public void Start()
		{
			RefreshData();
			Step1();
		}

		private void Step1()
		{
			// The tween changes nothing on the blocker; its duration of 1000 is just the wait
			// before Step2.
			TweenMax.To(mc_eventBlocker, 1000, new TweenDelegate(Step2));
		}

		private void Step2(ITween tween, object param)
		{
			TweenDelegate showList = (animTween, animParam) => {
				list_skills.Visible = true;
			};

			// Each displayed star adds 300, matching PlayTierVfx's spacing. With 5 stars it is
			// 1500: stars fire at 600 to 1800, skill VFX at 2100, the skills list at 2400,
			// separator and label at 2500, the close button at 2965, and the description at 3335,
			// so Step3 runs at 3670.
			int tierToStarDelay = ChampionVO.DisplayStar * 300;
			TweenLite.To(mc_topHolder, 300, new TweenLiteArgs(
				x: 0,
				alpha: 1
			));

			// Zero-duration tweens on this sprite act as timers that call their onComplete after
			// the delay.
			TweenLite.To(this, 0, new TweenLiteArgs(
				delay: 300,
				onComplete: PlayElementVfx
			));
			TweenLite.To(this, 0, new TweenLiteArgs(
				delay: 600,
				onComplete: PlayTierVfx
			));
			TweenLite.To(this, 0, new TweenLiteArgs(
				delay: 600 + tierToStarDelay,
				onComplete: PlaySkillVFXs
			));
			TweenLite.To(this, 0, new TweenLiteArgs(
				delay: 900 + tierToStarDelay,
				onComplete: showList
			));
			TweenLite.To (mc_separator, 135, new TweenLiteArgs(alpha : 1, delay : 1000 + tierToStarDelay));
			TweenLite.To (tf_strengths, 335, new TweenLiteArgs(x : 43, alpha : 1, delay : 1000 + tierToStarDelay));

			// This tween moves nothing; it shows the close button exactly when its slide-in below
			// begins.
			TweenLite.To(this, 1465 + tierToStarDelay, new TweenLiteArgs(
				onComplete: OnCloseButtonStartAnimation
			));
			// Slides in from the off-screen X set by InitAnimState, accelerating with an
			// exponential ease-in.
			TweenLite.To(btn_close, 665, new TweenLiteArgs(
				x: 1810,
				alpha: 1,
				delay: 1465 + tierToStarDelay,
				ease: Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseIn
			));

			TweenLite.To(mc_descBackground, 565, new TweenLiteArgs(
				alpha: .6f,
				delay: 1535 + tierToStarDelay
			));
			TweenLite.To(tf_title, 565, new TweenLiteArgs(
				alpha: 1,
				delay: 1535 + tierToStarDelay
			));
			// The description fade is the last tween to finish, so Step3 hangs off its completion.
			TweenLite.To(tf_description, 335, new TweenLiteArgs(
				alpha: 1,
				delay: 1835 + tierToStarDelay,
				onComplete: Step3
			));
		}

		private void Step3(ITween tween, object param)
		{
			base.MouseChildren = true;
			base.MouseEnabled = true;
		}

		/// <summary>
		/// Centers the effect on the target's bounds in holder space. It takes a pooled instance or
		/// builds a new one, and returns quietly if none is available. Scale, loop, rotation and
		/// time are reset on every call so a reused instance starts from the beginning.
		/// </summary>
		private void CreateVfx(string path, string name, DisplayObject targetPosition, bool loop = false, VFXManager.ReleaseMode releaseMode = VFXManager.ReleaseMode.DestroyInPlace, bool fromPool = true)
		{
			var position = targetPosition.GetBounds(mc_vfxHolder).Center;
			VFX vfx;
			if (fromPool)
			{
				vfx = Root.VfxManager.GetInstance(path, releaseMode);
			}
			else
			{
				vfx = CreateNewVfxInstance (path, releaseMode);
			}
			if (vfx == null)
			{
				return;
			}
			vfx.Name = name;
			vfx.UniformScale = 92;
			vfx.Loop = loop;
			vfx.X = position.X;
			vfx.Y = position.Y;
			vfx.RotationX = vfx.RotationY = 0;
			vfx.Time = 0;
			mc_vfxHolder.AddChild(vfx);
		}

		/// <summary>
		/// Returns null when off stage, since the game object is loaded into the stage's world
		/// root. The instance is tracked for Destroy, and its game object is re-parented once it
		/// reaches the stage.
		/// </summary>
		private VFX CreateNewVfxInstance(string path, VFXManager.ReleaseMode releaseMode)
		{
			if (Stage == null)
			{
				return null;
			}
			var vfx = new VFX (Stage.World.Root.AddGameObjectFromFile (path), path);
			vfx.Loop = false;
			VfxInstances.Add(vfx);
			vfx.AddedToStage += Vfx_AddedToStage;
			return vfx;
		}

		/// <summary>
		/// One-shot: the handler removes itself, then moves the game object under the
		/// WorldDisplay's root object so it renders with the holder.
		/// </summary>
		private void Vfx_AddedToStage(object sender, EventArgs e)
		{
			(sender as VFX).AddedToStage -= Vfx_AddedToStage;
			var vfx = sender as VFX;
			var vfxHolder = vfx.Parent as WorldDisplay;
			vfx.GameObject.Parent = vfxHolder.RootObject;
		}

		/// <summary>
		/// Schedules one effect and one star sound per displayed star, 300 apart by index, capped
		/// by the number of star slots. The index travels as onCompleteParams and names the effect
		/// and picks the star item to center on; these effects always bypass the pool.
		/// </summary>
		private void PlayTierVfx(ITween tween, object param)
		{
			TweenDelegate createVfx = (animTween, animParam) => {
				Root?.GetBridge<SoundBridge>()?.PlaySFX("sfx_ui_summon_stars");
				CreateVfx("3d/VFX/menus/gacha/vfx_menus_gacha_result_star_normal.bdae", "vfx_tier_" + (int) animParam, cmp_tier.ListTier.GetItemByDataIndex((int) animParam), fromPool: false);
			};

			for (int i = 0; i < cmp_tier.ListTierMax.ItemCount; i++)
			{
				if (i < ChampionVO.DisplayStar)
				{
					TweenLite.To (this, 0, new TweenLiteArgs(delay: i * 300, onComplete: createVfx, onCompleteParams: i));
				}
			}
		}

		private void PlayElementVfx(ITween tween, object param)
		{
			// The effect file is chosen by the lowercased element name.
			CreateVfx($"3d/VFX/menus/gacha/vfx_menus_gacha_result_element_{ChampionVO.Element.ToString().ToLower()}.bdae", "vfx_element", mc_championElement, loop: false);
		}

		/// <summary>
		/// All skill items get the same element-based effect at once, each centered on its list
		/// item.
		/// </summary>
		private void PlaySkillVFXs(ITween tween, object param)
		{
			for (int i = 0; i < list_skills.ItemCount; i ++)
			{
				CreateVfx($"3d/VFX/menus/gacha/vfx_menus_gacha_result_skill_{ChampionVO.Element.ToString().ToLower()}.bdae", "vfx_skill_" + i, list_skills.GetItemByDataIndex(i), loop: false);
			}
		}

		private void OnCloseButtonStartAnimation(ITween tween, object param)
		{
			btn_close.Visible = true;
		}

		/// <summary>
		/// Only detaches from the holder; the release of effects and touch handlers is done by
		/// RemovedFromStageHandler.
		/// </summary>
		public void Kill()
		{
			ParentHolder.RemoveChild(mc_eventBlocker);
			ParentHolder.RemoveChild(this);
		}

		public void OnPreviewClosed()
		{
			SetCurrentSelectedState(false);
		}

		/// <summary>
		/// Clears the previous selection first. A skill takes precedence over a strength; with
		/// neither, it returns before changing the selection or showing the panel. Skill titles get
		/// the leader element's localized name substituted, and a strength title gets the quality
		/// adjective only when its data allows it and the quality reaches the minimum shown type.
		/// </summary>
		private void ShowPreview(InteractiveObject target, SkillVO skillVO = null, HeroStrength strength = null)
		{
			SetCurrentSelectedState(false);

			if (skillVO != null)
			{
				mc_skillPreview.IsSkill = true;
				mc_skillPreview.SkillVO = skillVO;

				var dict = new Dictionary<string, object>();
				if (!String.IsNullOrEmpty(skillVO.LeaderElement))
				{
					dict.Add("element", LocalizationManager.FromStringID($"menu.common_element_{skillVO.LeaderElement.ToLower()}"));

					mc_skillPreview.TitleStrId = LocalizationManager.ParseStringID(skillVO?.LocId, dict);
				}
				else
				{
					mc_skillPreview.TitleStrId = skillVO?.LocId;
				}

				if (!String.IsNullOrEmpty(skillVO?.DescriptionLocId))
				{
					if (skillVO.DescVariables != null && skillVO.DescVariables.Count > 0)
					{
						mc_skillPreview.DescriptionText = LocalizationManager.ParseStringID(skillVO.DescriptionLocId, skillVO.DescVariables);
					}
					else
					{
						mc_skillPreview.DescriptionText = LocalizationManager.FromStringID(skillVO.DescriptionLocId);
					}
				}
			}
			else if (strength != null)
			{
				mc_skillPreview.IsSkill = false;
				mc_skillPreview.Icon = strength.IconImagePath;
				mc_skillPreview.IconColor = Game.HeroStrength.QualityColors[strength.Quality];
				var data = Root.GetBridge<InventoryBridge>().GetStrengthData(strength.Tag.ToString());

				// Display adjective
				if (data?.UseAdjective == true && (int)strength.Quality >= (int)data.MinShownQualityType)
				{
					mc_skillPreview.TitleStrId = LocalizationManager.ParseStringID("championinfo.strength_syntax", strength.QualityStrId, strength.TagStrId);
				}
				else
				{
					mc_skillPreview.TitleStrId = strength.TagStrId;
				}

				mc_skillPreview.DescriptionText = LocalizationManager.FromStringID(strength?.DescStrId ?? "");
			}
			else
			{
				return;
			}

			CurrentSelectedPreview = target;
			SetCurrentSelectedState(true);
			mc_skillPreview.Show();
		}

		/// <summary>
		/// Known item types use their own IsSelected flag. Any other target has its MouseEnabled
		/// turned off while selected and back on when deselected. The reference is kept after
		/// deselection.
		/// </summary>
		private void SetCurrentSelectedState(bool isSelected)
		{
			if (CurrentSelectedPreview != null)
			{
				if (CurrentSelectedPreview is GachaResultStrenghtItem)
				{
					(CurrentSelectedPreview as GachaResultStrenghtItem).IsSelected = isSelected;
				}
				else if (CurrentSelectedPreview is ChampionInventorySkillItem)
				{
					(CurrentSelectedPreview as ChampionInventorySkillItem).IsSelected = isSelected;
				}
				else
				{
					CurrentSelectedPreview.MouseEnabled = !isSelected;
				}
			}
		}
	}
}
