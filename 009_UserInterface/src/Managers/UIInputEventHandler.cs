/*
 * Input callback carrying the sender, an input source id and a float value.
 */
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Managers
{
    public delegate void UIInputEventHandler(object sender, int inputSrc, float value);
}
