/*
 * Base for the journal tabs. On focus it shows one shared JournalNavigation set to the menu's tab
 * and routes the freemium bar's back action to OnBackPressed; on focus loss it hides the
 * navigation and clears that route.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;
using Ixtarex.Util;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Menus.ActivityJournal.Controls;
using Control = Ixtarex.Engine.UI.Controls.Control;

namespace UserInterface.Menus.ActivityJournal
{
    public abstract class JournalMenu : MenuBase, IFastAccess
    {
        public JournalTab Tab { get; set; }

        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);

            // The navigation is created and registered with Root only the first time, and every
            // later journal menu reuses that instance.
            var nav = Root.GetControl<JournalNavigation>();
            if (nav == null)
            {
                nav = new JournalNavigation();
                nav.Name = "ui_journalNavigation";
                Root.LayerNavigation.AddChild(nav);
                Root.RegisterControl(nav);
            }

            nav.CurrentTab = Tab;
            nav.Show();
            Root.GetControl<FreemiumBar>().OnBackPressed = OnBackPressed;
        }

        protected override void OnFocusOut(object sender, EventArgs e)
        {
            base.OnFocusOut(sender, e);
            Root.GetControl<JournalNavigation>().Hide();
            Root.GetControl<FreemiumBar>().OnBackPressed = null;
        }

        protected virtual void OnBackPressed()
        {
            // Returns without popping if the menu is detached or there is no root menu class;
            // otherwise every menu above the root is closed.
            if (Root == null || Stage == null || Root.RootClass == null) return;
            MenuStack.PopAllAbove(Root.RootClass);
        }
    }
}
