/*
 * A tween callback signature that takes the tween and a parameter, plus a choice of X or Y scale
 * axis.
 */
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Utilities
{
    public delegate void TweenDelegate(ITween tween, object param);

    public enum ScaleAxis
    {
        ScaleX = 0,
        ScaleY = 1,
    };
}
