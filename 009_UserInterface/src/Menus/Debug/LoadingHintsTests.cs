/*
 * A debug screen that pages through loading hints one at a time. Init lays out the arrow buttons,
 * the id label and the back button, and fetches LoadingHintsBridge. OnFocusIn reads the hint count
 * and draws the current hint. The arrows change CurrentHint, whose setter calls RefreshDisplay.
 * RefreshDisplay clamps the index, enables the arrows, replaces the hint view with one matching
 * the hint's type and updates the label.
 */
using System;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Lore;
using UserInterface.Bridges.Lore.VO;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Loading.Controls;

namespace UserInterface.Menus.Debug
{
	public partial class LoadingHintsTests : MenuBase
	{
		private LoadingHintsBridge	_loadingHintsBridge;
		private int					_currentHint;
		
		public int LoadingHintCount { get; set; }
		/// <summary>
		/// Every assignment triggers a full redraw, which also clamps the value into range.
		/// </summary>
		public int CurrentHint 
		{ 
			get { return _currentHint; } 
			set
			{
				_currentHint = value;
				RefreshDisplay();
			}
		}
		
		//
		// UI
		//
		
		private SimpleButton btn_back;
		private TextBase tf_hintId;
		private SimpleButton btn_previous;
		private SimpleButton btn_next;
		private Sprite mc_loadingHint;
		
		//
		// LIFECYCLE
		//

		public LoadingHintsTests()
		{
			TitleStrId				= "Loading Hints Tests";
			Name					= "menu_LoadingHintsTests";
			Mockup					= "dh6_debug_loadingHint.png";
			ShowFreemiumBar			= false;
			BackgroundType			= BackgroundType.LoadingHint;
		}

		protected override void Init()
		{
			base.Init();
			
			//
			// UI
			//
			
			btn_next = new SimpleButton(Assets.commonButton.btn_right_arrow);
			btn_next.Name = "btn_next";
			// Right-aligned with a 15-unit margin and centred vertically.
			btn_next.X = Master.Width - btn_next.Width - 15.0f;
			btn_next.Y = (Master.Height - btn_next.Height) * 0.5f;
			// IgnoreSpamDisable is set on both arrows, so presses in quick succession are handled.
			btn_next.IgnoreSpamDisable = true;
			AddChild(btn_next);
			
			btn_previous = new SimpleButton(Assets.commonButton.btn_left_arrow);
			btn_previous.Name = "btn_previous";
			btn_previous.X = 15.0f;
			btn_previous.Y = (Master.Height - btn_previous.Height) * 0.5f;
			btn_previous.IgnoreSpamDisable = true;
			AddChild(btn_previous);
			
			tf_hintId = new TextBase();
			tf_hintId.Name		= "tf_hintId";
			tf_hintId.X			= 150.0f;
			tf_hintId.Y			= 15.0f;
			tf_hintId.Width		= Master.Width - 300.0f;
			tf_hintId.Height	= 60.0f;
			tf_hintId.FontName	= "BebasNeue";
			tf_hintId.FontSize	= 50;
			tf_hintId.TextColor	= 0xEAECF6;
			tf_hintId.UseDefaultShadow	= true;
			AddChild(tf_hintId);
			
			btn_back = new SimpleButton(Assets.commonButton.btn_small);
			btn_back.Name = "btn_back";
			btn_back.X = 15.0f;
			btn_back.Y = 15.0f;
			btn_back.Label = "Back";
			AddChild(btn_back);

			//
			// BRIDGES
			//

			_loadingHintsBridge = Root.GetBridge<LoadingHintsBridge>();
		}

		protected override void Destroy()
		{
			// Cleared before base.Destroy.
			_loadingHintsBridge = null;
			base.Destroy();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_back.TouchEnd += BackTouchEndHandler;
			btn_next.TouchEnd += NextTouchEndHandler;
			btn_previous.TouchEnd += PreviousTouchEndHandler;
		}
		
		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_back.TouchEnd -= BackTouchEndHandler;
			btn_next.TouchEnd -= NextTouchEndHandler;
			btn_previous.TouchEnd -= PreviousTouchEndHandler;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			// The count has to be set before RefreshDisplay, because clamping and arrow state
			// depend on it.
			LoadingHintCount = _loadingHintsBridge.DebugGetLoadingHintCount();
			
			RefreshDisplay();
		}
		
		//
		// UI LISTENERS
		//
		
		private void BackTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}
			
		private void NextTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// ++ on the property reads, adds one and writes through the setter, so the redraw
			// clamps the result. With 5 hints, index 4 stays 4.
			++CurrentHint;
		}
		
		private void PreviousTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			--CurrentHint;	
		}
		
		private void RefreshDisplay()
		{
			// For example, with 5 hints an index of -1 becomes 0 and an index of 5 becomes 4.
			if (_currentHint < 0)
				_currentHint = 0;
			else if (_currentHint >= LoadingHintCount)
				_currentHint = LoadingHintCount-1;
			
			// At index 4 of 5, previous is enabled and next is disabled.
			btn_previous.MouseEnabled = _currentHint > 0;
			btn_next.MouseEnabled = _currentHint < LoadingHintCount-1;
			
			// Removes the old view before a new one is built, so only one hint view is shown.
			if (mc_loadingHint != null)
				RemoveChild(mc_loadingHint);
		
			LoadingHintVO vo = _loadingHintsBridge.DebugGetLoadingHintFromIndex(_currentHint);
			// The hint's Type chooses the view class, and each view is given the same value
			// object.
			switch (vo.Type)
			{
				case LoadingHintType.Champion:
					mc_loadingHint = new LoadingHintChampion();
					((LoadingHintChampion)mc_loadingHint).LoadingHintVO = vo;
					break;
				case LoadingHintType.Tips:
				// Unknown types fall back to the plain hint view, the same as Tips.
				default:
					mc_loadingHint = new LoadingHint();
					((LoadingHint)mc_loadingHint).LoadingHintVO = vo;
					break;
				case LoadingHintType.Splash:
					mc_loadingHint = new LoadingHintSplash();
					((LoadingHintSplash)mc_loadingHint).LoadingHintVO = vo;
					break;
			}
			mc_loadingHint.Name = "mc_loadingHint";
			// Index 0 puts the view beneath the arrows, label and back button added in Init, so
			// they draw over it.
			AddChildAt(mc_loadingHint, 0);
			
			// Shows the one-based position, for example "{Id} (3/5)" for index 2 of 5 hints.
			tf_hintId.Text = string.Format("{0} ({1}/{2})", vo.Id, _currentHint+1, LoadingHintCount);
		}
	}
}
