/*
 * Defines two skill blocks that share one named slot. The commit block stores the set parameter
 * under VariableName in the context component, and the restore block reads that name back into its
 * get result. Both fail through GetSkillVariableContext when no valid context is wired, and both
 * otherwise continue through out.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks.SequenceBlocks
{
	[SequenceBlock("Commit To Context", "Skills")]
	class SkillCommitToVariableContextBlock : SkillVariableContextBlock
	{
		public Connection setConnection;

		public override string Text
		{
			get { return string.Format("Context.Commit({0})", VariableName); }
		}

		public SkillCommitToVariableContextBlock()
		{
			setConnection = AddParameter("set", typeof(object), true);
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			SkillVariableContextComponent variableContext = GetSkillVariableContext(context);

			// An unwired set input leaves the stored value untouched, but the block still
			// succeeds.
			if (setConnection.Connected)
			{
				variableContext.Set(VariableName, setConnection.GetValue(context));
			}

			result.Set(OutConnection, BehaviorTreeFlowResult.Success);
		}
	}

	[SequenceBlock("Restore From Context", "Skills")]
	class SkillRestoreFromVariableContextBlock : SkillVariableContextBlock
	{
		Connection getConnection;

		public override string Text
		{
			get { return string.Format("Context.Restore({0})", VariableName); }
		}

		public SkillRestoreFromVariableContextBlock()
		{
			getConnection = AddResult("get", null);
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			SkillVariableContextComponent variableContext = GetSkillVariableContext(context);

			// The stored value is read only when something is wired to get.
			if (getConnection.Connected)
			{
				getConnection.SetValue(variableContext.Get(VariableName), context);
			}

			result.Set(OutConnection, BehaviorTreeFlowResult.Success);
		}
	}
}
