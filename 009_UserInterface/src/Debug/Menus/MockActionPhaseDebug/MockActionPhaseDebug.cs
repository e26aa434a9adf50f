/*
 * Reuses MockActionPhase and changes only the win handler, which pops the current menu from
 * MenuStack and then pushes VictoryBoss with a null argument.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Menus.MockActionPhase;
using UserInterface.Menus.MockActionPhase.MockActionPhaseVO;

namespace UserInterface.Debug.Menus.MockActionPhaseDebug
{
    #region Using Directives

    #endregion

    internal class MockActionPhaseDebug : UserInterface.Menus.MockActionPhase.MockActionPhase
    {

        protected override void WinTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            MenuStack.Pop();
            MenuStack.Push(typeof (TeamSelectionBoss.VictoryBoss), null);
        }
    }
}
