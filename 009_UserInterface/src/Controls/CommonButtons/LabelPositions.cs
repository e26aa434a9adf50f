/*
 * Label placement for common buttons: top, bottom or left, implicitly 0 to 2.
 */
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;

namespace UserInterface.Controls.CommonButtons 
{
    public enum LabelPositions // : int (default)
    {
        Top,
        Bottom,
        Left,
    }
}
