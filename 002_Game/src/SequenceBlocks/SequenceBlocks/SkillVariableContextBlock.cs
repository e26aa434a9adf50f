/*
 * Abstract base for skill blocks that read or write named values on a
 * SkillVariableContextComponent held by the game object wired to the context input.
 */
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks.SequenceBlocks
{
	internal abstract class SkillVariableContextBlock : ActionBlock
	{
		private string variableName = "";

		[BlockProperty]
		public string VariableName
		{
			get => variableName;
			set
			{
				// OnChanged is raised only when the name actually changes.
				if (variableName != value)
				{
					variableName = value;
					OnChanged();
				}
			}
		}

		public Connection InConnection { get; private set; }
		public Connection OutConnection { get; private set; }

		public Connection ContextConnection { get; private set; }

		public SkillVariableContextBlock()
		{
			InConnection = AddInput("in");
			OutConnection = AddOutput("out");

			ContextConnection = AddInstance("context", false);
		}

		/// <summary>
		/// Throws when the context input is unwired, when its value is not a GameObject, or when
		/// that object has no SkillVariableContextComponent, so callers never receive null.
		/// </summary>
		protected SkillVariableContextComponent GetSkillVariableContext(IScriptContext context)
		{
			if (!ContextConnection.Connected)
			{
				throw new SequenceException("A SkillVariableBlock must get a context");
			}

			GameObject gameObject = ContextConnection.GetValue(context) as GameObject;
			SkillVariableContextComponent skillVariableContext = gameObject?.GetComponent<SkillVariableContextComponent>();

			if (skillVariableContext == null)
			{
				throw new SequenceException("The provided context does not contain a SkillVariableContextComponent");
			}

			return skillVariableContext;
		}
	}
}
