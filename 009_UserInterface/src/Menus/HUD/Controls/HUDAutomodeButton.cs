/*
 * A HUD button that can be locked shows this visually: its content is dimmed and a lock icon
 * appears. It can also pop up a temporary text bubble explaining the lock. The constructor builds
 * the bubble (background plus localized text) and the lock icon, and both start at alpha 0.
 * IsLocked changes only the alpha of the content and the icon. ShowLockedBubble picks its message,
 * cancels any running bubble tween, fades the bubble in, holds it, then fades it out.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Utilities;
using Game;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDAutomodeButton : SimpleButton, ILockable
    {
        private BitmapBase mc_lock_icon;
        private bool _isLocked;
        private Sprite mc_locked;
        private TextBase tf_locked;

        public BitmapBase mc_keyboardHintForeground;
        public TextBase tf_keyboardHint;

        public bool IsLocked 
        { 
            get { return _isLocked; } 
            set 
            {
                _isLocked = value;

                // While locked, the content is drawn at half opacity and the lock icon is fully
                // visible; unlocking hides the icon again.
                mc_content.Alpha = _isLocked ? 0.5f : 1.0f;
                mc_lock_icon.Alpha = (_isLocked ? 1 : 0);
            } 
        }
        public HUDAutomodeButton()
            : base(Assets.menuHUD.hud_tacticalMode_frame)
        {
            // The hit area starts 50 units above and left of the origin and spans 206 units each
            // way.
            HitRect = new Rectangle(-50, -50, 206, 206);

            Textfield.X = 20 - 10;
            Textfield.Y = 68 - 14;
            Textfield.Width = 86;

            Textfield.FontSize = 30;
            Textfield.AntiSpillType = AntiSpillType.NORMAL;
            Textfield.Multiline = true;

            SfxTouchEnd = "sfx_ui_move";

            mc_locked = new Sprite();
            mc_locked.Name = "mc_locked";
            // The bubble's offset differs between the Windows app and other platforms. Disabling
            // mouse input keeps the invisible bubble from catching touches.
            mc_locked.X = Game.GameUtil.IsWindowsApp() ? -690 : -290;
            mc_locked.Y = Game.GameUtil.IsWindowsApp() ? (-50) : -160;
            mc_locked.Alpha = 0;
            mc_locked.MouseChildren = mc_locked.MouseEnabled = false;
            mc_locked.HitRect = new Rectangle(0, 0, 2, 2);
            AddChild(mc_locked);

            NineSliceBase mc_background = new NineSliceBase(Assets.menuTutorial.tutorial_bark, 700, 180, 2);
            mc_background.Name = "mc_background";
            mc_background.Alpha = 0.6f;
            mc_locked.AddChild(mc_background);

            tf_locked = new TextBase();
            tf_locked.Name = "tf_locked";
            tf_locked.X = 20;
            tf_locked.Y = 10;
            // The text is inset 20 units horizontally and 10 vertically inside the 700x180
            // background, so it is 660 wide and 160 high.
            tf_locked.Width = 700 - 40;
            tf_locked.Height = 180 - 20;
            tf_locked.Multiline = true;
            tf_locked.FontName = "Roboto";
            tf_locked.FontSize = 30;
            tf_locked.TextColor = 0xEAECF6;
            tf_locked.StringID = "hud.hud_automode_locked";
            mc_locked.AddChild(tf_locked);

            mc_lock_icon = new BitmapBase(Assets.commonIcons.icon_lock_small);
            mc_lock_icon.Name = "mc_lock_icon";
            mc_lock_icon.X = 0.5f * mc_content.Width;
            // The icon sits at the content's midpoint, pushed 25 units down.
            mc_lock_icon.Y = 0.5f * mc_content.Height + 25;
            mc_lock_icon.ScaleX = mc_lock_icon.ScaleY = 0.75f;
            mc_lock_icon.Alpha = 0;
            mc_lock_icon.Center();
            AddChild(mc_lock_icon);
        }

         public void ShowLockedBubble()
         {
             // The message depends on the cached AutoReplay flag, which counts as false when
             // absent.
             tf_locked.StringID = Stage.World.TemporaryCache.GetData<bool>("AutoReplay", false) ? "hud.hud_automode_locked_enabled" : "hud.hud_automode_locked";

            // Cancelling the previous token stops any earlier fade, so repeated calls restart the
            // bubble instead of stacking tweens.
            if (!_cancellationToken.HasBeenInvoked)
            {
                _cancellationToken.Invoke();
            }
            _cancellationToken = new TweenCancellationToken();
            // This runs when the fade-in completes: after a delay of 1500 it fades back to 0 over
            // 300, under the same cancellable token.
            TweenDelegate fadeOut = delegate( ITween tween, object param ) 
            {
                TweenLite.To(mc_locked, 300, new TweenLiteArgs(alpha: 0.0f, delay: 1500), int.MinValue, _cancellationToken );
            };

            // Resetting to 0 makes every showing fade in from invisible, even if a previous fade
            // was interrupted midway.
            mc_locked.Alpha = 0.0f;
            TweenLite.To(mc_locked, 300, new TweenLiteArgs(alpha: 0.9f, onComplete: fadeOut), int.MinValue, _cancellationToken);
         }
    }
}
