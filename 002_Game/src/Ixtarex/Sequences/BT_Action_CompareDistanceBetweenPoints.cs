/*
 * Conditional block that compares the distance between two blackboard positions against Value.
 * Comparator 0 means smaller or equal and 1 means greater.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
	[SequenceBlock("CompareDistanceBetweenPoints", "Behaviour Tree/Actions/Movement")]
	class BT_Action_CompareDistanceBetweenPoints : BT_ActionBlock
	{
		[BlockProperty]
		public Game.BlackBoardComponent.Keys A_Location { get; set; }

		[BlockProperty]
		public Game.BlackBoardComponent.Keys B_Location { get; set; }

		[BlockProperty]
		public float Value { get; set; }

		[BlockProperty]
		public string DISP_Comparator { get; set; }

		int comparator;
		[BlockProperty]
		public int Comparator
		{
			get
			{
				return comparator;
			}
			set
			{
				// Any value other than 0 or 1 is forced to 0, so a bad setting falls back to
				// smaller or equal.
				if (value < 0 || value > 1)
				{
					value = 0;
				}
				// The display label is refreshed only on a real change. OnChanged then runs twice,
				// once before the field is stored.
				if (comparator != value)
				{
					this.DISP_Comparator = value == 0 ? "Smaller or Equal" : "Greater";
					OnChanged();
					comparator = value;
				}
				OnChanged();
			}
		}
		
		public BT_Action_CompareDistanceBetweenPoints()
		{
			DefaultName = "CompareDistanceBetweenPoints";
			shortDescription = "COMDIST";
			Comparator = 0;
			Value = 5.0f;
		}

		private Game.BlackBoardComponent BB;

		public override void Init(IScriptContext context)
		{
			base.Init(context);
			Ixtarex.Engine.GameObject gameObject = context.GetScriptOwner().GetGameObject();
			BB = gameObject.GetComponent<Game.BlackBoardComponent>();
		}

		public override void Run(Connection input, IScriptContext context, RunResult result)
		{
			result.Set(outConnection, BehaviorTreeFlowResult.Running);
			if(BB == null)
			{
				return;
			}
			Game.BlackBoardComponent.Knowledge loc1_knw,loc2_knw;
			Vector3 loc1, loc2;
			if (BB.TryGetValue(A_Location, out loc1_knw)
				&& BB.TryGetValue(B_Location, out loc2_knw)
				&& Game.BlackBoardComponent.TryToExtractPositionFromObject(loc1_knw.obj, out loc1)
				&& Game.BlackBoardComponent.TryToExtractPositionFromObject(loc2_knw.obj, out loc2))
			{
				var dist = loc1.DistanceSq(loc2);
				// Compares squared distances, so with Value 5 a squared distance of 20 (about
				// 4.47) passes for comparator 0. A failed comparison or a missing position leaves
				// Running, never Failure.
				if(dist <= Value*Value ? (comparator == 0) : (comparator == 1))
				{
					result.FlowResult = BehaviorTreeFlowResult.Success;
				}	
				if (ShowDebug)
				{
					// The debug output gets the real distance, recovered with a square root.
					ShowDebugInfo(Ixtarex.Engine.GameMath.Sqrt(dist));
				}
			}
		}

		private void ShowDebugInfo(float dist)
		{
		}
	}
}
