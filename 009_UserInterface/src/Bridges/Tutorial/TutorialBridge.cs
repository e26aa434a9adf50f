/*
 * Connects the game's TutorialComponent to the user interface. The constructor subscribes to the
 * component's begin, repeat, end, side-step, failure and reconnection events, and the handlers
 * turn TutorialData into TutorialVO and StepVO objects before re-raising them as UI events. In the
 * other direction, menus report view changes and actions through DispatchEnterView,
 * DispatchExitView and DispatchAction. These calls maintain ViewStack and let the component start
 * contextual tutorials. The bridge also keeps a registry of highlight targets by id and a list of
 * exception targets that remove themselves when taken off stage. Destroy removes the same
 * subscriptions and clears both registries.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Tutorial.VO;
using UserInterface.BridgeSupport;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Bridges.Tutorial
{
  public class TutorialBridge : Bridge
  {
    public const float DURATION_NONE = -1f;
    public const int HUB_ID_MAIN = 1;
    public const int HUB_ID_SOCIAL_HUB = 2;
    public const string EXIT_TYPE_CLICKANYWHERE = "ClickAnywhere";
    public const string EXIT_TYPE_CLICKTARGET = "ClickTarget";
    public const string EXIT_TYPE_LISTSELECT = "ListSelect";
    public const string EXIT_TYPE_ENTERVIEW = "EnterView";
    public const string EXIT_TYPE_EXITVIEW = "ExitView";
    public const string EXIT_TYPE_TIMEOUT = "Timeout";
    public const string EXIT_TYPE_ACTION = "Action";
    public const string TEXT_POSITION_TOP = "Top";
    public const string TEXT_POSITION_MIDDLE = "Middle";
    public const string TEXT_POSITION_BOTTOM = "Bottom";
    public const string REDIRECTION_TYPE_GO = "Go";
    public const string REDIRECTION_TYPE_YESNO = "YesNo";
    private TutorialComponent _tutorialComponent;
    /// <summary>
    /// Highlight targets keyed by id. The first registration of an id wins, and later registrations
    /// are ignored until it is unregistered.
    /// </summary>
    private Dictionary<string, TutorialTarget> _targets;
    /// <summary>
    /// Display objects that IsTargetException reports, together with their descendants. Each one is
    /// hooked to RemovedFromStage so it leaves this list when taken off stage.
    /// </summary>
    private List<DisplayObject> _exceptionTargets;
    /// <summary>
    /// Set when the component accepts a view as a contextual trigger in NotifyEnterView, and
    /// cleared whenever any tutorial ends.
    /// </summary>
    public bool IsContextualTutorialRunning;

    /// <summary>
    /// True when the component reports a running tutorial. Failing that, it is true when the loaded
    /// level's path contains "tutorial" in any letter case. With no component and no stage or world
    /// it is false.
    /// </summary>
    public bool IsTutorialRunning
    {
      get
      {
        if (this._tutorialComponent?.IsTutorialRunning ?? false)
          return true;
        return this.Stage?.World?.CurrentLevelPath.ToLower().Contains("tutorial") ?? false;
      }
    }

    public string CurrentTutorialId { get; set; }

    /// <summary>
    /// Returns the top of ViewStack, the last view entered and not yet exited; for example,
    /// ["menu_main","menu_shop"] gives "menu_shop". On an empty stack the index is -1,
    /// ElementAtOrDefault returns null and UNASSIGNED_ID is used.
    /// </summary>
    public string CurrentViewId
    {
      get
      {
        return Enumerable.ElementAtOrDefault<string>(ViewStack, this.ViewStack.Count - 1) ?? UNASSIGNED_ID;
      }
    }

    /// <summary>
    /// Holds views in entry order. DispatchEnterView appends and DispatchExitView removes by value,
    /// so a view need not be on top to be removed.
    /// </summary>
    public List<string> ViewStack { get; set; } = new List<string>();

    public Dictionary<string, TutorialTarget> Targets
    {
      get
      {
        return this._targets;
      }
    }

    public List<DisplayObject> ExceptionTargets
    {
      get
      {
        return this._exceptionTargets;
      }
    }

    public event TutorialBridge.TutorialEventHandler TutorialIngameBegin;

    public event TutorialBridge.TutorialEventHandler TutorialFailed;

    public event TutorialBridge.TutorialEventHandler TutorialBegin;

    public event TutorialBridge.TutorialEventHandler TutorialEnd;

    public event TutorialBridge.TutorialEventHandler TutorialEnded;

    public event TutorialBridge.TutorialEventHandler EnterView;

    public event TutorialBridge.TutorialEventHandler ExitView;

    public event TutorialBridge.TutorialEventHandler Action;

    public event TutorialBridge.TutorialEventHandler TutorialStarted;

    public event EventHandler ContextualTutorialBegin;

    /// <summary>
    /// When on, RegisterTarget labels each container target with its id through
    /// CreateTargetDebugText.
    /// </summary>
    [Debug("Tutorial")]
    public static bool IsTutoDebugMode { get; set; }

    public TutorialBridge(RootManager root)
      : base(root)
    {
      this._tutorialComponent = this.Stage.World.GetGlobalComponent<TutorialComponent>();
      if (this._tutorialComponent != null)
      {
        this._tutorialComponent.TutorialBeginEvent += new EventHandler<TutorialEventArgs>(this.TutorialBeginHandler);
        // A repeat of a tutorial is routed to the same handler as its first begin, so both raise
        // TutorialBegin.
        this._tutorialComponent.TutorialRepeatEvent += new EventHandler<TutorialEventArgs>(this.TutorialBeginHandler);
        this._tutorialComponent.TutorialEndedEvent += new EventHandler<TutorialEventArgs>(this.TutorialEndedHandler);
        this._tutorialComponent.TutorialRunSideStepEvent += new EventHandler<TutorialEventArgs>(this.TutorialIngameStepHandler);
        this._tutorialComponent.TutorialFailureEvent += new EventHandler<TutorialEventArgs>(this.TutorialFailureHandler);
        this._tutorialComponent.TutorialReconnectionEvent += new EventHandler<TutorialEventArgs>(this.TutorialReconnectionHandler);
      }
      this._targets = new Dictionary<string, TutorialTarget>();
      this._exceptionTargets = new List<DisplayObject>();
    }

    /// <summary>
    /// Unhooks the handlers the constructor attached and the RemovedFromStage handler of each
    /// exception target before the lists are cleared. After this, neither the component nor those
    /// display objects call back into this bridge.
    /// </summary>
    public override void Destroy()
    {
      if (this._tutorialComponent != null)
      {
        this._tutorialComponent.TutorialBeginEvent -= new EventHandler<TutorialEventArgs>(this.TutorialBeginHandler);
        this._tutorialComponent.TutorialRepeatEvent -= new EventHandler<TutorialEventArgs>(this.TutorialBeginHandler);
        this._tutorialComponent.TutorialEndedEvent -= new EventHandler<TutorialEventArgs>(this.TutorialEndedHandler);
        this._tutorialComponent.TutorialRunSideStepEvent -= new EventHandler<TutorialEventArgs>(this.TutorialIngameStepHandler);
        this._tutorialComponent.TutorialFailureEvent -= new EventHandler<TutorialEventArgs>(this.TutorialFailureHandler);
        this._tutorialComponent.TutorialReconnectionEvent -= new EventHandler<TutorialEventArgs>(this.TutorialReconnectionHandler);
      }
      this._tutorialComponent = null;
      this._targets.Clear();
      foreach (DisplayObject exceptionTarget in this._exceptionTargets)
        exceptionTarget.RemovedFromStage -= new EventHandler(this.ExceptionTargetRemovedHandler);
      this._exceptionTargets.Clear();
      base.Destroy();
    }

    /// <summary>
    /// Removing a target from stage drops it from the exception list. A sender that is not a
    /// DisplayObject becomes null, which is not in the list, so nothing happens.
    /// </summary>
    private void ExceptionTargetRemovedHandler(object sender, EventArgs e)
    {
      DisplayObject target = sender as DisplayObject;
      this.UnregisterExceptionTarget(target);
    }

    private void TutorialBeginHandler(object sender, TutorialEventArgs e)
    {
      // Ignores the event when tutorials are disabled or no data came with it. The component is
      // fetched again from the world here rather than read from the cached field.
      if (!this.Stage.World.GetGlobalComponent<TutorialComponent>().IsTutorialEnabled || e.Tdata == null)
        return;
      this.DispatchTutorialBegin(e.Tdata);
    }

    /// <summary>
    /// Builds the full tutorial VO with its steps and raises TutorialBegin. CurrentTutorialId is
    /// updated only after the listeners run, so during the event it still holds the previous id.
    /// </summary>
    private void DispatchTutorialBegin(TutorialData tdata)
    {
      UITutorialEventArgs args = new UITutorialEventArgs();
      args.TutorialVO = this.CreateTutorialVO(tdata);
      args.TutorialId = tdata.Id;
      if (this.TutorialBegin != null)
        this.TutorialBegin(this, args);
      this.CurrentTutorialId = tdata.Id;
    }

    private void DispatchContextualTutorialBegin()
    {
      // The flag is set even when nobody listens to ContextualTutorialBegin.
      this.IsContextualTutorialRunning = true;
      if (this.ContextualTutorialBegin == null)
        return;
      this.ContextualTutorialBegin(this, new EventArgs());
    }

    /// <summary>
    /// Clears the contextual flag for any ended tutorial, then reports its id, which is null when
    /// the event carries no data.
    /// </summary>
    private void TutorialEndedHandler(object sender, TutorialEventArgs e)
    {
      UITutorialEventArgs args = new UITutorialEventArgs();
      this.IsContextualTutorialRunning = false;
      args.TutorialId = e.Tdata?.Id;
      if (this.TutorialEnded == null)
        return;
      this.TutorialEnded(this, args);
    }

    private void TutorialIngameStepHandler(object sender, TutorialEventArgs e)
    {
      if (e.Tdata == null)
        return;
      UITutorialEventArgs args = new UITutorialEventArgs();
      args.TutorialVO = this.CreateTutorialVO(e.Tdata);
      args.TutorialId = e.Tdata?.Id;
      args.TutorialVO.IsSideStep = true;
      CompliancyBridge compliancyBridge = this.Root.GetBridge<CompliancyBridge>();
      // Runs on the world's context and polls every 50 ms until the compliance bridge leaves its
      // registration process, so TutorialIngameBegin is never raised during registration. The args
      // were built and marked as a side step before posting.
      Stage.World.Context.Post(async x =>
      {
        while (compliancyBridge.IsInRegistrationProcess)
          await Task.Delay(50);
        if (this.TutorialIngameBegin != null)
          this.TutorialIngameBegin(this, args);
      }, null);
    }

    private void TutorialFailureHandler(object sender, TutorialEventArgs e)
    {
      UITutorialEventArgs args = new UITutorialEventArgs();
      args.TutorialId = e.Tdata?.Id;
      if (this.TutorialFailed == null)
        return;
      this.TutorialFailed(this, args);
    }

    /// <summary>
    /// On reconnection this handler reports the current tutorial as ended and drops pending
    /// redirections outside the metagame. It restarts the tutorial in the event data if tutorials
    /// are enabled, then shows a reconnection alert.
    /// </summary>
    private void TutorialReconnectionHandler(object sender, TutorialEventArgs e)
    {
      UITutorialEventArgs args = new UITutorialEventArgs();
      args.TutorialId = this.CurrentTutorialId;
      if (this.TutorialEnd != null)
        this.TutorialEnd(this, args);
      if (this.Root.Environment != RootManager.EnvironmentTypes.Metagame)
        this.Root.ClearPendingRedirections();
      if (this.Stage.World.GetGlobalComponent<TutorialComponent>().IsTutorialEnabled && e.Tdata != null)
        this.DispatchTutorialBegin(e.Tdata);
      // The alert control is listed as an exception target before the alert is shown;
      // TutorialReconnectionCallback removes it again.
      this.RegisterExceptionTarget(this.Root.GetControl<GenericAlert>());
      this.Root.GetControl<SystemAlert>().Alert("tutorial.reconnection_body", "tutorial.reconnection_title", "menu.common_btn_ok", "menu.common_btn_cancel", new PopUpAnswerHandler(this.TutorialReconnectionCallback), false, false, null, e.Tdata, true, true, false, false);
    }

    /// <summary>
    /// Flushes the alert and throbber controls. Outside the metagame the hub is reloaded. In the
    /// metagame every menu above the root class is popped, and when tutorials are enabled and the
    /// answer carries parameters, menu_main is entered again, which pushes it on ViewStack and
    /// notifies the component.
    /// </summary>
    private void TutorialReconnectionCallback(object sender, PopUpAnswer args)
    {
      this.UnregisterExceptionTarget(this.Root.GetControl<GenericAlert>());
      this.Root.GetControl<GenericAlert>().Flush();
      this.Root.GetControl<Throbber>().Flush();
      if (this.Root.Environment != RootManager.EnvironmentTypes.Metagame)
      {
        this.Root.GetBridge<GameplayBridge>().LoadHUB();
      }
      else
      {
        this.Root.MenuStack.PopAllAbove(this.Root.RootClass);
        if (!this.Stage.World.GetGlobalComponent<TutorialComponent>().IsTutorialEnabled || args.Params == null)
          return;
        this.DispatchEnterView("menu_main", true);
      }
    }

    /// <summary>
    /// Writes through the indexer, so a new key is added and an existing one is overwritten.
    /// </summary>
    public void SetMenuCondition(string key, bool value)
    {
      this._tutorialComponent.TriggerMenuConditionDict[key] = value;
    }

    /// <summary>
    /// Opens a throbber transaction named InitTuto outside the editor, then polls every 50 ms on
    /// the world context until the profile reports TutorialReady. If the world is gone or the
    /// level's cancellation is requested, the loop returns and the tutorial is not started.
    /// Otherwise StartTutorialCallback is queued with DelayedPost.
    /// </summary>
    public void StartTutorial()
    {
      if (!Ixtarex.Engine.MainLoop.IsEditor)
        this.Root.GetControl<Throbber>().TransactionBegin("InitTuto", null, true);
      Stage.World.Context.Post(async x =>
      {
        while (!(this.Profile?.TutorialReady ?? false))
        {
          if (this.Stage?.World == null || this.Stage.World.LevelCancellationToken.IsCancellationRequested)
            return;
          await Task.Delay(50);
        }
        this.Stage.World.Context.DelayedPost(new SendOrPostCallback(this.StartTutorialCallback), null);
      }, null);
    }

    private void StartTutorialCallback(object state)
    {
      this._StartTutorial();
    }

    /// <summary>
    /// Starts the component and raises TutorialStarted with empty args only when the component
    /// exists. The InitTuto throbber transaction is ended either way.
    /// </summary>
    public void _StartTutorial()
    {
      if (this._tutorialComponent != null)
      {
        this._tutorialComponent.StartTutorial();
        if (this.TutorialStarted != null)
          this.TutorialStarted(this, new UITutorialEventArgs());
      }
      this.Root?.GetControl<Throbber>().TransactionEnd("InitTuto");
    }

    private List<TutorialData> GetTutorials()
    {
      return this._tutorialComponent.Tutos;
    }

    /// <summary>
    /// Adds steps in definition order, with StepIndex equal to each step's position and TutorialID
    /// set to data.Id; three definitions get indexes 0, 1 and 2. Null data or a missing definition
    /// list counts as zero steps and gives an empty Steps list.
    /// </summary>
    private TutorialVO CreateTutorialVO(TutorialData data)
    {
      TutorialVO tutorialVo = new TutorialVO(data);
      int index = 0;
      while (index < (data == null ? new int?() : data.TutorialDef?.TutorialDataList?.Count).GetValueOrDefault() && data != null)
      {
        StepVO o = this.CreateStepVO(data.TutorialDef.TutorialDataList[index]);
        o.StepIndex = index;
        o.TutorialID = data.Id;
        tutorialVo.Steps.Add(o);
        ++index;
      }
      return tutorialVo;
    }

    /// <summary>
    /// The StepVO constructor copies the definition's own fields, and this method adds what needs
    /// the UI side. UICmd steps get rewards built with the inventory bridge. HUDCmd steps get the
    /// hidden and locked target ids that the component derives from the HUD display mode, replacing
    /// the nulls the constructor sets.
    /// </summary>
    private StepVO CreateStepVO(TutorialDefData defData)
    {
      StepVO stepVo = new StepVO(defData);
      if (defData != null)
      {
        if (defData is UICmd)
        {
          UICmd uiCmd = (UICmd) defData;
          InventoryBridge bridge = this.Root.GetBridge<InventoryBridge>();
          foreach (Game.LevelRewardData tables in uiCmd.RewardsTableList)
            stepVo.Rewards.Add(new UserInterface.Bridges.PlayerProfile.VO.RewardVO(tables, bridge, true));
        }
        if (defData is HUDCmd)
        {
          HUDCmd hudCmd = (HUDCmd) defData;
          stepVo.HiddenTargetIds = this._tutorialComponent.GetDisplayDataList(hudCmd.HUDDisplayMode);
          stepVo.LockedTargetIds = this._tutorialComponent.GetDisplayLockDataList(hudCmd.HUDDisplayMode);
        }
      }
      return stepVo;
    }

    /// <summary>
    /// Searches linearly by exact id. An unknown id yields an empty VO with a null Id and no steps,
    /// never null.
    /// </summary>
    public TutorialVO GetTutorialById(string tutorialId)
    {
      foreach (TutorialData tutorial in this.GetTutorials())
      {
        if (tutorial.Id == tutorialId)
          return this.CreateTutorialVO(tutorial);
      }
      return new TutorialVO(null);
    }

    /// <summary>
    /// Null or empty ids and unregistered ids both return null.
    /// </summary>
    public TutorialTarget GetTargetById(string targetID)
    {
      if (string.IsNullOrEmpty(targetID))
        return null;
      return this._targets.GetValueOrDefault<string, TutorialTarget>(targetID, null);
    }

    public void EndTutorial(string id, bool success)
    {
      this._tutorialComponent.CompletedTuto(id, success);
    }

    public void EndTutorialSideStep(string id)
    {
      this._tutorialComponent.CompleteTutorialSideBlock(id);
    }

    /// <summary>
    /// This call and SkipTutorial go to static members of TutorialComponent, not to the cached
    /// instance.
    /// </summary>
    public void CancelContextualTutorial()
    {
      TutorialComponent.JustEndIt();
    }

    public void SkipTutorial()
    {
      TutorialComponent.CompleteRemainingTutorial();
    }

    /// <summary>
    /// Does nothing while the player is in the group play queue. When the component accepts the
    /// view as a trigger, a contextual tutorial begins, except for menu_victory_complete under a
    /// root that is not a RootAction. Separately, menu_defeat forwards the current level type,
    /// mission and scenario to the component.
    /// </summary>
    public void NotifyEnterView(string viewId)
    {
      if (this.Root.GetBridge<MultiplayerBridge>().IsPlayerInGroupPlayQueue(false))
        return;
      if (this._tutorialComponent.OnMenuOpen(viewId))
      {
        if (viewId == "menu_victory_complete" && !(this.Root is RootAction))
          return;
        this.DispatchContextualTutorialBegin();
      }
      if (!(viewId == "menu_defeat"))
        return;
      this._tutorialComponent.OnDeadScreen(GameplayBridge.LevelType, GameplayBridge.MissionID, GameplayBridge.ScenarioID);
    }

    /// <summary>
    /// The view is pushed before the component is notified and before EnterView is raised, so both
    /// see it as CurrentViewId. Passing false skips only the component notification.
    /// </summary>
    public void DispatchEnterView(string viewId, bool notifyComponent = true)
    {
      this.ViewStack.Add(viewId);
      if (notifyComponent)
        this.NotifyEnterView(viewId);
      UITutorialEventArgs args = new UITutorialEventArgs();
      args.ViewId = viewId;
      if (this.EnterView == null)
        return;
      this.EnterView(this, args);
    }

    /// <summary>
    /// List.Remove drops only the first matching entry: with ["a","b","a"], exiting "a" leaves
    /// ["b","a"] and CurrentViewId stays "a". An id that is not on the stack changes nothing, but
    /// ExitView is still raised.
    /// </summary>
    public void DispatchExitView(string viewId)
    {
      this.ViewStack.Remove(viewId);
      UITutorialEventArgs args = new UITutorialEventArgs();
      args.ViewId = viewId;
      if (this.ExitView == null)
        return;
      this.ExitView(this, args);
    }

    public void DispatchAction(string actionId)
    {
      UITutorialEventArgs args = new UITutorialEventArgs();
      args.ActionId = actionId;
      if (this.Action == null)
        return;
      this.Action(this, args);
    }

    public void RegisterTarget(
      string targetId,
      DisplayObject target,
      float offsetX = 0.0f,
      float offsetY = 0.0f,
      object setupParam = null)
    {
      // Forwards with Rectangle.Invalid as the mask bounds.
      this.RegisterTarget(targetId, target, offsetX, offsetY, Rectangle.Invalid, setupParam);
    }

    public void RegisterTarget(
      string targetId,
      DisplayObject target,
      float offsetX,
      float offsetY,
      Rectangle maskBounds,
      object setupParam = null)
    {
      // An id that is already registered keeps its original target and settings, and the call does
      // nothing.
      if (this.GetTargetById(targetId) != null)
        return;
      TutorialTarget t = new TutorialTarget(targetId, target);
      t.OffsetX = offsetX;
      t.OffsetY = offsetY;
      t.MaskBounds = maskBounds;
      t.SetupParam = setupParam;
      this.RegisterTarget(t);
    }

    public void RegisterTarget(TutorialTarget target)
    {
      if (this.GetTargetById(target.Id) != null)
        return;
      if (this._targets.ContainsKey(target.Id))
        this.UnregisterTarget(target.Id);
      this._targets.Add(target.Id, target);
      // Debug labels are added only in debug mode and only to containers, since the label becomes
      // a child of the target.
      if (!TutorialBridge.IsTutoDebugMode || !(target.DisplayObject is DisplayObjectContainer))
        return;
      this.CreateTargetDebugText(target.Id, target.DisplayObject as DisplayObjectContainer);
    }

    public void UnregisterTarget(string targetId)
    {
      if (this.GetTargetById(targetId) == null)
        return;
      this._targets.Remove(targetId);
    }

    /// <summary>
    /// Adding is idempotent: a target already listed is neither added nor hooked twice, so its
    /// RemovedFromStage handler runs once.
    /// </summary>
    public void RegisterExceptionTarget(DisplayObject target)
    {
      if (this._exceptionTargets.Contains(target))
        return;
      this._exceptionTargets.Add(target);
      target.RemovedFromStage += new EventHandler(this.ExceptionTargetRemovedHandler);
    }

    /// <summary>
    /// Unlisted targets are ignored. Otherwise the RemovedFromStage hook is removed along with the
    /// entry.
    /// </summary>
    public void UnregisterExceptionTarget(DisplayObject target)
    {
      if (!this._exceptionTargets.Contains(target))
        return;
      this._exceptionTargets.Remove(target);
      target.RemovedFromStage -= new EventHandler(this.ExceptionTargetRemovedHandler);
    }

    /// <summary>
    /// Returns true if the object is a registered exception target or IsDisplayObjectChildOf
    /// reports it as a child of one. An empty list gives false.
    /// </summary>
    public bool IsTargetException(DisplayObject target)
    {
      foreach (DisplayObject exceptionTarget in this._exceptionTargets)
      {
        if (exceptionTarget == target || DisplayObjectUtilities.IsDisplayObjectChildOf(target, exceptionTarget))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Passes true as the second argument of ChangePlayername; the callback, if any, receives the
    /// response.
    /// </summary>
    public void TutorialChangePlayerName(string playerName, System.Action<PlayerProfileComponent.ChangePlayerNameResponse> callback = null)
    {
      this.Profile.ChangePlayername(playerName, true, callback);
    }

    /// <summary>
    /// Raises TutorialBegin with only the id and no VO. Unlike DispatchTutorialBegin, it leaves
    /// CurrentTutorialId unchanged.
    /// </summary>
    public void DebugDispatchTutorialBegin(string tutorialId)
    {
      UITutorialEventArgs args = new UITutorialEventArgs();
      args.TutorialId = tutorialId;
      if (this.TutorialBegin == null)
        return;
      this.TutorialBegin(this, args);
    }

    public void DebugDispatchTutorialEnd(string tutorialId)
    {
      UITutorialEventArgs args = new UITutorialEventArgs();
      args.TutorialId = tutorialId;
      if (this.TutorialEnd == null)
        return;
      this.TutorialEnd(this, args);
    }

    /// <summary>
    /// Sizes the label to its text width plus 10 and centres it on the target's own bounds. With a
    /// bounds centre at (200, 100) and a text width of 90, the label is 100 wide at X 150, Y 85. A
    /// background of the same size is inserted at the label's child index, which places it just
    /// beneath the label.
    /// </summary>
    private void CreateTargetDebugText(string targetId, DisplayObjectContainer target)
    {
      Vector2 center = target.GetBounds(target).Center;
      TextBase textBase = new TextBase();
      textBase.Name = "tf_tutoDebugText";
      textBase.Width = 500f;
      textBase.FontName = "Roboto";
      textBase.FontSize = 20;
      textBase.TextColor = 16711680U;
      textBase.Text = targetId;
      textBase.Width = (float) (textBase.TextWidth + 10);
      textBase.X = center.X - textBase.Width * 0.5f;
      textBase.Y = center.Y - 15f;
      textBase.MouseEnabled = false;
      target.AddChild(textBase);
      Sprite drawRectangle = Draw.DrawRectangle(textBase.Width, textBase.Height, 16777215U, null);
      drawRectangle.Name = "mc_tutoDebugBg";
      drawRectangle.X = textBase.X;
      drawRectangle.Y = textBase.Y - textBase.Height * 0.5f + 3f;
      drawRectangle.MouseEnabled = false;
      drawRectangle.MouseChildren = false;
      target.AddChildAt(drawRectangle, target.GetChildIndex(textBase));
    }

    public delegate void TutorialEventHandler(object sender, UITutorialEventArgs args);
  }
}
