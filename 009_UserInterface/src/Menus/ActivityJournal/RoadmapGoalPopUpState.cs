/*
 * Two display states for the roadmap goal pop-up, Goal and Action; Goal is 0, so it is the default
 * value.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActivityJournal
{
    public enum RoadmapGoalPopUpState
    {
        Goal,
        Action,
    }
}
