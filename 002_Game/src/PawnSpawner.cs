/*
 * Spawns one wave character from a hero template through the global character pool, configures it
 * from a WaveSpawnDescriptor, and then tracks its spawn animation and death. The constructor
 * subscribes to the descriptor's property changes. Spawn then builds the optional AI objects,
 * composes the template with skill overrides, takes a pawn from the pool and applies the
 * descriptor's settings. After that it either starts a spawn animation or attaches prespawn AI at
 * once. The animation ends through a "spawn_done" morpheme event or a cancelled flag on the
 * descriptor, and both reach FinishSpawnAnimation. UnregisterEventListeners removes every
 * subscription, and a static flag makes concurrent spawners take turns enabling pawns.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Component = Ixtarex.Engine.Component;
using LogCategory = Ixtarex.Logs.CategoryString;
using LogLevel = Ixtarex.Logs.Level;

namespace Game
{
    internal class PawnSpawner
    {
        /// <summary>
        /// Shared by every PawnSpawner instance: Spawn polls it with one-millisecond delays until
        /// it reads false, then sets it to true before enabling or placing its pawn.
        /// </summary>
        public static bool CharacterSpawnedThisFrame = false;
        public CharacterPoolComponent CharacterPool { get; private set; }

        /// <summary>
        /// Assigned by Spawn and set back to null by UnregisterEventListeners; FinishSpawnAnimation
        /// treats null as "nothing left to finish".
        /// </summary>
        public GameObject CurrentPawn;

        // Descriptor and events
        WaveSpawnDescriptor spawnDesc;
        /// <summary>
        /// When set, Spawn subscribes OnPawnDeath and cleanup waits for death; when null, cleanup
        /// happens as soon as the spawn animation finishes or the pawn dies during it.
        /// </summary>
        Action<PawnSpawner> onPawnDeathAction = null;
        GameDatabase gameDatabase;

        /// <summary>
        /// Created before the pawn exists and kept here until handed to the AI controller, so that
        /// UnregisterEventListeners can destroy an object that was never handed over, for example
        /// after cancellation.
        /// </summary>
        GameObject basicAIGO;
        /// <summary>
        /// Attached in Spawn when no spawn animation plays, otherwise held until
        /// FinishSpawnAnimation.
        /// </summary>
        GameObject preSpawnAIGO;

        /// <summary>
        /// Key looked up in the game database when SlowPreSpawnMoveSpeed is set on the descriptor.
        /// </summary>
        public const string PreSpawnSlowMoveSpeedBuff = "prespawn_slowMoveSpeed";

        /// <summary>
        /// The PropertyChanged subscription made here is removed only by UnregisterEventListeners;
        /// the pool and database are resolved once and reused by every spawn.
        /// </summary>
        public PawnSpawner(WaveSpawnDescriptor waveSpawnDescriptor, Action<PawnSpawner> onDeath = null)
        {
            this.spawnDesc = waveSpawnDescriptor;
            spawnDesc.PropertyChanged += OnSpawnDescriptorPropertyChanged;
            CharacterPool = waveSpawnDescriptor.World.GetGlobalComponent<CharacterPoolComponent>();
            onPawnDeathAction = onDeath;
            gameDatabase = waveSpawnDescriptor.GameObject.World.GetGameDatabase();
        }

        /// <summary>
        /// Cancelling the animation ends it at once; FinishSpawnAnimation returns early if no pawn
        /// is in game yet.
        /// </summary>
        void OnSpawnDescriptorPropertyChanged(Component sender, string propertyName)
        {
            if (propertyName == nameof(WaveSpawnDescriptor.SpawnAnimationCancelled) && spawnDesc.SpawnAnimationCancelled)
            {
                FinishSpawnAnimation();
            }
        }

        /// <summary>
        /// Returns false only when the template path does not exist; cancellation surfaces as
        /// OperationCanceledException from the checks after each await, and disablePawn decides the
        /// pawn's final Enabled state.
        /// </summary>
        public async Task<bool> Spawn(CancellationToken ct, HeroData data, GameObject gameObject, bool disablePawn)
        {
            if (!TalrolinStream.Exists(data.TemplatePath))
                return false;

            // An empty name is replaced with null before being passed to GetCharacterAsync.
            if (spawnDesc.SpawnName == "")
            {
                spawnDesc.SpawnName = null;
            }

            AreaPermissionComponent areaPermission = gameObject.World.GetGlobalComponent<AreaPermissionComponent>();
            AreaComponent actorArea = areaPermission.FindContainingArea(gameObject.WorldPosition);

            // Falls back to the first active faction named "Enemy"; faction stays null if there is
            // none.
            FactionComponent faction = spawnDesc.Faction ?? gameObject.World.EnumerateActiveComponents<FactionComponent>().FirstOrDefault(x => x.Name == "Enemy");
            // The spawn point's position is snapped to the nav mesh using the area flags allowed
            // for this faction in its containing area (a null area name when outside every area),
            // keeping the raw position if snapping fails.
            Vector3 spawnPosition = gameObject.World.GetGlobalComponent<NavMeshComponent>().SafeGroundPositionAt(gameObject.WorldPosition, areaPermission.GetAreaIncludeFlags(faction, actorArea?.AreaName));

            if (!string.IsNullOrEmpty(spawnDesc.BasicAIPath))
            {
                basicAIGO = await gameObject.World.CreateObjectFromFileAsync(spawnDesc.BasicAIPath, null, null, null, 0, ct);
                // If cancellation is seen here, the created object stays in basicAIGO for
                // UnregisterEventListeners to destroy.
                ct.ThrowIfCancellationRequested();
            }

            if (spawnDesc.SpawnMode == WaveComponent.SpawnModeType.Prespawn && !string.IsNullOrEmpty(spawnDesc.PreSpawnAIPath))
            {
                // Only creating prespawn AI if we're prespawning and have an AI defined
                preSpawnAIGO = await gameObject.World.CreateObjectFromFileAsync(spawnDesc.PreSpawnAIPath, null, null, null, 0, ct);
                ct.ThrowIfCancellationRequested();
            }

            TObject templateToSpawn = await TObject.FromFileAsync(data.TemplatePath);
            ct.ThrowIfCancellationRequested();

            // Builds a wrapper template based on the hero template with a /Skills node holding one
            // child per overridden skill id, each based on the override file; for example an entry
            // 3 → path yields a child named from "3" whose base is loaded from path.
            if (spawnDesc.SpawnData.SkillTemplateOverride.Any())
            {
                var newTemplate = new TObject();
                newTemplate.DeclaredBase = templateToSpawn;

                TNode skillsNode = new TObject("/Skills");
                newTemplate.Add(skillsNode, true);

                foreach (var skillOverride in spawnDesc.SpawnData.SkillTemplateOverride)
                {
                    var skillId = skillOverride.Key;
                    var skillTemplate = new TObject(TName.ChildName(skillId.ToString()));
                    skillsNode.Add(skillTemplate, true);

                    skillTemplate.DeclaredBase = await TObject.FromFileAsync(skillOverride.Value);
                    ct.ThrowIfCancellationRequested();
                }

                templateToSpawn = newTemplate;
            }

            CurrentPawn = await CharacterPool.GetCharacterAsync(templateToSpawn, spawnDesc.SpawnName, spawnPosition, gameObject.WorldRotation, (CreateOptions)32, faction: faction);
            ct.ThrowIfCancellationRequested();
            // Kept disabled while waiting for the shared flag below.
            CurrentPawn.Enabled = false;

            while (CharacterSpawnedThisFrame)
            {
                await Task.Delay(1);
                ct.ThrowIfCancellationRequested();
            }
            // Enabled here only when the pool recycles whole characters; otherwise it stays
            // disabled until the second wait further down.
            CurrentPawn.Enabled = CharacterPool.RecycleEntireCharacters;
            CharacterSpawnedThisFrame = true;

            CharacterComponent character = CurrentPawn.GetComponent<CharacterComponent>();
            character.spawnPoint = gameObject;
            character.SetFaction(faction);
            character.wakeUpTransmitter = spawnDesc.wakeUpTransmitter;

            character.PVECharacter = true;
            character.ApplySpawnData(spawnDesc.SpawnDescriptorID);

            // If AddNewAI refuses the object it is destroyed; the field is cleared either way so
            // cleanup never destroys an object the controller now holds.
            if (basicAIGO != null)
            {
                if (!character.AIController.AddNewAI(basicAIGO))
                {
                    basicAIGO.Destroy();
                }
                basicAIGO = null;
            }

            if (!string.IsNullOrEmpty(spawnDesc.SpawnData.OutfitID))
            {
                var outfit = CurrentPawn.GetComponent<CharacterOutfitComponent>();
                if (outfit != null)
                {
                    outfit.OutfitID = spawnDesc.SpawnData.OutfitID;
                    outfit.OutfitLevel = spawnDesc.SpawnData.OutfitLevel;
                    outfit.UseStatBonus = false;
                }
            }

            var blackBoard = character.BlackBoard;

            if (blackBoard != null)
            {
                // A negative range means "not set": -1 writes nothing, while 0 is written.
                if (spawnDesc.WakeUpRange >= 0f)
                {
                    blackBoard.AddKnowledge(BlackBoardComponent.Keys.WakeUpRange, spawnDesc.WakeUpRange);
                }

                if (spawnDesc.WakeUpOnAnyPlayerAction)
                {
                    blackBoard.AddKnowledge(BlackBoardComponent.Keys.WakeUpOnAnyPlayerAction, spawnDesc.WakeUpOnAnyPlayerAction);
                }

                if (spawnDesc.NodeList.Count > 0)
                {
                    blackBoard.AddKnowledge(BlackBoardComponent.Keys.NodeList, spawnDesc.NodeList);
                }

                if (spawnDesc.WakeUpFaction != null)
                {
                    blackBoard.AddKnowledge(BlackBoardComponent.Keys.WakeUpFaction, spawnDesc.WakeUpFaction.Name);
                }

                // Negative weights and delays are skipped in the same way, and each entry is
                // stored under a key derived from its skill id.
                foreach (var pair in spawnDesc.SpawnData.SkillWeights)
                {
                    float weight = pair.Value;
                    if (weight >= 0f)
                    {
                        var skillKey = blackBoard.GetSkillWeightKey(pair.Key);
                        blackBoard.AddKnowledge(skillKey, weight);
                    }
                }

                foreach (var pair in spawnDesc.SpawnData.SkillInUseDelays)
                {
                    var delay = pair.Value;

                    if (delay >= 0f)
                    {
                        var skillKey = blackBoard.GetSkillInUseDelayKey(pair.Key);
                        blackBoard.AddKnowledge(skillKey, delay);
                    }
                }
            }

            // Called only after all spawn data, outfit and blackboard knowledge have been applied.
            CurrentPawn.FinishCreate();

            // Pawns that are not fully recycled wait for the shared flag a second time, then get
            // the snapped position converted into the spawn point's local space, since the pawn is
            // re-parented to that spawn point.
            if (!CharacterPool.RecycleEntireCharacters)
            {
                while (CharacterSpawnedThisFrame)
                {
                    await Task.Delay(1);
                    ct.ThrowIfCancellationRequested();
                }
                CharacterSpawnedThisFrame = true;

                CurrentPawn.LocalPosition = gameObject.WorldToObject(spawnPosition);
                CurrentPawn.Enabled = true;
                CurrentPawn.Parent = gameObject;
            }

            // Runs after the pawn is placed, so recyclable components initialize with its final
            // parent and position.
            CurrentPawn.AllComponents.OfType<IRecyclableCharacterComponent>().ForEach(y => y.FinishInitialize());

            character.Lane = spawnDesc.Lane;
            character.ApplyMobaBeginnerModeStatModifier();
            // Lanes are assigned only when the descriptor gives none and the character is not
            // player controlled: a Core icon joins every lane FindLanes returns, None joins
            // nothing, any other icon calls FindBestLane.
            if (character.Lane == null && !character.IsControlledPlayer())
            {
                switch (character.MinimapIconType)
                {
                    case MinimapIconType.None:
                        break;
                    case MinimapIconType.Core:
                        // Add core to all available lanes
                        foreach (var lane in character.FindLanes())
                        {
                            lane.AddCharacter(character, true);
                        }
                        break;
                    default:
                        // Add character to a lane of their faction
                        character.FindBestLane();
                        break;
                }
            }

            var health = character.Health;
            var animator = character.GetAnimator<CharacterAnimatorComponent>();

            // Set even when no animation plays, in which case the index is -1.
            animator?.SetFloat(MorphemeID.SpawnIndex, spawnDesc.SpawnAnimation);

            // While the spawn animation plays the pawn cannot be selected, its meshes are hidden
            // and its AI is reset; prespawn AI is held back for FinishSpawnAnimation.
            if (spawnDesc.SpawnAnimation != -1 && !spawnDesc.SpawnAnimationCancelled && animator != null && animator.UseMorpheme)
            {
                animator.CharacterStateIndex = MorphemeCharacterState.Spawn;
                animator.SendMorphemeMessage(MorphemeMessage.Spawn);
                animator.Morpheme.OnDiscreteEvent += OnDiscreteMorphemeEvent;

                health.DeathEvent += DeathDuringSpawnAnim;
                character.CanBeSelected = false;
                character.AIController.ResetAI();

                MoreLinq.ForEach<MeshComponent>(character.VisualCharacter.Meshes, x => x.Enabled = false);
                animator.Morpheme.MorphemeUpdateEndEvent += Morpheme_MorphemeUpdateEndEvent;
            }
            else if (spawnDesc.SpawnMode == WaveComponent.SpawnModeType.Prespawn && preSpawnAIGO != null)
            {
                // Add prespawn AI
                character.AIController.IsNeutral = true;
                // Without a spawn animation, prespawn AI is attached at once and the controller is
                // marked neutral, matching what FinishSpawnAnimation does after an animation.
                if (!character.AIController.AddNewAI(preSpawnAIGO))
                {
                    preSpawnAIGO.Destroy();
                }
                preSpawnAIGO = null;
                if (spawnDesc.SlowPreSpawnMoveSpeed)
                {
                    character.Buff.AddBuff(gameDatabase.GetBuffData(PreSpawnSlowMoveSpeedBuff), true, null, spawnDesc.GameObject);
                }
            }

            if (onPawnDeathAction != null)
            {
                health.DeathEvent += OnPawnDeath;
            }

            // Skills the manager cannot find are skipped; each found skill is put into cooldown
            // and its timer modified by the given value.
            foreach (var pair in spawnDesc.SpawnData.SkillInitialCooldowns)
            {
                SkillComponent skill = character.SkillManager.GetSkill(pair.Key);
                if (skill != null)
                {
                    skill.SkillCurrentState = SkillComponent.SkillState.SkillInCooldown;
                    skill.ModifyCooldownTimer(pair.Value, true, true);
                }
            }

            // The descriptor gets the pawn before its final Enabled state is applied.
            spawnDesc.Pawn = CurrentPawn;
            CurrentPawn.Enabled = !disablePawn;
            return true;
        }

        /// <summary>
        /// Runs after each morpheme update until the "IsSpawn" tag becomes active, then removes
        /// itself and shows the meshes again unless the character is invisible.
        /// </summary>
        void Morpheme_MorphemeUpdateEndEvent(object sender, EventArgs e)
        {
            MorphemeComponent morpheme = sender as MorphemeComponent;
            if (morpheme.IsTagActive("IsSpawn"))
            {
                morpheme.MorphemeUpdateEndEvent -= Morpheme_MorphemeUpdateEndEvent;

                var myChar = CurrentPawn?.GetComponent<CharacterComponent>();
                bool shouldBeVisible = !(myChar?.IsInvisible ?? false);
                myChar.VisualCharacter.Meshes.ForEach(x => x.Enabled = shouldBeVisible);
            }
        }

        /// <summary>
        /// Which morpheme and death-during-animation handlers are removed depends on SpawnAnimation
        /// != -1, mirroring how Spawn chose them; AI objects still held here were never handed to a
        /// controller and are destroyed.
        /// </summary>
        public void UnregisterEventListeners()
        {
            if (CurrentPawn != null)
            {
                var character = CurrentPawn.GetComponent<CharacterComponent>();
                if (onPawnDeathAction != null)
                {
                    if (character?.Health != null)
                    {
                        character.Health.DeathEvent -= OnPawnDeath;
                    }
                }

                if (spawnDesc.SpawnAnimation != -1)
                {
                    if (character?.Morpheme != null)
                    {
                        character.Morpheme.OnDiscreteEvent -= OnDiscreteMorphemeEvent;
                        character.Morpheme.MorphemeUpdateEndEvent -= Morpheme_MorphemeUpdateEndEvent;
                    }
                    if (character?.Health != null)
                    {
                        character.Health.DeathEvent -= DeathDuringSpawnAnim;
                    }
                }
            }
            CurrentPawn = null;
            spawnDesc.PropertyChanged -= OnSpawnDescriptorPropertyChanged;
            if (basicAIGO != null)
            {
                basicAIGO.Destroy();
                basicAIGO = null;
            }
            if (preSpawnAIGO != null)
            {
                preSpawnAIGO.Destroy();
                preSpawnAIGO = null;
            }
        }

        /// <summary>
        /// "targetable" applies ShouldBeTargetable before the animation ends, "spawn_done" ends it,
        /// and other tracks are ignored.
        /// </summary>
        void OnDiscreteMorphemeEvent(object sender, MorphemeEventArgs e)
        {
            switch (e.TrackName)
            {
                case "spawn_done":
                    FinishSpawnAnimation();
                    break;
                case "targetable":
                    CurrentPawn.GetComponent<CharacterComponent>().CanBeSelected = spawnDesc.ShouldBeTargetable;
                    break;
            }
        }

        private void FinishSpawnAnimation()
        {
            // Also makes the method do nothing after UnregisterEventListeners has cleared
            // CurrentPawn.
            if (CurrentPawn == null || !CurrentPawn.GetStatus(GameObject.StatusFlags.InGame)) return;

            var character = CurrentPawn.GetComponent<CharacterComponent>();

            character.Health.DeathEvent -= DeathDuringSpawnAnim;
            character.Morpheme.OnDiscreteEvent -= OnDiscreteMorphemeEvent;
            character.Morpheme.MorphemeUpdateEndEvent -= Morpheme_MorphemeUpdateEndEvent;

            // Only reached with prespawn AI still held when Spawn deferred it because an animation
            // was playing.
            if (spawnDesc.SpawnMode == WaveComponent.SpawnModeType.Prespawn && preSpawnAIGO != null && spawnDesc.SpawnAnimation != -1)
            {
                // Add prespawn AI
                character.AIController.IsNeutral = true;
                if (!character.AIController.AddNewAI(preSpawnAIGO))
                {
                    preSpawnAIGO.Destroy();
                }
                preSpawnAIGO = null;
                if (spawnDesc.SlowPreSpawnMoveSpeed)
                {
                    character.Buff.AddBuff(gameDatabase.GetBuffData(PreSpawnSlowMoveSpeedBuff), true, null, spawnDesc.GameObject);
                }
            }

            character.VisualCharacter.Meshes.ForEach(x => x.Enabled = !character.IsInvisible);
    
            if (character.GetAnimator<CharacterAnimatorComponent>() != null)
            {
                character.GetAnimator<CharacterAnimatorComponent>().CharacterStateIndex = MorphemeCharacterState.Gameplay;
            }

            character.CanBeSelected = spawnDesc.ShouldBeTargetable;
            character.AIController.ResetAI();

            // Without a death callback nothing further is needed from this spawner, so all
            // listeners are released here.
            if (onPawnDeathAction == null)
            {
                UnregisterEventListeners();
            }
        }

        /// <summary>
        /// With a death callback, OnPawnDeath does the cleanup instead.
        /// </summary>
        private void DeathDuringSpawnAnim(object sender, DamageReceivedEventArgs e)
        {
            if (onPawnDeathAction == null)
            {
                UnregisterEventListeners();
            }
        }

        void OnPawnDeath(Object sender, DamageReceivedEventArgs args)
        {
            // Listeners are removed first, so the callback sees this spawner with CurrentPawn
            // already null.
            UnregisterEventListeners();
            onPawnDeathAction?.Invoke(this);
        }
    }

    static class NavMeshComponentExtensions
    {
        /// <summary>
        /// includeFlags of ~0 sets every bit, so by default no area flag is excluded; the snap
        /// searches a box of 0.3 by 50 by 0.3 around pos and returns pos unchanged when no nav mesh
        /// point is found.
        /// </summary>
        public static Vector3 SafeGroundPositionAt(this NavMeshComponent navMesh, Vector3 pos, int includeFlags = ~0)
        {
            Vector3 safePos;
            if (!navMesh.SnapToNavMesh(pos, new Vector3(0.3f, 50.0f, 0.3f), out safePos, includeFlags))
            {
                return pos;
            }
            return safePos;
        }
    }
}
