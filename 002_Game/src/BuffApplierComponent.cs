/*
 * A scriptable component that applies, removes, absorbs, purges, cleanses and queries buffs on
 * target game objects by handing each request to the target's BuffComponent. The buff it works
 * with is picked by BuffID and resolved to BuffData from the game database in OnStart, and again
 * whenever BuffID changes after start, so BuffData is null until then. Per-object methods first
 * check that the target is a valid gameplay object, most also require BuffData, and each list
 * variant just loops over its per-object method. Adds, removals and absorb results go through
 * Remote broadcast methods that pass the call on via RemoteCall and raise scriptable events.
 * Virtual hooks (CanApplyBuff, CanPurge, CanCleanse, CanAbsorbBuff, Applier, Random,
 * CharacterRole, the notify methods) let subclasses gate or extend the behaviour.
 */
namespace Game {
  using Ixtarex.Engine;
  using Ixtarex.Sequences;
  using Ixtarex.Templates;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using GameObject = Ixtarex.Engine.GameObject;
  using Ixtarex.Util;
  using System.ComponentModel;
  using Component = Ixtarex.Engine.Component;

  [Scriptable]
  [Component("Util/Buff Applier")]
  class BuffApplierComponent : Component {
    /// <summary>
    /// Raw buff id picked in the editor; the "(None)" choice maps to the empty string.
    /// </summary>
    private string buffID = "";
    /// <summary>
    /// Passed unchanged to AddBuff; null means no duration was set. Reading DurationInSeconds turns
    /// null into -1.
    /// </summary>
    private Time? duration = null;
    /// <summary>
    /// Fetched in OnStart and used only through null-conditional calls, so a world without the HUD
    /// component still works.
    /// </summary>
    private HudHealthBarsComponent hudHealthBars = null;
    /// <summary>
    /// Created in OnCreate; BuffID_Values, IsBuff, IsDebuff and BroadcastBuffResisted all read it,
    /// so they rely on OnCreate having run.
    /// </summary>
    private GameDatabase gameDatabase = null;
    private Game.Util.ApplicationRole applicationRole = null;

    #region PublicProperties
    /// <summary>
    /// Number of separate AddBuff attempts per target; zero or a negative value means nothing is
    /// applied.
    /// </summary>
    public int NumberOfBuffsApplied { get; set; } = 1;
    /// <summary>
    /// Count passed to RemoveNewestBuffs by both the purge-number and cleanse-number methods.
    /// </summary>
    public int NumberOfBuffsToRemove { get; set; } = 1;
    /// <summary>
    /// Selects the legendary buff types in the number-based purge and cleanse, and is passed to
    /// PurgeMaxStack.
    /// </summary>
    public bool PurgeCleanseLegendary { get; set; } = false;
    public int NumberOfStacksToPurgeCleanse { get; set; } = 1;
    /// <summary>
    /// Buff type that AbsorbRandomBuff asks the target to remove.
    /// </summary>
    public BuffType BuffTypeToAbsorb { get; set; } = BuffType.Debuff;
    #endregion

    #region Protected Properties
    /// <summary>
    /// Source credited for every buff change: passed to AddBuff, RemoveBuff, purge, cleanse and the
    /// resisted combat text.
    /// </summary>
    protected virtual Ixtarex.Engine.GameObject Applier { get { return this.GameObject; } }
    /// <summary>
    /// Only AbsorbRandomBuff reads this, and only once the target has a BuffComponent and passes
    /// CanAbsorbBuff; in this class it throws.
    /// </summary>
    protected virtual GameRandom Random { get { throw new NotImplementedException("BuffApplierComponent does not support Random. If you need this functionality, contact a programmer."); } }
    /// <summary>
    /// Used only when building the resisted-buff combat text.
    /// </summary>
    protected virtual CharacterRole CharacterRole { get { return CharacterRole.None; } }
    #endregion Protected Properties

    /// <summary>
    /// Builds the editor choice list named by the Choice attribute on BuffID. "(None)" is set by
    /// indexer, while Dictionary.Add throws if two non-internal buffs share an id or one uses that
    /// key.
    /// </summary>
    private Dictionary<string, string> BuffID_Values {
      get {
        var values = new Dictionary<string, string>();
        values["(None)"] = "";
        foreach (var buff in gameDatabase.Buffs.Where(x => !x.Internal)) {
          values.Add(buff.Id, buff.Id);
        }

        return values;
      }
    }

