/*
 * Runs a pop-up form that collects a real name, a national ID number and a phone number, and shows
 * a row of currency rewards beside it. Init builds every display object once. OnPush fetches the
 * CompliancyBridge, and OnFocusIn reads the reward amounts from it, so OnPush has to run before
 * the first focus-in. The confirm handler checks the three inputs against regular expressions,
 * recolours each field, and then either calls the bridge's Register or raises an alert. Keyboard
 * handlers slide mc_content up so the focused input stays above the on-screen keyboard. The
 * IFastAccess members and bis map numeric tokens to fields, passing other levels to the base
 * class.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Sound;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Game;
using Ixtarex.Aspects;
using UserInterface.Menus.ActionResult.Controls;
using UserInterface;

namespace UserInterface.Menus.Settings
{
	public class RealInfoRegistration : PopUpMenu, IFastAccess
	{
		/// <summary>
		/// Yields null when Stage is null. Init reads it without a null check to build the currency
		/// icon paths, so Init needs a stage whose World already holds a MetaComponent.
		/// </summary>
		protected MetaComponent MetaComponentRef { get { return Stage?.World.GetGlobalComponent<MetaComponent>(); } }

		private CompliancyBridge compliancyBridge;
		/// <summary>
		/// Set by InputFocusInHandler and cleared by DeviceKeyboardWillShow, so the content moves
		/// for a keyboard only after some input has just gained focus.
		/// </summary>
		private TextBase currentInput;

		/// <summary>
		/// Width and height of each input background. SetDisplayState reuses them when it redraws a
		/// background, so the redrawn box matches the first one.
		/// </summary>
		private const int INPUT_BOX_WIDTH = 775;
		private const int INPUT_BOX_HIGHT = 86;

		private TextBase tf_title;
		private SimpleButton btn_confirm;
		private SimpleButton btn_skip;
		private NineSliceBase mc_background;
		private TextBase tf_subText;
		private TextBase tf_text;
		private Sprite mc_rewardHolder;
		private Sprite mc_rewardBackground;
		private TextBase tf_reward_title;
		private ScrollableListBase list_rewards;
		private CurrencyReward RewardItem;
		private CurrencyIcon mc_iconHC;
		private CurrencyIcon mc_iconRareStone;
		private CurrencyIcon mc_iconLegendaryShards;
		private TextBase tf_currencyAmountHC;
		private TextBase tf_currencyAmountRareStone;
		private TextBase tf_currencyAmountLegendaryShards;
		private Sprite mc_holder_Name;
		private TextBase tf_header_Name;
		private TextBase tf_input_Name;
		private Sprite mc_inputBg_Name;
		private BitmapBase mc_inputGlowEdge_Name;
		private TweenMax tween1;
		private Sprite mc_holder_NationalID;
		private TextBase tf_header_NationalID;
		private TextBase tf_input_NationalID;
		private Sprite mc_inputBg_NationalID;
		private BitmapBase mc_inputGlowEdge_NationalID;
		private TweenMax tween2;
		private Sprite mc_holder_Phone;
		private TextBase tf_header_Phone;
		private TextBase tf_input_Phone;
		private Sprite mc_inputBg_Phone;
		private BitmapBase mc_inputGlowEdge_Phone;
		private TweenMax tween3;

		/// <summary>
		/// Shared by every instance and built on the first call to bis. The lock from the
		/// Synchronized attribute guards that lazy build.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public List<LevelRewardData> RegistrationRewards { get; set; }

		public RealInfoRegistration()
			: base()
		{
			Name = "menu_realInfoRegistration";
		}

		protected override void Init()
		{
			// The base setup runs before any child is added to mc_content.
			base.Init();

			// Main background
			mc_background = new NineSliceBase(menuPopup.popup_socialHUB, 1792, 1007, 2);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);

			btn_confirm = new SimpleButton(commonButton.btn_large_blue2, false, 0.74f);
			btn_confirm.Name = "btn_confirm";
			// Places the confirm button in the right half, around three quarters of the background
			// width. The skip button below is centred on the quarter mark instead.
			btn_confirm.X = mc_background.Width * 0.75f - btn_confirm.Width * 0.35f;
			btn_confirm.Y = mc_background.Height - btn_confirm.Height - 50;
			btn_confirm.Textfield.Y = 65;
			btn_confirm.Scale = new Ixtarex.Engine.Vector3(0.75f, 0.75f, 1f);
			btn_confirm.LabelID = "menu.realinfo_enter";
			mc_content.AddChild(btn_confirm);

			btn_skip = new SimpleButton(commonButton.btn_large_red, false, 0.74f);
			btn_skip.Name = "btn_skip";
			btn_skip.X = mc_background.Width * 0.25f - btn_skip.Width * 0.5f;
			// The skip button shares the confirm button's Y so the two sit on one row.
			btn_skip.Y = btn_confirm.Y;
			btn_skip.Textfield.Y = 65;
			btn_skip.Scale = new Ixtarex.Engine.Vector3(0.75f, 0.75f, 1f);
			btn_skip.LabelID = "menu.realinfo_later";

			// Starts hidden. OnPush shows it only when the bridge reports that registration can be
			// skipped.
			btn_skip.Visible = false;
			mc_content.AddChild(btn_skip);

			// Title
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.Width = 440;
			tf_title.Height = 84;
			tf_title.X = (mc_background.Width - tf_title.Width) / 2;
			tf_title.Y = 15;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 70;
			tf_title.TextColor = 0xeaecf6;
			tf_title.StringID = "menu.realinfo_title";
			tf_title.Filters = new Filter[] { new GlowFilter(Ixtarex.Engine.Color32.FromARGB(0xBB808CFE), 36, 28, 3) };
			mc_content.AddChild(tf_title);

			//Main window
			mc_content.X = (Config.Global.Master.Width - mc_background.Width) / 2;
			// ContentY holds the vertical resting position. Both keyboard handlers return
			// mc_content.Y to it or measure from it.
			this.ContentY = (Config.Global.Master.Height - mc_background.Height) / 2;

			//text
			bool chinese = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ChineseSimplifiedMandarin.LanguageCode
			               || LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ChineseTraditionalCantonese.LanguageCode;
			tf_text = new TextBase();
			tf_text.Name = "tf_text";
			tf_text.X = 70;
			tf_text.Y = chinese ? 85 : 105;
			// Limits the body text to the left half of the background, minus 100 for margins. The
			// input column starts at half the width plus 40.
			tf_text.Width = mc_background.Width * 0.5f - 100;
			tf_text.Height = 580;
			tf_text.FontName = "Roboto";
			tf_text.FontSize = chinese ? 30 : 35;
			tf_text.TextColor = 0xeaecf6;
			tf_text.Align = TextFormatAlign.Left;
			tf_text.Multiline = true;
			tf_text.StringID = "menu.realinfo_text";
			mc_content.AddChild(tf_text);

			//Reward holder
			mc_rewardHolder = new Sprite();
			mc_rewardHolder.Name = "mc_RewardHolder";
			mc_rewardHolder.X = 70;
			// Both branches land on the same Y. The Chinese case gives 85 + 580 - 20 = 645, and
			// the other gives 105 + 580 - 40 = 645. Only the holder height (180 or 200) differs.
			mc_rewardHolder.Y = tf_text.Y + tf_text.Height - (chinese ? 20 : 40);
			mc_rewardHolder.Width = 796;
			mc_rewardHolder.Height = chinese ? 180 : 200;

			mc_content.AddChild(mc_rewardHolder);

			//reward background:
			mc_rewardBackground = Draw.DrawRectangle(
				0,
				0,
				796,
				200,
				0xffffff);
			// A white rectangle at 15% alpha serves as a faint panel behind the rewards.
			mc_rewardBackground.Alpha = 0.15f;
			mc_rewardHolder.AddChild(mc_rewardBackground);

			list_rewards = new ScrollableListBase(
				ListStrategies.HorizontalFadeInOutTweenListStrategy,
				typeof(VictoryRewardItem),
				new Rectangle(0, 0, 796, 200),
				new Rectangle(0, 0, 796, 200)
			);
			list_rewards.Name = "list_rewards";
			list_rewards.X = 0;
			list_rewards.Y = 0;
			list_rewards.AddMask(new Rectangle(0, 0, 796, 200));
			// The list is added but kept hidden. The rewards appear through the three currency
			// icons and their amount fields instead.
			list_rewards.Visible = false;
			mc_rewardHolder.AddChild(list_rewards);

			// Each icon takes a 200-by-200 box. Each amount field sits right after its icon, and
			// the next icon follows the 70-wide amount field. The X positions run 0, 200, 270,
			// 470, 540, 740.
			float currencyIconSize = 200;

			//Hard Currency
			mc_iconHC = new CurrencyIcon();
			mc_iconHC.Name = "mc_iconHC";
			mc_iconHC.Bounds = new Rectangle(0, 0, currencyIconSize, currencyIconSize);
			// The icon path is the "currencies/" prefix plus the currency's EffectiveIconPath. The
			// currency is looked up by the key "Hard" in the MetaComponent.
			mc_iconHC.IconPath = "currencies/" + MetaComponentRef.GetCurrency("Hard").EffectiveIconPath;
			mc_rewardHolder.AddChild(mc_iconHC);

			tf_currencyAmountHC = new TextBase();
			tf_currencyAmountHC.Name = "tf_currencyAmountHC";
			tf_currencyAmountHC.X = mc_iconHC.X + currencyIconSize;
			// The amount text starts halfway down the icon box, at Y 100.
			tf_currencyAmountHC.Y = currencyIconSize / 2;
			tf_currencyAmountHC.Width = 70;
			tf_currencyAmountHC.FontName = "LatinTitle";
			tf_currencyAmountHC.FontSize = 60;
			tf_currencyAmountHC.TextColor = 0xeaecf6;
			tf_currencyAmountHC.Align = TextFormatAlign.Left;
			tf_currencyAmountHC.UseDefaultShadow = false;
			mc_rewardHolder.AddChild(tf_currencyAmountHC);

			//RareStone
			mc_iconRareStone = new CurrencyIcon();
			mc_iconRareStone.Name = "mc_iconRareStone";
			mc_iconRareStone.X = tf_currencyAmountHC.X + tf_currencyAmountHC.Width;
			mc_iconRareStone.Bounds = new Rectangle(0, 0, currencyIconSize, currencyIconSize);
			mc_iconRareStone.IconPath = "currencies/" + MetaComponentRef.GetCurrency("RareStone").EffectiveIconPath;
			mc_rewardHolder.AddChild(mc_iconRareStone);

			tf_currencyAmountRareStone = new TextBase();
			tf_currencyAmountRareStone.Name = "tf_currencyAmountRareStone";
			tf_currencyAmountRareStone.X = mc_iconRareStone.X + currencyIconSize;
			tf_currencyAmountRareStone.Y = currencyIconSize / 2;
			tf_currencyAmountRareStone.Width = 70;
			tf_currencyAmountRareStone.FontName = "LatinTitle";
			tf_currencyAmountRareStone.FontSize = 60;
			tf_currencyAmountRareStone.TextColor = 0xeaecf6;
			tf_currencyAmountRareStone.Align = TextFormatAlign.Left;
			tf_currencyAmountRareStone.UseDefaultShadow = false;
			mc_rewardHolder.AddChild(tf_currencyAmountRareStone);

			//LegendaryShards
			mc_iconLegendaryShards = new CurrencyIcon();
			mc_iconLegendaryShards.Name = "mc_iconLegendaryShards";
			mc_iconLegendaryShards.X = tf_currencyAmountRareStone.X + tf_currencyAmountRareStone.Width;
			mc_iconLegendaryShards.Bounds = new Rectangle(0, 0, currencyIconSize, currencyIconSize);
			mc_iconLegendaryShards.IconPath = "currencies/" + MetaComponentRef.GetCurrency("LegendaryShard").EffectiveIconPath;
			mc_rewardHolder.AddChild(mc_iconLegendaryShards);

			tf_currencyAmountLegendaryShards = new TextBase();
			tf_currencyAmountLegendaryShards.Name = "tf_currencyAmountRareStone";
			tf_currencyAmountLegendaryShards.X = mc_iconLegendaryShards.X + currencyIconSize;
			tf_currencyAmountLegendaryShards.Y = currencyIconSize / 2;
			tf_currencyAmountLegendaryShards.Width = 70;
			tf_currencyAmountLegendaryShards.FontName = "LatinTitle";
			tf_currencyAmountLegendaryShards.FontSize = 60;
			tf_currencyAmountLegendaryShards.TextColor = 0xeaecf6;
			tf_currencyAmountLegendaryShards.Align = TextFormatAlign.Left;
			tf_currencyAmountLegendaryShards.UseDefaultShadow = false;
			mc_rewardHolder.AddChild(tf_currencyAmountLegendaryShards);

			// Name
			mc_holder_Name = new Sprite();
			mc_holder_Name.Name = "mc_holder_Name";
			// Starts the input column 40 units right of the background's centre. The ID and phone
			// holders copy this X and sit 220 further down each time, at Y 150, 370 and 590.
			mc_holder_Name.X = (mc_background.Width / 2) + 40;
			mc_holder_Name.Y = 150;
			mc_content.AddChild(mc_holder_Name);

			tf_header_Name = new TextBase();
			tf_header_Name.Name = "tf_header_Name";
			tf_header_Name.Align = TextFormatAlign.Left;
			tf_header_Name.X = 0;
			tf_header_Name.Y = 0;
			tf_header_Name.Width = INPUT_BOX_WIDTH;
			tf_header_Name.Height = 54;
			tf_header_Name.FontName = "Roboto";
			tf_header_Name.FontSize = 35;
			tf_header_Name.TextColor = 0xeaecf6;
			tf_header_Name.StringID = "menu.realinfo_name";
			mc_holder_Name.AddChild(tf_header_Name);

			mc_inputBg_Name = Draw.DrawRectangle(INPUT_BOX_WIDTH, INPUT_BOX_HIGHT, 0x1f2f62);
			mc_inputBg_Name.Name = "mc_inputBg_Name";
			mc_inputBg_Name.X = 0;
			// The input box sits 15 below the 54-high header, at Y 69 inside its holder.
			mc_inputBg_Name.Y = tf_header_Name.Y + tf_header_Name.Height + 15;
			mc_holder_Name.AddChild(mc_inputBg_Name);

			mc_inputGlowEdge_Name = new BitmapBase(menuPopup.popup_glow_compliancy);
			mc_inputGlowEdge_Name.Name = "mc_inputGlowEdge_Name";
			// The glow is 835 wide, which is the 775-wide box plus 30 on each side. It is offset
			// by -30 in X and Y so it frames the box evenly.
			mc_inputGlowEdge_Name.Width = 835;
			mc_inputGlowEdge_Name.X = mc_inputBg_Name.X - 30;
			mc_inputGlowEdge_Name.Y = mc_inputBg_Name.Y - 30;
			mc_holder_Name.AddChild(mc_inputGlowEdge_Name);

			tf_input_Name = new TextBase();
			tf_input_Name.Name = "tf_input_Name";
			// Only the three TextfieldType.Input fields take typing. The headers are static labels
			// with StringIDs.
			tf_input_Name.TextfieldType = Ixtarex.Engine.UI.Flash.Text.TextfieldType.Input;
			tf_input_Name.KeyboardType = SoftKeyboardType.Text;
			tf_input_Name.X = mc_inputBg_Name.X + 10;
			tf_input_Name.Y = mc_inputBg_Name.Y;
			tf_input_Name.Width = 755;
			tf_input_Name.Height = 86;
			tf_input_Name.FontName = "Roboto";
			tf_input_Name.FontSize = 30;
			tf_input_Name.TextColor = 0xeaecf6;
			tf_input_Name.Align = TextFormatAlign.Left;
			// Caps the name at 99 characters. Any content is accepted here, and the confirm
			// handler's regex decides validity.
			tf_input_Name.MaxChars = 99;
			mc_holder_Name.AddChild(tf_input_Name);

			// NationalID
			mc_holder_NationalID = new Sprite();
			mc_holder_NationalID.Name = "mc_holder_NationalID";
			mc_holder_NationalID.X = mc_holder_Name.X;
			// Puts the ID block 220 below the name block.
			mc_holder_NationalID.Y = mc_holder_Name.Y + 220;
			mc_content.AddChild(mc_holder_NationalID);

			tf_header_NationalID = new TextBase();
			tf_header_NationalID.Name = "tf_header_NationalID";
			tf_header_NationalID.Align = TextFormatAlign.Left;
			tf_header_NationalID.X = 0;
			tf_header_NationalID.Y = 0;
			tf_header_NationalID.Width = INPUT_BOX_WIDTH;
			tf_header_NationalID.Height = 54;
			tf_header_NationalID.FontName = "Roboto";
			tf_header_NationalID.FontSize = 30;
			tf_header_NationalID.TextColor = 0xeaecf6;
			tf_header_NationalID.StringID = "menu.realinfo_national_id";
			mc_holder_NationalID.AddChild(tf_header_NationalID);

			mc_inputBg_NationalID = Draw.DrawRectangle(INPUT_BOX_WIDTH, INPUT_BOX_HIGHT, 0x1f2f62);
			mc_inputBg_NationalID.Name = "mc_inputBg_NationalID";
			mc_inputBg_NationalID.X = 0;
			mc_inputBg_NationalID.Y = tf_header_NationalID.Y + tf_header_NationalID.Height + 15;
			mc_holder_NationalID.AddChild(mc_inputBg_NationalID);

			mc_inputGlowEdge_NationalID = new BitmapBase(menuPopup.popup_glow_compliancy);
			mc_inputGlowEdge_NationalID.Name = "mc_inputGlowEdge_NationalID";
			mc_inputGlowEdge_NationalID.X = mc_inputBg_NationalID.X - 30;
			mc_inputGlowEdge_NationalID.Y = mc_inputBg_NationalID.Y - 30;
			mc_inputGlowEdge_NationalID.Width = 835;
			mc_holder_NationalID.AddChild(mc_inputGlowEdge_NationalID);

			tf_input_NationalID = new TextBase();
			tf_input_NationalID.Name = "tf_input_NationalID";
			tf_input_NationalID.TextfieldType = Ixtarex.Engine.UI.Flash.Text.TextfieldType.Input;
			tf_input_NationalID.KeyboardType = SoftKeyboardType.Text;
			tf_input_NationalID.X = mc_inputBg_NationalID.X + 10;
			tf_input_NationalID.Y = mc_inputBg_NationalID.Y;
			tf_input_NationalID.Width = 755;
			tf_input_NationalID.Height = 86;
			tf_input_NationalID.FontName = "Roboto";
			tf_input_NationalID.FontSize = 30;
			// The ID field starts in the same colour SetDisplayState gives a valid field. The name
			// and phone fields start in the lighter label colour and switch to it after their
			// first validation.
			tf_input_NationalID.TextColor = 0x8aaeea;
			// 18 characters with only digits and X or x allowed. This matches the ID pattern in
			// ConfirmTouchEndHandler, which needs exactly 6 + 4 + 2 + 2 + 3 + 1 = 18 characters.
			tf_input_NationalID.MaxChars = 18;
			tf_input_NationalID.Restrict = "Xx0-9";
			tf_input_NationalID.Align = TextFormatAlign.Left;
			mc_holder_NationalID.AddChild(tf_input_NationalID);

			// Phone number
			mc_holder_Phone = new Sprite();
			mc_holder_Phone.Name = "mc_holder_Phone";
			mc_holder_Phone.X = mc_holder_Name.X;
			mc_holder_Phone.Y = (mc_holder_NationalID.Y + 220);
			mc_content.AddChild(mc_holder_Phone);

			tf_header_Phone = new TextBase();
			tf_header_Phone.Name = "tf_header_Phone";
			tf_header_Phone.Align = TextFormatAlign.Left;
			tf_header_Phone.X = 0;
			tf_header_Phone.Y = 0;
			tf_header_Phone.Width = INPUT_BOX_WIDTH;
			tf_header_Phone.Height = 54;
			tf_header_Phone.FontName = "Roboto";
			tf_header_Phone.FontSize = 30;
			tf_header_Phone.TextColor = 0xeaecf6;
			tf_header_Phone.StringID = "menu.reailinfo_phone";
			mc_holder_Phone.AddChild(tf_header_Phone);

			mc_inputBg_Phone = Draw.DrawRectangle(INPUT_BOX_WIDTH, INPUT_BOX_HIGHT, 0x1f2f62);
			mc_inputBg_Phone.Name = "mc_inputBg_Phone";
			mc_inputBg_Phone.X = 0;
			mc_inputBg_Phone.Y = tf_header_Phone.Y + tf_header_Phone.Height + 15;
			mc_holder_Phone.AddChild(mc_inputBg_Phone);

			mc_inputGlowEdge_Phone = new BitmapBase(menuPopup.popup_glow_compliancy);
			mc_inputGlowEdge_Phone.Name = "mc_inputGlowEdge_Phone";
			mc_inputGlowEdge_Phone.X = mc_inputBg_Phone.X - 30;
			mc_inputGlowEdge_Phone.Y = mc_inputBg_Phone.Y - 30;
			mc_inputGlowEdge_Phone.Width = 835;
			mc_holder_Phone.AddChild(mc_inputGlowEdge_Phone);

			tf_input_Phone = new TextBase();
			tf_input_Phone.Name = "tf_input_Phone";
			tf_input_Phone.TextfieldType = Ixtarex.Engine.UI.Flash.Text.TextfieldType.Input;
			// Requests a numeric soft keyboard for the phone field.
			tf_input_Phone.KeyboardType = SoftKeyboardType.Decimal;
			tf_input_Phone.X = mc_inputBg_Phone.X + 10;
			tf_input_Phone.Y = mc_inputBg_Phone.Y;
			tf_input_Phone.Width = 755;
			tf_input_Phone.Height = 86;
			tf_input_Phone.FontName = "Roboto";
			tf_input_Phone.FontSize = 30;
			tf_input_Phone.TextColor = 0xeaecf6;
			// 12 digits at most, which matches the longest string the phone regex accepts.
			tf_input_Phone.MaxChars = 12;
			tf_input_Phone.Restrict = "0-9";
			tf_input_Phone.Align = TextFormatAlign.Left;
			mc_holder_Phone.AddChild(tf_input_Phone);

			// Subscribed once in Init, not in RegisterFocusedListeners, so resizes are handled
			// even when the menu is not focused.
			Stage.StageResized += OnStageResized;
		}

		/// <summary>
		/// Attaches the input, button and device keyboard handlers while the menu has focus.
		/// UnregisterFocusedListeners detaches the same set.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			tf_input_Name.FocusIn += InputFocusInHandler;
			tf_input_NationalID.FocusIn += InputFocusInHandler;
			tf_input_Phone.FocusIn += InputFocusInHandler;
			btn_confirm.TouchEnd += ConfirmTouchEndHandler;
			btn_skip.TouchEnd += SkipTouchEndHandler;

			InputManager.KeyboardWillShow += DeviceKeyboardWillShow;
			InputManager.KeyboardWillHide += DeviceKeyboardWillHide;
		}

		/// <summary>
		/// Mirrors RegisterFocusedListeners one for one, so the global InputManager events do not
		/// keep calling this menu after it loses focus.
		/// </summary>
		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			tf_input_Name.FocusIn -= InputFocusInHandler;
			tf_input_NationalID.FocusIn -= InputFocusInHandler;
			tf_input_Phone.FocusIn -= InputFocusInHandler;
			btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
			btn_skip.TouchEnd -= SkipTouchEndHandler;
			InputManager.KeyboardWillShow -= DeviceKeyboardWillShow;
			InputManager.KeyboardWillHide -= DeviceKeyboardWillHide;
		}

		/// <summary>
		/// Refreshes the reward amounts each time the menu gains focus. If the bridge returns null,
		/// the amount fields keep whatever text they already had.
		/// </summary>
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			var registrationRewards = compliancyBridge.GetRegistrationRewards();
			if (registrationRewards != null)
			{
				tf_currencyAmountHC.Text = TextUtilities.FormatNumber(registrationRewards.HC);
				tf_currencyAmountLegendaryShards.Text = TextUtilities.FormatNumber(registrationRewards.LegendaryShards);
				// The RareStone amount field shows the reward's RareDisk value.
				tf_currencyAmountRareStone.Text = TextUtilities.FormatNumber(registrationRewards.RareDisk);
			}

			RewardItem = new CurrencyReward();
			RewardItem.Id = "item0";
			RewardItem.Amount = 200;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);

			// Comparing against true treats a missing GameplayComponent (null) the same as false.
			// So the filler is shown unless an action phase is known to be running.
			if (true != GameApplication.Instance.World.GetGlobalComponent<GameplayComponent>()?.IsActionPhase)
			{
				Root.ShowFiller();
			}

			// The bridge is fetched on every push. OnFocusIn, the confirm and skip handlers and
			// SkipPopupResult all dereference it.
			compliancyBridge = Root.GetBridge<CompliancyBridge>();

			// Asks the bridge once per push whether skipping is allowed. SkipTouchEndHandler asks
			// again at tap time.
			btn_skip.Visible = compliancyBridge.IsRegisterationSkipable();
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
		}

		private void InputFocusInHandler(object sender, Ixtarex.Engine.UI.Flash.Display.FocusEventArgs e)
		{
			// Remembers which of the three inputs took focus, for the next DeviceKeyboardWillShow.
			currentInput = (TextBase)sender;
		}

		private void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e)
		{
			if (currentInput == null)
				return;

			// Bounds are taken relative to this menu. Adding ContentY minus the current
			// mc_content.Y converts them to the resting position, so a shift already in effect
			// does not stack with a new one. The extra 100 leaves a gap above the keyboard.
			float InputBottom = currentInput.GetBounds(this).Bottom + (this.ContentY.Value - mc_content.Y) + 100;
			// Converts the keyboard height from device pixels to design units. For example, a
			// 600-pixel keyboard on a 2400-pixel screen with a design height of 1080 gives 270, so
			// screenBottom is 810. An input whose adjusted bottom is 900 then lifts the content by
			// 90.
			float keyboardHeight = (float)e.KeyboardHeight / e.ScreenHeight * Config.Global.Master.Height;
			float screenBottom = Config.Global.Master.Height - keyboardHeight;
			if (InputBottom > screenBottom)
				mc_content.Y = this.ContentY.Value - (InputBottom - screenBottom);

			// Clearing here means a later keyboard show does nothing unless an input gains focus
			// again first.
			currentInput = null;
		}
		private void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e)
		{
			// Always returns the content to its resting Y, whether or not it was moved.
			mc_content.Y = this.ContentY.Value;
		}

		private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			string nationIDStr = tf_input_NationalID.PlainText;
			// Requires a first digit 1 to 9 and five more digits. Then come a four-digit year
			// starting with 18, 19, 2 or 3, a month from 01 to 12, a day from 01 to 31 written as
			// 0x, 1x, 2x, 10, 20, 30 or 31, three digits, and a final digit or X/x.
			Regex IDValidate = new Regex(@"^[1-9]\d{5}((18|19|([23]\d))\d{2})((0[1-9])|(10|11|12))(([0-2][1-9])|10|20|30|31)\d{3}[0-9Xx]$");
			bool nationIDIsValide = IDValidate.IsMatch(nationIDStr);

			string realNameStr = tf_input_Name.PlainText;
			// Accepts only two or more characters from the CJK range U+4E00 to U+9FA5. Spaces,
			// Latin letters or a single character fail.
			Regex RealNameValidate = new Regex(@"^[\u4e00-\u9fa5]{2,}$");
			bool realNameIsValide = RealNameValidate.IsMatch(realNameStr);

			string phoneStr = tf_input_Phone.PlainText;
			// Accepts a 1 followed by 10 or 11 digits, so 11 or 12 digits in all. For example, a 1
			// followed by ten digits passes, while the same string starting with 2 fails.
			Regex PhoneValidate = new Regex(@"^1\d{10,11}$");
			bool phoneIsValide = PhoneValidate.IsMatch(phoneStr);

			// All three fields are recoloured before the decision, so every field shows its own
			// state even when another field fails.
			SetDisplayState(realNameIsValide, mc_inputBg_Name, tf_input_Name);
			SetDisplayState(nationIDIsValide, mc_inputBg_NationalID, tf_input_NationalID);
			SetDisplayState(phoneIsValide, mc_inputBg_Phone, tf_input_Phone);

			if (nationIDIsValide && realNameIsValide && phoneIsValide)
			{
				Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
				// Runs only when all three checks pass. The bridge receives the strings in the
				// order name, phone, ID, as read from the fields before any recolouring.
				compliancyBridge.Register(realNameStr, phoneStr, nationIDStr);
			}
			else
			{
				Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_slab_reduced");
				// On any failure the same alert is raised with no result callback, so the form
				// stays open for correction.
				Root.GetControl<GenericAlert>().Alert("menu.realinfo_popuperror_body",
				                                      "menu.ageGating_coppa_error_title_2",
				                                      "menu.realinfo_popuperror_back",
				                                      "menu.common_btn_cancel", null, false);
			}
		}

		/// <summary>
		/// Public entry that marks the ID field invalid and raises the same alert as a failed local
		/// check, without touching the name or phone fields.
		/// </summary>
		public void OnInvalidUserNationalID()
		{
			SetDisplayState(false, mc_inputBg_NationalID, tf_input_NationalID);

			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_slab_reduced");
			Root.GetControl<GenericAlert>().Alert("menu.realinfo_popuperror_body",
			                                      "menu.ageGating_coppa_error_title_2",
			                                      "menu.realinfo_popuperror_back",
			                                      "menu.common_btn_cancel", null, false);
		}

		private void SkipTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{

			// Rechecks skippability at tap time. If it is no longer allowed, the button is hidden
			// and an error sound plays instead of the alert.
			if (compliancyBridge.IsRegisterationSkipable())
			{
				Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
				Root.GetControl<GenericAlert>().Alert("menu.realinfo_popuplater_body",
				                                      "menu.realinfo_enter",
				                                      "menu.common_btn_ok",
				                                      "menu.realinfo_later",
				                                      SkipPopupResult, true);
			}
			else
			{
				btn_skip.Visible = false;
				Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_slab_reduced");
			}
		}

		private void SkipPopupResult(object sender, PopUpAnswer args)
		{
			// Only the Cancel action skips registration. Any other answer leaves the form open.
			if (args.Action == PopUpAnswer.PopUpAction.Cancel)
			{
				compliancyBridge.SkipRegistration();
			}
		}

		private void OnStageResized(object sender, EventArgs e)
		{
			Root.ShowFiller();
		}

		public override void OnBackKeyPress()
		{
			// The back key never closes this menu. It only shows the cannot-go-back notice.
			MenuManager.ShowCannotGoBack();
		}

		/// <summary>
		/// Clears and redraws the input background as a 775-by-86 rectangle, dark blue when valid
		/// and dark red when not. It then sets the text colour to light blue or light red.
		/// </summary>
		private void SetDisplayState(bool valid, Sprite inputBg, TextBase input)
		{
			inputBg.Graphics.Clear();
			inputBg.Graphics.BeginFill((uint)(valid ? 0x1F2F62 : 0x5e1d21));
			inputBg.Graphics.DrawRect(0, 0, INPUT_BOX_WIDTH, INPUT_BOX_HIGHT);
			inputBg.Graphics.EndFill();

			string text = input.PlainText;
			input.TextColor = (uint)(valid ? 0x8aaeea : 0xff6f75);
			// The text is read before and written back after the TextColor change, so the field is
			// given the same content again under the new colour.
			input.PlainText = text;
		}

		// Fast Access implementation
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A nonzero level is handed to the base class with the level reduced by one. Only
			// level 0 addresses this class's own fields.
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			switch (token)
			{
				case 1: compliancyBridge = (CompliancyBridge)value; break;
				case 2: currentInput = (TextBase)value; break;
				case 3: tf_title = (TextBase)value; break;
				case 4: btn_confirm = (SimpleButton)value; break;
				case 5: btn_skip = (SimpleButton)value; break;
				case 6: mc_background = (NineSliceBase)value; break;
				case 7: tf_subText = (TextBase)value; break;
				case 8: tf_text = (TextBase)value; break;
				case 9: mc_rewardHolder = (Sprite)value; break;
				case 10: mc_rewardBackground = (Sprite)value; break;
				case 11: tf_reward_title = (TextBase)value; break;
				case 12: list_rewards = (ScrollableListBase)value; break;
				case 13: RewardItem = (CurrencyReward)value; break;
				case 14: mc_iconHC = (CurrencyIcon)value; break;
				case 15: mc_iconRareStone = (CurrencyIcon)value; break;
				case 16: mc_iconLegendaryShards = (CurrencyIcon)value; break;
				case 17: tf_currencyAmountHC = (TextBase)value; break;
				case 18: tf_currencyAmountRareStone = (TextBase)value; break;
				case 19: tf_currencyAmountLegendaryShards = (TextBase)value; break;
				case 20: mc_holder_Name = (Sprite)value; break;
				case 21: tf_header_Name = (TextBase)value; break;
				case 22: tf_input_Name = (TextBase)value; break;
				case 23: mc_inputBg_Name = (Sprite)value; break;
				case 24: mc_inputGlowEdge_Name = (BitmapBase)value; break;
				case 25: tween1 = (TweenMax)value; break;
				case 26: mc_holder_NationalID = (Sprite)value; break;
				case 27: tf_header_NationalID = (TextBase)value; break;
				case 28: tf_input_NationalID = (TextBase)value; break;
				case 29: mc_inputBg_NationalID = (Sprite)value; break;
				case 30: mc_inputGlowEdge_NationalID = (BitmapBase)value; break;
				case 31: tween2 = (TweenMax)value; break;
				case 32: mc_holder_Phone = (Sprite)value; break;
				case 33: tf_header_Phone = (TextBase)value; break;
				case 34: tf_input_Phone = (TextBase)value; break;
				case 35: mc_inputBg_Phone = (Sprite)value; break;
				case 36: mc_inputGlowEdge_Phone = (BitmapBase)value; break;
				case 37: tween3 = (TweenMax)value; break;
				// Token 38 maps to MetaComponentRef, which only has a getter, so a set with this
				// token is ignored. GetFastValue still returns it.
				case 38: break;
				case 39: RegistrationRewards = (List<LevelRewardData>)value; break;
				default:
					// Any token outside 1 to 39 at level 0 throws.
					throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			// Mirrors SetFastValue: other levels go to the base getter with the level reduced by
			// one.
			if (level != 0)
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);

			switch (token)
			{
				case 1: return compliancyBridge;
				case 2: return currentInput;
				case 3: return tf_title;
				case 4: return btn_confirm;
				case 5: return btn_skip;
				case 6: return mc_background;
				case 7: return tf_subText;
				case 8: return tf_text;
				case 9: return mc_rewardHolder;
				case 10: return mc_rewardBackground;
				case 11: return tf_reward_title;
				case 12: return list_rewards;
				case 13: return RewardItem;
				case 14: return mc_iconHC;
				case 15: return mc_iconRareStone;
				case 16: return mc_iconLegendaryShards;
				case 17: return tf_currencyAmountHC;
				case 18: return tf_currencyAmountRareStone;
				case 19: return tf_currencyAmountLegendaryShards;
				case 20: return mc_holder_Name;
				case 21: return tf_header_Name;
				case 22: return tf_input_Name;
				case 23: return mc_inputBg_Name;
				case 24: return mc_inputGlowEdge_Name;
				case 25: return tween1;
				case 26: return mc_holder_NationalID;
				case 27: return tf_header_NationalID;
				case 28: return tf_input_NationalID;
				case 29: return mc_inputBg_NationalID;
				case 30: return mc_inputGlowEdge_NationalID;
				case 31: return tween2;
				case 32: return mc_holder_Phone;
				case 33: return tf_header_Phone;
				case 34: return tf_input_Phone;
				case 35: return mc_inputBg_Phone;
				case 36: return mc_inputGlowEdge_Phone;
				case 37: return tween3;
				case 38: return MetaComponentRef;
				case 39: return RegistrationRewards;
				default:
					throw new FastAccessException(token);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int bis(FastTokenKey fastTokenKey, int level)
		{
			// The map is built on the first call only and holds 39 keys. Each key pairs this
			// type's qualified name with one member name, and the numbers match the switch cases
			// in both fast-access methods.
			if (__FastAccessMap == null)
				__FastAccessMap = new Dictionary<FastTokenKey, int>(39)
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "compliancyBridge")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "currentInput")] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tf_title")] = 3,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "btn_confirm")] = 4,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "btn_skip")] = 5,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "mc_background")] = 6,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tf_subText")] = 7,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tf_text")] = 8,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "mc_rewardHolder")] = 9,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "mc_rewardBackground")] = 10,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tf_reward_title")] = 11,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "list_rewards")] = 12,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "RewardItem")] = 13,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "mc_iconHC")] = 14,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "mc_iconRareStone")] = 15,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "mc_iconLegendaryShards")] = 16,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tf_currencyAmountHC")] = 17,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tf_currencyAmountRareStone")] = 18,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tf_currencyAmountLegendaryShards")] = 19,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "mc_holder_Name")] = 20,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tf_header_Name")] = 21,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tf_input_Name")] = 22,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "mc_inputBg_Name")] = 23,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "mc_inputGlowEdge_Name")] = 24,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tween1")] = 25,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "mc_holder_NationalID")] = 26,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tf_header_NationalID")] = 27,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tf_input_NationalID")] = 28,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "mc_inputBg_NationalID")] = 29,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "mc_inputGlowEdge_NationalID")] = 30,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tween2")] = 31,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "mc_holder_Phone")] = 32,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tf_header_Phone")] = 33,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tf_input_Phone")] = 34,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "mc_inputBg_Phone")] = 35,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "mc_inputGlowEdge_Phone")] = 36,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "tween3")] = 37,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "MetaComponentRef")] = 38,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Settings.RealInfoRegistration", "RegistrationRewards")] = 39
				};

			int result;
			// Keys not found here go to PopUpMenu.dsr with the level raised by one. Found keys
			// carry the level in the bits from 24 up. For example, btn_skip at level 1 gives 5 |
			// (1 << 24) = 16777221.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
				result = PopUpMenu.dsr(fastTokenKey, level + 1);
			else
				result |= level << 24;

			return result;
		}
	}
}
