/*
 * Shows a framed tooltip with a title and a multiline body inside a nine-slice background, fading
 * it in and playing a pop-up sound. The constructor fixes the layout from the given size and
 * margin, and Show can instead fit the frame to the text when AutoSize is set. Once the tooltip is
 * shown, a stage touch hides it when ClickToRemove is set, and a delayed call hides it when
 * AutoDispose is set. Both routes, and Destroy, go through StageTouchEndHandler, which cancels the
 * other route before hiding.
 */
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Assets;
using UserInterface.Components;
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Managers;
using Ixtarex.Aspects;
using UserInterface.Utilities;

namespace UserInterface.Controls.CommonMisc
{
	[Aspected] public class SimpleTooltip : ContainerBase
	{
		/// <summary>
		/// The fast-access lookup its subclasses fall back to: the tooltip keeps no fast member of its
		/// own, so a name goes on to the display object's lookup as it is.
		/// </summary>
		protected static int FastAccessGetTokenID(FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);

		//************************************************************
		//* Protected fields
		//************************************************************
		protected Tween tween_delayCall;
		protected NineSliceBase mc_background;
		protected TextBase tf_title;
		protected TextBase tf_text;
		[dp] public bool ClickToRemove { get; set; }
        [dp] public bool AutoDispose { get; set; }
        [dp] public bool AutoSize { get; set; }
        [dp] public float Margin { get; set; }
        [dp] public TextBase TitleAsset { 
            get { return tf_title;  } 
            set { tf_title = value; } 
        }

        [dp] public TextBase BodyTextAsset
        {
            get { return tf_text; }
            set { tf_text = value; }
        }
		//************************************************************
		//* Constructors
		//************************************************************
        public SimpleTooltip(float width = 800, float height = 600, float margin = 95, bool autoDispose = false, bool clickToRemove = true)
        {
            Margin = margin;
            AutoDispose = autoDispose;
            ClickToRemove = clickToRemove;

            // The frame takes the full width and height, and both texts sit inside it, inset by
            // the margin on each side.
            mc_background = new NineSliceBase(commonMisc.frame_tooltip, width, height, 2);
            mc_background.Name = "mc_background";
            this.AddChild(mc_background);
            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 40;
            tf_title.Width = width - margin * 2;
            tf_title.X = margin;
            // With the defaults, the title's Y is 95 + 40 * 0.5 = 115, and both text widths are
            // 800 - 2 * 95 = 610.
            tf_title.Y = margin + tf_title.FontSize * 0.5f;
            tf_title.Align = TextFormatAlign.Left;
            tf_title.MouseEnabled = false;
            this.AddChild(tf_title);
            tf_text = new TextBase();
            tf_text.Name = "tf_text";
            tf_text.FontName = "Roboto";
            tf_text.FontSize = 30;
            tf_text.TextColor = 0x9698f4;
            tf_text.Align = TextFormatAlign.Left;
            tf_text.VAlign = TextFormatVAlign.Bottom;
            tf_text.Width = width - margin * 2;
            // The body height is what remains after both margins and the title, so it reads
            // tf_title.Height only after the title's font and width are set.
            tf_text.Height = height - margin * 2 - tf_title.Height;
            tf_text.X = margin;
            // The body starts half a title font below the title's Y, plus half its own font: 115 +
            // 20 + 15 = 150 with the defaults.
            tf_text.Y = tf_title.Y + tf_title.FontSize * 0.5f + tf_text.FontSize * 0.5f; 
            tf_text.Multiline = true;
            tf_text.MouseEnabled = false;
            this.AddChild(tf_text);
        }

        public override void Show()
        {
            base.Show();
            // Alpha is zeroed after base.Show so the tween below fades in from fully transparent.
            Alpha = 0;
            if (AutoSize) {
                // The frame's width is the wider of the two texts plus a margin on each side, and
                // its height runs from the top to the body's bottom plus one margin.
                mc_background.Resize(Math.Max(tf_title.TextWidth, tf_text.TextWidth) + Margin * 2, tf_text.Y + tf_text.TextHeight + Margin);
                if (LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode) {
                    // For this language both texts are shifted right by the frame's inner width
                    // minus the body width.
                    tf_title.X = Margin + (mc_background.Width - (Margin * 2) - tf_text.Width);
                    tf_text.X = Margin + (mc_background.Width - (Margin * 2) - tf_text.Width);
                }
            }
            Root.GetBridge<Bridges.Sound.SoundBridge>().PlaySFX("sfx_ui_pop-up_opening");

            TweenLite.To(this, 250, new TweenLiteArgs() { alpha = 1 });
            // Removing before adding keeps a repeated Show from subscribing the handler twice, and
            // leaves it off when ClickToRemove is now false.
            Stage.CaptureTouchBegin -= StageTouchEndHandler;
            if (ClickToRemove)
            {
                // Any touch beginning anywhere on the stage then hides the tooltip.
                Stage.CaptureTouchBegin += StageTouchEndHandler;
            }
            if (AutoDispose)
            {
                // The delayed call is kept so that a touch-driven hide can kill it before it
                // fires.
                tween_delayCall = Tween.DelayedCall(4000, RemoveToolTip, null, _cancellationToken);
            }
        }
        protected override void Destroy()
        {
            // Runs before the base teardown so the stage listener and any pending delayed call are
            // released first.
            StageTouchEndHandler();
            base.Destroy();
        }
        protected void RemoveToolTip(object param)
        {
            // Adapts the delayed-call callback, whose argument is ignored, to the shared hide
            // path.
            StageTouchEndHandler();
        }
        protected void StageTouchEndHandler(object sender = null, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent = null)
        {
            // Off the stage nothing is unsubscribed or hidden, and a pending delayed call is left
            // in place.
            if (Stage == null)
            {
                return;
            }
            // Killing the delayed call stops it from hiding the tooltip again after a touch
            // already did.
            if (tween_delayCall != null)
            {
                tween_delayCall.Kill(false);
                tween_delayCall = null;
            }
            Stage.CaptureTouchBegin -= StageTouchEndHandler;
            Hide();
        }
	}
}
