/*
 * Callback for pop-up answers, receiving the sender and a PopUpAnswer.
 */
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Controls.GenericAlert
{
    public delegate void PopUpAnswerHandler(object sender, PopUpAnswer args);
}
