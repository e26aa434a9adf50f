/*
 * Contract for a tween on a DisplayObject target, with Update and Kill operations plus a
 * completion flag, a tag number, a cancellation token and a repeat count.
 */
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Utilities
{
    public interface ITween
    {
        bool IsComplete { get; set; }
        int TagNum { get; set; }
        object CancellationToken { get; set; }
        int Repeat { get; set; }
        DisplayObject Target { get; set; }

        void Update();
        void Kill();
    }
}
