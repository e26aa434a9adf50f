/*
 * Builds its debug entries by reflection over its own assembly. Every static member declared on a
 * type that is either a writable bool property or a parameterless ordinary method, and that
 * carries the Debug attribute, is grouped by the attribute's category. The categories drive the
 * tab buttons. Selecting a tab replaces the entry holder with a fresh one holding a button per
 * member, whose tap flips the property or invokes the method. MenuScale must be set before Init,
 * since positions and scales are computed there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Debug.Controls;

namespace UserInterface.Menus.Debug
{
	/// <summary>
	/// The developers' debug screen that DHDebugMenu extends: it is laid out at MenuScale and opens
	/// on Category, the group of debug options shown first. A tab per category of the program's
	/// members tagged [Debug]; the selected category's switches (a static bool, tapped to flip it) and
	/// actions (a static method without parameters, tapped to run it); the close button closes.
	/// </summary>
	public class DebugMenu : MenuBase
	{
		public float MenuScale { get; set; } = 1f;

		public string Category { get; set; }

		private List<IGrouping<string, MemberInfo>> _categories;
		private ScrollableListBase list_categories;
		private CheatButtonHolder mc_entries;
		private SimpleButton btn_close;

		public DebugMenu()
		{
			Name = "menu_debug";
			ShowFreemiumBar = false;
		}

		protected override void Init()
		{
			base.Init();
			// The scan runs in Init over every type, so a newly tagged member appears without
			// being listed anywhere else.
			_categories = typeof(DebugMenu).Assembly.GetTypes()
				.SelectMany(type => type.GetMembers(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(member => (member is PropertyInfo property && property.PropertyType == typeof(bool) && property.CanWrite)
					|| (member is MethodInfo method && !method.IsSpecialName && method.GetParameters().Length == 0))
				.SelectMany(member => member.GetCustomAttributes<DebugAttribute>().Select(attribute => (category: attribute.Category ?? "", member)))
				.GroupBy(entry => entry.category, entry => entry.member)
				.OrderBy(group => group.Key)
				.ToList();

			Rectangle listRect = new Rectangle(0f, 0f, 1952f, 144f);
			list_categories = new ScrollableListBase(ListStrategies.HORIZONTAL, typeof(CommonTabButton), listRect, listRect, 0.6f, 1, 0f, 0f);
			list_categories.Name = "list_categories";
			list_categories.X = 40f * MenuScale;
			list_categories.Y = 90f * MenuScale;
			list_categories.ScaleX = list_categories.ScaleY = MenuScale;
			list_categories.AddMask();
			AddChild(list_categories);

			btn_close = new SimpleButton(commonButton.button_close);
			btn_close.Name = "btn_close";
			btn_close.X = 2000f * MenuScale;
			btn_close.Y = 90f * MenuScale;
			AddChild(btn_close);
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_categories.ItemData += CategoriesItemDataHandler;
			list_categories.ItemSelect += CategoriesItemSelectHandler;
			btn_close.TouchEnd += CloseTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_categories.ItemData -= CategoriesItemDataHandler;
			list_categories.ItemSelect -= CategoriesItemSelectHandler;
			btn_close.TouchEnd -= CloseTouchEndHandler;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			if (!IsDataUpToDate)
			{
				IsDataUpToDate = true;
				list_categories.ItemCount = _categories.Count;
				// Opens on the tab whose key matches Category. FindIndex gives -1 when none
				// matches, and Math.Max turns that into the first tab.
				list_categories.SelectedIndex = Math.Max(0, _categories.FindIndex(group => group.Key == Category));
			}
		}

		private void CategoriesItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			CommonTabButton button = e.DisplayItem as CommonTabButton;
			button.Label = _categories[e.ItemIndex].Key;
			button.IsSelected = list_categories.SelectedIndex == e.ItemIndex;
		}

		private void CategoriesItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			// Category follows the selection, so it always names the category on screen.
			Category = _categories[e.ItemIndex].Key;
			if (mc_entries != null)
			{
				// The old holder is only detached; a new one is built on every selection, so each
				// button's label reads the property's current value.
				RemoveChild(mc_entries);
			}
			mc_entries = new CheatButtonHolder { Name = "mc_entries", X = 40f * MenuScale, Y = 260f * MenuScale };
			mc_entries.ScaleX = mc_entries.ScaleY = MenuScale;
			foreach (MemberInfo member in _categories[e.ItemIndex])
			{
				SimpleButton button = mc_entries.CreateItem(commonButton.btn_large, "btn_" + member.Name, EntryLabel(member));
				// The lambda captures this iteration's button and member; C# gives each foreach
				// iteration its own variable, so each button acts on its own member.
				button.TouchEnd += (s, touch) => EntryTouchEndHandler(button, member);
			}
			AddChild(mc_entries);
		}

		private static string EntryLabel(MemberInfo member)
		{
			// A switch's label carries its current value, so a property Foo holding true reads
			// "Foo: True"; an action shows its name alone.
			return member is PropertyInfo property ? member.Name + ": " + property.GetValue(null) : member.Name;
		}

		private void EntryTouchEndHandler(SimpleButton button, MemberInfo member)
		{
			if (member is PropertyInfo property)
			{
				// Reads, negates and writes the static bool, with a null target because the member
				// is static, then relabels the button so the shown value matches.
				property.SetValue(null, !(bool)property.GetValue(null));
				button.Textfield.Text = EntryLabel(member);
			}
			else
			{
				((MethodInfo)member).Invoke(null, null);
			}
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}

		// The fast field access by token: this menu has no field of its own to reach, so a token
		// that reaches it is unknown.
		protected static int __ne3d4c169e652bd281002979e(FastTokenKey fastTokenKey, int level)
		{
			throw new KeyNotFoundException(fastTokenKey.MemberName);
		}

		protected void __n93c51a8a61f0a7dde6eca4fe(int token, int level, object value)
		{
			throw new FastAccessException(token);
		}

		protected object __n7e112281d370f3d69a0cd4d1(int token, int level)
		{
			throw new FastAccessException(token);
		}
	}
}