    /// <summary>
    /// Derived state, hidden from templates and the property grid; set only by OnStart and the
    /// BuffID setter.
    /// </summary>
    [TemplateIgnoreAttribute(true)]
    [Browsable(false)]
    public BuffData BuffData { get; private set; }

    [Choice("BuffID_Values")]
    public string BuffID {
      get { return this.buffID; }
      set {
        // Skips work when the id is unchanged. Before start only the id is stored, and OnStart
        // resolves it later.
        if (this.buffID != value) {
          this.buffID = value;

          if (this.IsStarted) {
            this.BuffData = this.gameDatabase.GetBuffData(this.buffID);
          }
        }
      }
    }

    /// <summary>
    /// Setting 2.5 stores Time.FromSeconds(2.5); setting -1 stores null, and reading it back then
    /// gives -1.
    /// </summary>
    public float DurationInSeconds {
      get { return this.duration?.Seconds ?? -1; }
      set {
        if (value >= 0) {
          this.duration = Time.FromSeconds(value);
        } else {
          this.duration = null;
        }
      }
    }

    #region Events
    [Scriptable] public event System.EventHandler<BuffAddedEventArgs> BuffAddedEvent;
    [Scriptable] public event System.EventHandler<BuffAddedEventArgs> BuffResistedEvent;
    [Scriptable] public event System.EventHandler<BuffAddedEventArgs> BuffRemovedEvent;
    [Scriptable] public event System.EventHandler<BuffAbsorbedEventArgs> BuffAbsorbedEvent;
    #endregion

    #region Overridings
    protected override void OnCreate() {
      base.OnCreate();

      // Set up at creation so scripted calls made before OnStart still find the database and role.
      applicationRole = new Game.Util.ApplicationRole(World);
      gameDatabase = World.GetGameDatabase();
    }

    public override void OnStart() {
      base.OnStart();

      hudHealthBars = World.GetGlobalComponent<HudHealthBarsComponent>();
      // Resolved here, because a BuffID assigned before start only stored the id.
      this.BuffData = this.gameDatabase.GetBuffData(this.buffID);

      // For ResistDeath buffs during the action phase, makes sure one
      // PermanentBuffManagerComponent per BuffData exists. The lookup compares BuffData across
      // active managers, so a second applier of the same buff reuses the first manager rather than
      // adding another root object named PermanentBuffManager_ plus the id.
      if (this.BuffData != null && this.BuffData.ResistDeath) {
        GameplayComponent gameplayComponent = World.GetGlobalComponent<GameplayComponent>();
        if (gameplayComponent != null && gameplayComponent.IsActionPhase && World.EnumerateActiveComponents<PermanentBuffManagerComponent>().FirstOrDefault(x => x.BuffData == this.BuffData) == null) {
          World.Root.AddGameObject(null,
            $"PermanentBuffManager_{this.BuffID}").AddComponent<PermanentBuffManagerComponent>().BuffData = this.BuffData;
        }
      }

    }
    #endregion 


    #region Apply Buff

