/*
 * Skeleton menu whose constructor only sets a title string id; every lifecycle and focus override
 * simply calls the base, so all behaviour comes from MenuBase until code is added.
 */
using Ixtarex.Aspects;
using System;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.TBD
{
	// This is a template for creating a menu.
	[CustomAPI()]
	public class MenuTemplate : MenuBase, IFastAccess
	{
		public MenuTemplate() : base()
		{
			TitleStrId = "MenuTemplate";
		}
		
		protected override void Init()
		{
			base.Init();
		}
		
		protected override void Destroy()
		{
			base.Destroy();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
		}
		
		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
		}
		
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
		}
	}
}
