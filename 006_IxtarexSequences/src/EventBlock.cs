using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Starts a flow from "out" when the sender's event of EventName is raised. The sender is the
	/// component of SenderClassName that the script owner finds. With States set, the event counts
	/// only while the owner is in one of those states.
	/// </summary>
	[SequenceBlock("Event", "Event")]
	public class EventBlock : ScriptBlock
	{
		protected Type senderType;
		string eventName;

		public EventBlock()
		{
			OutConnection = AddEventOutput("out");
			StatesList = new List<string>();
		}

		public Connection OutConnection { get; private set; }

		[BlockProperty]
		public string SenderClassName { get; set; }

		[BlockProperty]
		public string SenderInstanceName { get; set; }

		[BlockProperty]
		public string EventName
		{
			get { return eventName; }
			set
			{
				eventName = value;
				Text = value;
			}
		}

		/// <summary>
		/// The states as one comma-separated text.
		/// </summary>
		[BlockProperty]
		public string States
		{
			get { return String.Join(",", StatesList); }
			set { StatesList = String.IsNullOrEmpty(value) ? new List<string>() : value.Split(',').Select(s => s.Trim()).ToList(); }
		}

		public List<string> StatesList { get; private set; }

		public event EventTriggeredEventHandler EventTriggered;

		public override void Init()
		{
			base.Init();
			senderType = SequenceReflection.Instance.GetType(SenderClassName);
		}

		public override void Init(IScriptContext context)
		{
			base.Init(context);
			EventTriggered += context.scriptContext_EventTriggered;

			object sender = ResolveSender(context);
			if (sender == null)
			{
				throw new SequenceException(this, "No sender " + SenderClassName + " for the event " + EventName);
			}
			EventInfo eventInfo = sender.GetType().GetEvent(EventName);
			if (eventInfo == null)
			{
				throw new SequenceException(this, SenderClassName + " has no event " + EventName);
			}

			// A handler of the event's own delegate type that hands its arguments to Fire.
			ParameterExpression[] parameters = eventInfo.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
			Expression body = Expression.Call(Expression.Constant(this), typeof(EventBlock).GetMethod("Fire", BindingFlags.NonPublic | BindingFlags.Instance),
				Expression.Constant(context, typeof(IScriptContext)),
				Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object)))));
			eventInfo.AddEventHandler(sender, Expression.Lambda(eventInfo.EventHandlerType, body, parameters).Compile());
		}

		protected virtual object ResolveSender(IScriptContext context)
		{
			return context.GetScriptOwner().GetGameObjectComponent(SenderInstanceName, SenderClassName);
		}

		protected void OnSenderInstanceNameChanged()
		{
			OnChanged();
		}

		void Fire(IScriptContext context, object[] arguments)
		{
			if (StatesList.Count > 0 && !StatesList.Contains(context.GetScriptOwner().State))
			{
				return;
			}
			if (EventTriggered != null)
			{
				EventTriggered(this, new EventTriggeredEventArgs(OutConnection, arguments.Length > 1 ? arguments[1] : null, new Dictionary<Connection, object>()));
			}
		}
	}
}