    /// <summary>
    /// Default lets every application through; the immune flag is forwarded to the resisted combat
    /// text.
    /// </summary>
    protected virtual bool CanApplyBuff(BuffData buffData, GameObject target, out bool immune) {
      immune = false;
      return true;
    }
    [Scriptable]
    public void ApplyBuffEffectOnObject(GameObject affectedObject) {
      if (!affectedObject.IsValidGameplayObject()) {
        return;
      }

      if (this.BuffData == null) {
        return;
      }

      // Each pass is its own attempt. With NumberOfBuffsApplied = 3 and every check passing,
      // AddBuff runs three times, and notify plus broadcast happen once for each call that returns
      // true.
      for (int i = 0; i < this.NumberOfBuffsApplied; ++i) {
        bool immune;
        if (CanApplyBuff(this.BuffData, affectedObject, out immune)) {
          BuffComponent buffComponent = affectedObject.GetComponent<BuffComponent>();

          // A target without BuffComponent makes the result null, which is not true, so nothing is
          // reported. BuffAppliedWasRemoved goes in as a callback so subclasses hear when this
          // buff is removed later. Reporting also requires server or offline client.
          if (buffComponent?.AddBuff(this.BuffData, false, this.duration, this.Applier,
                this.BuffAppliedWasRemoved) == true && World.IsServerOrClientOffline()) {
            NotifyBuffAdded(affectedObject);
            BroadcastBuffAdded(affectedObject, this.BuffData.Id);
          }
        } else {
          // A refused attempt is reported once per pass, even with no subscribers.
          BroadcastBuffResisted(affectedObject, this.BuffData.Id, immune);
        }
      }
    }
    [Remote(RemoteAttribute.Permission.ServerOnly, RemoteAttribute.Permission.Server, true, false)]
    void BroadcastBuffAdded(GameObject affectedObject, string buffId) {
      // With no subscribers, neither the remote call nor the local event happens.
      if (BuffAddedEvent == null) {
        return;
      }
      this.RemoteCall(true, "BroadcastBuffAdded").CheckAndInvoke(affectedObject, buffID);

      PreSendEvent("BuffAddedEvent");
      BuffAddedEvent?.Invoke(this, new BuffAddedEventArgs() { AffectedObject = affectedObject, BuffID = buffId });
      PostSendEvent();
    }

    [Remote(RemoteAttribute.Permission.ServerOnly, RemoteAttribute.Permission.Server, true, false)]
    public void BroadcastBuffResisted(GameObject affectedObject, string buffId, bool immune) {
      this.RemoteCall(true, "BroadcastBuffResisted").CheckAndInvoke(affectedObject, buffId, immune);
      BuffResistedEvent?.Invoke(affectedObject, new BuffAddedEventArgs() { AffectedObject = affectedObject, BuffID = buffId });
      var buff = gameDatabase.GetBuffData(buffId);
      affectedObject?.GetComponent<BuffComponent>()?.NotifyBuffResisted(buff, Applier);
      hudHealthBars?.AddCombatText(Applier, affectedObject, CombatText.CreateBuffBlockCombatText(World, affectedObject, buff, CharacterRole, immune));
    }

    [Scriptable]
    public void ApplyBuffEffectOnAffectedObjects(List<GameObject> affectedObjects) {
      foreach (var target in affectedObjects) {
        ApplyBuffEffectOnObject(target);
      }
    }
    #endregion Apply Buff


    #region Remove Buff
    [Scriptable]
    public void RemoveBuffEffectOnObject(GameObject affectedObject, int numberOfInstancesToRemove = -1, bool onlyInstancesAppliedBySkillOwner = true) {
      if (!affectedObject.IsValidGameplayObject()) {
        return;
      }

      if (this.BuffData == null) {
        return;
      }

      var buffComponent = affectedObject.GetComponent<BuffComponent>();
      if (buffComponent?.RemoveBuff(
            this.BuffData, numberOfInstancesToRemove,
            onlyInstancesAppliedBySkillOwner ? this.Applier : null,
            this.Applier) == true) {
        // Broadcast only when RemoveBuff reports true; unlike applying, there is no server check
        // here.
        BroadcastBuffRemoved(affectedObject, this.BuffData.Id);
      }
    }

    [Scriptable]
    public void RemoveBuffEffectOnAffectedObjects(List<GameObject> affectedObjects, int numberOfInstancesToRemove = -1, bool onlyInstancesAppliedBySkillOwner = true) {
      foreach (var target in affectedObjects) {
        RemoveBuffEffectOnObject(target, numberOfInstancesToRemove, onlyInstancesAppliedBySkillOwner);
      }
    }
    [Remote(RemoteAttribute.Permission.ServerOnly, RemoteAttribute.Permission.Server, true, false)]
    void BroadcastBuffRemoved(GameObject affectedObject, string buffId) {
      if (BuffRemovedEvent == null) {
        return;
      }
      this.RemoteCall(true, "BroadcastBuffRemoved").CheckAndInvoke(affectedObject, buffID);

      PreSendEvent("BuffRemovedEvent");
      BuffRemovedEvent?.Invoke(this, new BuffAddedEventArgs() { AffectedObject = affectedObject, BuffID = buffId });
      PostSendEvent();
    }
    #endregion Remove Buff

