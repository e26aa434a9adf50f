/*
 * Wires the MOBA HUD's keyboard and gamepad hints, back-key behaviour, camera-drag teardown and
 * gamepad shortcuts. Hint visibility is driven by the shared string flag
 * HintMenuKeyboard.toggleHint, which ControlChangeEventHandler sets from the current control mode
 * and RefreshKeyboardHint reads. ReleaseCameraMoving is the single place where minimap and
 * hidden-drag-zone touch handlers are unsubscribed and camera movement is reset to a zero vector.
 * Gamepad handlers send a quick ally ping or open and close the talent tree.
 */
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Utilities;
using UserInterface.Menus.Setting;

using Ixtarex.Engine;
using Ixtarex.Engine.Gamepad;
using Game;
using Game.KeyMapping;
using GMath = Ixtarex.Engine;

namespace UserInterface.Menus.HUD
{
  public partial class MobaHUD: HUD
  {
    #region Override functions
    protected override void SetupHint()
    {
      base.SetupHint(); 
      UserInterface.Utilities.HintIconManager.AddHintIcon(btn_commandsRally, 0, -30, 0.4f, 0.4f);
      UserInterface.Utilities.HintIconManager.AddHintIcon(btn_commandsDefence, 0, -30, 0.4f, 0.4f);
      UserInterface.Utilities.HintIconManager.AddHintIcon(btn_commandsAttack, 0, -30, 0.4f, 0.4f);
      UserInterface.Utilities.HintIconManager.AddHintIcon(btn_talents, -80, -70, 0.4f, 0.4f);
      UserInterface.Utilities.HintIconManager.AddHintIcon(btn_attackMinion, -120, -120, 0.5f, 0.5f);
      UserInterface.Utilities.HintIconManager.AddHintIcon(btn_attackBuilding, -120, -120, 0.5f, 0.5f);
    }

    protected override void RefreshKeyboardHint()
    {
      base.RefreshKeyboardHint();
      bool isShow;
      // The flag is a string compared to "True", so hints show when gamepad mode has set it or
      // while the hint key is held.
      if (HintMenuKeyboard.toggleHint == "True" || isHintKeyPress == true)
        isShow = true;
      else
        isShow = false;
      // Every button passes KBFUNC.CHAT as its keyboard function; only the gamepad function
      // differs per button.
      SetKeyboardHintOn(btn_commandsRally, isShow, KBFUNC.CHAT, GPFUNC.PUSH_TO_TALK);
      SetKeyboardHintOn(btn_commandsDefence, isShow, KBFUNC.CHAT, GPFUNC.PING_RETREAT);
      SetKeyboardHintOn(btn_commandsAttack, isShow, KBFUNC.CHAT, GPFUNC.PING_ATTACK);
      SetKeyboardHintOn(btn_talents, isShow, KBFUNC.CHAT, GPFUNC.START_TALENT);
      SetKeyboardHintOn(btn_attackMinion, isShow, KBFUNC.CHAT, GPFUNC.AUTOATTACK_MINION);
      SetKeyboardHintOn(btn_attackBuilding, isShow, KBFUNC.CHAT, GPFUNC.AUTOATTACK_BUILDING);
    }

    public override void OnBackKeyPress()
    {
      // A missing preferences component makes the null-conditional yield null, which fails the ==
      // true test and falls through to the cannot-go-back message.
      if (ControlModeManager.IsGamePadMode() && Stage.World.GetGlobalComponent<GamePreferencesComponent>()?.IsAdvancedMobaHudOn == true){
          return;
      }
      else{
        MenuManager.ShowCannotGoBack();
      }
    }
    #endregion

    #region Mouse Touch Handler
    private void ReleaseCameraMoving(bool force = false)
    {
      // With force set, the handlers are detached and movement reset even when _isCameraMoving is
      // already false.
      if(_isCameraMoving || force)
      {
        mc_miniMap.HitZone.TouchMove -= MinimapTouchMoveHandler;
			  mc_miniMap.HitZone.TouchOut -= MinimapTouchOutHandler;
			  Stage.TouchEnd -= MinimapTouchEndHandler;

        _isCameraMoving = false;
		    // Passing false with a zero vector stops minimap-driven camera movement.
		    _minimapComponent?.UpdateMinimapCameraMovement(false, new GMath.Vector2(0, 0));

        Stage.CaptureTouchMove -= HiddenDragZoneTouchMoveHandler;
			  Stage.CaptureTouchEnd -= HiddenDragZoneTouchOutHandler;
			  Stage.CaptureTouchOver -= HiddenDragZoneTouchOverHandler;

        // The gamepad drag zone is reset the same way, so neither input path keeps moving the
        // camera.
        _gamepadComponent?.MOBACameraDragZone(new GMath.Vector2(0, 0), false);
      }
    }
    #endregion

    #region Gamepad events
    private void ControlChangeEventHandler(object sender, ControlChangeEventArgs e)
    {
      if (ControlModeManager.IsGamePadMode())
      {
        // Gamepad mode keeps hints permanently on, while keyboard mode relies on the held hint
        // key; an open talent selection is refreshed to match.
        HintMenuKeyboard.toggleHint = "True"; //GamePad -> show only
        if (isTalentSelecting)
        {
          mc_talentSelection.RefreshKeyboardHint(true);
        }
      }
      else
      {
        HintMenuKeyboard.toggleHint = "False"; // keyboard -> show when right mouse down only 
        if (isTalentSelecting)
        {
          mc_talentSelection.RefreshKeyboardHint(false);
        }
      }
    }

    private void CommandsSelfGamepadKeyHandler(InputSource inputSource, float value)
    {
      // The ping fires only on a full press (value 1) of the push-to-talk left direction, and only
      // while the local character exists and is alive.
      if(inputSource == KeyMapHelper.GetSrc(GPFUNC.PUSH_TO_TALK, DIRECTION.LEFT) 
			&& value == 1f && _multiplayerComponent.MyPlayer != null && _multiplayerComponent.MyPlayer.Character != null && !_multiplayerComponent.MyPlayer.Character.IsDead)
        _pingComponent?.RequestQuickPing(MOBAPingType.Ally);
    }

    void HandlerGamePadShowTalent(float isPress)
    {
      // A value of 0 means release and hides the tree; any other value reuses the talents button
      // handler with null arguments.
      if (isPress == 0)
      {
        mc_talentTree.Hide();
      }
      else
        TalentsBtnTouchEndHandler(this, null);
    }
    #endregion
  }
}
