/*
 * Builds one friend row for the MOBA lobby and keeps it in step with two inputs. The constructor
 * calls the overridable InstanciateChildren, then takes the row's hit area and reported bounds
 * from the background frame. Assigning FriendVO fills the avatar, name, level, score and online
 * label. Assigning IsAvailable swaps the invite button for a dim overlay. A press on the invite
 * button, or a group invite from the profile popup that the avatar opens, is sent on as a tap from
 * the row itself.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.Social.VO;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Components;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Assets;
using UserInterface.Utilities;
using UserInterface.Controls.Social;
using Ixtarex.Engine;

namespace UserInterface.Menus.MOBA.Controls
{
	public class MobaLobbyPlayerItem : ButtonBase
	{
		#region Private data members

        /// <summary>
        /// May be null; in that case the refresh leaves whatever was shown before.
        /// </summary>
        private FriendVO _friendVO;

		private bool _isAvailable;
		#endregion

		#region Protected data members

        protected SimpleButton btn_invite;
        protected Sprite mc_darkOverlay;
        protected ImageLoaderBase mc_mobaLeagueIcon;
        protected ImageLoaderBase mc_playerAvatar;
        protected TextBase tf_playerName;
        protected TextBase tf_playerLevel;
        protected TextBase tf_mobaScore;
        protected TextBase tf_online;
        protected AssetBase mc_separator;		
        /// <summary>
        /// Declared with new, so it hides an inherited member of the same name; code in this class
        /// and its subclasses resolves to this nine-slice frame.
        /// </summary>
        new protected NineSliceBase mc_background;
		
        #endregion

        #region Public properties

        public FriendVO FriendVO
        {
            get
            {
                return _friendVO;
            }

            set
            {
                _friendVO = value;
                RefreshPlayerDisplay();
            }
        }

		public bool IsAvailable
		{
			get
			{
				return _isAvailable;
			}

			set
			{
				_isAvailable = value;
                RefreshAvailableDisplay();
			}
		}

        /// <summary>
        /// Captured once in the constructor from the background frame and returned by
        /// UpdateLocalBounds, so the row reports the frame's size whatever its other children
        /// cover.
        /// </summary>
        public Rectangle HitBounds
        {
            get;
            set;
        }

        public SimpleButton BtnInvite 
        {
            get 
            { 
                return btn_invite; 
            }
        }

		#endregion

        #region Constructor

		public MobaLobbyPlayerItem()
		{
            // Runs before the lines below and, for a subclass, before its own constructor body, so
            // an override can reshape children before HitBounds is measured.
            InstanciateChildren();
            this.HitRect = mc_content.HitRect;
            this.HitBounds = mc_background.GetBounds(this);
            MouseChildren = true;

            SfxTouchEnd = null;
		}
		#endregion

		#region Protected methods

		protected virtual void InstanciateChildren()
		{
	        mc_background = new NineSliceBase(menuMoba.moba_partyRoom_friendFrame, 650, 125, 2);
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            mc_separator = new AssetBase(menuHeroInventory.infos_separator02);
            mc_separator.Name = "mc_separator";
            mc_separator.ScaleY = 0.38f;
            mc_separator.X = 375;
            mc_separator.Y = 70;

            AddChild(mc_separator);

            tf_playerLevel = new TextBase();
            tf_playerLevel.Name = "tf_playerLevel";
            tf_playerLevel.X = 281;
            tf_playerLevel.Y = 85;
            tf_playerLevel.Width = 300;
            tf_playerLevel.FontName = "BebasNeue";
            tf_playerLevel.FontSize = 30;
            tf_playerLevel.TextColor = 0x00A1BFFE;
			// Right-aligned when the current language is Arabic Modern Standard, otherwise
			// left-aligned, so the text keeps to its start edge.
			tf_playerLevel.Align = LocalizationManager.CurrentLanguage == LanguageInfo.ArabicModernStandard ? TextFormatAlign.Right : TextFormatAlign.Left;

            AddChild(tf_playerLevel);

            tf_playerName = new TextBase();
            tf_playerName.Name = "tf_playerName";
            tf_playerName.X = 280;
            tf_playerName.Y = 45;
            tf_playerName.Width = 265;
            tf_playerName.FontName = "BebasNeue";
            tf_playerName.FontSize = 50;
            tf_playerName.TextColor = 0x00EAECF6;
			tf_playerName.Align = TextFormatAlign.Left;

            AddChild(tf_playerName);
			
            tf_mobaScore = new TextBase();
            tf_mobaScore.Name = "tf_mobaScore";
            tf_mobaScore.X = 390;
            tf_mobaScore.Y = 85;
            tf_mobaScore.Width = 300;
            tf_mobaScore.FontName = "LatinTitle";
            tf_mobaScore.FontSize = 30;
            tf_mobaScore.TextColor = 0x00FF9F58;
			tf_mobaScore.Align = TextFormatAlign.Left;

            AddChild(tf_mobaScore);

            tf_online = new TextBase();
            tf_online.Name = "tf_online";
            tf_online.X = 480;
            tf_online.Y = 98;
            tf_online.Width = 150;
            tf_online.FontName = "BebasNeue";
            tf_online.FontSize = 30;
            tf_online.TextColor = 0x006FFEA8;
			// Mirrors the level text: right-aligned by default and left-aligned when the current
			// language code matches Arabic Modern Standard.
			tf_online.Align = LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Left : TextFormatAlign.Right;
			tf_online.AntiSpillType = AntiSpillType.Universal;
			tf_online.StringID = "coop.grouplobby_friendlist_online_adj";

            AddChild(tf_online);

            mc_mobaLeagueIcon = new ImageLoaderBase();
            mc_mobaLeagueIcon.Name = "mc_mobaLeagueIcon";
            mc_mobaLeagueIcon.MouseChildren = false;
            mc_mobaLeagueIcon.MouseEnabled = false;
            mc_mobaLeagueIcon.ScaleX = 0.43f;
            mc_mobaLeagueIcon.ScaleY = 0.43f;
            mc_mobaLeagueIcon.X = 140;
            mc_mobaLeagueIcon.Y = 10;

            AddChild(mc_mobaLeagueIcon);

            mc_playerAvatar = new ImageLoaderBase(118, 117.5f);
            mc_playerAvatar.Name = "mc_playerAvatar";
            mc_playerAvatar.X = 4;
            mc_playerAvatar.Y = 4;
            mc_playerAvatar.Graphics.Clear();

            AddChild(mc_playerAvatar);

			// Drawn from the background's bounds as they are at this point. It is added after the
			// avatar and texts, so when shown it dims them.
			mc_darkOverlay = Draw.DrawRectangle(mc_background.GetBounds(this), 0x001C1F34, null);
			mc_darkOverlay.Name = "mc_darkOverlay";
			mc_darkOverlay.Alpha = 0.6f;
			mc_darkOverlay.Visible = false;
            AddChild(mc_darkOverlay);

            // Added last, so it sits above every other child, the overlay included.
            btn_invite = new SimpleButton(menuMoba.moba_partyRoom_friendFrame_button);
            btn_invite.Name = "btn_available";
            btn_invite.ScaleX = 0.8f;
            btn_invite.ScaleY = 0.8f;
            btn_invite.X = 557;
            btn_invite.Y = 10;
            btn_invite.SfxTouchEnd = "";


            AddChild(btn_invite);
		}
		#endregion

		#region Event handlers
		protected override void Init()
		{
			base.Init();

            // Removing first keeps this handler registered only once if Init runs again.
            btn_invite.TouchEnd -= InviteTouchEndHandler;
            btn_invite.TouchEnd += InviteTouchEndHandler;
			CaptureTouchTap += TouchTapHandler;

            mc_playerAvatar.TouchEnd += PlayerAvatarTouchEndHandler;
		}

		protected override void Destroy()
		{
			base.Destroy();

			btn_invite.TouchEnd -= InviteTouchEndHandler;
			CaptureTouchTap -= TouchTapHandler;

            mc_playerAvatar.TouchEnd -= PlayerAvatarTouchEndHandler;
		}

        private void InviteTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Passes the button's touch on as a tap dispatched by the row, so listeners on the row
            // learn of the invite press.
            DispatchTouchTap(touchEvent);
        }

		protected override void TouchTapHandler(object sender, TouchEventArgs touchEvent)
		{
			// During capture, any tap whose type is not TIME_OUT is stopped here. The synthetic
			// TIME_OUT tap from OnGroupInvite is not stopped.
			if (touchEvent.Type != TouchEventArgs.TouchType.TIME_OUT)
				touchEvent.StopImmediatePropaggation();
		}

        private void PlayerAvatarTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Without a friend or a FedID there is no profile to open, so the touch is ignored.
            if (_friendVO == null || _friendVO.FedID == null)
                return;
            // When Root is null nothing opens. OnGroupInvite is handed in as the callback the
            // profile bridge can call with a fed id.
            Root?.GetBridge<PlayerProfileBridge>().ShowPlayerProfile(_friendVO.FedID, false, OnGroupInvite);
        }

        private void OnGroupInvite(string fedId)
        {
            // The menu stack is popped only when the profile popup is on top, so an unrelated menu
            // is left alone.
            if (Root?.MenuStack.Top is PlayerProfilePopUp)
                Root?.MenuStack.Pop();
            // A TIME_OUT tap makes the profile's group invite reach row listeners the same way an
            // invite button press does.
            DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TouchType.TIME_OUT, true, true));
        }
        #endregion

		public override Rectangle UpdateLocalBounds()
		{
            // Returns the stored HitBounds rather than measuring the children.
            return HitBounds;
		}

        #region Private methods
        private void RefreshPlayerDisplay()
        {
            if(_friendVO != null)
            {
                mc_playerAvatar.ImagePath = _friendVO.Portrait;
                tf_playerName.Text = _friendVO.Name;
                // For example, level 12 gives the localized level word followed by "<Font
                // face='LatinTitle'>12</font>".
                tf_playerLevel.Text = string.Format("{0} <Font face='LatinTitle'>{1}</font>",LocalizationManager.FromStringID("menu.common_level_lower"), _friendVO.Level);
                // The separator follows the rendered level text. With the level at X 281 and a
                // text width of 90, it lands at 382 and the score at 397.
                mc_separator.X = tf_playerLevel.X + tf_playerLevel.TextWidth + 11;

                mc_mobaLeagueIcon.ImagePath = _friendVO.MobaLeagueImagePath;
                tf_mobaScore.Text = string.Format("<Font face='LatinTitle'>{0}</Font>", _friendVO.MobaScore.ToString());
                tf_mobaScore.X = mc_separator.X + 15;

                // The label's text is fixed by its StringID, so only its visibility changes per
                // friend.
                tf_online.Visible = _friendVO.IsOnline;
            }
        }

        private void RefreshAvailableDisplay()
        {
            // The invite button and the dark overlay are always in opposite visibility states.
            btn_invite.Visible = _isAvailable;
            mc_darkOverlay.Visible = ! _isAvailable;

            if(!_isAvailable)
            {
                // _isAvailable is false in this branch, so this clears any throbber left on the
                // now-hidden button.
                btn_invite.ShowThrobber = _isAvailable;
            }
        }
        #endregion
    }
}
