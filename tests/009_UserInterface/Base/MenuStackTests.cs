/*
 * Tests MenuStack's push and pop order, focus hand-over, visibility, layer placement, lookups by
 * type and teardown. Each menu writes its events into the shared Log, and NewStack clears that log
 * and registers every type with its display layer before any push.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Tests.UserInterface.Base
{
	public class MenuStackTests
	{
		public static readonly List<string> Log = new List<string>();

		public class MenuA : Menu
		{
			public MenuA()
			{
				Push += (s, e) => Log.Add(GetType().Name + " push " + e.Param);
				Pop += (s, e) => Log.Add(GetType().Name + " pop");
				FocusIn += (s, e) => Log.Add(GetType().Name + " in");
				FocusOut += (s, e) => Log.Add(GetType().Name + " out");
			}
		}

		public class MenuB : MenuA
		{
		}

		public class PopUpC : MenuA
		{
			public PopUpC()
			{
				// A pop-up leaves the menu below it visible.
				IsKeepingBelowVisible = true;
			}
		}

		private static (MenuStack stack, Sprite menus, Sprite popUps) NewStack()
		{
			Log.Clear();
			Stage stage = new SWFComponent(new World(), 2048, 1536).Stage;
			Sprite menus = new Sprite(), popUps = new Sprite();
			stage.AddChild(menus);
			stage.AddChild(popUps);
			var stack = new MenuStack();
			stack.RegisterMenuType(typeof(MenuA), menus);
			stack.RegisterMenuType(typeof(MenuB), menus);
			stack.RegisterMenuType(typeof(PopUpC), popUps);
			return (stack, menus, popUps);
		}

		[Fact]
		public void PushAndPopMoveTheFocusAndTheMenusInTheirLayers()
		{
			var (stack, menus, popUps) = NewStack();
			Menu a = stack.Push(typeof(MenuA), "x");
			Menu b = stack.Push(typeof(MenuB));
			// The covered menu loses focus before the new menu gets its push and focus-in; a push
			// with no parameter logs an empty one, hence the trailing space.
			Assert.Equal(new[] { "MenuA push x", "MenuA in", "MenuA out", "MenuB push ", "MenuB in" }, Log);
			Assert.Same(b, stack.Top);
			// A covered menu is hidden but stays on the stage.
			Assert.False(a.Visible);
			Assert.NotNull(a.Stage);

			Menu c = stack.Push(typeof(PopUpC));
			Assert.Same(popUps, c.Parent);
			Assert.True(b.Visible);

			Log.Clear();
			Assert.Same(c, stack.Pop());
			// Popping loses focus first, then pops, then the menu below regains focus; the pop-up
			// leaves its layer while both menus stay in theirs.
			Assert.Equal(new[] { "PopUpC out", "PopUpC pop", "MenuB in" }, Log);
			Assert.Null(c.Parent);
			Assert.Equal(0, popUps.NumChildren);
			Assert.Equal(2, menus.NumChildren);
		}

		[Fact]
		public void PopAllAboveKeepsTheTopmostMenuOfThatType()
		{
			var (stack, _, _) = NewStack();
			stack.Push(typeof(MenuA));
			Menu b = stack.Push(typeof(MenuB));
			stack.Push(typeof(MenuA));
			stack.Push(typeof(PopUpC));

			stack.PopAllAbove(typeof(MenuB));
			Assert.Same(b, stack.Top);
			Assert.True(b.Visible);
			// Indexes count from the bottom of the stack, so B, pushed second, sits at 1.
			Assert.Equal(1, stack.GetMenuIndexInStack(typeof(MenuB)));
			Assert.Same(b, stack.GetMenuByType<MenuB>());

			// The earlier PopAllAbove already removed the pop-up, so this call leaves B on top,
			// and the pop-up's type can no longer be found.
			stack.PopAllAbove(typeof(PopUpC));
			Assert.Same(b, stack.Top);
			Assert.Equal(MenuStack.INVALID_INDEX, stack.GetMenuIndexInStack(typeof(PopUpC)));
			Assert.Null(stack.GetMenuByType<PopUpC>());
		}

		[Fact]
		public void TargetMenuIsTheMenuBeingPushedOrPopped()
		{
			var (stack, _, _) = NewStack();
			Menu a = stack.Push(typeof(MenuA));
			Menu seen = null;
			// During a push, TargetMenu is the incoming menu; during a pop, it is the outgoing
			// one; afterwards it is null.
			a.FocusOut += (s, e) => seen = stack.TargetMenu;
			Menu b = stack.Push(typeof(MenuB));
			Assert.Same(b, seen);
			a.FocusIn += (s, e) => seen = stack.TargetMenu;
			stack.Pop();
			Assert.Same(b, seen);
			Assert.Null(stack.TargetMenu);
		}

		[Fact]
		public void AnUnregisteredTypeCannotBePushedAndDestroyEmptiesTheStack()
		{
			var (stack, menus, _) = NewStack();
			// The base Menu type was never registered, so pushing it throws.
			Assert.Throws<System.InvalidOperationException>(() => stack.Push(typeof(Menu)));
			stack.Push(typeof(MenuA));
			stack.Push(typeof(MenuB));
			// After Destroy the stack is empty, its menus have left their layer, and even a
			// registered type can no longer be pushed.
			stack.Destroy();
			Assert.Null(stack.Top);
			Assert.Equal(0, menus.NumChildren);
			Assert.Throws<System.InvalidOperationException>(() => stack.Push(typeof(MenuA)));
		}
	}
}
