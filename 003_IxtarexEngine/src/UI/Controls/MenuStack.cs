using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// The menus' stack. Each menu type is registered with the layer (a container) it is shown in.
	/// Pushing a type creates the menu, adds it to its layer, takes the focus from the old top and
	/// gives it to the new one; popping does the reverse and removes the menu. A menu under the top
	/// is hidden unless the top keeps the one below it visible.
	/// </summary>
	public class MenuStack
	{
		public const int INVALID_INDEX = -1;
		public const int INVALID = INVALID_INDEX;

		private readonly Dictionary<Type, DisplayObjectContainer> _layers = new Dictionary<Type, DisplayObjectContainer>();
		private readonly List<Menu> _stack = new List<Menu>();

		/// <summary>The menu being pushed or popped, while the stack raises its events.</summary>
		public Menu TargetMenu { get; private set; }

		public Menu Top => _stack.Count > 0 ? _stack[_stack.Count - 1] : null;

		public int Count => _stack.Count;

		public void RegisterMenuType(Type menuType, DisplayObjectContainer layer)
		{
			if (!typeof(Menu).IsAssignableFrom(menuType))
				throw new ArgumentException(menuType + " is not a menu", nameof(menuType));
			_layers[menuType] = layer;
		}

		public bool IsRegistered(Type menuType)
		{
			return _layers.ContainsKey(menuType);
		}

		public DisplayObjectContainer GetLayer(Type menuType)
		{
			DisplayObjectContainer layer;
			return _layers.TryGetValue(menuType, out layer) ? layer : null;
		}

		/// <summary>Pushes a new menu of a registered type and returns it.</summary>
		public Menu Push(Type menuType, object param = null)
		{
			DisplayObjectContainer layer;
			if (menuType == null || !_layers.TryGetValue(menuType, out layer))
				throw new InvalidOperationException("Menu type not registered: " + menuType);

			Menu menu = (Menu)Activator.CreateInstance(menuType);
			// A menu keeps the name it gives itself (the UI's registry ids: tracking and the HUD read them).
			menu.Name = menu.Name ?? menuType.Name;
			Menu below = Top;

			TargetMenu = menu;
			if (below != null)
				below.RaiseFocusOut();
			menu.MenuStack = this;
			_stack.Add(menu);
			layer.AddChild(menu);
			menu.RaisePush(param);
			RefreshVisibility();
			// A menu that popped itself (or pushed another) on its push has given the focus on already.
			if (Top == menu)
				menu.RaiseFocusIn();
			TargetMenu = null;
			return menu;
		}

		/// <summary>Pops the top menu and gives the focus to the one below. Returns the popped menu.</summary>
		public Menu Pop()
		{
			Menu menu = Top;
			if (menu == null)
				return null;
			TargetMenu = menu;
			menu.RaiseFocusOut();
			menu.RaisePop();
			// A menu that pushed another on its pop has given the focus on already.
			bool pushedOnPop = Top != menu;
			_stack.Remove(menu);
			menu.Parent?.RemoveChild(menu);
			menu.MenuStack = null;
			RefreshVisibility();
			if (!pushedOnPop)
				Top?.RaiseFocusIn();
			TargetMenu = null;
			return menu;
		}

		/// <summary>Pops every menu above the topmost menu of the given type; nothing when it is not in the stack.</summary>
		public void PopAllAbove(Type menuType)
		{
			int index = GetMenuIndexInStack(menuType);
			if (index == INVALID_INDEX)
				return;
			while (_stack.Count - 1 > index)
				Pop();
		}

		/// <summary>The position from the bottom of the topmost menu of that type, or INVALID_INDEX.</summary>
		public int GetMenuIndexInStack(Type menuType)
		{
			for (int i = _stack.Count - 1; i >= 0; i--)
				if (_stack[i].GetType() == menuType)
					return i;
			return INVALID_INDEX;
		}

		public Menu GetMenuByType(Type menuType)
		{
			int index = GetMenuIndexInStack(menuType);
			return index == INVALID_INDEX ? null : _stack[index];
		}

		public T GetMenuByType<T>() where T : Menu
		{
			return GetMenuByType(typeof(T)) as T;
		}

		/// <summary>Pops every menu and forgets the registered types.</summary>
		public void Destroy()
		{
			while (_stack.Count > 0)
				Pop();
			_layers.Clear();
			Destroyed?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler Destroyed;

		private void RefreshVisibility()
		{
			bool visible = true;
			for (int i = _stack.Count - 1; i >= 0; i--)
			{
				_stack[i].Visible = visible;
				visible = visible && _stack[i].IsKeepingBelowVisible;
			}
		}
	}
}
