/*
 * Keeps a list of behaviour-tree roots and updates each one on every component update. Registering
 * a root twice has no effect, and stopping the component empties the list.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	class AIRootManagerComponent : Component
	{
		public override void OnUpdate()
		{
			base.OnUpdate();

			foreach (var aiRoot in aiRoots)
			{
				aiRoot.UpdateAI();
			}
		}
		
		public override void OnStop()
		{
			base.OnStop();
			aiRoots.Clear();
		}
		
		public void RegisterAI(BT_Root aiRoot)
		{
			if (!aiRoots.Contains(aiRoot))
			{
				aiRoots.Add(aiRoot);	
			}
		}

		public void UnRegisterAI(BT_Root aiRoot)
		{
			aiRoots.Remove(aiRoot);
		}
		
		
		/// <summary>
		/// Calls to these hooks are compiled away unless AI_PROFILING is defined, so their
		/// arguments are not evaluated either.
		/// </summary>
		[System.Diagnostics.Conditional("AI_PROFILING")]
		public static void PushAIEvent([System.Runtime.CompilerServices.CallerMemberName] string eventName = null) 
		{
			
		}

		[System.Diagnostics.Conditional("AI_PROFILING")]
		public static void PopAIEvent()
		{
			
		}
		
		private List<BT_Root> aiRoots = new List<BT_Root>();
	}
}
