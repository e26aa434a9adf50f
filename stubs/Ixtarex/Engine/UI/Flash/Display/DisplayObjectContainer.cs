// Stand-in for the engine's Flash UI runtime: a display object that keeps an ordered list of
// children, finds them by name and hands its stage on to them.
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class DisplayObjectContainer : InteractiveObject
	{
		private readonly List<DisplayObject> _children = new List<DisplayObject>();

		public bool MouseChildren { get; set; } = true;
		public int NumChildren => _children.Count;
		public DisplayObject[] Children => _children.ToArray();

		protected override bool ScalesOnResize => _children.Count > 0;

		public override Rectangle UpdateLocalBounds()
		{
			Rectangle own = base.UpdateLocalBounds();
			Rectangle r = own.Width > 0 || own.Height > 0 ? own : Rectangle.Invalid;
			foreach (DisplayObject child in _children)
				r.Expand(child.GetBounds(this));
			return r.IsValid ? r : new Rectangle();
		}

		public DisplayObject AddChild(DisplayObject child)
		{
			return AddChildAt(child, child.Parent == this ? _children.Count - 1 : _children.Count);
		}

		public DisplayObject AddChildAt(DisplayObject child, int index)
		{
			if (child == null)
				throw new ArgumentNullException(nameof(child));
			if (child.Parent != null)
				child.Parent.Detach(child, child.Parent == this);
			index = System.Math.Max(0, System.Math.Min(index, _children.Count));
			_children.Insert(index, child);
			child.Parent = this;
			if (Stage != null || this is Stage)
				child.SetStage(this is Stage s ? s : Stage);
			return child;
		}

		public DisplayObject RemoveChild(DisplayObject child)
		{
			if (child == null || child.Parent != this)
				return child;
			Detach(child, false);
			return child;
		}

		public DisplayObject RemoveChildAt(int index)
		{
			return RemoveChild(_children[index]);
		}

		public void RemoveAllChildren()
		{
			while (_children.Count > 0)
				RemoveChild(_children[_children.Count - 1]);
		}

		private void Detach(DisplayObject child, bool keepStage)
		{
			// As Flash's removedFromStage: raised while the child is still in its parent.
			if (!keepStage)
				child.SetStage(null);
			_children.Remove(child);
			child.Parent = null;
		}

		public DisplayObject GetChildAt(int index)
		{
			return _children[index];
		}

		public int GetChildIndex(DisplayObject child)
		{
			return _children.IndexOf(child);
		}

		public void SetChildIndex(DisplayObject child, int index)
		{
			if (_children.Remove(child))
				_children.Insert(System.Math.Max(0, System.Math.Min(index, _children.Count)), child);
		}

		public void SwapChildren(DisplayObject a, DisplayObject b)
		{
			int ia = _children.IndexOf(a), ib = _children.IndexOf(b);
			if (ia < 0 || ib < 0)
				return;
			_children[ia] = b;
			_children[ib] = a;
		}

		public bool Contains(DisplayObject child)
		{
			for (DisplayObject o = child; o != null; o = o.Parent)
				if (o == this)
					return true;
			return false;
		}

		public DisplayObject GetChildByName(string name)
		{
			foreach (DisplayObject child in _children)
				if (child.Name == name)
					return child;
			return null;
		}

		/// <summary>
		/// An authored child looked up by name. The art is not loaded here, so a child it doesn't
		/// supply is added as a blank placeholder of the asked type.
		/// </summary>
		public T _GetChild<T>(string name) where T : DisplayObject
		{
			DisplayObject child = GetChildByName(name);
			if (child is T found)
				return found;
			if (child != null || typeof(T).IsAbstract || typeof(T).GetConstructor(Type.EmptyTypes) == null)
				return null;
			T placeholder = (T)Activator.CreateInstance(typeof(T));
			placeholder.Name = name;
			AddChild(placeholder);
			return placeholder;
		}
	}
}
