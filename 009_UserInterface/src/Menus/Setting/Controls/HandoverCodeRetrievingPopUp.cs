/*
 * Shows a pop-up where the player types a handover code and, on confirm, sends it lowercased to
 * the authentication component's anonymous-session link. Init builds the layout. The
 * focused-listener pair wires up touch, text and keyboard events. RefreshDisplay keeps the
 * placeholder and the confirm button in step with the typed text. A confirm opens a throbber
 * transaction and runs the async UseHandoverCode, which passes its result to
 * UseHandoverCodeCallback. The IFastAccess members map the seven control fields to numeric tokens
 * and pass any other token to the base class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Setting.Controls
{
	public class HandoverCodeRetrievingPopUp : PopUpMenu, IFastAccess
	{
		/// <summary>
		/// Shared by every instance. UseHandoverCode sets it to true at each attempt, and the
		/// failure branch of UseHandoverCodeCallback ends the throbber and shows the alert only
		/// while it is still true.
		/// </summary>
		public static bool LinkingProfileMaybeTimeout = true;

		TextBase tf_title;

		TextBase tf_input;

		TextBase tf_empty;

		TextBase tf_instructions;

		SimpleButton btn_confirm;

		SimpleButton btn_cancel;

		/// <summary>
		/// A near-invisible sprite over the input box. Taps on it are forwarded to tf_input, and
		/// touches anywhere else take focus away from the input.
		/// </summary>
		Sprite mc_inputHitzone;

		/// <summary>
		/// Built on the first GetTokenFast call and shared by all instances. It maps type-qualified
		/// field names to tokens 1 to 7.
		/// </summary>
		static Dictionary<FastTokenKey, int> __FastAccessMap;

		public HandoverCodeRetrievingPopUp()
		{
			Name = "menu_use_handover_code";
			Mockup = "dh6_handover_enterCode.png";
			ViewId = "menu_use_handover_code";
		}

		protected override void Init()
		{
			base.Init();

			// background
			NineSliceBase background = new NineSliceBase(menuPopup.popup_strechable, 1000, 660f);
			background.Name = "mc_background";
			mc_content.AddChild(background);

			// input background
			Sprite inputBg = Draw.DrawRectangle(894, 92, 0xffffff);
			inputBg.Name = "mc_inputBg";
			inputBg.X = 56;
			inputBg.Y = 194;
			mc_content.AddChild(inputBg);

			// confirm button
			btn_confirm = new SimpleButton(commonButton.btn_large);
			btn_confirm.Name = "btn_confirm";
			btn_confirm.X = 524;
			btn_confirm.Y = 510;
			btn_confirm.LabelID = "menu.common_btn_ok";
			btn_confirm.SfxTouchEnd = "sfx_ui_confirm";
			mc_content.AddChild(btn_confirm);

			// cancel button
			btn_cancel = new SimpleButton(commonButton.btn_large_red);
			btn_cancel.RefreshTextDisplay();
			btn_cancel.Name = "btn_cancel";
			btn_cancel.X = 114;
			btn_cancel.Y = 510;
			btn_cancel.AssetBackground.ScaleX = 0.8f;
			btn_cancel.AssetBackground.ScaleY = 0.8f;
			btn_cancel.RefreshTextDisplay();
			btn_cancel.LabelID = "menu.common_btn_cancel";
			mc_content.AddChild(btn_cancel);

			// instructions
			tf_instructions = new TextBase();
			tf_instructions.Name = "tf_instructions";
			tf_instructions.X = 116;
			tf_instructions.Y = 316;
			tf_instructions.Width = 800;
			tf_instructions.Height = 180;
			tf_instructions.Leading = -4;
			tf_instructions.FontName = "Roboto";
			tf_instructions.FontSize = 30;
			tf_instructions.TextColor = 0xD0D6F5;
			tf_instructions.Align = TextFormatAlign.LEFT;
			tf_instructions.VAlign = TextFormatVAlign.CENTER;
			tf_instructions.Multiline = true;
			tf_instructions.MouseEnabled = false;
			tf_instructions.StringID = "windows.POPUP_LINK_CODE_BODY_2";
			mc_content.AddChild(tf_instructions);

			// input placeholder
			tf_empty = new TextBase();
			tf_empty.Name = "tf_empty";
			tf_empty.X = 72;
			tf_empty.Y = 235;
			tf_empty.Width = 800;
			tf_empty.FontName = "Roboto";
			tf_empty.FontSize = 30;
			tf_empty.TextColor = 0x5A646A;
			tf_empty.Align = TextFormatAlign.LEFT;
			tf_empty.StringID = "windows.POPUP_LINK_CODE_BODY_1";
			mc_content.AddChild(tf_empty);

			// input
			tf_input = new TextBase();
			tf_input.Name = "tf_input";
			tf_input.X = 73;
			tf_input.Y = 237;
			tf_input.Width = 800;
			tf_input.FontName = "Roboto";
			tf_input.FontSize = 30;
			tf_input.TextColor = 0x3A3532;
			tf_input.TextfieldType = TextfieldType.Input;
			tf_input.Align = TextFormatAlign.LEFT;
			tf_input.MaxChars = 20;
			mc_content.AddChild(tf_input);

			// input hitzone - to prevent issue when tapping the bg on some devices we're using this
			mc_inputHitzone = new Sprite();
			mc_inputHitzone.Name = "mc_inputHitzone";
			mc_inputHitzone.Graphics.BeginFill(0xFF0000);
			mc_inputHitzone.Graphics.DrawRect(inputBg.GetBounds(this));
			mc_inputHitzone.Graphics.EndFill();
			// Alpha 0.001 keeps the sprite practically invisible while it still takes touches.
			// Because it is added after tf_input, it lies above the field and catches the taps
			// meant for it.
			mc_inputHitzone.Alpha = 0.001f;
			mc_content.AddChild(mc_inputHitzone);

			// title
			tf_title = new TextBase();
			tf_title.Name = "tf_title";
			tf_title.X = 62;
			tf_title.Y = 80;
			// Leaves an equal 62-unit margin on each side, so a 1000-wide background gives 1000 -
			// 124 = 876.
			tf_title.Width = background.Width - tf_title.X * 2;
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 60;
			tf_title.TextColor = 0xEAECF6;
			tf_title.StringID = "windows.LINK_A_DEVICE_TITLE";
			mc_content.AddChild(tf_title);

			Center();
			BlockerAlpha = 0.95f;
		}

		protected override void Destroy()
		{
			base.Destroy();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			// Every handler added here is removed in UnregisterFocusedListeners. A handler added
			// without its matching removal would keep firing after focus leaves.
			btn_confirm.TouchEnd += ConfirmTouchEndHandler;
			btn_cancel.TouchEnd += CloseBtnTouchEndHandler;
			// A capture-phase listener on the whole stage, so HitzoneTouchBeginHandler sees every
			// touch begin, not only those on this pop-up.
			Stage.CaptureTouchBegin += HitzoneTouchBeginHandler;
			mc_inputHitzone.TouchEnd += HitzoneTouchEndHandler;
			tf_input.TextChanged += TextChangedHandler;
			tf_input.FocusIn += InputFocusInHandler;

			InputManager.KeyboardWillShow += DeviceKeyboardWillShow;
			InputManager.KeyboardWillHide += DeviceKeyboardWillHide;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
			btn_cancel.TouchEnd -= CloseBtnTouchEndHandler;
			Stage.CaptureTouchBegin -= HitzoneTouchBeginHandler;
			mc_inputHitzone.TouchEnd -= HitzoneTouchEndHandler;
			tf_input.TextChanged -= TextChangedHandler;
			tf_input.FocusIn -= InputFocusInHandler;

			InputManager.KeyboardWillShow -= DeviceKeyboardWillShow;
			InputManager.KeyboardWillHide -= DeviceKeyboardWillHide;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			// Brings the placeholder's visibility and the confirm button's touchability up to date
			// with any text already in the field.
			RefreshDisplay();
		}

		/// <summary>
		/// On success the pop-up is popped off the menu stack. On failure nothing happens unless
		/// LinkingProfileMaybeTimeout is true; in that case the "Handovercode" throbber transaction
		/// is ended and the account-reload alert is shown.
		/// </summary>
		public void UseHandoverCodeCallback(bool result)
		{
			if (result)
			{
				MenuStack.Pop();
			}
			else
			{
				if(LinkingProfileMaybeTimeout)
				{
					Root.GetControl<Throbber>().TransactionEnd("Handovercode");
					Root?.GetControl<GenericAlert>().Alert("tech.AccountReload_body", "tech.AccountReload_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, false, true, false, false);
				}
			}
		}

		/// <summary>
		/// Because the method is async void, callers cannot await it, and the result reaches them
		/// only through callback. While the link is pending, IsLinkingProfiles is true and the
		/// HUD's success hook points at this pop-up. Both are reset after the callback runs, and
		/// only when a game client was found.
		/// </summary>
		public async void UseHandoverCode(string _code, Action<bool> callback)
		{
			LinkingProfileMaybeTimeout = true;

			GameClientComponent gameClient = this.Stage.World.GetGlobalComponent<GameClientComponent>();
			HudComponent hud = this.Stage.World.GetGlobalComponent<HudComponent>();

			if (null != gameClient)
			{
				gameClient.IsLinkingProfiles = true;
				if (null != hud)
				{
					hud.OnShowHandoverCodeSuccess = ShowHandoverCodeSuccessPopup;
				}
			}
			// The code is lowercased before it is sent, so "AbC12" is submitted as "abc12". The
			// world's cancellation token is passed along with it.
			bool result = await Stage.World.GetGlobalComponent<AuthenticationComponent>().LinkAnonymousSession(_code.ToLower(), Stage.World.CancellationToken, "");

			// The callback runs before the flag and the hook are cleared, so code reached from it
			// still sees IsLinkingProfiles as true.
			callback?.Invoke(result);
			if (null != gameClient)
			{
				gameClient.IsLinkingProfiles = false;
				if (null != hud)
				{
					hud.OnShowHandoverCodeSuccess = null;
				}
			}
		}

		void ShowHandoverCodeSuccessPopup()
		{
			SettingTabGeneral.ShowHandoverCodeSuccessPopup(Root);
		}

		/// <summary>
		/// Keyboard height is turned into layout units by its share of the screen height multiplied
		/// by Config.Global.Master.Height. On MAC the content rises by the overlap plus 20.
		/// Example: with a layout height of 1080 and the input bottom at 800, a 400-pixel keyboard
		/// on a 1200-pixel screen scales to 360. The space below the input is 280, so mc_content.Y
		/// drops by 80 + 20 = 100.
		/// </summary>
		void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e)
		{
			Rectangle inputBounds = mc_inputHitzone.GetBounds(this);

			if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.MAC)
			{
				float bottomSpace = Config.Global.Master.Height - inputBounds.Bottom;
				float keyboardHeight = (float)e.KeyboardHeight / e.ScreenHeight * Config.Global.Master.Height;
				if (keyboardHeight > bottomSpace)
					mc_content.Y = ContentY.Value - (keyboardHeight - bottomSpace) - 20f;
			}
			else if ((float)e.KeyboardHeight / e.ScreenHeight * Config.Global.Master.Height > Config.Global.Master.Height - inputBounds.Bottom)
			{
				// Other platforms use a fixed 100-unit shift when the scaled keyboard is taller than
				// the space below the input.
				mc_content.Y = ContentY.Value - 100;
			}
		}

		/// <summary>
		/// Restores the stored content position, however far DeviceKeyboardWillShow moved it.
		/// </summary>
		void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e)
		{
			mc_content.Y = ContentY.Value;
		}

		/// <summary>
		/// A touch that starts on the hit zone is left alone so the input keeps its focus. Any
		/// other touch, or a null event, takes focus away from tf_input.
		/// </summary>
		void HitzoneTouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			if (touchEvent != null && touchEvent.Target as Sprite == mc_inputHitzone)
			{
				return;
			}

			// on Android input needs to loose focus on touch begin outside the textfield
			tf_input.DispatchFocusOut(new FocusEventArgs(true));
		}

		/// <summary>
		/// Forwards the tap to the text field. On MAC it replays a touch end on the field; on other
		/// platforms it gives the field focus directly.
		/// </summary>
		void HitzoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.MAC)
			{
				tf_input.DispatchTouchEnd(new TouchEventArgs(TouchEventArgs.TouchType.End, true, true, 0, false, default(Vector2), default(Vector2)));
			}
			else
			{
				tf_input.DispatchFocusIn(new FocusEventArgs(true));
			}
		}

		void TextChangedHandler(object sender, EventArgs args)
		{
			RefreshDisplay();
		}

		void InputFocusInHandler(object sender, FocusEventArgs e)
		{
			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_generic_frame");
		}

		void InputFocusOutHandler(object sender, FocusEventArgs e)
		{
			RefreshDisplay();
		}

		/// <summary>
		/// A non-null code opens a throbber transaction named "Handovercode", and
		/// UseHandoverCodeCallback's failure branch ends it under the same name. The instructions
		/// are re-tinted on every press, before the code is checked.
		/// </summary>
		void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			string _handoverCode = tf_input.PlainText;

			tf_instructions.TextColor = 0x9698F4;

			if (_handoverCode != null)
			{
				Root.GetControl<Throbber>().TransactionBegin("Handovercode");
				UseHandoverCode(_handoverCode, UseHandoverCodeCallback);
			}
			else
			{
				// ALERT: no handover code entered.
				Root.GetControl<GenericAlert>().Alert("windows.POPUP_APPLY_CODE_ARLET", "", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true, false, false);
			}
		}

		void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}

		/// <summary>
		/// The back key acts like the cancel button only while that button is visible. Otherwise
		/// the cannot-go-back notice is shown.
		/// </summary>
		public override void OnBackKeyPress()
		{
			if (btn_cancel.Visible)
			{
				CloseBtnTouchEndHandler(null, null);
				return;
			}

			MenuManager.ShowCannotGoBack();
		}

		void RefreshDisplay()
		{
			// The placeholder hides on any character, spaces included, but confirm needs a
			// non-whitespace character. For example, typing only two spaces hides the placeholder
			// yet leaves confirm untouchable.
			tf_empty.Visible = tf_input.PlainText.Length == 0;
			btn_confirm.MouseEnabled = tf_input.PlainText.Trim().Length > 0;
		}

		/// <summary>
		/// Level 0 addresses this class's own fields. A higher level is passed to the base class
		/// with the level reduced by one. A token outside 1 to 7 throws FastAccessException, and a
		/// value of the wrong type fails its cast.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.SetFastValue(token, level - 1, value);
				return;
			}

			switch (token)
			{
				case 1 /* tf_title */:
					this.tf_title = (UserInterface.Components.TextBase)value;
					break;
				case 2 /* tf_input */:
					this.tf_input = (UserInterface.Components.TextBase)value;
					break;
				case 3 /* tf_empty */:
					this.tf_empty = (UserInterface.Components.TextBase)value;
					break;
				case 4 /* tf_instructions */:
					this.tf_instructions = (UserInterface.Components.TextBase)value;
					break;
				case 5 /* btn_confirm */:
					this.btn_confirm = (UserInterface.Controls.CommonButtons.SimpleButton)value;
					break;
				case 6 /* btn_cancel */:
					this.btn_cancel = (UserInterface.Controls.CommonButtons.SimpleButton)value;
					break;
				case 7 /* mc_inputHitzone */:
					this.mc_inputHitzone = (Ixtarex.Engine.UI.Flash.Display.Sprite)value;
					break;
				default:
					throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Reads fields using the same token numbers and level rule as SetFastValue.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.GetFastValue(token, level - 1);
			}

			switch (token)
			{
				case 1 /* tf_title */:
					return this.tf_title;
				case 2 /* tf_input */:
					return this.tf_input;
				case 3 /* tf_empty */:
					return this.tf_empty;
				case 4 /* tf_instructions */:
					return this.tf_instructions;
				case 5 /* btn_confirm */:
					return this.btn_confirm;
				case 6 /* btn_cancel */:
					return this.btn_cancel;
				case 7 /* mc_inputHitzone */:
					return this.mc_inputHitzone;
				default:
					throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Synchronized on the type, so two concurrent first calls cannot build the map twice or
		/// read it while it is only half filled.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int GetTokenFast(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(7) {
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.HandoverCodeRetrievingPopUp", "tf_title")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.HandoverCodeRetrievingPopUp", "tf_input")] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.HandoverCodeRetrievingPopUp", "tf_empty")] = 3,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.HandoverCodeRetrievingPopUp", "tf_instructions")] = 4,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.HandoverCodeRetrievingPopUp", "btn_confirm")] = 5,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.HandoverCodeRetrievingPopUp", "btn_cancel")] = 6,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Setting.Controls.HandoverCodeRetrievingPopUp", "mc_inputHitzone")] = 7,
				};
			}

			int result;

			// A name not declared here is resolved by PopUpMenu, one level higher. A local match
			// stores the level in bits 24 and up. For example, btn_confirm (token 5) at level 1
			// returns 5 | (1 << 24) = 16777221.
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				result = PopUpMenu.GetTokenFast(fastTokenKey, level + 1);
			}
			else
			{
				result |= level << 24;
			}

			return result;
		}
	}
}