    #region Absorb Buff
    /// <summary>
    /// Default allows every absorb; subclasses can refuse per target.
    /// </summary>
    protected virtual bool CanAbsorbBuff(GameObject affectedObject) {
      return true;
    }

    [Scriptable]
    public void AbsorbRandomBuff(GameObject affectedObject) {
      // Multiplayer clients do nothing, not even the result broadcast.
      if (applicationRole.IsClientMultiplayer) {
        return;
      }

      bool success = false;

      if (affectedObject.IsValidGameplayObject()) {
        var buffComponent = affectedObject.GetComponent<BuffComponent>();
        if (buffComponent != null) {
          if (CanAbsorbBuff(affectedObject)) {
            success = buffComponent.RemoveRandomBuff(this.BuffTypeToAbsorb, Random, this.Applier,
                  out var removedBuffID, out var removedBuffDuration);
            if (success) {
              // The removed buff becomes this component's buff, so after start a later
              // ApplyBuffEffectOnObject reapplies it with its remaining duration. On failure both
              // the id and the duration are cleared.
              BuffID = removedBuffID;
              duration = removedBuffDuration;
            } else {
              BuffID = null;
              duration = null;
            }
          }
        }
      }

      // Reached even for an invalid target or missing BuffComponent, so subscribers always get a
      // result, with success false in those cases.
      BroadcastAbsorbResult(affectedObject, success);
    }
    [Remote(RemoteAttribute.Permission.ServerOnly, RemoteAttribute.Permission.Server, true, false)]
    void BroadcastAbsorbResult(GameObject affectedObject, bool success) {
      if (BuffAbsorbedEvent == null) {
        return;
      }
      this.RemoteCall(true, "BroadcastAbsorbResult").CheckAndInvoke(affectedObject, success);

      PreSendEvent("BuffAbsorbedEvent");
      BuffAbsorbedEvent?.Invoke(this, new BuffAbsorbedEventArgs() { AffectedObject = affectedObject, Success = success });
      PostSendEvent();
    }
    #endregion Absorb Buff

    #region Buff Immunity Control
    [Scriptable]
    public void AddBuffImmunityOnObject(GameObject affectedObject) {
      if (!affectedObject.IsValidGameplayObject()) {
        return;
      }

      if (this.BuffData == null) {
        return;
      }

      var buffComponent = affectedObject.GetComponent<BuffComponent>();
      buffComponent?.AddImmunity(this.BuffData);
    }

    [Scriptable]
    public void AddBuffImmunityOnAffectedObjects(List<GameObject> affectedObjects) {
      foreach (var target in affectedObjects) {
        AddBuffImmunityOnObject(target);
      }
    }

    [Scriptable]
    public void RemoveBuffImmunityOnObject(GameObject affectedObject) {
      if (!affectedObject.IsValidGameplayObject()) {
        return;
      }

      if (this.BuffData == null) {
        return;
      }

      var buffComponent = affectedObject.GetComponent<BuffComponent>();
      buffComponent?.RemoveImmunity(this.BuffData);
    }

    [Scriptable]
    public void RemoveBuffImmunityOnAffectedObjects(List<GameObject> affectedObjects) {
      foreach (var target in affectedObjects) {
        RemoveBuffImmunityOnObject(target);
      }
    }
    #endregion Buff Immunity Control

    #region Purge & Cleanse
    [Scriptable]
    public bool PurgeAllBuffsOnObject(Ixtarex.Engine.GameObject affectedObject) {
      if (!affectedObject.IsValidGameplayObject()) {
        return false;
      }

      if (!CanPurge(affectedObject)) {
        return false;
      }

      var buffComponent = affectedObject.GetComponent<BuffComponent>();
      return buffComponent?.Purge(this.Applier, -1) ?? false;
    }
    [Scriptable]
    public bool PurgeBuffsWithMostStackOnObject(Ixtarex.Engine.GameObject affectedObject) {
      if (!affectedObject.IsValidGameplayObject()) {
        return false;
      }
      if (!CanPurge(affectedObject)) {
        return false;
      }

      var buffComponent = affectedObject.GetComponent<BuffComponent>();
      return buffComponent?.PurgeMaxStack(this.Applier, this.PurgeCleanseLegendary) ?? false;
    }
    protected virtual bool CanPurge(Ixtarex.Engine.GameObject affectedObject) {
      return true;
    }


