/*
 * Shows modal alert pop-ups one at a time from a first-in, first-out queue of PopUpArgs. Alert
 * enqueues a request and calls ResolveQueue when nothing is showing. ResolveQueue moves the next
 * request into _currentPopUp, sets _isBusy, lays out the box in SetupPopUp and calls Show. Each of
 * the three buttons routes to TouchEndHandler, which runs the alert's callback and, when
 * DismissAfter is set, calls Hide; Hide ends by calling ResolveQueue, so the next queued alert
 * follows. AlertUrgent reorders the queue so a new alert interrupts the current one, and the
 * interrupted alert is shown again afterwards.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Bridges.Tutorial;
using UserInterface.Utilities;
using UserInterface.Managers;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System;

namespace UserInterface.Controls.GenericAlert
{
	public class GenericAlert : PopUp, IFastAccess
	{
		/// <summary>
		/// The request being displayed. ResolveQueue replaces it, so code that reads it after Hide
		/// may see the next alert rather than the one just closed.
		/// </summary>
		protected PopUpArgs _currentPopUp;
		/// <summary>
		/// Requests waiting to be shown, in order. Alert appends to the end, and AlertUrgent
		/// rotates the queue to put its request first.
		/// </summary>
		protected Queue<PopUpArgs> _queue;
		/// <summary>
		/// True from the moment ResolveQueue dequeues a request until it finds the queue empty.
		/// While it is true, Alert only enqueues.
		/// </summary>
		protected bool _isBusy;
		/// <summary>
		/// The resting Y of mc_content, captured in the constructor. Show animates from 600 above
		/// this value back down to it.
		/// </summary>
		protected float _baseY;
		/// <summary>
		/// The cursor visibility saved by Show in gamepad mode and restored by Hide.
		/// </summary>
		private bool _isCursorVisibleBefore;

		protected CloseButton btn_close;
		protected SimpleButton btn_confirm;
		protected SimpleButton btn_cancel;

		protected TextBase tf_message;
		protected TextBase tf_title;
		protected NineSliceBase mc_background;
		protected BitmapBase mc_icon;

		private static Dictionary<FastTokenKey, int> _fastAccessMap;

		public bool IsMainInstance { get; set; }
		public Queue<PopUpArgs> AlertQueue => _queue;
		public CloseButton ButtonClose => btn_close;
		public SimpleButton ButtonConfirm => btn_confirm;
		public SimpleButton ButtonCancel => btn_cancel;
		public TextBase TextFieldMessage => tf_message;
		public TextBase TextFieldTitle => tf_title;
		public bool IsBusy => _isBusy;

		public GenericAlert () : base()
		{
			ViewId = "ui_genericAlert";

			mc_background = new NineSliceBase (Assets.menuPopup.popup_strechable);
			mc_background.MouseChildren = false;
			mc_background.MouseEnabled = false;
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);

			btn_confirm = new SimpleButton (Assets.commonButton.btn_large, true);
			btn_confirm.Name = "btn_confirm";
			mc_content.AddChild (btn_confirm);

			btn_cancel = new SimpleButton (Assets.commonButton.btn_large_red, true);
			btn_cancel.Name = "btn_cancel";
			// Copies the confirm button's bitmap size so both buttons match despite using
			// different assets. Show and Hide repeat this step each time they swap the background.
			btn_cancel.AssetBackground.Bitmap.Width = btn_confirm.AssetBackground.Bitmap.Width;
			btn_cancel.AssetBackground.Bitmap.Height = btn_confirm.AssetBackground.Bitmap.Height;
			btn_cancel.Center();

			btn_cancel.ScaleX = 1.0f;
			btn_cancel.ScaleY = 1.0f;
			btn_cancel.RefreshTextDisplay();

			mc_content.AddChild (btn_cancel);

			tf_message = new TextBase ();
			tf_message.Name = "tf_message";
			tf_message.FontName = "Roboto";
			tf_message.FontSize = 35;
			tf_message.TextColor = 0xD0D6F5;
			tf_message.Multiline = true;
			tf_message.MouseEnabled = false;
			tf_message.AntiSpillType = AntiSpillType.Shrink;
			// Thai text uses a leading of 3 and every other language uses -3.
			tf_message.Leading = LocalizationManager.CurrentLanguage == LanguageInfo.Thai ? 3 : -3;
            tf_message.EmbedImageSize = 40;
            mc_content.AddChild (tf_message);

			tf_title = new TextBase ();
			tf_title.Name = "tf_title";
			tf_title.FontName = "BebasNeue";
			tf_title.FontSize = 80;
			tf_title.TextColor = 0xD0D6F5;
			tf_title.MouseEnabled = false;
			tf_title.Multiline = false;
			tf_title.AntiSpillType = AntiSpillType.Aggressive;
			mc_content.AddChild (tf_title);

			mc_icon = new BitmapBase ();
			mc_icon.Name = "mc_icon";
			mc_content.AddChild (mc_icon);

			btn_close = new CloseButton ();
			btn_close.Name = "btn_close";
			mc_content.AddChild (btn_close);


			// Centres the content on the master area. Layout in SetupPopUp uses coordinates
			// relative to this centre, so the box is positioned at minus half its width and
			// height.
			mc_content.X = Global.Master.Width * 0.5f;
			mc_content.Y = Global.Master.Height * 0.5f;
			_baseY = mc_content.Y;
			_queue = new Queue<PopUpArgs> ();

			mc_blocker.Alpha = 0.95f;
			AnimateBlocker = false;
			IsMainInstance = true;
		}

		protected override void RegisterEventListeners ()
		{
			base.RegisterEventListeners ();

			// All three buttons share one handler, which tells them apart by the sender.
			btn_close.TouchEnd += this.TouchEndHandler;
			btn_confirm.TouchEnd += this.TouchEndHandler;
			btn_cancel.TouchEnd += this.TouchEndHandler;

			// Only the main instance registers the confirm button with the tutorial bridge under
			// this fixed key. UnregisterEventListeners checks the same flag to remove it.
			if (IsMainInstance) 
			{
				Root.GetBridge<TutorialBridge>()?.RegisterTarget("genericAlert_btn_confirm", btn_confirm);
			}



			Stage.StageResized += StageResizedHandler;
		}

		protected override void UnregisterEventListeners ()
		{
			base.UnregisterEventListeners ();

			btn_close.TouchEnd -= this.TouchEndHandler;
			btn_confirm.TouchEnd -= this.TouchEndHandler;
			btn_cancel.TouchEnd -= this.TouchEndHandler;
	

			if (IsMainInstance) 
			{
				Root.GetBridge<TutorialBridge>()?.UnregisterTarget("genericAlert_btn_confirm");
			}

			Stage.StageResized -= StageResizedHandler;
		}

		public override void Show ()
		{
			base.Show ();
			// Dispatches the show event with the request that ResolveQueue has just dequeued.
			Root.GlobalEventDispatcher.DispatchOnGenericAlertShow (_currentPopUp);

			// Each showing starts 600 units above the resting position with zero alpha, then
			// tweens down to _baseY and full alpha over 300.
			mc_content.Y = _baseY - 600;
			mc_content.Alpha = 0;
			Tween.To (mc_content, 300, new TweenProperties (new { Y = _baseY, Alpha = 1 }), null);

			// For handover-code alerts, the cancel button gets a blue background while the alert
			// is visible. Hide swaps it back to red under the same condition. This relies on
			// SetupPopUp having already set btn_cancel.Visible.
			if ((_currentPopUp?.IsHandoverCodePopup ?? false) && btn_cancel.Visible)
			{
				btn_cancel.AddBackground(Assets.commonButton.btn_large_blue, true, true);
				btn_cancel.AssetBackground.Bitmap.Width = btn_confirm.AssetBackground.Bitmap.Width;
				btn_cancel.AssetBackground.Bitmap.Height = btn_confirm.AssetBackground.Bitmap.Height;
				btn_cancel.Center();
			}

			if (Game.ControlModeManager.IsGamePadMode())
			{
				// Saves the current cursor state before forcing the cursor visible, so Hide can
				// restore it.
				_isCursorVisibleBefore = InputManager.IsCursorVisible();
				InputManager.ShowCursor(true);
			}
		}

		public override void Hide ()
		{

			if (Game.ControlModeManager.IsGamePadMode())
			{
				InputManager.ShowCursor(_isCursorVisibleBefore);
			}

			// Undoes the blue cancel background from Show while _currentPopUp still refers to the
			// alert being closed.
			if ((_currentPopUp?.IsHandoverCodePopup ?? false) && btn_cancel.Visible)
			{
				btn_cancel.AddBackground(Assets.commonButton.btn_large_red, true, true);
				btn_cancel.AssetBackground.Bitmap.Width = btn_confirm.AssetBackground.Bitmap.Width;
				btn_cancel.AssetBackground.Bitmap.Height = btn_confirm.AssetBackground.Bitmap.Height;
				btn_cancel.Center();
			}
            
			base.Hide ();
			// The hide event must be dispatched before ResolveQueue. Otherwise _currentPopUp would
			// already hold the next request and the event would report the wrong alert.
			Root.GlobalEventDispatcher.DispatchOnGenericAlertHide (_currentPopUp);
			ResolveQueue ();

		}

		protected void StageResizedHandler (object sender, EventArgs e)
		{
			// Requests a relayout on resize and stretches the blocker to cover the new stage size.
			Root.UpdateLayoutByRequest();

			PositionUtilities.SetFullScreen(mc_blocker, Stage);
		}

		public void Alert(PopUpArgs args)
		{
			// If an alert is already showing, the request waits in the queue. It is shown when
			// Hide reaches ResolveQueue.
			_queue.Enqueue(args);

			if (!_isBusy) 
			{
				ResolveQueue ();
			}
		}

		public void AlertUrgent(PopUpArgs args)
		{
			if (_isBusy)
			{
				// If  busy, don't show directly, instead hide current popup and enqueue it so it shows as soon as this ends
				// The order of these two enqueues sets the final order: the urgent alert first,
				// then the interrupted one.
				_queue.Enqueue (args);
				// The interrupted request goes back into the queue so it is shown again after the
				// urgent one.
				_queue.Enqueue (_currentPopUp);

				// rotate again until popup is in first position 
				for (int i = 2; i < _queue.Count; i++)
				{
					_queue.Enqueue (_queue.Dequeue ());
				}
				// Hide calls ResolveQueue, which immediately dequeues and shows the urgent
				// request.
				Hide ();

			}
			else
			{
				// When nothing is showing, the queue may still hold older requests, and
				// ResolveQueue shows the oldest of them first.
				_queue.Enqueue(args);
				ResolveQueue ();
			}
		}

		/// <summary>
		/// Builds a PopUpArgs from the given parameters. The message, title and label arguments are
		/// string IDs: SetupPopUp assigns them to StringID and LabelID. By default only the confirm
		/// button shows, and the alert closes after any button is pressed.
		/// </summary>
		public void Alert(string message, 
			string title = "", 
			string confirmLabel = "menu.common_btn_ok",
			string cancelLabel = "menu.common_btn_cancel",
			PopUpAnswerHandler callback = null,
			bool showCancelButton = false,
			bool showCloseButton = false,
			string iconPath = null,
			object callbackParam = null,
			bool showConfirmButton = true,
			bool dismissAfter = true,
			bool isHandoverCodePopup = false,
			bool isUrgent = false)
		{
			PopUpArgs args = new PopUpArgs () 
			{ 
				MessageStrID = message, 
				TitleStrID = title, 
				ConfirmLabelID = confirmLabel, 
				CancelLabelID = cancelLabel, 
				Callback = callback, 
				ShowConfirmButton = showConfirmButton, 
				ShowCancelButton = showCancelButton, 
				ShowCloseButton = showCloseButton,
				IconPath = iconPath,
				DismissAfter = dismissAfter,
				CallbackParams = callbackParam,
				IsHandoverCodePopup = isHandoverCodePopup
			};

			if (isUrgent) {
				AlertUrgent (args);
			} else {
				Alert (args);
			}
		}
		/// <summary>
		/// Drops every pending request and hides through base.Hide, skipping this class's Hide. As
		/// a result, no hide event is sent, the cursor is not restored, ResolveQueue does not run
		/// and _currentPopUp is kept.
		/// </summary>
		public void Flush()
		{
			_queue.Clear ();
			base.Hide ();
			_isBusy = false;
		}

		public PopUpArgs CurrentGenericAlert
		{
			get { return _currentPopUp; }
			// Replaces the displayed request without touching _isBusy or the queue.
			set {  _currentPopUp = value; }
		}

		private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			PopUpAnswer answer = new PopUpAnswer ();
			ButtonBase btn = (ButtonBase)sender;
			if (btn == null || _currentPopUp == null || Root == null)
			{
				return; // can happen if generic alert was hidden and createnewprofile have a delay because of buttonEnd VFX so this alert is destroyed
			}
			if (btn == btn_confirm) {
				answer.Action = PopUpAnswer.PopUpAction.Confirm;
			} else if (btn == btn_cancel) {
				answer.Action = PopUpAnswer.PopUpAction.Cancel;
			} else {
				answer.Action = PopUpAnswer.PopUpAction.Close;
			}
			// The callback receives the request's own CallbackParams together with the action of
			// the pressed button.
			answer.Params = _currentPopUp.CallbackParams;

			if (_currentPopUp.Callback != null) {
				_currentPopUp.Callback.Invoke (this, answer);

			}
			// The callback may have queued or shown another alert. Reading _currentPopUp again
			// here uses whatever request is current after the callback ran. A null value counts as
			// DismissAfter being set.
			if (_currentPopUp?.DismissAfter ?? true) {
				Hide ();

				// Clear current pop up if no one else has assigned it to a new alert.
				if (!_isBusy) {
					_currentPopUp = null;
				}
			}
		}

		private void ResolveQueue()
		{
			// When the queue is empty, the alert is marked idle so the next Alert call shows its
			// request immediately.
			if (_queue.Count <= 0) {
				_isBusy = false;
				return;
			}

			_currentPopUp = _queue.Dequeue ();
			_isBusy = true;
			// SetupPopUp must run before Show, because Show reads the cancel button visibility
			// that SetupPopUp sets.
			SetupPopUp ();
			Show ();

		}

		protected virtual void SetupPopUp()
		{

			btn_close.Visible = _currentPopUp.ShowCloseButton;
			btn_cancel.Visible = _currentPopUp.ShowCancelButton;
			btn_confirm.Visible = _currentPopUp.ShowConfirmButton;

			btn_confirm.LabelID = _currentPopUp.ConfirmLabelID;
			btn_cancel.LabelID = _currentPopUp.CancelLabelID;

			// Sizes and margings
			float mblockWidth = 998;
			float mblockMaxWidth = 1280;
			float minBgHeight = 559;
			float maxBgHeight = 1026;

			float mbCloseButtonMargin = 100;
			float mbTitleHeight = 150;
			float mbContentMarginY = 50; // Gap between Title and Text
			float mbContentNoSpaceMarginY = 5; // Gap between Title and Text
			float mbContentMarginX = 128; // Total Horizontal margin
			float mbButtonsHorizontalOffset = 10;   // Gap between the buttons if they are both visible

			bool areButtonsVisible = btn_confirm.Visible || btn_cancel.Visible;
			tf_title.Width = (mblockMaxWidth - (mbContentMarginX / 2) * 2);
			tf_message.Width = (mblockMaxWidth - (mbContentMarginX / 2) * 2); 
			// The message field is measured at the full inner width, 1280 - 64 * 2 = 1152, before
			// it shrinks to its text width plus 50.
			tf_message.Height = 1;

			tf_message.StringID = _currentPopUp.MessageStrID;
			tf_title.StringID = _currentPopUp.TitleStrID;

			tf_title.Width = tf_title.TextWidth + 50;
			tf_message.Width = tf_message.TextWidth + 50;
			// The box width is the message width plus 200, clamped to 998 to 1280. A text width of
			// 600 gives a field width of 650, and 650 + 200 = 850 is raised to 998. A text width
			// of 1100 gives 1150 + 200 = 1350, which is capped at 1280.
			float msgblockWidth = Math.Min(mblockMaxWidth, Math.Max(tf_message.Width + mbCloseButtonMargin * 2, mblockWidth));
			// The box height adds the title font size, 150, the message height, 50 and the confirm
			// button height, clamped to 559 to 1026. For example, 80 + 150 + 100 + 50 + 120 = 500,
			// which is raised to 559.
			float mbBlockHeight = Math.Min(maxBgHeight, Math.Max(tf_title.FontSize + mbTitleHeight + tf_message.Height + mbContentMarginY + btn_confirm.Height, minBgHeight));

			float mbBlockPosX = (msgblockWidth) * -0.5f;
			float mbBlockPosY = (mbBlockHeight) * -0.5f;

			mc_background.Resize (msgblockWidth, mbBlockHeight);


			mc_background.X = mbBlockPosX;
			mc_background.Y = mbBlockPosY;

			// Message Box (auto-resize) Max-size is 1280x1026

			if (tf_title.Width > mc_background.Width - 125)
			{
				tf_title.Width = mc_background.Width - 125;
				tf_title.StringID = null;
				tf_title.StringID = _currentPopUp.TitleStrID; // continue setting the same title, but force update the text component;
			}

			tf_message.X = tf_message.Width * -0.5f;
			// The message is centred vertically around the middle of the box. It is raised by 5
			// when any button is visible, and by 50 when none is.
			tf_message.Y = (tf_message.TextHeight * -0.5f) - (areButtonsVisible ? mbContentNoSpaceMarginY : mbContentMarginY);

			tf_title.X =   tf_title.Width * -0.5f;
			tf_title.Y = mc_background.Y + 75;

			// With a cancel button, confirm sits right of centre and cancel left of centre, each
			// 10 away from the middle. Without one, confirm is centred at 0.
			btn_confirm.X =  _currentPopUp.ShowCancelButton ? ( (btn_confirm.Width * 0.5f) + mbButtonsHorizontalOffset) : (btn_confirm.X = 0);
			// Buttons sit at the bottom edge of the box, lifted by their own height.
			btn_confirm.Y = mbBlockPosY + mbBlockHeight - btn_confirm.Height;

			btn_cancel.X = -((btn_cancel.Width) * 0.5f) - mbButtonsHorizontalOffset;
			btn_cancel.Y = mbBlockPosY + mbBlockHeight - btn_cancel.Height;

			// The close button sits 50 in from the top-right corner of the box.
			btn_close.X = mbBlockPosX + msgblockWidth - mbCloseButtonMargin * 0.5f;// Close X button Pos
			btn_close.Y = mbBlockPosY + mbCloseButtonMargin * 0.5f;

			btn_confirm.SfxTouchEnd = "sfx_ui_confirm";
			btn_cancel.SfxTouchEnd = "sfx_ui_back";

			mc_icon.Visible = false;
			if (_currentPopUp.IconPath != null && _currentPopUp.IconPath.Length > 0)
			{
				mc_icon.Img = _currentPopUp.IconPath;
				mc_icon.Width = 127;
				mc_icon.Height = 127;
				mc_icon.Center (0.5f);
				// The 127-pixel icon is placed on the left side. For a 998-wide box its X is (998
				// - 127 - 100) * -0.5 = -385.5. The message then moves right by 113.5 and narrows
				// by 127.
				mc_icon.X = (mc_background.Width - mc_icon.Width -100) * -0.5f;
				tf_message.X += (mc_icon.Width + 100) * 0.5f;
				tf_message.Width -= mc_icon.Width;
				mc_icon.Y = tf_message.Y + tf_message.TextHeight * 0.5f;
				mc_icon.Visible = true;
			}

			if (_currentPopUp.IsHandoverCodePopup)
			{
				tf_message.Align = TextFormatAlign.Left;
			}

			// Moves this alert to the last child index of its parent, so it is drawn above its
			// siblings.
			Parent.SetChildIndex (this, Parent.NumChildren - 1);
		}

		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			// A nonzero level means the token belongs to a base class. The call is passed to the
			// base with the level reduced by one.
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe (token, level - 1, value);
				return;
			}

			switch (token)
			{
				case 1:
					_currentPopUp = (PopUpArgs)value;
					break;
				case 2:
					_queue = (Queue<PopUpArgs>)value;
					break;
				case 3:
					_isBusy = (bool)value;
					break;
				case 4:
					_baseY = (float)value;
					break;
				case 5:
					_isCursorVisibleBefore = (bool)value;
					break;
				case 6:
					btn_close = (CloseButton)value;
					break;
				case 7:
					btn_confirm = (SimpleButton)value;
					break;
				case 8:
					btn_cancel = (SimpleButton)value;
					break;
				case 9:
					tf_message = (TextBase)value;
					break;
				case 10:
					tf_title = (TextBase)value;
					break;
				case 11:
					mc_background = (NineSliceBase)value;
					break;
				case 12:
					mc_icon = (BitmapBase)value;
					break;
				case 13:
					IsMainInstance = (bool)value;
					break;
				// Tokens 14 to 20 name read-only properties, so writes to them are ignored instead
				// of throwing.
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
					// read-only properties
					break;
				case 21:
					CurrentGenericAlert = (PopUpArgs)value;
					break;
				// Any token outside 1 to 21 throws FastAccessException.
				default:
					throw new FastAccessException (token);
			}
		}

		object IFastAccess.GetFastValue (int token, int level)
		{
			if (level != 0)
			{
				// Reads use the same level rule as SetFastValue, passing to the base with the
				// level reduced by one.
				return base.__n7e112281d370f3d69a0cd4d1 (token, level - 1);
			}

			switch (token)
			{
				case 1: return _currentPopUp;
				case 2: return _queue;
				case 3: return _isBusy;
				case 4: return _baseY;
				case 5: return _isCursorVisibleBefore;
				case 6: return btn_close;
				case 7: return btn_confirm;
				case 8: return btn_cancel;
				case 9: return tf_message;
				case 10: return tf_title;
				case 11: return mc_background;
				case 12: return mc_icon;
				case 13: return IsMainInstance;
				case 14: return AlertQueue;
				case 15: return ButtonClose;
				case 16: return ButtonConfirm;
				case 17: return ButtonCancel;
				case 18: return TextFieldMessage;
				case 19: return TextFieldTitle;
				case 20: return IsBusy;
				case 21: return CurrentGenericAlert;
				default:
					throw new FastAccessException (token);
			}
		}

		/// <summary>
		/// Synchronized on a static method serialises callers, so the map is built only once even
		/// with concurrent first calls.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int GetFastToken (FastTokenKey fastTokenKey, int level)
		{
			if (_fastAccessMap == null)
			{
				const string typeKey = "[UserInterface.dll]UserInterface.Controls.GenericAlert.GenericAlert";
				_fastAccessMap = new Dictionary<FastTokenKey, int> (21)
				{
					{ new FastTokenKey (typeKey, "_currentPopUp"), 1 },
					{ new FastTokenKey (typeKey, "_queue"), 2 },
					{ new FastTokenKey (typeKey, "_isBusy"), 3 },
					{ new FastTokenKey (typeKey, "_baseY"), 4 },
					{ new FastTokenKey (typeKey, "_isCursorVisibleBefore"), 5 },
					{ new FastTokenKey (typeKey, "btn_close"), 6 },
					{ new FastTokenKey (typeKey, "btn_confirm"), 7 },
					{ new FastTokenKey (typeKey, "btn_cancel"), 8 },
					{ new FastTokenKey (typeKey, "tf_message"), 9 },
					{ new FastTokenKey (typeKey, "tf_title"), 10 },
					{ new FastTokenKey (typeKey, "mc_background"), 11 },
					{ new FastTokenKey (typeKey, "mc_icon"), 12 },
					{ new FastTokenKey (typeKey, "IsMainInstance"), 13 },
					{ new FastTokenKey (typeKey, "AlertQueue"), 14 },
					{ new FastTokenKey (typeKey, "ButtonClose"), 15 },
					{ new FastTokenKey (typeKey, "ButtonConfirm"), 16 },
					{ new FastTokenKey (typeKey, "ButtonCancel"), 17 },
					{ new FastTokenKey (typeKey, "TextFieldMessage"), 18 },
					{ new FastTokenKey (typeKey, "TextFieldTitle"), 19 },
					{ new FastTokenKey (typeKey, "IsBusy"), 20 },
					{ new FastTokenKey (typeKey, "CurrentGenericAlert"), 21 }
				};
			}

			int token;
			if (_fastAccessMap.TryGetValue (fastTokenKey, out token))
			{
				// The level is stored in the bits from 24 upward and the local number in the low
				// bits. For example, _isBusy at level 1 gives 3 | (1 << 24) = 16777219.
				token |= level << 24;
			}
			else
			{
				// Names not declared here are looked up in PopUp with the level raised by one.
				token = PopUp.dsq (fastTokenKey, level + 1);
			}
			return token;
		}
	}
}
