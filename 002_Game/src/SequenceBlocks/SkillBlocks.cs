using System;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Reflection;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks
{
	// sequence block that allows us to call a certain method in a skill component
	[SequenceBlockAttribute("Buff", "Skills")]
	internal class SkillBuffMethodBlock : SkillMethodBlock
	{
		public SkillBuffMethodBlock()
		{
			this.ClassName = typeof(SkillBuffComponent).FullName;
		}
	}

	[SequenceBlockAttribute("Cooldown Modifier", "Skills")]
	internal class SkillCooldownModifierMethodBlock : SkillMethodBlock
	{
		public SkillCooldownModifierMethodBlock()
		{
			this.ClassName = typeof(SkillCooldownModifierComponent).FullName;
		}
	}

	[SequenceBlockAttribute("Damage", "Skills")]
	internal class SkillDamageMethodBlock : SkillMethodBlock
	{
		public SkillDamageMethodBlock()
		{
			this.ClassName = typeof(SkillDamageComponent).FullName;
		}

	}

	[SequenceBlockAttribute("Skill Event", "Skills")]
	internal class SkillEventBlock : EventBlock
	{
        private string componentInstanceName;

        [BlockProperty]
        public string ComponentInstanceName
        {
            get { return componentInstanceName; }
            set
            {
                if (componentInstanceName != value)
                {
                    componentInstanceName = value;
                    OnSenderInstanceNameChanged();
                }
            }
        }

		protected InstanceField SenderInstanceName { get; set; }
        
        // since the class that fires events is not the SequenceBlock itself, we need to override the
		// ResolveSender method to get the event source object from the skill component
		protected override object ResolveSender(IScriptContext context)
		{
            // The sender is looked up on each resolve and is not cached.
            GameObject robot = context.GetScriptOwner().GetGameObject();
            
            // But if the component name is set, get it
            object o = string.IsNullOrEmpty(this.ComponentInstanceName)
                ? null
                : robot.Components.FirstOrDefault(x => x.Name == this.ComponentInstanceName);

            // We found the correct component instance - return it.
            if (o != null && this.senderType.IsAssignableFrom(o.GetType()))
            {
                return o;
            }

            // Return the robot root itself
            return robot;
        }
	}

	[SequenceBlockAttribute("Heal", "Skills")]
	internal class SkillHealMethodBlock : SkillMethodBlock
	{
		public SkillHealMethodBlock()
		{
			this.ClassName = typeof(SkillHealComponent).FullName;
		}
	}

    /// Generics methods block, can call any skill component methods
    /// and can find instance by skill component type or use the instance connection input

    [SequenceBlockAttribute("Skill Method", "Skills")]
    internal class SkillMethodBlock : MethodBlock
    {
		private string componentInstanceName;
		private object cachedInstance;

        /// <summary>
        /// Off by default, so the block searches the script owner for the component unless the
        /// editor turns this on.
        /// </summary>
        public SkillMethodBlock()
        {
            useInstanceConnection = false;
        }

        /// <summary>
        /// Returns true only when an instance was found; a failed lookup leaves this.instance null
        /// on the connection path.
        /// </summary>
        protected override bool ResolveInstance(IScriptContext context)
        {
            // Default behavior: If the instance connection is connected, use the instance connection
            if (this.InstanceConnection.Connected && useInstanceConnection)
            {
                this.instance = null;
                var robot = this.InstanceConnection.GetValue(context);

                if (robot != null)
                {
                    // Is it a skill component?
                    if (this.classType.IsAssignableFrom(robot.GetType()))
                    {
                        this.instance = robot;
                    }
                    // Else, is it a GameObject?
                    else if (robot is GameObject)
                    {
                        // So we got the field a GameObject.
                        // Now, find the first component of the right type on this GameObject.
                        // Or, if the instance name is set, find the component with correct name

                        var r = robot as GameObject;
                        // With no name, the first component of classType is taken; with a name,
                        // the match must also be of classType.
                        object o = string.IsNullOrEmpty(this.ComponentInstanceName)
                            ? r.GetComponent(this.classType)
                            : r.Components.FirstOrDefault(x => x.Name == this.ComponentInstanceName);

                        if (o != null && this.classType.IsAssignableFrom(o.GetType()))
                        {
                            this.instance = o;
                        }
                    }
                }
            }
            else
            {
                // Alternative behavior: If the instance connection is not connected, search for the component on this
                // GameObject and use that if found. Note that we cache the result for performance purposes

                if (cachedInstance == null)
                {
                    var robot = context.GetScriptOwner().GetGameObject();

                    // Or, if the instance name is set, find the component with correct name
                    object o = string.IsNullOrEmpty(this.ComponentInstanceName)
                        ? robot.GetComponent(this.classType)
                        : robot.Components.FirstOrDefault(x => x.Name == this.ComponentInstanceName);

                    if (o != null && this.classType.IsAssignableFrom(o.GetType()))
                    {
                        cachedInstance = o;
                    }
                }

                this.instance = cachedInstance;
            }
            return this.instance != null;
        }
		
		public override string Text
		{
			get
			{
				// Shows as "Name.Method()", or ".Method()" when no instance name is set.
				return this.ComponentInstanceName + "." + this.MethodName.Value + "()";
			}
		}


		[BlockProperty]
		public string ComponentInstanceName
		{
			get { return componentInstanceName; }
			set
			{
				if (componentInstanceName != value)
				{
					componentInstanceName = value;
					OnInstanceNameChanged();
				}
			}
		}
		[BlockProperty]
		public bool UseInstanceConnection
		{
			get { return useInstanceConnection; }
			set
			{
				useInstanceConnection = value;
				OnChanged();
			}
		}

		protected InstanceField InstanceName { get; set; }
    }

    [SequenceBlockAttribute("Movement", "Skills")]
	internal class SkillMovementMethodBlock : SkillMethodBlock
	{
		public SkillMovementMethodBlock()
		{
			this.ClassName = typeof(SkillMovementComponent).FullName;
		}
	}

	[SequenceBlockAttribute("Projectile Launcher", "Skills")]
	internal class SkillProjectileLauncherMethodBlock : SkillMethodBlock
	{
		public SkillProjectileLauncherMethodBlock()
		{
			this.ClassName = typeof(SkillProjectileLauncherComponent).FullName;
		}

	}

	[SequenceBlockAttribute("Random", "Skills")]
	internal class SkillRandomMethodBlock : SkillMethodBlock
	{

		public SkillRandomMethodBlock()
		{
			this.ClassName = typeof(SkillRandomComponent).FullName;
            // Fixed to the probability check, so this block needs only the class and method
            // preset.
            base.MethodName = nameof(SkillRandomComponent.MakeProbabilityCheck);
		}
	}

	[SequenceBlockAttribute("Random Position", "Skills")]
	internal class SkillRandomPositionMethodBlock : SkillMethodBlock
	{

		public SkillRandomPositionMethodBlock()
		{
			this.ClassName = typeof(SkillRandomPositionComponent).FullName;
		}
	}

	[SequenceBlockAttribute("Random Position Rect", "Skills")]
	internal class SkillRandomPositionRectMethodBlock : SkillMethodBlock
	{

		public SkillRandomPositionRectMethodBlock()
		{
			this.ClassName = typeof(SkillRandomPositionRectangleComponent).FullName;
		}
	}

	[SequenceBlockAttribute("Scale Override", "Skills")]
	internal class SkillScaleOverrideMethodBlock : SkillMethodBlock
	{
		public SkillScaleOverrideMethodBlock()
		{
			this.ClassName = typeof(SkillScaleOverrideComponent).FullName;
		}
	}

	[SequenceBlockAttribute("Skill Set Property", "Skills")]
	internal class SkillSetPropertyBlock : SetPropertyBlock
	{
		private string componentInstanceName;
		private System.Type classType;

		public override string Text
		{
			get
			{
				return this.ComponentInstanceName + "." + this.PropertyName.Value + " [set]";
			}
		}

		[BlockProperty]
		public string ComponentInstanceName
		{
			get { return componentInstanceName; }
			set
			{
				if (componentInstanceName != value)
				{
					componentInstanceName = value;
					OnInstanceNameChanged();
				}
			}
		}

		protected InstanceField InstanceName { get; set; }

		/// <summary>
		/// classType stays null when no class name is set; ResolveProperty then throws on
		/// IsAssignableFrom.
		/// </summary>
		public override void Init()
		{
			base.Init();

			this.classType = null;
			if (string.IsNullOrEmpty(this.ClassName.Value))
			{
				return;
			}
			this.classType = SequenceReflection.Instance.GetType(this.ClassName.Value);
		}
		protected override void ResolveProperty(IScriptContext context, bool throwException = true)
		{
			this.obj = null;

			if (this.InstanceConnection.Connected)
			{
				var robot = this.InstanceConnection.GetValue(context);
				if (robot != null)
				{
					// Is it a skill component?
					if (this.classType.IsAssignableFrom(robot.GetType()))
					{
						this.obj = robot;
					}
					// Else, is it a GameObject?
					else if (robot is GameObject)
					{
						// So we got the field a GameObject.
						// If the instance name is set, find the component with correct name
						var gameObject = robot as GameObject;
						// Unlike SkillMethodBlock there is no by-type fallback: a GameObject input
						// only resolves with a component name set.
						object o = string.IsNullOrEmpty(this.ComponentInstanceName)
							? null
							: gameObject.Components.FirstOrDefault(x => x.Name == this.ComponentInstanceName);

						if (o != null && this.classType.IsAssignableFrom(o.GetType()))
						{
							this.obj = o;
						}
					}
				}
			}
			else
			{
				// Alternative behavior: If the instance connection is not connected, search for the component on this
				// GameObject and use that if found
				var robot = context.GetScriptOwner().GetGameObject();
				// If the instance name is set, find the component with correct name
				object o = string.IsNullOrEmpty(this.ComponentInstanceName)
					? null
					: robot.Components.FirstOrDefault(x => x.Name == this.ComponentInstanceName);

				if (o != null && this.classType.IsAssignableFrom(o.GetType()))
				{
					this.obj = o;
				}
			}

			// obj is cleared first, so a failed lookup leaves it null.
			if (this.obj != null)
			{
				this.property = MoreReflection.GetFieldOrProperty(obj.GetType(), this.PropertyName.Value, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
				if (throwException && this.property == null)
				{
					throw new SequenceException(
						$"Property {this.ClassName.Value}.{this.PropertyName.Value}, instance \"{this.ComponentInstanceName}\", does not exist");
				}
			}
			else if (throwException)
			{
				throw new SequenceException($"Object {this.ClassName.Value}, instance \"{this.ComponentInstanceName}\", does not exist");
			}
		}

	}

	[SequenceBlockAttribute("Sequential VFX", "Skills")]
	internal class SkillSequentialVFXMethodBlock : SkillMethodBlock
	{
		
		public SkillSequentialVFXMethodBlock()
		{
			this.ClassName = typeof(SkillSequentialVFXComponent).FullName;
            // Targets the instance connection input by default rather than the owner's own
            // component.
            this.UseInstanceConnection = true;
		}

	}

	// sequence block that allows us to call a certain method in a skill component
	[SequenceBlockAttribute("Shield", "Skills")]
	internal class SkillShieldMethodBlock : SkillMethodBlock
	{
		public SkillShieldMethodBlock()
		{
			this.ClassName = typeof(SkillShieldComponent).FullName;
		}
	}

	[SequenceBlockAttribute("Target List", "Skills")]
	internal class SkillTargetListMethodBlock : SkillMethodBlock
	{
		public SkillTargetListMethodBlock()
		{
			this.ClassName = typeof(SkillTargetListComponent).FullName;
		}

	}

	[SequenceBlockAttribute("Timer", "Skills")]
	internal class SkillTimerMethodBlock : SkillMethodBlock
	{
		public SkillTimerMethodBlock()
		{
			this.ClassName = typeof(SkillTimerComponent).FullName;
		}

	}

	[SequenceBlockAttribute("Time Warp", "Skills")]
	internal class SkillTimeWarpMethodBlock : SkillMethodBlock
	{

		public SkillTimeWarpMethodBlock()
		{
			this.ClassName = typeof(SkillTimeWarpComponent).FullName;
		}
	}

    /// <summary>
    /// Waits on the skill's timer instead of blocking, and fires "out" later as an event.
    /// </summary>
    [SequenceBlockAttribute("Simple Wait", "Skills/Waits")]
	internal class SkillWaitBlock : ActionBlock
	{
		private SkillComponent skill;

		private SequenceProperty<float> timeProperty;
        
        [BlockProperty]
        public bool SkillEndShouldInterrupt { get; set; } = true;

		public SkillWaitBlock()
		{
			InConnection = AddInput("in");
			OutConnection = AddEventOutput("out");
			timeProperty = AddProperty<float>("time", true, true);
			base.Text = "Skill Wait";
		}

		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }

		public override void Init(IScriptContext context)
		{
			base.Init(context);
            // Throws a NullReferenceException rather than the SequenceException when the owner is
            // not a GameObject.
            skill = context.GetScriptOwner().GetGameObject().GetComponent<SkillComponent>();
			if (skill == null)
			{
				throw new SequenceException("A SkillWaitBlock must only by used in a Skill sequence.");
			}
			// The block's event goes to the script context so the delayed "out" reaches the
			// running sequence.
			EventTriggered += new EventTriggeredEventHandler(context.scriptContext_EventTriggered);
		}

        public event EventTriggeredEventHandler EventTriggered;
		public override void Run(Connection input, IScriptContext context, RunResult result)
		{

			skill.AddDelay(Time.FromSeconds(timeProperty.Evaluate(context)), SkillEndShouldInterrupt, () => 
            {
                if (EventTriggered != null)
                    EventTriggered(this, new EventTriggeredEventArgs(OutConnection, null, new Dictionary<Connection, object>()));
            });

			// The flow stops here with no output; execution resumes only when the delay callback
			// fires.
			result.Set(null, BehaviorTreeFlowResult.Succeeded, true);
		}
	}

	[SequenceBlockAttribute("Zone Manager", "Skills")]
	internal class SkillZoneManagerMethodBlock : SkillMethodBlock
	{
		public SkillZoneManagerMethodBlock()
		{
			this.ClassName = typeof(SkillZoneManagerComponent).FullName;
		}

	}
}
