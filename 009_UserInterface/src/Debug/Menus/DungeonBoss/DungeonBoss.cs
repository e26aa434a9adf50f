/*
 * Declares an empty debug menu that takes all of its behaviour from MenuBase, since its
 * constructor only holds empty regions and sets nothing.
 */
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Debug.Menus.DungeonBoss
{
	#region Using Directives
	
	#endregion
	
	internal class DungeonBoss : MenuBase
    {
		#region Constructors

        public DungeonBoss()
		{
			#region Argument Validation
			
			#endregion
			
			#region Set Fields
			
			#endregion
			
			#region Epilogue
			
			#endregion
		}
		
		#endregion 
	}
}
