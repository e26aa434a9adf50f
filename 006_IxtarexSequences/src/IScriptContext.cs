using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// What runs a sequence: it owns the script and continues the flow when a block raises an
	/// event.
	/// </summary>
	public interface IScriptContext
	{
		SequenceComponent GetScriptOwner();

		void scriptContext_EventTriggered(object sender, EventTriggeredEventArgs e);
	}
}
