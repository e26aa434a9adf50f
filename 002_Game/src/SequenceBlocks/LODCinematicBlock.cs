/*
 * Sequence block that plays a named clip on a cinematic component, choosing the high-end or
 * low-end instance name from the current LOD master level. The component is looked up by name
 * under the world root when the editor lists clips, through the script context at Init, and again
 * on Run whenever the instance input is wired. Run sets looping, starts the clip and continues
 * through out at once. If endOfClip is wired, the block listens for the component's stop event and
 * fires that output only when the same clip has finished. The outInstance result carries the input
 * instance on Run and the cinematic's game object at clip end.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Templates;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
    /*
     * SequenceBlock for running cinematics based on LOD.
     * On :
     *   - high end devices, it will run a cinematic of high resolution
	 *   - low end devices, it will run a cinematic of low resolution
     */
    [SequenceBlock("LOD Cinematic", "Action")]
    class LODCinematicBlock : ActionBlock
    {
        public event EventHandler<EventArgs> ClassNameChanged;
        /// <summary>
        /// Notifies ClassNameChanged listeners, then raises the block's general OnChanged; the
        /// setter calls this on every assignment, even with an equal value.
        /// </summary>
        protected virtual void OnClassNameChanged()
        {
            if (ClassNameChanged != null)
                ClassNameChanged(this, EventArgs.Empty);
            OnChanged();
        }

        public event EventHandler<EventArgs> InstanceNameChanged;
        protected virtual void OnInstanceNameChanged()
        {
            if (InstanceNameChanged != null)
                InstanceNameChanged(this, EventArgs.Empty);
            OnChanged();
        }

        [ChoiceAttribute("Clip_Values")]
        [BlockProperty]
        public string ClipName { get; set; } = "";

        /// <summary>
        /// The default class is CinematicComponent, stored by its full type name.
        /// </summary>
        protected ClassField className = typeof(Ixtarex.Engine.CinematicComponent).FullName;
        [BlockProperty]
        public ClassField ClassName
        {
            get
            {
                return className;
            }

            protected set
            {
                className = value;
                OnClassNameChanged();
            }
        }

        protected InstanceField highEndInstanceName = "";
        [BlockProperty]
        public InstanceField HighEndInstanceName
        {
            get
            {
                return highEndInstanceName;
            }

            protected set
            {
                highEndInstanceName = value;
                OnInstanceNameChanged();
            }
        }

        protected InstanceField lowEndInstanceName = "";
        [BlockProperty]
        public InstanceField LowEndInstanceName
        {
            get
            {
                return lowEndInstanceName;
            }

            protected set
            {
                lowEndInstanceName = value;
                OnInstanceNameChanged();
            }
        }

        InstanceField InstanceName
        {
            get
            {
                // Any non-zero MasterLevel counts as high end; only level 0 selects the low-end
                // name.
                return TagLODComponent.MasterLevel != 0? HighEndInstanceName : LowEndInstanceName;
            }
        }

        [BlockProperty]
        public bool Loop { get; set; }

		/// <summary>
		/// Context kept from Run so that Cinematic_Stop, which receives no context, can write
		/// outInstance.
		/// </summary>
		IScriptContext eventContext;

        /// <summary>
        /// Supplies the ClipName choices as name-to-name pairs. It uses the world-root name lookup,
        /// replaces the cached cinematicComponent, and two clips with the same name make
        /// ToDictionary throw.
        /// </summary>
        protected Dictionary<string, object> Clip_Values
        {
            get
            {
                cinematicComponent = GetCinematicComponent();
                if (cinematicComponent == null)
                    return new Dictionary<string, object>();
                return cinematicComponent.Cinematic.Clips.ToDictionary(x => x.Name, x => (object)x.Name);
            }
        }

        public Connection InConnection { get; private set; }
        public Connection InputInstanceConnection { get; private set; }
        public Connection OutConnection { get; private set; }
        public Connection EndOfClipConnection { get; private set; }
        public Connection OutInstanceConnection { get; private set; }

        public override string Text
        {
            get
            {
                // The caption always shows the high-end name, even when the low-end instance is
                // the one that plays.
                return string.Format("LOD Cinematic [{0}]", highEndInstanceName);
            }
        }

        protected CinematicComponent cinematicComponent;

        public LODCinematicBlock()
        {
            this.InConnection = AddInput("in");
            this.InputInstanceConnection = AddInstance("inInstance", true);

            this.OutConnection = AddOutput("out");

            this.EndOfClipConnection = AddEventOutput("endOfClip");
            this.OutInstanceConnection = AddResult("outInstance", null);
        }

        public override void Init(IScriptContext context)
        {
            base.Init(context);

            // Routes this block's EventTriggered into the context handler, which is how the
            // endOfClip output reaches the running script.
            EventTriggered += context.scriptContext_EventTriggered;

            cinematicComponent = GetCinematicComponent(context);
        }

        /*
         * Verify if the device is high end or low end.
         * If it's high end use high end cinematic, if not low end cinematic will run
          */

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Resolves again when nothing is cached or when the instance input is wired, because
            // the wired value can differ between runs.
            if (cinematicComponent == null || InputInstanceConnection.Connected)
            {
                cinematicComponent = GetCinematicComponent(context);
            }

            if (cinematicComponent != null)
            {
				eventContext = context;
                if (EndOfClipConnection.Connected)
                {
                    // Subscribes on each Run; the handler removes itself when it fires, and OnStop
                    // removes it too.
                    cinematicComponent.CinematicStop += Cinematic_Stop;
                }

                cinematicComponent.Loop = this.Loop;
                cinematicComponent.Play(ClipName);
            }

            if (OutInstanceConnection.Connected)
            {
                OutInstanceConnection.SetValue(InputInstanceConnection.GetValue(context), context);
            }

            // Success is set right after Play, without waiting for the clip to end.
            result.Set(OutConnection, BehaviorTreeFlowResult.Success);
        }

        public event EventTriggeredEventHandler EventTriggered;

        public override void OnStop(IScriptContext context)
        {
            base.OnStop(context);

            if (cinematicComponent != null)
            {
                cinematicComponent.CinematicStop -= Cinematic_Stop;
            }
        }

        void Cinematic_Stop(object sender, EventArgs e)
        {
            CinematicComponent cinematicComponent = sender as CinematicComponent;
            cinematicComponent.CinematicStop -= Cinematic_Stop;

            // Stops before the end (TimeRatio below 1) or stops while another clip is current are
            // ignored, yet the handler has already unsubscribed, so a later end of the same clip
            // no longer fires endOfClip.
            if (cinematicComponent.TimeRatio >= 1.0f && cinematicComponent.CurrentClip == ClipName)
            {
                if (OutInstanceConnection.Connected)
                {
					OutInstanceConnection.SetValue(cinematicComponent.GameObject, eventContext);
                }

                if (EventTriggered != null)
                    EventTriggered(this, new EventTriggeredEventArgs(EndOfClipConnection, null, new Dictionary<Connection, object>()));
            }
        }

        /// <summary>
        /// Has three lookup paths. With no context, it finds the instance name recursively under
        /// the world root. With a wired instance input, it uses the component on that instance and
        /// returns null if the input is null. Otherwise, it asks the script owner by instance name
        /// and ClassName. Anything that is not a CinematicComponent comes back as null.
        /// </summary>
        private CinematicComponent GetCinematicComponent(IScriptContext context = null)
        {
            object component = null;
            if (context == null)
            {
                GameObject gameObject = GameApplication.Instance.World.Root.GetChildByName(InstanceName.Value, true);
                component = gameObject?.GetComponent<CinematicComponent>();
            }
            else if (InputInstanceConnection.Connected)
            {
                object instance = InputInstanceConnection.GetValue(context);
                if (instance != null)
                {
                    component = context.GetScriptOwner().GetGameObjectComponent(instance, typeof(CinematicComponent).FullName);
                }
            }
            else
            {
                component = context.GetScriptOwner().GetGameObjectComponent(InstanceName.Value, ClassName.Value);
            }

            return component as CinematicComponent;
        }
    }
}
