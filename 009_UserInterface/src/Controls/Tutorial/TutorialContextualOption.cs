/*
 * Asks, in a centred message with two buttons, whether to go on with a contextual tutorial.
 * Continue only closes the pop-up. Skip first asks the tutorial bridge, when there is one, to
 * cancel the contextual tutorial, and then closes the pop-up.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Controls.Tutorial
{
	/// <summary>
	/// The choice a contextual tutorial offers (registered on the pop-up layer): go on with it, or
	/// end it through the tutorial bridge; either way the pop-up closes.
	/// </summary>
	public class TutorialContextualOption : PopUpMenu
	{
		private TextBase tf_message;
		private SimpleButton btn_continue;
		private SimpleButton btn_skip;

		public TutorialContextualOption()
		{
			Name = "menu_tutorialContextualOption";
		}

		/// <summary>
		/// The controls are built here rather than in the constructor, and each is placed from the
		/// master's size.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			tf_message = new TextBase();
			tf_message.Name = "tf_message";
			tf_message.Width = 1000f;
			tf_message.Multiline = true;
			// Centres the 1000-wide text; with a master width of 1920, its x is 460.
			tf_message.X = (Global.Master.Width - 1000f) * 0.5f;
			tf_message.Y = Global.Master.Height * 0.5f - 200f;
			tf_message.StringID = "menu.tutorial_contextual_option_body";
			mc_content.AddChild(tf_message);

			btn_continue = new SimpleButton(UserInterface.Assets.commonButton.btn_large_orange, true);
			btn_continue.Name = "btn_continue";
			// The two buttons sit 190 either side of the centre and 100 below the middle: continue
			// on the right, skip on the left.
			btn_continue.X = Global.Master.Width * 0.5f + 190f;
			btn_continue.Y = Global.Master.Height * 0.5f + 100f;
			btn_continue.LabelID = "menu.tutorial_contextual_option_continue";
			mc_content.AddChild(btn_continue);

			btn_skip = new SimpleButton(UserInterface.Assets.commonButton.btn_large_grey, true);
			btn_skip.Name = "btn_skip";
			btn_skip.X = Global.Master.Width * 0.5f - 190f;
			btn_skip.Y = Global.Master.Height * 0.5f + 100f;
			btn_skip.LabelID = "menu.tutorial_contextual_option_skip";
			mc_content.AddChild(btn_skip);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			btn_continue.TouchEnd += ContinueTouchEndHandler;
			btn_skip.TouchEnd += SkipTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			btn_continue.TouchEnd -= ContinueTouchEndHandler;
			btn_skip.TouchEnd -= SkipTouchEndHandler;
		}

		private void ContinueTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}

		private void SkipTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// The cancel is sent before the pop, and is skipped when there is no tutorial bridge.
			TutorialBridgeRef?.CancelContextualTutorial();
			MenuStack.Pop();
		}
	}
}
