/*
 * Normalises a level path into a forward-slash path without a leading "Data/" and shows the file
 * name without ".level" as the button label.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using System;

namespace UserInterface.Menus.Debug.Sandbox.Controls
{
    public class SandboxLevelItem : PlaceholderButton
    {
        public string LevelPath { get; private set; }
        public void SetLevelPath(string levelPath)
        {
            LevelPath = levelPath.Replace("\\", "/").Replace("Data/", "");
            // The label comes from the raw argument after its last forward slash, so
            // "Data/Levels/cave.level" gives LevelPath "Levels/cave.level" and Label "cave".
            Label = levelPath.Substring(levelPath.LastIndexOf("/") + 1).Replace(".level", "");
        }
    }
}
