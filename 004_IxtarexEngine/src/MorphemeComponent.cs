/*
 * Drives an engine GameObject from a native Morpheme animation character. Construction creates the
 * native object through the global MorphemeSystemComponent; OnCreate loads the network, creates
 * the native character and maps each native bone index to a child GameObject, using pinned buffers
 * that native code fills. While the component is registered with the system, the stage methods
 * advance the network with the frame's delta time. Post-update then copies the controller
 * transform and the bone transforms onto the scene, and turns native events and broadcast messages
 * into .NET events. Most other members forward to the native library through a handle checked by
 * GetCheckedSelf, which throws once that handle is closed.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Ixtarex.Sequences;
    using Ixtarex.Templates;
    using Ixtarex.Util;

    [Scriptable]
    [Component("Animation/Morpheme")]
    public class MorphemeComponent : Component, IDisposable, INativeReference
    {
        /// <summary>
        /// Load sets this from the system's shared network cache, and OnDestroy clears it after
        /// releasing its animations and network. It stays null when MorphemeNetworkPath is empty,
        /// so members that use it, such as GetAnimationSpeed, need a loaded network.
        /// </summary>
        [Browsable(false), TemplateIgnore]
        public CharacterDef CharacterDef
        {
            get;
            private set;
        }

        /// <summary>
        /// Set this to true to use multicore optimizations.
        /// </summary>
        public static bool MorphemeUseMultithreading = true;

        /// <summary>
        /// A rotation of Angle.Pi about the up axis. PostUpdate multiplies the controller rotation
        /// by it before writing it to the GameObject. Load multiplies the GameObject rotation by
        /// its inverse before passing it to native code. SetBoneTransforms applies it to the first
        /// bone it writes. The native frame and the scene frame therefore differ by this half turn
        /// about up.
        /// </summary>
        private static Quaternion MorphemeToPhantom = Quaternion.FromAngleAxis(Angle.Pi, Vector3.Up);

        /// <summary>
        /// Event args used for the OnDiscreteEvent.
        /// </summary>
        [Scriptable]
        public event EventHandler<MorphemeEventArgs> OnDiscreteEvent;

        /// <summary>
        /// Event args used for the MessageBroadcastedEvent.
        /// </summary>
        public event EventHandler<MorphemeMessageBroadcastedEventArgs> MessageBroadcastedEvent;

        /// <summary>
        /// Backing delegate for MorphemeUpdateBeginEvent. Whether it is null tells the accessors
        /// whether the system event is currently subscribed.
        /// </summary>
        private event EventHandler morphemeUpdateBeginEvent;

        /// <summary>
        /// Notification that the morpheme update began.
        /// </summary>
        public event EventHandler MorphemeUpdateBeginEvent
        {
            // The first handler added subscribes this component to the system's
            // StartMorphemeUpdateEvent, so the system refers to the component only while someone
            // listens. A second handler does not subscribe again, because the field is already
            // non-null.
            add
            {
                if (this.morphemeUpdateBeginEvent == null)
                {
                    this.morphemeSystem.StartMorphemeUpdateEvent += OnStartMorphemeUpdateEvent;
                }

                this.morphemeUpdateBeginEvent += value;
            }

            remove
            {
                // Removing first and then testing for null unsubscribes from the system exactly
                // when the last handler is gone.
                this.morphemeUpdateBeginEvent -= value;
                if (this.morphemeUpdateBeginEvent == null)
                {
                    this.morphemeSystem.StartMorphemeUpdateEvent -= OnStartMorphemeUpdateEvent;
                }
            }
        }

        /// <summary>
        /// Notification that the morpheme has finished setting the bones transform.
        /// </summary>
        public event EventHandler MorphemeSetBoneTransformsFinishedEvent;

        /// <summary>
        /// Notification that the morpheme update has ended.
        /// </summary>
        public event EventHandler MorphemeUpdateEndEvent;

        /// <summary>
        /// Notification that there is not an animation to completly move the bones when the object is in ragdoll.
        /// </summary>
        public event EventHandler MorphemeRagdollIssueEvent;

        /// <summary>
        /// Notification when the component becomes registered. This notification does not have an unregistered counterpart.
        /// </summary>
        public event EventHandler MorphemeRegisteredEvent;

        /// <summary>
        /// The native object is built from the system's native handle, so the system must be
        /// initialized before it. EnsureInitialization therefore runs before ConstructNative, which
        /// stores the handle that every later native call checks.
        /// </summary>
        public MorphemeComponent()
        {
            this.morphemeSystem = World.GetGlobalComponent<MorphemeSystemComponent>();
            this.morphemeSystem.EnsureInitialization();
            ConstructNative(((INativeReference)this.morphemeSystem).Self);
        }

        /// <summary>
        /// Load reads this once, from OnCreate. A null or empty path skips loading and leaves
        /// CharacterDef, the bone arrays and the pinned bone buffers unset.
        /// </summary>
        [FileName("Morpheme Network", "*.nmb")]
        public string MorphemeNetworkPath { get; set; }

        /// <summary>
        /// Dicitionary to initialize the Morpheme Rig Name selection.
        /// </summary>
        private Dictionary<string, string> MorphemeRigName_Values
        {
            // Builds the choice list that the Choice attribute on MorphemeRigName names by string.
            // "(None)" maps to the empty rig name, then each rig of the loaded CharacterDef maps
            // to itself. Without a loaded network only "(None)" is offered. Keys must be distinct,
            // since Dictionary.Add throws on a repeated key such as a rig listed twice.
            get
            {
                var values = new Dictionary<string, string>();
                values.Add("(None)", string.Empty);
                var charDef = this.CharacterDef;
                if (charDef == null)
                {
                    return values;
                }

                charDef.AvailableRigs.ForEach(x => values.Add(x, x));
                return values;
            }
        }

        /// <summary>
        /// Morkpheme rig name used to determine what state nodes should be set on the animation controller.
        /// </summary>
        [Choice("MorphemeRigName_Values")]
        public string MorphemeRigName { get; set; }

        /// <summary>
        /// When true, OnStart skips RegisterMorpheme, so the caller must call RegisterMorpheme
        /// itself before the system updates this component.
        /// </summary>
        public bool ManuallyRegisterMorpheme { get; set; }

        /// <summary>
        /// Passed to GetCharacterNetwork as loadAllAnimations when Load fetches the network.
        /// </summary>
        public bool LoadAllAnimationsOnCreate { get; set; }

        /// <summary>
        /// Backing flag for IsRegistered. OnPostUpdate and OnStartMorphemeUpdateEvent do nothing
        /// while it is false.
        /// </summary>
        private bool _isRegistered;

        [Browsable(false), TemplateIgnore]
        public bool IsRegistered
        {
            get
            {
                return _isRegistered;
            }

            // Only a change of value does anything, and only a change to true raises
            // MorphemeRegisteredEvent. Setting true twice raises it once, and setting false raises
            // nothing.
            set
            {
                if (_isRegistered != value)
                {
                    _isRegistered = value;
                    if (_isRegistered)
                    {
                        this.MorphemeRegisteredEvent?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// OnCreate points this at the component's own GameObject. PostUpdate writes the controller
        /// position and rotation to whatever it holds, and null turns that off. SetBoneTransforms
        /// raises MorphemeRagdollIssueEvent only while it is non-null.
        /// </summary>
        public GameObject GameObjectToApplyControllerTransform { get; set; }

        /// <summary>
        /// Track names of the duration events seen in the last UpdateEvents. It is a set, so two
        /// events on one track appear once.
        /// </summary>
        private HashSet<string> activeDurationEvents = new HashSet<string>();

        /// <summary>
        /// Returns the live set rather than a copy. It is cleared and refilled on each OnPostUpdate
        /// of a registered component, so a caller that keeps the reference sees its contents
        /// change.
        /// </summary>
        public IEnumerable<string> ActiveDurationEvents
        {
            get
            {
                return this.activeDurationEvents;
            }
        }

        /// <summary>
        /// Pins activeNodesArray from OnCreate to OnDestroy so native code can write node ids
        /// straight into it. While it is null, UpdateActiveNodes does nothing.
        /// </summary>
        private PinnedPointer activeNodePinnedPointer;
        /// <summary>
        /// Fixed buffer of 48 node ids filled by GetActiveNodes_private. When more nodes are
        /// active, UpdateActiveNodes clamps the count to this size.
        /// </summary>
        private ushort[] activeNodesArray = new ushort[48];
        /// <summary>
        /// Number of valid entries at the front of activeNodesArray after the last refresh; it
        /// never exceeds the array's length.
        /// </summary>
        private int numberOfActiveNodes;
        /// <summary>
        /// Built from the first numberOfActiveNodes entries so that IsNodeActive is a hash lookup
        /// rather than an array scan.
        /// </summary>
        private HashSet<ushort> activeNodesSet = new HashSet<ushort>();
        /// <summary>
        /// Node ids per tag name, filled lazily by IsTagActive. A null value records a tag with no
        /// nodes, so that tag is not queried again.
        /// </summary>
        private Dictionary<string, int[]> nodeIDsForTag = new Dictionary<string, int[]>();
        /// <summary>
        /// Track name cache keyed by track id and filled by UpdateEvents, so each name is
        /// marshalled from native memory only the first time its id appears.
        /// </summary>
        private Dictionary<int, string> eventTrackById = new Dictionary<int, string>();
        /// <summary>
        /// Event name cache keyed by event name id; only discrete events add to it.
        /// </summary>
        private Dictionary<int, string> eventNamesById = new Dictionary<int, string>();

        /// <summary>
        /// Scene object for each native bone index, found by name in Load. Bones with no matching
        /// child have null entries and are skipped when transforms are written.
        /// </summary>
        private GameObject[] bones;
        /// <summary>
        /// For each bone, the first IBoneOverrideStatus found on the bone or its parents. Null
        /// means the bone is always written; otherwise ShouldOverride decides each frame.
        /// </summary>
        private IBoneOverrideStatus[] boneOverridesStatus;
        /// <summary>
        /// Per-bone buffers of local position, rotation and scale. Each has its own PinnedPointer
        /// so the native bulk getters write into them in place, and their length is the bone count
        /// at Load.
        /// </summary>
        private Vector3[] bonesPositions;
        private Ixtarex.Util.PinnedPointer bonesPositionPinnedPointer;
        private Quaternion[] bonesRotations;
        private Ixtarex.Util.PinnedPointer bonesRotationsPinnedPointer;
        private Vector3[] bonesScales;
        private Ixtarex.Util.PinnedPointer bonesScalesPinnedPointer;

        /// <summary>
        /// Index returned by the system on registration and passed to native code through
        /// SetMorphemeThreadId. It keeps its previous value when registration returns no index.
        /// </summary>
        public int morphemeThreadIdx;
        private MorphemeSystemComponent morphemeSystem;

        /// <summary>
        /// Ragdoll state as it stood at the end of the last SetBoneTransforms, used to detect the
        /// frame in which the character leaves ragdoll.
        /// </summary>
        private bool wasInRagdoll;

        /// <summary>
        /// Native handle set by InitSelf. It becomes zero once CloseHandle has destroyed the native
        /// object, which makes GetCheckedSelf throw.
        /// </summary>
        [TemplateIgnore]
        private IntPtr self;
        /// <summary>
        /// Set by Dispose2 so the native object is destroyed at most once, however often Dispose is
        /// called.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// When false, CloseHandle never destroys the native object and finalization is suppressed.
        /// ConstructNative always passes true.
        /// </summary>
        private bool autoDestroy = true;

        /// <summary>
        /// Pins the active-node buffer first so UpdateActiveNodes can run, syncs the native active
        /// flag with Active, then loads the network. When MorphemeUseMultithreading is false it
        /// throws, but only after loading, so the character already exists at that point.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();

            this.activeNodePinnedPointer = new PinnedPointer(this.activeNodesArray);

            // Defaults the controller-transform target to this GameObject; callers may redirect it
            // or set it to null afterwards.
            this.GameObjectToApplyControllerTransform = GameObject;

            SetActive(Active);
            this.Load();

            if (!MorphemeUseMultithreading)
            {
                throw new InvalidOperationException("Single thread Morpheme is not supported in the current build. If you want to enable it, remove the comments around the OnPhysicsUpdate function. It was removed as an optimization to avoid useless execution of the method.");
            }
        }

        /// <summary>
        /// Each pinned buffer is released and its field set to null. After this, UpdateActiveNodes
        /// and the bulk bone getters skip their native calls.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            this.activeNodePinnedPointer?.Dispose();
            this.activeNodePinnedPointer = null;

            this.bonesPositionPinnedPointer?.Dispose();
            this.bonesPositionPinnedPointer = null;

            this.bonesRotationsPinnedPointer?.Dispose();
            this.bonesRotationsPinnedPointer = null;

            this.bonesScalesPinnedPointer?.Dispose();
            this.bonesScalesPinnedPointer = null;

            // The native character was created from CharacterDef's native handle in Load, so it is
            // terminated before that definition's animations and network are released below.
            this.Terminate();

            // Mirrors Load: ReserveAnimationsForRigName there pairs with
            // ReleaseAnimationsForRigName here, and the network fetched from the system is handed
            // back to it. Both steps are skipped when no network was loaded.
            if (this.CharacterDef != null)
            {
                // Release the animations.
                this.CharacterDef.ReleaseAnimationsForRigName(MorphemeRigName);

                // Release the network.
                this.morphemeSystem.ReleaseCharacterNetwork(this.CharacterDef);
                this.CharacterDef = null;
            }
        }

        /// <summary>
        /// Registration is automatic unless ManuallyRegisterMorpheme is set.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();

            if (!this.ManuallyRegisterMorpheme)
            {
                this.RegisterMorpheme();
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            // Unregisters regardless of ManuallyRegisterMorpheme.
            this.UnregisterMorpheme();
        }

        /// <summary>
        /// Advances the network's pre-controller stage with this frame's delta time in seconds. It
        /// then refreshes the active node set, so IsNodeActive and IsTagActive reflect this update.
        /// </summary>
        public void OnUpdatePreThreaded()
        {
            UpdateNetworkPreCharacterControllerThreaded(World.DeltaTime.Seconds);
            UpdateActiveNodes();
        }

        /// <summary>
        /// Each of these stage methods passes World.DeltaTime in seconds to one matching native
        /// update stage through the wrappers further down.
        /// </summary>
        public void OnUpdateThreadedNotSafe()
        {
            UpdateNetworkCharacterControllerNotSafe(World.DeltaTime.Seconds);
        }

        public void OnUpdatePostThreaded()
        {
            UpdateNetworkPostCharacterControllerThreaded(World.DeltaTime.Seconds);
        }

        public void OnUpdatePostThreadedNotSafe()
        {
            UpdateNetworkFinishNotSafe(World.DeltaTime.Seconds);
        }

        /// <summary>
        /// Runs PostUpdate from the update thread. In single-thread mode, OnPostUpdate calls
        /// PostUpdate itself instead.
        /// </summary>
        public void OnPostUpdateThread()
        {
            this.PostUpdate();
        }

        /// <summary>
        /// Main-thread end of the frame. Event and message dispatch happen here, and
        /// MorphemeUpdateEndEvent is raised after them, so its handlers see this frame's
        /// ActiveDurationEvents.
        /// </summary>
        public override void OnPostUpdate()
        {
            base.OnPostUpdate();
            // An unregistered component skips event dispatch, message dispatch and
            // MorphemeUpdateEndEvent entirely.
            if (!IsRegistered)
            {
                return;
            }

            // With multithreading off, the controller and bone transforms are applied here;
            // otherwise this path leaves PostUpdate to OnPostUpdateThread.
            if (!MorphemeUseMultithreading)
            {
                this.PostUpdate();
            }

            UpdateEvents();
            UpdateBroadcastedMessages();

            this.MorphemeUpdateEndEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Finishes the native update, then writes first the controller transform and then the bone
        /// transforms to the scene.
        /// </summary>
        public void PostUpdate()
        {
            PostUpdateNetwork();

            if (GameObjectToApplyControllerTransform != null)
            {
                GameObjectToApplyControllerTransform.WorldPosition = WorldPhysicControllerPos;
                // Turns the native controller rotation into the scene frame with
                // MorphemeToPhantom; Load applied the inverse on the way in. For example, an
                // identity native rotation gives the GameObject a half turn about up.
                GameObjectToApplyControllerTransform.WorldRotation = WorldPhysicControllerQuat * MorphemeToPhantom;
            }

            SetBoneTransforms();
        }

        /// <summary>
        /// Copies the native local bone transforms onto the bone GameObjects and tracks the ragdoll
        /// state across frames. Nothing happens, including both events, when bone updates are off
        /// or no bones were loaded.
        /// </summary>
        private void SetBoneTransforms()
        {
            if (UpdateBoneTransforms && bones != null)
            {
                // On the first frame after leaving ragdoll, and only when a controller target is
                // set, the bones are left untouched and MorphemeRagdollIssueEvent is raised
                // instead. wasInRagdoll is still updated below, so the next frame writes bones
                // normally.
                if (wasInRagdoll && !IsInRagdoll() && GameObjectToApplyControllerTransform != null)
                {
                    MorphemeRagdollIssueEvent?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    try
                    {
                        // BeginTransformUpdate and EndTransformUpdate bracket all bone writes, and
                        // the finally block ends the update even if a native getter throws.
                        this.GameObject.BeginTransformUpdate();

                        // Each call has native code fill its pinned buffer for bones.Length bones
                        // and returns that same array. These locals therefore refer to the fields
                        // rather than copies.
                        var bonesPositions = GetLocalBonesPos(bones.Length);
                        var bonesScales = GetLocalBonesScale(bones.Length);
                        var bonesRotations = GetLocalBonesQuat(bones.Length);

                        GameObject skeletonRootGameObject = null;

                        for (int i = 0; i < bones.Length; ++i)
                        {
                            var bone = bones[i];
                            if (bone != null)
                            {
                                // A bone is written when it has no override status or its status
                                // asks for override; otherwise the scene keeps whatever value it
                                // already had.
                                if (boneOverridesStatus[i] == null || boneOverridesStatus[i].ShouldOverride)
                                {
                                    // Records the first bone written, in index order; only that
                                    // bone gets the extra rotation below. For example, if bone 0
                                    // has no GameObject and bone 1 is written, bone 1 is the one
                                    // turned.
                                    if (skeletonRootGameObject == null)
                                    {
                                        skeletonRootGameObject = bone;
                                    }

                                    bone.LocalPosition = bonesPositions[i];
                                    bone.LocalScale = bonesScales[i];
                                    bone.LocalRotation = bonesRotations[i];
                                }
                            }
                        }

                        if (skeletonRootGameObject != null)
                        {
                            // Appends the half turn to the first written bone's local rotation
                            // after the native value was set. Everything under it is thus turned
                            // by the same MorphemeToPhantom rotation that PostUpdate applies to
                            // the controller.
                            skeletonRootGameObject.LocalRotation = skeletonRootGameObject.LocalRotation * MorphemeToPhantom;
                        }
                    }
                    finally
                    {
                        this.GameObject.EndTransformUpdate();
                    }
                }

                // Stored after the writes, so the check above compares this frame against the
                // previous one.
                wasInRagdoll = IsInRagdoll();
                // Raised on every frame in which bone updates run, including the ragdoll-issue
                // frame where no bone was written.
                this.MorphemeSetBoneTransformsFinishedEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Turns the native event list into .NET notifications. Discrete events raise
        /// OnDiscreteEvent with their track and event names; other events only add their track name
        /// to activeDurationEvents. The set is cleared first, so a frame with no events leaves it
        /// empty.
        /// </summary>
        private void UpdateEvents()
        {
            this.activeDurationEvents.Clear();
            var num = this.FillEventList();
            // ClearEventList runs only when FillEventList reported events. Indices 0 to num-1 are
            // valid between those two calls.
            if (num > 0)
            {
                for (int i = 0; i < num; i++)
                {
                    var trackId = this.GetEventTrackId(i);
                    string trackName;
                    // Track names are fetched from native code once per id and then reused. For
                    // example, three events on track 4 in one frame cause one GetEventTrackName
                    // call, and the other two are cache hits.
                    if (!this.eventTrackById.TryGetValue(trackId, out trackName))
                    {
                        trackName = this.GetEventTrackName(trackId);
                        this.eventTrackById.Add(trackId, trackName);
                    }

                    if (this.IsEventDiscrete(i))
                    {
                        // GetEventName returns null for id 0, and that null is cached like any
                        // other name, so such events reach handlers with a null EventName.
                        var nameId = this.GetEventNameId(i);
                        string name;
                        if (!this.eventNamesById.TryGetValue(nameId, out name))
                        {
                            name = this.GetEventName(nameId);
                            this.eventNamesById.Add(nameId, name);
                        }

                        // Handlers run synchronously inside the loop, before ClearEventList is
                        // called.
                        this.OnDiscreteEvent?.Invoke(
                            this,
                            new MorphemeEventArgs()
                            {
                                TrackName = trackName,
                                EventName = name
                            });
                    }
                    else
                    {
                        // Duration events add only their track name; their event names are never
                        // looked up.
                        this.activeDurationEvents.Add(trackName);
                    }
                }

                this.ClearEventList();
            }
        }

        /// <summary>
        /// Copies the broadcast message ids into a managed array through a temporary pin, then
        /// raises MessageBroadcastedEvent once per id in the order native code wrote them. With a
        /// count of zero the array is empty and no event is raised.
        /// </summary>
        private void UpdateBroadcastedMessages()
        {
            var numMessages = GetBroadcastedMessageCount();
            var messageIDs = new int[numMessages];
            // The pin lasts only for the native fill and the loop. PinnedPointer is passed where
            // an IntPtr is expected, so it converts to the buffer's address.
            using (var messageIdsPinned = new PinnedPointer(messageIDs))
            {
                GetBroadcastedMessageIDs(messageIdsPinned, messageIDs.Length);
                for (int i = 0; i < numMessages; i++)
                {
                    MessageBroadcastedEvent?.Invoke(this, new MorphemeMessageBroadcastedEventArgs() { MessageID = messageIDs[i] });
                }
            }
        }

        /// <summary>
        /// Called when the component is activated.
        /// </summary>
        public override void OnActivate()
        {
            // ThreadInit is called on both the Morpheme and physics systems before the native call
            // from this thread, as Load also does.
            MorphemeSystemComponent.ThreadInit();
            PhysicsComponent.ThreadInit();
            base.OnActivate();
            this.SetActive(true);
        }

        /// <summary>
        /// Called when the component is deactivated.
        /// </summary>
        public override void OnDeactivate()
        {
            MorphemeSystemComponent.ThreadInit();
            PhysicsComponent.ThreadInit();
            base.OnDeactivate();
            this.SetActive(false);
        }

        /// <summary>
        /// Creates the native character for this GameObject and maps its bones. It does nothing
        /// without a network path and throws FileNotFoundException when the network cannot be
        /// loaded or the character cannot be created. On success, bones, the override statuses and
        /// the three pinned bone buffers are all sized to BoneCount.
        /// </summary>
        protected void Load()
        {
            if (string.IsNullOrEmpty(this.MorphemeNetworkPath))
            {
                return;
            }

            MorphemeSystemComponent.ThreadInit();
            PhysicsComponent.ThreadInit();

            // The starting transform is read before loading and converted into the native frame
            // with the inverse of MorphemeToPhantom. When PostUpdate later multiplies by
            // MorphemeToPhantom, the GameObject gets back its original rotation.
            var worldPos = GameObject.WorldPosition;
            var worldRot = GameObject.WorldRotation * MorphemeToPhantom.Inverse();

            this.CharacterDef = this.morphemeSystem.GetCharacterNetwork(
                                    networkPath: this.MorphemeNetworkPath,
                                    loadAllAnimations: this.LoadAllAnimationsOnCreate);
            // A network that does not load is reported as a missing network file, as a character
            // that cannot be created is.
            if (this.CharacterDef == null)
            {
                throw new System.IO.FileNotFoundException(this.MorphemeNetworkPath);
            }

            // Animations for the chosen rig are reserved on the shared definition here and
            // released in OnDestroy. MorphemeRigName may be the empty string from the "(None)"
            // choice.
            this.CharacterDef.ReserveAnimationsForRigName(MorphemeRigName);

            // Character creation is serialized across every component that shares this system's
            // CreateMutex.
            lock (this.morphemeSystem.CreateMutex)
            {
                // Only the X component of AppliedScale is passed, so the character gets one
                // uniform scale; for example, a scale of (2, 1, 1) creates it at scale 2.
                if (!CreateMorphemeCharacter_private(
                    ((INativeReference)this.CharacterDef).Self,
                    MorphemeRigName,
                    worldPos.X, worldPos.Y, worldPos.Z,
                    worldRot.X, worldRot.Y, worldRot.Z, worldRot.W,
                    GameObject.AppliedScale.X))
                {
                    throw new System.IO.FileNotFoundException(this.MorphemeNetworkPath);
                }
            }

            // BoneCount queries native code, so it is read only after the character exists.
            int bonesCount = BoneCount;

            bones = new GameObject[bonesCount];
            boneOverridesStatus = new IBoneOverrideStatus[bonesCount];
            bonesPositions = new Vector3[bonesCount];
            bonesRotations = new Quaternion[bonesCount];
            bonesScales = new Vector3[bonesCount];

            // Bones are matched by name anywhere under this GameObject, through GetChildByName
            // with its second argument set to true. A bone without a match keeps a null entry and
            // a null override status.
            for (int i = 0; i < BoneCount; ++i)
            {
                var boneName = GetBoneName(i);
                var boneGo = this.GameObject.GetChildByName(boneName, true);
                if (boneGo != null)
                {
                    bones[i] = boneGo;

                    // Walks ParentsAndSelf and takes the first IBoneOverrideStatus component
                    // found, so a status on the bone itself or on an ancestor governs it. The
                    // result is null when none exists.
                    boneOverridesStatus[i] = boneGo.ParentsAndSelf
                        .SelectMany(x => x.Components.OfType<IBoneOverrideStatus>())
                        .FirstOrDefault();
                }
            }

            // Pinned after the arrays are created, and the arrays are never reallocated, so the
            // addresses native code writes to stay valid until OnDestroy disposes the pins.
            bonesPositionPinnedPointer = new PinnedPointer(bonesPositions);
            bonesRotationsPinnedPointer = new PinnedPointer(bonesRotations);
            bonesScalesPinnedPointer = new PinnedPointer(bonesScales);
        }

        /// <summary>
        /// Reads the active node ids into the pinned buffer and rebuilds activeNodesSet from them.
        /// </summary>
        private void UpdateActiveNodes()
        {
            if (this.activeNodePinnedPointer != null)
            {
                this.numberOfActiveNodes = GetActiveNodes_private(this.activeNodePinnedPointer, this.activeNodesArray.Length);
                // The native count can exceed the buffer. For example, 60 active nodes with the
                // 48-entry buffer trigger the assert, then the count is clamped to 48 so only the
                // ids held in the buffer enter the set.
                if (this.numberOfActiveNodes > this.activeNodesArray.Length)
                {
                    this.Log.Assert(
                                false,
                                string.Format(
                                            "There are too many nodes actives ({0}) to contain in the cached list for {1}. Contact a programmer",
                                            this.numberOfActiveNodes,
                                            this.GameObject.Name));
                    this.numberOfActiveNodes = this.activeNodesArray.Length;
                }

                // The set is rebuilt from scratch on each refresh, so nodes that are no longer
                // active drop out.
                this.activeNodesSet.Clear();
                for (int i = 0; i < this.numberOfActiveNodes; i++)
                {
                    this.activeNodesSet.Add(this.activeNodesArray[i]);
                }
            }
        }

        /// <summary>
        /// Looks the id up in the set built by the last UpdateActiveNodes. Ids are stored as
        /// ushort, so the argument is cast before the lookup.
        /// </summary>
        public bool IsNodeActive(int nodeID)
        {
            return this.activeNodesSet.Contains((ushort)nodeID);
        }

        /// <summary>
        /// Resolves a tag to its node ids once and caches them, then reports whether any of those
        /// nodes is in the current active set.
        /// </summary>
        public bool IsTagActive(string tagName)
        {
            if (!this.nodeIDsForTag.ContainsKey(tagName))
            {
                // Passing IntPtr.Zero asks only for the count, and the second call fills an array
                // of that size. For example, a tag on 3 nodes yields a count of 3; an int[3] is
                // pinned and filled, and later calls use the cached array.
                var count = GetNodeIDsFromTagName_private(tagName, IntPtr.Zero);
                if (count > 0)
                {
                    var ids = new int[count];
                    using (var idsPinned = new PinnedPointer(ids))
                    {
                        GetNodeIDsFromTagName_private(tagName, idsPinned);
                    }

                    this.nodeIDsForTag[tagName] = ids;
                }
                else
                {
                    // Caching null for a tag with no nodes keeps later calls from querying native
                    // code again; they fall through and return false.
                    this.nodeIDsForTag[tagName] = null;
                }
            }

            var nodes = this.nodeIDsForTag[tagName];
            if (nodes != null)
            {
                for (int i = 0; i < nodes.Length; i++)
                {
                    if (IsNodeActive(nodes[i]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get the animation speed.
        /// </summary>
        /// <param name="nodeId">Start animation node ID.</param>
        /// <param name="modelName">Model shortname.</param>
        /// <returns>The animation speed.</returns>
        public float GetAnimationSpeed(int nodeId, string modelName)
        {
            // Prediction buffer with two float slots, seeded with 1.0 and 0.0. Predict is given
            // the node, model name and rig, and the result is read back from slot 0, so if Predict
            // leaves that slot alone the method returns 1.0.
            var prediction = new CharacterDef.PredictionData(2);
            prediction.SetFloat(0, 1.0f);
            prediction.SetFloat(1, 0.0f);
            this.CharacterDef.Predict(nodeId, modelName, MorphemeRigName, prediction);
            return prediction.GetFloat(0);
        }

        /// <summary>
        /// Id 0 yields null without calling native code; any other id returns the native name
        /// marshalled as an ANSI string.
        /// </summary>
        public string GetEventName(int id)
        {
            // See: EVENT_TRACK_NONE_ID
            if (id == 0)
            {
                return null;
            }

            return this.GetEventName_private(id);
        }

        /// <summary>
        /// Registers the Morpheme object in the Morpeme system for updates.
        /// </summary>
        public void RegisterMorpheme()
        {
            // The system may return no index, in which case nothing changes. With an index, native
            // code is also told which thread slot the component has.
            var idx = this.morphemeSystem.RegisterMorpheme(this);
            if (idx.HasValue)
            {
                this.morphemeThreadIdx = idx.Value;
                this.SetMorphemeThreadId(this.morphemeThreadIdx);
            }
        }

        /// <summary>
        /// Unregister the Morpeme object in the Morpeme system for updates.
        /// </summary>
        public void UnregisterMorpheme()
        {
            this.morphemeSystem.UnregisterMorpheme(this);
        }

        /// <summary>
        /// Handler for the system's StartMorphemeUpdateEvent, subscribed only while
        /// MorphemeUpdateBeginEvent has handlers. It forwards the event with this component as
        /// sender, and only while the component is registered.
        /// </summary>
        private void OnStartMorphemeUpdateEvent(object sender, EventArgs e)
        {
            if (this.IsRegistered)
            {
                this.morphemeUpdateBeginEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Native code writes the position straight into the stack local through its address; the
        /// setter passes the address of its own copy of the value. Invalid values are only logged
        /// as a warning and are still forwarded.
        /// </summary>
        public unsafe Vector3 WorldPhysicControllerPos
        {
            get
            {
                Vector3 v;
                GetWorldPhysicControllerPos_private(new IntPtr(&v));
                return v;
            }

            set
            {
                if (!value.IsValid)
                {
                    Log.Warning(string.Format("Assigning invalid vector {0} to {1}.", value, "WorldPhysicControllerPos"));
                }

                SetWorldPhysicControllerPos_private(new IntPtr(&value));
            }
        }

        /// <summary>
        /// Uses the same pointer pattern for the controller rotation, which PostUpdate reads each
        /// frame.
        /// </summary>
        public unsafe Quaternion WorldPhysicControllerQuat
        {
            get
            {
                Quaternion q;
                GetWorldPhysicControllerQuat_private(new IntPtr(&q));
                return q;
            }

            set
            {
                if (!value.IsValid)
                {
                    Log.Warning(string.Format("Assigning invalid vector {0} to {1}.", value, "WorldPhysicControllerQuat"));
                }

                SetWorldPhysicControllerQuat_private(new IntPtr(&value));
            }
        }

        /// <summary>
        /// Visual position, kept apart from the controller position, with the same pointer pattern
        /// and the same warning on invalid input.
        /// </summary>
        public unsafe Vector3 WorldVisualPos
        {
            get
            {
                Vector3 v;
                GetWorldVisualPos_private(new IntPtr(&v));
                return v;
            }

            set
            {
                if (!value.IsValid)
                {
                    Log.Warning(string.Format("Assigning invalid vector {0} to {1}.", value, "WorldVisualPos"));
                }

                SetWorldVisualPos_private(new IntPtr(&value));
            }
        }

        public unsafe Quaternion WorldVisualQuat
        {
            get
            {
                Quaternion q;
                GetWorldVisualQuat_private(new IntPtr(&q));
                return q;
            }

            set
            {
                if (!value.IsValid)
                {
                    Log.Warning(string.Format("Assigning invalid vector {0} to {1}.", value, "WorldVisualQuat"));
                }

                SetWorldVisualQuat_private(new IntPtr(&value));
            }
        }

        public bool IsNetworkSerializationEnabled
        {
            get
            {
                return NativeMorphemeLibrary.MorphemeComponent_GetIsNetworkSerializationEnabled(((INativeReference)this).Self);
            }
        }

        [TemplateIgnore]
        public bool ControllerGravityEnabled
        {
            get
            {
                return NativeMorphemeLibrary.MorphemeComponent_GetControllerGravityEnabled(((INativeReference)this).Self);
            }

            set
            {
                NativeMorphemeLibrary.MorphemeComponent_SetControllerGravityEnabled(((INativeReference)this).Self, value);
            }
        }

        /// <summary>
        /// Read by SetBoneTransforms each frame. When false, it skips all bone writes as well as
        /// MorphemeRagdollIssueEvent and MorphemeSetBoneTransformsFinishedEvent.
        /// </summary>
        [TemplateIgnore]
        public bool UpdateBoneTransforms
        {
            get
            {
                return NativeMorphemeLibrary.MorphemeComponent_GetUpdateBoneTransforms(((INativeReference)this).Self);
            }

            set
            {
                NativeMorphemeLibrary.MorphemeComponent_SetUpdateBoneTransforms(((INativeReference)this).Self, value);
            }
        }

        [TemplateIgnore]
        public bool UpdateTrajectory
        {
            get
            {
                return NativeMorphemeLibrary.MorphemeComponent_GetUpdateTrajectory(((INativeReference)this).Self);
            }

            set
            {
                NativeMorphemeLibrary.MorphemeComponent_SetUpdateTrajectory(((INativeReference)this).Self, value);
            }
        }

        /// <summary>
        /// Queried from native code on every read; Load reads it to size all the per-bone arrays.
        /// </summary>
        public int BoneCount
        {
            get
            {
                return NativeMorphemeLibrary.MorphemeComponent_GetBoneCount(((INativeReference)this).Self);
            }
        }

        private unsafe Vector3 GetLocalBonePos(int idx)
        {
            Vector3 v;
            GetLocalBonePos_private(idx, new IntPtr(&v));
            return v;
        }

        private unsafe Vector3 GetLocalBoneScale(int idx)
        {
            Vector3 v;
            GetLocalBoneScale_private(idx, new IntPtr(&v));
            return v;
        }

        private unsafe Quaternion GetLocalBoneQuat(int idx)
        {
            Quaternion q;
            GetLocalBoneQuat_private(idx, new IntPtr(&q));
            return q;
        }

        /// <summary>
        /// Has native code fill the pinned position buffer for bonesCount bones and returns the
        /// buffer itself. With no pin, as before Load or after OnDestroy, it returns the array
        /// untouched, which may be null.
        /// </summary>
        private Vector3[] GetLocalBonesPos(int bonesCount)
        {
            if (bonesPositionPinnedPointer != null)
            {
                this.GetLocalBonesPos_private(bonesCount, bonesPositionPinnedPointer);
            }

            return bonesPositions;
        }

        private Vector3[] GetLocalBonesScale(int bonesCount)
        {
            if (bonesScalesPinnedPointer != null)
            {
                this.GetLocalBonesScale_private(bonesCount, bonesScalesPinnedPointer);
            }

            return bonesScales;
        }

        private Quaternion[] GetLocalBonesQuat(int bonesCount)
        {
            if (bonesRotationsPinnedPointer != null)
            {
                this.GetLocalBonesQuat_private(bonesCount, bonesRotationsPinnedPointer);
            }

            return bonesRotations;
        }

        /// <summary>
        /// Reads the control parameter at node idx with no validation, unlike SetFloat.
        /// </summary>
        public float GetFloat(int idx)
        {
            return this.GetFloat_private(idx);
        }

        /// <summary>
        /// Infinite or NaN values are logged as a warning and then still sent to native code.
        /// </summary>
        public void SetFloat(int idx, float f)
        {
            if (float.IsInfinity(f) || float.IsNaN(f))
            {
                this.Log.Warning(string.Format("Assigning invalid float {0} to index {1}.", f, idx));
            }

            this.SetFloat_private(idx, f);
        }

        /// <summary>
        /// Native code writes the vector into the stack local v through its address.
        /// </summary>
        public unsafe Vector3 GetVector3(int idx)
        {
            Vector3 v;
            this.GetVector3_private(idx, new IntPtr(&v));
            return v;
        }

        /// <summary>
        /// Passes the address of its own copy v, which stays valid for the duration of the native
        /// call.
        /// </summary>
        public unsafe void SetVector3(int idx, Vector3 v)
        {
            if (!v.IsValid)
            {
                this.Log.Warning(string.Format("Assigning invalid vector {0} to index {1}.", v, idx));
            }

            this.SetVector3_private(idx, new IntPtr(&v));
        }

        /// <summary>
        /// Implemented explicitly, so the handle is reached by casting to INativeReference, as the
        /// constructor does for the system and Load does for CharacterDef.
        /// </summary>
        [TemplateIgnore]
        IntPtr INativeReference.Self
        {
            get
            {
                return this.self;
            }
        }

        /// <summary>
        /// Raised from Dispose2 on the disposing path, before the native handle is closed.
        /// </summary>
        protected event Action Disposing;

        /// <summary>
        /// Stores the native handle. With autoDestroy false, the finalizer is suppressed and
        /// CloseHandle leaves the native object alone.
        /// </summary>
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
            if (!autoDestroy)
            {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Destroys the native object only when the handle is non-zero and owned, then zeroes the
        /// handle so a second call does nothing.
        /// </summary>
        private void CloseHandle()
        {
            if (this.self != IntPtr.Zero && this.autoDestroy)
            {
                NativeMorphemeLibrary.MorphemeComponent_Destruct(this.self);
                this.self = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Runs the disposing path and then suppresses finalization; the public Dispose routes
        /// here.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose2(true);
            GC.SuppressFinalize(this);
        }

        public void Dispose()
        {
            ((IDisposable)this).Dispose();
        }

        /// <summary>
        /// Raises Disposing only on the disposing path, then closes the handle, and the disposed
        /// flag makes later calls do nothing. With autoDestroy false the handle stays non-zero
        /// afterwards, so native calls still pass GetCheckedSelf.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.Disposing?.Invoke();
                }

                this.CloseHandle();
                this.disposed = true;
            }
        }

        /// <summary>
        /// Runs for objects that were not disposed and whose finalization was not suppressed; it
        /// writes a warning to the console.
        /// </summary>
        ~MorphemeComponent()
        {
            Console.WriteLine("WARNING: Object of type MorphemeComponent was not disposed");
        }

        /// <summary>
        /// Builds the native object from the system's native handle and takes ownership of it by
        /// passing autoDestroy as true.
        /// </summary>
        protected virtual void ConstructNative(IntPtr morphemeSystem)
        {
            this.InitSelf(NativeMorphemeLibrary.MorphemeComponent_Construct(morphemeSystem), true);
        }

        /// <summary>
        /// Returns the native handle, logging and throwing when the component is already disposed.
        /// </summary>
        private IntPtr GetCheckedSelf(string nativeFunction)
        {
            var nativeSelf = ((INativeReference)this).Self;
            // A zero handle means CloseHandle has run. The error is logged together with the
            // exception and then thrown, so every wrapper below fails with an
            // ObjectDisposedException naming the native function it tried to call.
            if (nativeSelf == IntPtr.Zero)
            {
                var message = string.Format("Failed to call {0}. MorphemeComponent is disposed.", nativeFunction);
                this.Log.Error("MorphemeComponent", message, new ObjectDisposedException("MorphemeComponent", message));
                throw new ObjectDisposedException("MorphemeComponent", message);
            }

            return nativeSelf;
        }

        /// <summary>
        /// Called from OnCreate with Active, and from OnActivate and OnDeactivate.
        /// </summary>
        public void SetActive(bool active)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetActive(this.GetCheckedSelf("MorphemeComponent_SetActive"), active);
        }

        /// <summary>
        /// Called from OnDestroy before the character definition is released.
        /// </summary>
        public void Terminate()
        {
            NativeMorphemeLibrary.MorphemeComponent_Terminate(this.GetCheckedSelf("MorphemeComponent_Terminate"));
        }

        /// <summary>
        /// Returns false when native creation fails, which Load turns into FileNotFoundException.
        /// The rig name is passed as a marshalled string.
        /// </summary>
        protected bool CreateMorphemeCharacter_private(IntPtr characterDef, string rigName, float px, float py, float pz, float qx, float qy, float qz, float qw, float scale)
        {
            return NativeMorphemeLibrary.MorphemeComponent_CreateMorphemeCharacter_private(this.GetCheckedSelf("MorphemeComponent_CreateMorphemeCharacter_private"), characterDef, rigName, px, py, pz, qx, qy, qz, qw, scale);
        }

        public void SetMorphemeThreadId(int idx)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetMorphemeThreadId(this.GetCheckedSelf("MorphemeComponent_SetMorphemeThreadId"), idx);
        }

        /// <summary>
        /// Pre-controller stage, called from OnUpdatePreThreaded just before UpdateActiveNodes
        /// reads the active nodes.
        /// </summary>
        public void UpdateNetworkPreCharacterControllerThreaded(float deltaTime)
        {
            NativeMorphemeLibrary.MorphemeComponent_UpdateNetworkPreCharacterControllerThreaded(this.GetCheckedSelf("MorphemeComponent_UpdateNetworkPreCharacterControllerThreaded"), deltaTime);
        }

        public void UpdateNetworkCharacterControllerNotSafe(float deltaTime)
        {
            NativeMorphemeLibrary.MorphemeComponent_UpdateNetworkCharacterControllerNotSafe(this.GetCheckedSelf("MorphemeComponent_UpdateNetworkCharacterControllerNotSafe"), deltaTime);
        }

        public void UpdateNetworkPostCharacterControllerThreaded(float deltaTime)
        {
            NativeMorphemeLibrary.MorphemeComponent_UpdateNetworkPostCharacterControllerThreaded(this.GetCheckedSelf("MorphemeComponent_UpdateNetworkPostCharacterControllerThreaded"), deltaTime);
        }

        public void UpdateNetworkFinishNotSafe(float deltaTime)
        {
            NativeMorphemeLibrary.MorphemeComponent_UpdateNetworkFinishNotSafe(this.GetCheckedSelf("MorphemeComponent_UpdateNetworkFinishNotSafe"), deltaTime);
        }

        public void UpdateNetwork(float deltaTime)
        {
            NativeMorphemeLibrary.MorphemeComponent_UpdateNetwork(this.GetCheckedSelf("MorphemeComponent_UpdateNetwork"), deltaTime);
        }

        /// <summary>
        /// First step of PostUpdate, run before any transform is copied to the scene.
        /// </summary>
        public void PostUpdateNetwork()
        {
            NativeMorphemeLibrary.MorphemeComponent_PostUpdateNetwork(this.GetCheckedSelf("MorphemeComponent_PostUpdateNetwork"));
        }

        /// <summary>
        /// The single-bone getters write one value through the given pointer. The bulk getters
        /// below write bonesCount consecutive values, so their target must hold at least that many.
        /// </summary>
        protected void GetLocalBonePos_private(int id, IntPtr pos)
        {
            NativeMorphemeLibrary.MorphemeComponent_GetLocalBonePos_private(this.GetCheckedSelf("MorphemeComponent_GetLocalBonePos_private"), id, pos);
        }

        protected void GetLocalBoneScale_private(int id, IntPtr scale)
        {
            NativeMorphemeLibrary.MorphemeComponent_GetLocalBoneScale_private(this.GetCheckedSelf("MorphemeComponent_GetLocalBoneScale_private"), id, scale);
        }

        protected void GetLocalBoneQuat_private(int id, IntPtr q)
        {
            NativeMorphemeLibrary.MorphemeComponent_GetLocalBoneQuat_private(this.GetCheckedSelf("MorphemeComponent_GetLocalBoneQuat_private"), id, q);
        }

        protected void GetLocalBonesPos_private(int bonesCount, IntPtr pos)
        {
            NativeMorphemeLibrary.MorphemeComponent_GetLocalBonesPos_private(this.GetCheckedSelf("MorphemeComponent_GetLocalBonesPos_private"), bonesCount, pos);
        }

        protected void GetLocalBonesScale_private(int bonesCount, IntPtr scale)
        {
            NativeMorphemeLibrary.MorphemeComponent_GetLocalBonesScale_private(this.GetCheckedSelf("MorphemeComponent_GetLocalBonesScale_private"), bonesCount, scale);
        }

        protected void GetLocalBonesQuat_private(int bonesCount, IntPtr q)
        {
            NativeMorphemeLibrary.MorphemeComponent_GetLocalBonesQuat_private(this.GetCheckedSelf("MorphemeComponent_GetLocalBonesQuat_private"), bonesCount, q);
        }

        protected void GetWorldPhysicControllerPos_private(IntPtr pos)
        {
            NativeMorphemeLibrary.MorphemeComponent_GetWorldPhysicControllerPos_private(this.GetCheckedSelf("MorphemeComponent_GetWorldPhysicControllerPos_private"), pos);
        }

        protected void GetWorldPhysicControllerQuat_private(IntPtr q)
        {
            NativeMorphemeLibrary.MorphemeComponent_GetWorldPhysicControllerQuat_private(this.GetCheckedSelf("MorphemeComponent_GetWorldPhysicControllerQuat_private"), q);
        }

        protected void SetWorldPhysicControllerQuat_private(IntPtr quat)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetWorldPhysicControllerQuat_private(this.GetCheckedSelf("MorphemeComponent_SetWorldPhysicControllerQuat_private"), quat);
        }

        protected void SetWorldPhysicControllerPos_private(IntPtr pos)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetWorldPhysicControllerPos_private(this.GetCheckedSelf("MorphemeComponent_SetWorldPhysicControllerPos_private"), pos);
        }

        protected void GetWorldVisualPos_private(IntPtr pos)
        {
            NativeMorphemeLibrary.MorphemeComponent_GetWorldVisualPos_private(this.GetCheckedSelf("MorphemeComponent_GetWorldVisualPos_private"), pos);
        }

        protected void SetWorldVisualPos_private(IntPtr pos)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetWorldVisualPos_private(this.GetCheckedSelf("MorphemeComponent_SetWorldVisualPos_private"), pos);
        }

        protected void GetWorldVisualQuat_private(IntPtr q)
        {
            NativeMorphemeLibrary.MorphemeComponent_GetWorldVisualQuat_private(this.GetCheckedSelf("MorphemeComponent_GetWorldVisualQuat_private"), q);
        }

        protected void SetWorldVisualQuat_private(IntPtr quat)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetWorldVisualQuat_private(this.GetCheckedSelf("MorphemeComponent_SetWorldVisualQuat_private"), quat);
        }

        protected void SetVector3_private(int nodeId, IntPtr Value)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetVector3_private(this.GetCheckedSelf("MorphemeComponent_SetVector3_private"), nodeId, Value);
        }

        protected void GetVector3_private(int nodeId, IntPtr pos)
        {
            NativeMorphemeLibrary.MorphemeComponent_GetVector3_private(this.GetCheckedSelf("MorphemeComponent_GetVector3_private"), nodeId, pos);
        }

        /// <summary>
        /// Marshal.PtrToStringAnsi copies the native ANSI string into a new managed string and
        /// returns null for a null pointer. Load uses this name to find the bone's GameObject.
        /// </summary>
        public string GetBoneName(int id)
        {
            return Marshal.PtrToStringAnsi(NativeMorphemeLibrary.MorphemeComponent_GetBoneName(this.GetCheckedSelf("MorphemeComponent_GetBoneName"), id));
        }

        public void UpdateBonesTransforms(IntPtr worldTransforms)
        {
            NativeMorphemeLibrary.MorphemeComponent_UpdateBonesTransforms(this.GetCheckedSelf("MorphemeComponent_UpdateBonesTransforms"), worldTransforms);
        }

        public float GetAnimationDuration(int nodeId)
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetAnimationDuration(this.GetCheckedSelf("MorphemeComponent_GetAnimationDuration"), nodeId);
        }

        public string GetAnimSetName(int animSetIndex)
        {
            return Marshal.PtrToStringAnsi(NativeMorphemeLibrary.MorphemeComponent_GetAnimSetName(this.GetCheckedSelf("MorphemeComponent_GetAnimSetName"), animSetIndex));
        }

        /// <summary>
        /// SetBoneTransforms queries this for its transition check, where short-circuiting skips it
        /// unless wasInRagdoll is true, and again to store wasInRagdoll.
        /// </summary>
        public bool IsInRagdoll()
        {
            return NativeMorphemeLibrary.MorphemeComponent_IsInRagdoll(this.GetCheckedSelf("MorphemeComponent_IsInRagdoll"));
        }

        public void InitNetworkSerialization()
        {
            NativeMorphemeLibrary.MorphemeComponent_InitNetworkSerialization(this.GetCheckedSelf("MorphemeComponent_InitNetworkSerialization"));
        }

        public void InitNetworkSerializationPacket()
        {
            NativeMorphemeLibrary.MorphemeComponent_InitNetworkSerializationPacket(this.GetCheckedSelf("MorphemeComponent_InitNetworkSerializationPacket"));
        }

        public void SetAllControlParamSerialization(bool serialize)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetAllControlParamSerialization(this.GetCheckedSelf("MorphemeComponent_SetAllControlParamSerialization"), serialize);
        }

        /// <summary>
        /// These two calls offer two ways to describe how a control parameter is serialized: by a
        /// quantise factor and offset, or by a minimum and maximum range. Both also take a bit
        /// precision.
        /// </summary>
        public void SetControlParamSerializationDesc(int nodeId, bool serialize, bool quantiseFloat, float quantiseFactor, float quantiseOffset, int bitsOfPrecision)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetControlParamSerializationDesc(this.GetCheckedSelf("MorphemeComponent_SetControlParamSerializationDesc"), nodeId, serialize, quantiseFloat, quantiseFactor, quantiseOffset, bitsOfPrecision);
        }

        public void SetControlParamSerializationDescWithRange(int nodeId, bool serialize, bool quantiseFloat, float minValue, float maxValue, int bitsOfPrecision)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetControlParamSerializationDescWithRange(this.GetCheckedSelf("MorphemeComponent_SetControlParamSerializationDescWithRange"), nodeId, serialize, quantiseFloat, minValue, maxValue, bitsOfPrecision);
        }

        public void SetSerializeMessageID(int messageId, bool serialize)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetSerializeMessageID(this.GetCheckedSelf("MorphemeComponent_SetSerializeMessageID"), messageId, serialize);
        }

        public void SetNetworkSyncPacket(IntPtr data)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetNetworkSyncPacket(this.GetCheckedSelf("MorphemeComponent_SetNetworkSyncPacket"), data);
        }

        /// <summary>
        /// Returns a native pointer to a packet; GetNetworkSyncPacketSize reports the packet size,
        /// and SetNetworkSyncPacket takes a packet pointer.
        /// </summary>
        public IntPtr CreateNetworkSyncPacket()
        {
            return NativeMorphemeLibrary.MorphemeComponent_CreateNetworkSyncPacket(this.GetCheckedSelf("MorphemeComponent_CreateNetworkSyncPacket"));
        }

        public int GetNetworkSyncPacketSize()
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetNetworkSyncPacketSize(this.GetCheckedSelf("MorphemeComponent_GetNetworkSyncPacketSize"));
        }

        public void ClearAllNetworkSerializationMessage()
        {
            NativeMorphemeLibrary.MorphemeComponent_ClearAllNetworkSerializationMessage(this.GetCheckedSelf("MorphemeComponent_ClearAllNetworkSerializationMessage"));
        }

        public int GetNodeIDFromNodeName(string nodeName)
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetNodeIDFromNodeName(this.GetCheckedSelf("MorphemeComponent_GetNodeIDFromNodeName"), nodeName);
        }

        public int GetNodeIDFromTagName(string tagName)
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetNodeIDFromTagName(this.GetCheckedSelf("MorphemeComponent_GetNodeIDFromTagName"), tagName);
        }

        /// <summary>
        /// With a null array pointer the native call is used for its count only, as IsTagActive
        /// does; with a buffer it also fills that buffer.
        /// </summary>
        protected int GetNodeIDsFromTagName_private(string tagName, IntPtr nodeIDArray)
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetNodeIDsFromTagName_private(this.GetCheckedSelf("MorphemeComponent_GetNodeIDsFromTagName_private"), tagName, nodeIDArray);
        }

        public string GetNodeNameFromNodeID(int nodeID)
        {
            return Marshal.PtrToStringAnsi(NativeMorphemeLibrary.MorphemeComponent_GetNodeNameFromNodeID(this.GetCheckedSelf("MorphemeComponent_GetNodeNameFromNodeID"), nodeID));
        }

        /// <summary>
        /// maxLength is the buffer capacity, and the returned count may be larger, which
        /// UpdateActiveNodes clamps.
        /// </summary>
        protected int GetActiveNodes_private(IntPtr nodeIds, int maxLength)
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetActiveNodes_private(this.GetCheckedSelf("MorphemeComponent_GetActiveNodes_private"), nodeIds, maxLength);
        }

        public int GetMessageId(string msgName)
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetMessageId(this.GetCheckedSelf("MorphemeComponent_GetMessageId"), msgName);
        }

        public bool SendMessage(int msgId)
        {
            return NativeMorphemeLibrary.MorphemeComponent_SendMessage(this.GetCheckedSelf("MorphemeComponent_SendMessage"), msgId);
        }

        /// <summary>
        /// scaleValues points at numberOfValues entries for native code to read; the result is the
        /// native success flag.
        /// </summary>
        public bool SendScalingMessage(int msgId, IntPtr scaleValues, int numberOfValues)
        {
            return NativeMorphemeLibrary.MorphemeComponent_SendScalingMessage(this.GetCheckedSelf("MorphemeComponent_SendScalingMessage"), msgId, scaleValues, numberOfValues);
        }

        protected void SetFloat_private(int nodeId, float Value)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetFloat_private(this.GetCheckedSelf("MorphemeComponent_SetFloat_private"), nodeId, Value);
        }

        public void SetInt(int nodeId, int Value)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetInt(this.GetCheckedSelf("MorphemeComponent_SetInt"), nodeId, Value);
        }

        public void SetUInt(int nodeId, uint Value)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetUInt(this.GetCheckedSelf("MorphemeComponent_SetUInt"), nodeId, Value);
        }

        public void SetBool(int nodeId, bool Value)
        {
            NativeMorphemeLibrary.MorphemeComponent_SetBool(this.GetCheckedSelf("MorphemeComponent_SetBool"), nodeId, Value);
        }

        protected float GetFloat_private(int nodeId)
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetFloat_private(this.GetCheckedSelf("MorphemeComponent_GetFloat_private"), nodeId);
        }

        public int GetInt(int nodeId)
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetInt(this.GetCheckedSelf("MorphemeComponent_GetInt"), nodeId);
        }

        public uint GetUInt(int nodeId)
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetUInt(this.GetCheckedSelf("MorphemeComponent_GetUInt"), nodeId);
        }

        public bool GetBool(int nodeId)
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetBool(this.GetCheckedSelf("MorphemeComponent_GetBool"), nodeId);
        }

        /// <summary>
        /// Returns the number of events now in the native list. UpdateEvents reads entries 0 to
        /// count-1 with the getters below and then calls ClearEventList.
        /// </summary>
        public int FillEventList()
        {
            return NativeMorphemeLibrary.MorphemeComponent_FillEventList(this.GetCheckedSelf("MorphemeComponent_FillEventList"));
        }

        public int GetEventTrackId(int index)
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetEventTrackId(this.GetCheckedSelf("MorphemeComponent_GetEventTrackId"), index);
        }

        public int GetEventNameId(int index)
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetEventNameId(this.GetCheckedSelf("MorphemeComponent_GetEventNameId"), index);
        }

        public float GetEventValue(int index)
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetEventValue(this.GetCheckedSelf("MorphemeComponent_GetEventValue"), index);
        }

        public float GetEventBlendWeight(int index)
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetEventBlendWeight(this.GetCheckedSelf("MorphemeComponent_GetEventBlendWeight"), index);
        }

        /// <summary>
        /// Separates discrete events, which UpdateEvents raises as OnDiscreteEvent, from duration
        /// events, which only mark their track as active.
        /// </summary>
        public bool IsEventDiscrete(int index)
        {
            return NativeMorphemeLibrary.MorphemeComponent_IsEventDiscrete(this.GetCheckedSelf("MorphemeComponent_IsEventDiscrete"), index);
        }

        public string GetEventTrackName(int id)
        {
            return Marshal.PtrToStringAnsi(NativeMorphemeLibrary.MorphemeComponent_GetEventTrackName(this.GetCheckedSelf("MorphemeComponent_GetEventTrackName"), id));
        }

        protected string GetEventName_private(int id)
        {
            return Marshal.PtrToStringAnsi(NativeMorphemeLibrary.MorphemeComponent_GetEventName_private(this.GetCheckedSelf("MorphemeComponent_GetEventName_private"), id));
        }

        public void ClearEventList()
        {
            NativeMorphemeLibrary.MorphemeComponent_ClearEventList(this.GetCheckedSelf("MorphemeComponent_ClearEventList"));
        }

        /// <summary>
        /// UpdateBroadcastedMessages sizes its buffer from this count and passes that same size to
        /// GetBroadcastedMessageIDs.
        /// </summary>
        public int GetBroadcastedMessageCount()
        {
            return NativeMorphemeLibrary.MorphemeComponent_GetBroadcastedMessageCount(this.GetCheckedSelf("MorphemeComponent_GetBroadcastedMessageCount"));
        }

        public void GetBroadcastedMessageIDs(IntPtr messageIds, int size)
        {
            NativeMorphemeLibrary.MorphemeComponent_GetBroadcastedMessageIDs(this.GetCheckedSelf("MorphemeComponent_GetBroadcastedMessageIDs"), messageIds, size);
        }

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_Destruct", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_Destruct(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_Construct", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MorphemeComponent_Construct(IntPtr morphemeSystem);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetActive", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetActive(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool active);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_Terminate", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_Terminate(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_CreateMorphemeCharacter_private", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MorphemeComponent_CreateMorphemeCharacter_private(IntPtr self, IntPtr characterDef, string rigName, float px, float py, float pz, float qx, float qy, float qz, float qw, float scale);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetMorphemeThreadId", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetMorphemeThreadId(IntPtr self, int idx);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_UpdateNetworkPreCharacterControllerThreaded", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_UpdateNetworkPreCharacterControllerThreaded(IntPtr self, float deltaTime);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_UpdateNetworkCharacterControllerNotSafe", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_UpdateNetworkCharacterControllerNotSafe(IntPtr self, float deltaTime);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_UpdateNetworkPostCharacterControllerThreaded", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_UpdateNetworkPostCharacterControllerThreaded(IntPtr self, float deltaTime);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_UpdateNetworkFinishNotSafe", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_UpdateNetworkFinishNotSafe(IntPtr self, float deltaTime);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_UpdateNetwork", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_UpdateNetwork(IntPtr self, float deltaTime);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_PostUpdateNetwork", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_PostUpdateNetwork(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetLocalBonePos_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_GetLocalBonePos_private(IntPtr self, int id, IntPtr pos);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetLocalBoneScale_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_GetLocalBoneScale_private(IntPtr self, int id, IntPtr scale);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetLocalBoneQuat_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_GetLocalBoneQuat_private(IntPtr self, int id, IntPtr q);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetLocalBonesPos_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_GetLocalBonesPos_private(IntPtr self, int bonesCount, IntPtr pos);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetLocalBonesScale_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_GetLocalBonesScale_private(IntPtr self, int bonesCount, IntPtr scale);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetLocalBonesQuat_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_GetLocalBonesQuat_private(IntPtr self, int bonesCount, IntPtr q);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetWorldPhysicControllerPos_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_GetWorldPhysicControllerPos_private(IntPtr self, IntPtr pos);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetWorldPhysicControllerQuat_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_GetWorldPhysicControllerQuat_private(IntPtr self, IntPtr q);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetWorldPhysicControllerQuat_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetWorldPhysicControllerQuat_private(IntPtr self, IntPtr quat);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetWorldPhysicControllerPos_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetWorldPhysicControllerPos_private(IntPtr self, IntPtr pos);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetWorldVisualPos_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_GetWorldVisualPos_private(IntPtr self, IntPtr pos);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetWorldVisualPos_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetWorldVisualPos_private(IntPtr self, IntPtr pos);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetWorldVisualQuat_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_GetWorldVisualQuat_private(IntPtr self, IntPtr q);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetWorldVisualQuat_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetWorldVisualQuat_private(IntPtr self, IntPtr quat);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetVector3_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetVector3_private(IntPtr self, int nodeId, IntPtr Value);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetVector3_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_GetVector3_private(IntPtr self, int nodeId, IntPtr pos);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetBoneCount", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MorphemeComponent_GetBoneCount(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetBoneName", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MorphemeComponent_GetBoneName(IntPtr self, int id);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetUpdateBoneTransforms", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MorphemeComponent_GetUpdateBoneTransforms(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetUpdateBoneTransforms", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetUpdateBoneTransforms(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool update);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetUpdateTrajectory", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MorphemeComponent_GetUpdateTrajectory(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetUpdateTrajectory", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetUpdateTrajectory(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool update);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_UpdateBonesTransforms", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_UpdateBonesTransforms(IntPtr self, IntPtr worldTransforms);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetControllerGravityEnabled", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MorphemeComponent_GetControllerGravityEnabled(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetControllerGravityEnabled", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetControllerGravityEnabled(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool enabled);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetAnimationDuration", CallingConvention = CallingConvention.Cdecl)]
        private static extern float MorphemeComponent_GetAnimationDuration(IntPtr self, int nodeId);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetAnimSetName", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MorphemeComponent_GetAnimSetName(IntPtr self, int animSetIndex);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_IsInRagdoll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MorphemeComponent_IsInRagdoll(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_InitNetworkSerialization", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_InitNetworkSerialization(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_InitNetworkSerializationPacket", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_InitNetworkSerializationPacket(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetAllControlParamSerialization", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetAllControlParamSerialization(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool serialize);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetControlParamSerializationDesc", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetControlParamSerializationDesc(IntPtr self, int nodeId, [MarshalAs(UnmanagedType.U1)] bool serialize, [MarshalAs(UnmanagedType.U1)] bool quantiseFloat, float quantiseFactor, float quantiseOffset, int bitsOfPrecision);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetControlParamSerializationDescWithRange", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetControlParamSerializationDescWithRange(IntPtr self, int nodeId, [MarshalAs(UnmanagedType.U1)] bool serialize, [MarshalAs(UnmanagedType.U1)] bool quantiseFloat, float minValue, float maxValue, int bitsOfPrecision);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetSerializeMessageID", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetSerializeMessageID(IntPtr self, int messageId, [MarshalAs(UnmanagedType.U1)] bool serialize);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetNetworkSyncPacket", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetNetworkSyncPacket(IntPtr self, IntPtr data);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_CreateNetworkSyncPacket", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MorphemeComponent_CreateNetworkSyncPacket(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetNetworkSyncPacketSize", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MorphemeComponent_GetNetworkSyncPacketSize(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_ClearAllNetworkSerializationMessage", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_ClearAllNetworkSerializationMessage(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetIsNetworkSerializationEnabled", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MorphemeComponent_GetIsNetworkSerializationEnabled(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetNodeIDFromNodeName", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MorphemeComponent_GetNodeIDFromNodeName(IntPtr self, string nodeName);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetNodeIDFromTagName", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MorphemeComponent_GetNodeIDFromTagName(IntPtr self, string tagName);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetNodeIDsFromTagName_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MorphemeComponent_GetNodeIDsFromTagName_private(IntPtr self, string tagName, IntPtr nodeIDArray);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetNodeNameFromNodeID", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MorphemeComponent_GetNodeNameFromNodeID(IntPtr self, int nodeID);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetActiveNodes_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MorphemeComponent_GetActiveNodes_private(IntPtr self, IntPtr nodeIds, int maxLength);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetMessageId", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MorphemeComponent_GetMessageId(IntPtr self, string msgName);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SendMessage", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MorphemeComponent_SendMessage(IntPtr self, int msgId);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SendScalingMessage", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MorphemeComponent_SendScalingMessage(IntPtr self, int msgId, IntPtr scaleValues, int numberOfValues);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetFloat_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetFloat_private(IntPtr self, int nodeId, float Value);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetInt", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetInt(IntPtr self, int nodeId, int Value);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetUInt", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetUInt(IntPtr self, int nodeId, uint Value);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_SetBool", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_SetBool(IntPtr self, int nodeId, [MarshalAs(UnmanagedType.U1)] bool Value);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetFloat_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern float MorphemeComponent_GetFloat_private(IntPtr self, int nodeId);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetInt", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MorphemeComponent_GetInt(IntPtr self, int nodeId);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetUInt", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint MorphemeComponent_GetUInt(IntPtr self, int nodeId);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetBool", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MorphemeComponent_GetBool(IntPtr self, int nodeId);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_FillEventList", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MorphemeComponent_FillEventList(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetEventTrackId", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MorphemeComponent_GetEventTrackId(IntPtr self, int index);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetEventNameId", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MorphemeComponent_GetEventNameId(IntPtr self, int index);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetEventValue", CallingConvention = CallingConvention.Cdecl)]
        private static extern float MorphemeComponent_GetEventValue(IntPtr self, int index);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetEventBlendWeight", CallingConvention = CallingConvention.Cdecl)]
        private static extern float MorphemeComponent_GetEventBlendWeight(IntPtr self, int index);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_IsEventDiscrete", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MorphemeComponent_IsEventDiscrete(IntPtr self, int index);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetEventTrackName", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MorphemeComponent_GetEventTrackName(IntPtr self, int id);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetEventName_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MorphemeComponent_GetEventName_private(IntPtr self, int id);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_ClearEventList", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_ClearEventList(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetBroadcastedMessageCount", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MorphemeComponent_GetBroadcastedMessageCount(IntPtr self);

        [DllImport("nativemorpheme", EntryPoint = "MorphemeComponent_GetBroadcastedMessageIDs", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MorphemeComponent_GetBroadcastedMessageIDs(IntPtr self, IntPtr messageIds, int size);
    }
}
