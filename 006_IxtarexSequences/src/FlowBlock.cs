/*
 * Base for blocks that combine behaviour-tree results. Both result hooks return Undefined unless
 * overridden, Run still terminates by default as inherited from ActionBlock, and changing
 * Description raises OnChanged.
 */
namespace Ixtarex.Sequences
{
	public abstract class FlowBlock : ActionBlock
	{
		public virtual BehaviorTreeFlowResult ProcessResult(BehaviorTreeFlowResult flowResult, IScriptContext context)
		{
			return BehaviorTreeFlowResult.Undefined;
		}

        public virtual BehaviorTreeFlowResult DefaultResult(IScriptContext context)
        {
            return BehaviorTreeFlowResult.Undefined;
        }

		public FlowBlock()
            : base()
		{
		}

		public override void Init ()
		{
			base.Init ();
		}

        string description;

		[BlockProperty]
        public string Description
        {
            get { return description; } 
            set { 
                this.description = value;

                this.OnChanged();
            }
        }
	}
}
