using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Formats;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.Math;
using Ixtarex.Engine.Patterns.Command;
using Ixtarex.Engine.Patterns;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.Popups;
#if UNITY_IOS
#endif


namespace UserInterface.Controls.GenericAlert
{
	[FastAccessClass]
	public class SystemAlert : GenericAlert
	{	
		public SystemAlert(): base()
		{	
			ViewId = "ui_systemAlert";
			IsMainInstance = false;
		}
	}
}