    [Scriptable]
    public void PurgeAllBuffsOnAffectedObjects(List<Ixtarex.Engine.GameObject> affectedObjects) {
      foreach (var target in affectedObjects) {
        PurgeAllBuffsOnObject(target);
      }
    }

    [Scriptable]
    public bool PurgeNumberOfBuffsOnObject(Ixtarex.Engine.GameObject affectedObject) {
      if (!affectedObject.IsValidGameplayObject()) {
        return false;
      }
      if (!CanPurge(affectedObject)) {
        return false;
      }

      // Legendary setting picks DebuffLegendary, otherwise Debuff, and NumberOfBuffsToRemove gives
      // the count.
      var buffType = this.PurgeCleanseLegendary == true ? BuffType.DebuffLegendary : BuffType.Debuff;
      var buffComponent = affectedObject.GetComponent<BuffComponent>();
      return buffComponent?.RemoveNewestBuffs(buffType, this.NumberOfBuffsToRemove, this.Applier) ?? false;
    }

    [Scriptable]
    public void PurgeNumberOfBuffsOnAffectedObjects(List<Ixtarex.Engine.GameObject> affectedObjects) {
      foreach (var target in affectedObjects) {
        PurgeNumberOfBuffsOnObject(target);
      }
    }

    [Scriptable]
    public void PurgeStacksOfBuffsOnObject(Ixtarex.Engine.GameObject affectedObject) {
      if (!affectedObject.IsValidGameplayObject()) {
        return;
      }

      if (!CanPurge(affectedObject)) {
        return;
      }

      var buffComponent = affectedObject.GetComponent<BuffComponent>();
      buffComponent?.Purge(affectedObject, this.NumberOfStacksToPurgeCleanse);
    }

    [Scriptable]
    public void PurgeStacksOfBuffsOnAffectedObjects(List<GameObject> affectedObjects) {
      foreach (var target in affectedObjects) {
        PurgeStacksOfBuffsOnObject(target);
      }
    }

    protected virtual bool CanCleanse(Ixtarex.Engine.GameObject affectedObject) {
      return true;
    }

    [Scriptable]
    public bool CleanseAllDebuffsOnObject(Ixtarex.Engine.GameObject affectedObject) {
      if (!affectedObject.IsValidGameplayObject()) {
        return false;
      }
      if (!CanCleanse(affectedObject)) {
        return false;
      }

      var buffComponent = affectedObject.GetComponent<BuffComponent>();
      return buffComponent?.Cleanse(this.Applier, -1) ?? false;
    }

    [Scriptable]
    public void CleanseAllDebuffsOnAffectedObjects(List<Ixtarex.Engine.GameObject> affectedObjects) {
      foreach (var target in affectedObjects) {
        CleanseAllDebuffsOnObject(target);
      }
    }

    [Scriptable]
    public bool CleanseNumberOfDebuffsOnObject(Ixtarex.Engine.GameObject affectedObject) {
      if (!affectedObject.IsValidGameplayObject()) {
        return false;
      }

      if (!CanCleanse(affectedObject)) {
        return false;
      }

      // Same choice as the purge-number method, but with the Cleanse and CleanseLegendary types.
      var buffType = this.PurgeCleanseLegendary == true ? BuffType.CleanseLegendary : BuffType.Cleanse;
      var buffComponent = affectedObject.GetComponent<BuffComponent>();
      return buffComponent?.RemoveNewestBuffs(buffType, this.NumberOfBuffsToRemove, this.Applier) ?? false;
    }

    [Scriptable]
    public void CleanseNumberOfDebuffsOnAffectedObjects(List<GameObject> affectedObjects) {
      foreach (var target in affectedObjects) {
        CleanseNumberOfDebuffsOnObject(target);
      }
    }

