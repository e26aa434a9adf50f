// Stand-in for the engine runtime's SequenceComponent: the component that loads its object's
// sequence file when it starts, owns the script, keeps the state of a state machine and runs the
// flow from each block output that fires, block after block.
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public class SequenceComponent : Component, IScriptContext
	{
		public virtual string SequencePath { get; set; }

		public Sequence Sequence { get; private set; }

		public string State { get; private set; }

		public event EventHandler SequenceStart;
		public event EventHandler PostEnterState;
		public event EventHandler UpdateState;

		/// <summary>
		/// Loads SequencePath (a state machine file is turned into a sequence) and starts it.
		/// </summary>
		public override void OnStart()
		{
			base.OnStart();
			if (!String.IsNullOrEmpty(SequencePath))
			{
				Sequence = SequenceLoader.FromFile(SequencePath, this, false, convertStateMachineToSequence: true);
				SequenceStart?.Invoke(this, EventArgs.Empty);
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			UpdateState?.Invoke(this, EventArgs.Empty);
		}

		public SequenceComponent GetScriptOwner()
		{
			return this;
		}

		public SequenceComponent GetStateMachine()
		{
			return this;
		}

		public void ChangeState(string state)
		{
			State = state;
			PostEnterState?.Invoke(this, EventArgs.Empty);
		}

		public GameObject GetGameObject()
		{
			return GameObject;
		}

		/// <summary>
		/// The component of the class named on the given object, on the child of that name, or on
		/// this component's own object.
		/// </summary>
		public object GetGameObjectComponent(object instance, string className)
		{
			Type type = MoreReflection.GetType(className);
			if (type == null)
			{
				return null;
			}
			GameObject gameObject = instance as GameObject ?? (instance is string && (string)instance != "" ? GameObject?.GetChildByName((string)instance) : GameObject);
			if (gameObject == GameObject && type.IsInstanceOfType(this))
			{
				return this;
			}
			return gameObject?.Components.FirstOrDefault(c => type.IsInstanceOfType(c));
		}

		public void GameLog(string text)
		{
			Console.WriteLine(text);
		}

		public void scriptContext_EventTriggered(object sender, EventTriggeredEventArgs e)
		{
			foreach (KeyValuePair<Ixtarex.Sequences.Connection, object> value in e.Values)
			{
				value.Key.SetValue(value.Value, this);
			}
			RunFrom(e.Connection);
		}

		/// <summary>
		/// Runs each action block linked from the output, and goes on from the output each run
		/// names, until a run ends the flow.
		/// </summary>
		void RunFrom(Ixtarex.Sequences.Connection output)
		{
			foreach (Link link in output.LinksList.Where(l => l.Source == output).ToList())
			{
				ActionBlock block = link.Target.Block as ActionBlock;
				if (block == null)
				{
					continue;
				}
				RunResult result = new RunResult();
				block.Run(link.Target, this, result);
				if (result.NextConnection != null && !result.Terminated)
				{
					RunFrom(result.NextConnection);
				}
			}
		}
	}
}
