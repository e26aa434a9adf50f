/*
 * Action block that asks the script owner's state machine to switch to a named state, then
 * continues through its out connection.
 */
using System;
using System.Linq;

using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	[SequenceBlock("Change state", "Action")]
	public class ChangeStateBlock : ActionBlock
	{
		public Connection StateConnection { get; private set; }

        public Connection InConnection { get; private set; }
        public Connection OutConnection { get; private set; }

		public ChangeStateBlock() : base()
		{
            StateConnection = AddParameter("state", typeof(string));

            InConnection = AddInput("in");
            OutConnection = AddOutput("out");
		}

		public override void Init ()
		{
			base.Init ();
		}

        override
            public void Run(Connection input, IScriptContext context, RunResult result)
		{
			// Without an owner or a state machine nothing changes, but flow still continues to
			// out.
			if (context.GetScriptOwner () != null && context.GetScriptOwner().GetStateMachine() != null) 
			{
				// A linked state input overrides the State property; its value must be a string or
				// null, or the cast throws.
				string state = StateConnection.Links.Any () ? (string)StateConnection.GetValue(context) : State;
				context.GetScriptOwner().GetStateMachine().ChangeState(state);
			}

            result.Set(OutConnection);
		}

		[BlockProperty]
		public string State { get; set; }
	}
}
