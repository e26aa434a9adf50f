namespace UserInterface.Menus.Debug.Controls
{
  using System;
  using Ixtarex.Aspects;
  using Ixtarex.Engine.UI.Flash.Display;
  using SimpleButton = UserInterface.Controls.CommonButtons.SimpleButton;
  using TextField = UserInterface.Components.TextBase;
  using Bitmap = UserInterface.Components.BitmapBase;

  using UserInterface.Assets;
  using UserInterface.Bridges.Tutorial;
  using UserInterface.Bridges.Tutorial.VO;
  using UserInterface.Components;
  using UserInterface.Controls.CommonButtons;
  using UserInterface.Controls.GenericAlert;

  /// <summary>
  /// Debug pop-up that shows the active tutorial and lets the tester end it and move on to the next
  /// one. Ending a tutorial this way sets HasChanged, which blocks closing the pop-up.
  /// </summary>
  public class TutorialCheat : PopUp
  {
    private TutorialBridge _tutorialBridge;

    private CloseButton btn_close;

    private TextField tf_title;

    private TextField tf_text;

    private SimpleButton btn_next;

    //----- Properties start -----

    public bool HasChanged { get; set; }
    public String CurrentTutorialId { get; set; }

    //----- Properties end -----


    public TutorialCheat()
    {
      Name = "ui_tutorialCheat";
    }

    protected override void Init()
    {
      base.Init();
      
      var bg = new Bitmap(menuPopup.popup_strechable);
      bg.Name = "mc_background";
      mc_content.AddChild(bg);
      
      btn_next = new SimpleButton(commonButton.btn_square_small, true);
      btn_next.Name = "btn_next";
      btn_next.X = 490; btn_next.Y = 370;
      btn_next.Label = "Next";
      mc_content.AddChild(btn_next);

      tf_text = new TextField();
      tf_text.Name = "tf_currentStep";
      tf_text.X = 62; tf_text.Y = 177;
      tf_text.Width = 874;
      tf_text.FontName = "Roboto";
      tf_text.FontSize = 30;
      tf_text.TextColor = 0xEAECF6;
      tf_text.Multiline = true;
      tf_text.MouseEnabled = false;
      tf_text.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.TOP;
      tf_text.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.NONE;
      tf_text.Multiline = true;
      mc_content.AddChild(tf_text);

      tf_title = new TextField();
      tf_title.Name = "tf_currentTutorial";
      tf_title.X = 62; tf_title.Y = 77;
      tf_title.Width = 874;

      tf_title.FontName = "BebasNeue";
      tf_title.FontSize = 80;
      tf_title.TextColor = 0xEAECF6;
      tf_title.Text = "Tutorial cheats";
      mc_content.AddChild(tf_title);

      btn_close = new CloseButton();
      btn_close.Name = "btn_close";
      btn_close.X = 900; btn_close.Y = 80;
      mc_content.AddChild(btn_close);

      mc_content.X = (Config.Global.Master.Width - mc_content.Width) * 0.5f;
      mc_content.Y = (Config.Global.Master.Height - mc_content.Height) * 0.5f;

      BlockerAlpha = 0.8f;

      _tutorialBridge = Root.GetBridge<TutorialBridge>();

    }

    protected override void Destroy()
    {
      base.Destroy();
      _tutorialBridge = null;
    }

    protected override void RegisterEventListeners()
    {
      base.RegisterEventListeners();
      btn_close.TouchEnd += CloseTouchEndHandler;
      btn_next.TouchEnd += NextTouchEndHandler;
    }

    protected override void UnregisterEventListeners()
    {
      base.UnregisterEventListeners();
      btn_close.TouchEnd -= CloseTouchEndHandler;
      btn_next.TouchEnd -= NextTouchEndHandler;
    }

    public override void Show()
    {
      base.Show();
      RefreshData();
    }
    
    private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      // Once any tutorial has been ended from here, the pop-up stays open and only shows the
      // restart warning; it is never removed from its parent in this state.
      if (HasChanged)
      {
        Root.GetControl<GenericAlert>().Alert("You modified (hence broke) the tutorial. You need to restart the game to safetly proceed", "");
      }
      else
      {
        Parent.RemoveChild(this);
      }
    }

    private void NextTouchEndHandler(object sender, TouchEventArgs touchEvent)
    {
      // Set before EndTutorial so the close guard still applies if ending the tutorial throws
      // partway.
      HasChanged = true;
      // Ends the id read at the last refresh, not whatever the bridge reports now. RefreshData
      // must have run, from Show, before this button can be pressed.
      _tutorialBridge.EndTutorial(CurrentTutorialId, true);
      RefreshData();
    }

    private void RefreshData()
    {
      // The id is reread from the bridge on every refresh, so after EndTutorial the display
      // follows the bridge's new current tutorial.
      CurrentTutorialId = _tutorialBridge.CurrentTutorialId;
      TutorialVO vo = _tutorialBridge.GetTutorialById(CurrentTutorialId);

      // An empty step list or a null ExitType both show "None". Only the first step is inspected.
      string exitType = vo.Steps.Count > 0 ? vo.Steps[0].ExitType ?? "None" : "None"; 
      // A non-string ExitParam also falls back to "None", because the "as" cast yields null.
      string exitParam = vo.Steps.Count > 0 ? vo.Steps[0].ExitParam as String ?? "None" : "None";

      tf_text.Text = String.Format("Current : {0} - {1} \n", vo.Id, vo.Description)
        + String.Format("Number of steps : {0} \n", vo.Steps.Count)
        + String.Format("First step exit condition : {0} -> {1} \n\n\n\n\n", exitType.ToString(), exitParam.ToString())
        + String.Format("Next : {0}", vo.NextId);

      // The last tutorial in the chain has no NextId, so the button is disabled rather than ending
      // a tutorial with no successor.
      btn_next.MouseEnabled = !String.IsNullOrEmpty(vo.NextId);
    }
  }
}
