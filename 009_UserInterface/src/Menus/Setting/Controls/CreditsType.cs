/*
 * Kinds of credits entry, from title to name; Count is 4.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Managers;

namespace UserInterface.Menus.Setting.Controls
{
    public enum CreditsType
    {
        Title = 0,
        Category,
        SubCategory,
        Name,
        Count
    }
}