    [Scriptable]
    public void CleanseStacksOfDebuffsOnObject(Ixtarex.Engine.GameObject affectedObject) {
      if (!affectedObject.IsValidGameplayObject()) {
        return;
      }

      if (!CanCleanse(affectedObject)) {
        return;
      }

      var buffComponent = affectedObject.GetComponent<BuffComponent>();
      buffComponent?.Cleanse(affectedObject, this.NumberOfStacksToPurgeCleanse);
    }

    [Scriptable]
    public void CleanseStacksOfDebuffsOnAffectedObjects(List<GameObject> affectedObjects) {
      foreach (var target in affectedObjects) {
        CleanseStacksOfDebuffsOnObject(target);
      }
    }
    #endregion Purge & Cleanse

    #region Query
    [Scriptable]
    public bool IsBuffAppliedToObject(GameObject affectedObject) {
      if (!affectedObject.IsValidGameplayObject() || this.BuffData == null) {
        return false;
      }

      var buffComponent = affectedObject.GetComponent<BuffComponent>();
      return buffComponent?.IsBuffActive(this.BuffData) ?? false;
    }

    [Scriptable]
    public bool IsBuffTypeAppliedToObject(GameObject affectedObject, BuffType buffType) {
      if (!affectedObject.IsValidGameplayObject()) {
        return false;
      }

      var buffComponent = affectedObject.GetComponent<BuffComponent>();
      return buffComponent?.IsBuffTypeApplied(buffType) ?? false;
    }

    [Scriptable]
    public int GetNumberOfCurrentBuff(GameObject affectedObject) {
      if (!affectedObject.IsValidGameplayObject()) {
        return 0;
      }

      var buffComponent = affectedObject.GetComponent<BuffComponent>();
      // Buffs is keyed by BuffData; the ContainsKey guard prevents a KeyNotFoundException and
      // turns "never applied" into 0.
      if (buffComponent == null || this.BuffData == null || !buffComponent.Buffs.ContainsKey(this.BuffData)) {
        return 0;
      }

      // Count of active instances of this buff on the target.
      return buffComponent.Buffs[this.BuffData].Count;
    }

    [Scriptable]
    public int GetNumberOfAllBuffs(GameObject affectedObject) {
      if (!affectedObject.IsValidGameplayObject())
        return 0;
      var buffComponent = affectedObject.GetComponent<BuffComponent>();
      if (buffComponent == null) {
        return 0;
      }
      return buffComponent.NbBuffs();
    }

    [Scriptable]
    public int GetNumberOfAllDebuffs(GameObject affectedObject) {
      if (!affectedObject.IsValidGameplayObject())
        return 0;
      var buffComponent = affectedObject.GetComponent<BuffComponent>();
      if (buffComponent == null) {
        return 0;
      }
      return buffComponent.NbDebuffs();
    }

    [Scriptable]
    public bool IsBuff(string buffID) {
      BuffData buffData = this.gameDatabase.GetBuffData(buffID);
      if (buffData == null)
        return false;

      return BuffTypeExtensions.Buffs.HasFlag(buffData.Type);
    }

    [Scriptable]
    public bool IsDebuff(string buffID) {
      BuffData buffData = this.gameDatabase.GetBuffData(buffID);
      if (buffData == null)
        return false;

      // Same test against the Debuffs mask.
      return BuffTypeExtensions.Debuffs.HasFlag(buffData.Type);
    }
    #endregion Query

    #region Children
    /// <summary>
    /// Called after each successful apply, only on server or offline client.
    /// </summary>
    protected virtual void NotifyBuffAdded(GameObject affectedObject) {
    }

    /// <summary>
    /// Passed to AddBuff as the removal callback for buffs applied here.
    /// </summary>
    protected virtual void BuffAppliedWasRemoved(GameObject affectedObject, BuffData buff) {
    }
    /// <summary>
    /// Brackets the local event raise in the add, remove and absorb broadcasts, not in the resisted
    /// one.
    /// </summary>
    protected virtual void PreSendEvent(string eventName) { }
    protected virtual void PostSendEvent() { }
    #endregion
  }
}
