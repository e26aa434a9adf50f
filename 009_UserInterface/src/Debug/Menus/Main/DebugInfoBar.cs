/*
 * Builds a debug bar made of a black 2048 by 200 strip with placeholder text for name, level, solo
 * and multiplayer energy, gems and gold, plus a VisualClock, all inside one holder sprite. A small
 * blue tab sits below the strip as a direct child of the menu. Touching it tweens the holder to X
 * -200 or back to X 0, and the string field records which way it went. Every text value is a fixed
 * literal set in the constructor, and no code here changes it later. The Init and focus overrides
 * only forward to MenuBase.
 */
using System;
using Ixtarex.Engine;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Debug.Menus.Utils;
using Ixtarex.Engine.UI.Flash.Utils;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Debug.Menus.Main
{
	#region Using Directives
	
	#endregion
	
	internal class DebugInfoBar : MenuBase
    {
        #region Fields

        /// <summary>
        /// Unlike the other text fields this one is protected, so subclasses can reach the name
        /// text.
        /// </summary>
        protected TextBase nameText;
        private TextBase levelText;
        private TextBase soloEnergyText;
        private TextBase multiplayerEnergyText;
        private TextBase gemText;
        private TextBase goldText;
        private VisualClock _visualClock;
        /// <summary>
        /// Holds "OPEN" while the holder rests at X 0 and "CLOSE" after it has been sent to X -200.
        /// Only "OPEN" is tested, so any other value makes the next tap open the bar.
        /// </summary>
        private string _state = "OPEN";
        /// <summary>
        /// Parent of everything that slides, so changing its X moves the background, all six texts
        /// and the clock together.
        /// </summary>
        private Sprite _holder;
        /// <summary>
        /// Kept as a field so the touch handler stays attached to this sprite for the life of the
        /// menu.
        /// </summary>
        private Sprite _blueButton;
		#endregion
		
		#region Constructors

        public DebugInfoBar()
		{
			#region Argument Validation

			#endregion
			
			#region Set Fields

            Name = "menu_debugInfoBar";

            _holder = new Sprite();
            _holder.Name = "holder";
            // The holder is added before the blue tab, so the tab is the later child and is drawn
            // in front of it.
            AddChild(_holder);

            Sprite background = new Sprite();
            background.Name = "background";
            // Opaque black fill, drawn from the holder origin, 2048 wide and 200 tall; the tab is
            // placed at Y 200, right at its bottom edge.
            background.Graphics.BeginFill(new Color32(0, 0, 0, 255));
            background.Graphics.DrawRect(0, 0, 2048, 200);
            background.Graphics.EndFill();
            _holder.AddChild(background);

            // The texts form two rows at Y 10 and Y 50, in columns at X 10, 150 and 650, all in
            // white and left aligned.
            nameText = new TextBase();
            nameText.Name = "nameText";
            nameText.X = 10;
            nameText.Y = 10;
            nameText.Text = "Albataur";
            nameText.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
            nameText.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.CENTER;
            nameText.TextColor = 0xffffff;
            _holder.AddChild(nameText);

            // No Width is set here, so like the name and solo texts this field keeps the TextBase
            // default width.
            levelText = new TextBase();
            levelText.Name = "levelText";
            levelText.X = 10;
            levelText.Y = 50;
            levelText.Text = "Level 10";
            levelText.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
            levelText.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.CENTER;
            levelText.TextColor = 0xffffff;
            _holder.AddChild(levelText);

            soloEnergyText = new TextBase();
            soloEnergyText.Name = "soloEnergyText";
            soloEnergyText.X = 150;
            soloEnergyText.Y = 10;
            soloEnergyText.Text = "Solo Energy 10/10";
            soloEnergyText.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
            soloEnergyText.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.CENTER;
            soloEnergyText.TextColor = 0xffffff;
            _holder.AddChild(soloEnergyText);

            multiplayerEnergyText = new TextBase();
            multiplayerEnergyText.Name = "multiplayerEnergyText";
            multiplayerEnergyText.X = 150;
            multiplayerEnergyText.Y = 50;
            // Width 500 is set only on this field and the gem and gold fields, giving their longer
            // strings room in the columns.
            multiplayerEnergyText.Width = 500;
            multiplayerEnergyText.Text = "Multiplayer Energy Energy 3/3";
            multiplayerEnergyText.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
            multiplayerEnergyText.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.CENTER;
            multiplayerEnergyText.TextColor = 0xffffff;
            _holder.AddChild(multiplayerEnergyText);

            gemText = new TextBase();
            gemText.Name = "gemText";
            gemText.X = 650;
            gemText.Y = 10;
            gemText.Width = 500;
            gemText.Text = "Gems 100";
            gemText.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
            gemText.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.CENTER;
            gemText.TextColor = 0xffffff;
            _holder.AddChild(gemText);

            goldText = new TextBase();
            goldText.Name = "goldText";
            goldText.X = 650;
            goldText.Y = 50;
            goldText.Width = 500;
            goldText.Text = "Gold 1000";
            goldText.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.LEFT;
            goldText.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.CENTER;
            goldText.TextColor = 0xffffff;
            _holder.AddChild(goldText);

            // Placed at X 1000 inside the holder, so the clock slides with the texts and not with
            // the tab.
            _visualClock = new VisualClock();
            _visualClock.X = 1000;
            _visualClock.Y = 10;
            _holder.AddChild(_visualClock);

            // The tab sits below the background strip and outside the holder, so it stays in place
            // and can be tapped again after the bar slides.
            _blueButton = new Sprite();
            _blueButton.Name = "blueButton";
            _blueButton.Graphics.BeginFill(new Color32(Color32.ParseHex("000cff"), 255));
            _blueButton.Graphics.DrawRect(new Rectangle(0,0,50,20));
            _blueButton.Y = 200;
            // The handler runs on TouchEnd, so the bar toggles when the touch is released, not
            // when it is pressed.
            _blueButton.TouchEnd += BlueButtonClicked;

            AddChild(_blueButton);

            #endregion
			
			#region Epilogue

			#endregion
		}

        /// <summary>
        /// Each tap flips the state right away and starts a 500 tween of the holder's X. From the
        /// start state, the first tap sends it to -200, so 1848 of the 2048 wide strip stays right
        /// of the menu origin, and the second tap returns it to 0.
        /// </summary>
        private void BlueButtonClicked(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (_state == "OPEN")
            {
                Tween.To(_holder, 500, new TweenProperties(new { X = -200 }), null);
                _state = "CLOSE";
            }
            else
            {
                Tween.To(_holder, 500, new TweenProperties(new { X = 0 }), null);
                _state = "OPEN";
            }
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// Adds nothing of its own and only lets MenuBase initialize.
        /// </summary>
        protected override void Init()
        {
            #region Argument Validation

            #endregion

            #region Allow Base Type To Initialize

            base.Init();

            #endregion

            #region Epilogue

            #endregion
        }

        /// <summary>
        /// Only forwards to MenuBase; the tab's touch handler is attached in the constructor, not
        /// here.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            #region Argument Validation

            #endregion

            #region Allow Base Type To Process It

            base.RegisterFocusedListeners();

            #endregion

            #region Epilogue

            #endregion
        }

        /// <summary>
        /// Only forwards to MenuBase, so focus changes leave the tab's TouchEnd handler attached.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            #region Argument Validation

            #endregion

            #region Allow Base Type To Process It

            base.UnregisterFocusedListeners();

            #endregion

            #region Epilogue

            #endregion
        }

        /// <summary>
        /// Forwards focus in to MenuBase with no extra handling.
        /// </summary>
        protected override void OnFocusIn(object sender, System.EventArgs e)
        {
            #region Argument Validation

            #endregion

            #region Allow Base Type To Process It

            base.OnFocusIn(sender, e);

            #endregion

            #region Epilogue

            #endregion
        }

        /// <summary>
        /// Forwards focus out to MenuBase with no extra handling.
        /// </summary>
        protected override void OnFocusOut(object sender, System.EventArgs e)
        {
            #region Argument Validation

            #endregion

            #region Allow Base Type To Process It

            base.OnFocusOut(sender, e);

            #endregion

            #region Epilogue

            #endregion
        }

        #endregion
    }
}
