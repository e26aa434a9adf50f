/*
 * Carries a completed round count and an end time as two plain settable values.
 */
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Menus.ActionResult
{
    class ResultScreenParams
    {
        public int CompletedRounds { get; set; }  
        public Ixtarex.Engine.Time EndTime { get; set; } 
    }
}
