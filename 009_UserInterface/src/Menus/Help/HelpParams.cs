/*
 * Carries which help group to open and the starting page, which is zero unless the caller gives
 * one.
 */
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Menus.Help
{
    public class HelpParams : MenuEventArgs
    {
        public HelpGroups Group { get; set; }
        public int Page { get; set; }

        public HelpParams(HelpGroups group, int page = 0): base(null)
        {
            this.Group = group;
            this.Page = page;
        }
    }
}
