// Stand-in for the engine's Flash UI runtime: an object of the display list, with its name,
// transform, visibility and bounds. Nothing is rendered.
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Display
{
	public class DisplayObject : EventDispatcher
	{
		private float _width;
		private float _height;

		public string Name { get; set; }
		public float X { get; set; }
		public float Y { get; set; }
		public float Z { get; set; }
		public float ScaleX { get; set; } = 1f;
		public float ScaleY { get; set; } = 1f;
		public float Rotation { get; set; }
		public float RotationZ { get; set; }
		public float RotationX { get; set; }
		public float RotationY { get; set; }

		/// <summary>The scale as a vector (X, Y; Z is the UI's flat plane).</summary>
		public Vector3 Scale
		{
			get { return new Vector3(ScaleX, ScaleY, 1f); }
			set { ScaleX = value.X; ScaleY = value.Y; }
		}

		/// <summary>The scale on the stage: this object's times its parents'.</summary>
		public Vector2 AbsoluteScale
		{
			get
			{
				float sx = ScaleX, sy = ScaleY;
				for (DisplayObject p = Parent; p != null; p = p.Parent)
				{
					sx *= p.ScaleX;
					sy *= p.ScaleY;
				}
				return new Vector2(sx, sy);
			}
		}

		/// <summary>The position as a vector (X, Y, Z).</summary>
		public Vector3 Translation
		{
			get { return new Vector3(X, Y, Z); }
			set { X = value.X; Y = value.Y; Z = value.Z; }
		}

		private float _skewX, _skewY;

		/// <summary>The local transform: scale, skew and position (the skews are kept, not drawn).</summary>
		public Matrix Matrix
		{
			get { return new Matrix { ScaleX = ScaleX, ScaleY = ScaleY, TranslateX = X, TranslateY = Y, M12 = _skewY, M21 = _skewX }; }
			set
			{
				ScaleX = value.ScaleX;
				ScaleY = value.ScaleY;
				X = value.TranslateX;
				Y = value.TranslateY;
				_skewX = value.M21;
				_skewY = value.M12;
			}
		}
		public float Alpha { get; set; } = 1f;
		public bool Visible { get; set; } = true;
		// Whether the renderer keeps the object drawn as a bitmap (kept; nothing is drawn).
		public bool CacheAsBitmap { get; set; }
		public DisplayObject Mask { get; set; }
		public ColorTransform ColorTransform { get; set; } = ColorTransform.Identity;
		public Ixtarex.Engine.UI.Flash.Filters.Filter[] Filters { get; set; } = new Ixtarex.Engine.UI.Flash.Filters.Filter[0];
		public DisplayObjectContainer Parent { get; internal set; }
		public Stage Stage { get; internal set; }

		/// <summary>Raised when this object joins a display list that is on the stage.</summary>
		public event EventHandler AddedToStage;
		/// <summary>Raised when this object leaves the stage.</summary>
		public event EventHandler RemovedFromStage;

		/// <summary>The object's own size before scaling; containers measure their children.</summary>
		public Rectangle LocalBounds => UpdateLocalBounds();

		public virtual float Width
		{
			get { return LocalBounds.Width * ScaleX; }
			set { SetSize(value, true); }
		}

		public virtual float Height
		{
			get { return LocalBounds.Height * ScaleY; }
			set { SetSize(value, false); }
		}

		/// <summary>
		/// A container with content is scaled to the new size, as in Flash; an empty object keeps
		/// the size as its own.
		/// </summary>
		private void SetSize(float value, bool horizontal)
		{
			float local = horizontal ? LocalBounds.Width : LocalBounds.Height;
			if (ScalesOnResize && local > 0)
			{
				if (horizontal) ScaleX = value / local; else ScaleY = value / local;
				return;
			}
			if (horizontal) _width = value / (ScaleX == 0 ? 1 : ScaleX); else _height = value / (ScaleY == 0 ? 1 : ScaleY);
		}

		protected virtual bool ScalesOnResize => false;

		public virtual Rectangle UpdateLocalBounds()
		{
			return new Rectangle(0, 0, _width, _height);
		}

		/// <summary>Set when the object wants Advance on every frame.</summary>
		public bool NeedsAdvance { get; set; }

		/// <summary>One frame of the display list, for the objects that need it.</summary>
		public virtual void Advance(ref TimeSpan dt)
		{
		}

		protected virtual void UpdateNeedsAdvance()
		{
		}

		/// <summary>Bounds in the space of the given object (translation and scale only).</summary>
		public Rectangle GetBounds(DisplayObject targetSpace)
		{
			Rectangle local = LocalBounds;
			if (!local.IsValid)
				return local;
			float x1 = local.Left, y1 = local.Top, x2 = local.Right, y2 = local.Bottom;
			for (DisplayObject o = this; o != null && o != targetSpace; o = o.Parent)
			{
				x1 = o.X + x1 * o.ScaleX; x2 = o.X + x2 * o.ScaleX;
				y1 = o.Y + y1 * o.ScaleY; y2 = o.Y + y2 * o.ScaleY;
			}
			return new Rectangle(System.Math.Min(x1, x2), System.Math.Min(y1, y2), System.Math.Abs(x2 - x1), System.Math.Abs(y2 - y1));
		}

		public Vector2 LocalToGlobal(Vector2 p)
		{
			for (DisplayObject o = this; o != null && !(o is Stage); o = o.Parent)
				p = new Vector2(o.X + p.X * o.ScaleX, o.Y + p.Y * o.ScaleY);
			return p;
		}

		public Vector2 GlobalToLocal(Vector2 p)
		{
			var chain = new List<DisplayObject>();
			for (DisplayObject o = this; o != null && !(o is Stage); o = o.Parent)
				chain.Add(o);
			for (int i = chain.Count - 1; i >= 0; i--)
			{
				DisplayObject o = chain[i];
				p = new Vector2((p.X - o.X) / (o.ScaleX == 0 ? 1 : o.ScaleX), (p.Y - o.Y) / (o.ScaleY == 0 ? 1 : o.ScaleY));
			}
			return p;
		}

		/// <summary>Releases what the object holds; the stand-in holds nothing outside the display list.</summary>
		public virtual void Dispose()
		{
		}

		/// <summary>
		/// Fast access by token (IFastAccess): a class that declares it and adds no members of its
		/// own reaches the engine's, of which the stand-in has none, so every token is unknown.
		/// </summary>
		public virtual void SetFastValue(int token, int level, object value)
		{
			__SetFastValue(token, level, value);
		}

		public virtual object GetFastValue(int token, int level)
		{
			return __GetFastValue(token, level);
		}

		/// <summary>Fast access to the engine's own members: the stand-in has none, so every token is unknown.</summary>
		protected virtual void __SetFastValue(int token, int level, object value)
		{
			throw new Ixtarex.Aspects.FastAccessException(token);
		}

		protected virtual object __GetFastValue(int token, int level)
		{
			throw new Ixtarex.Aspects.FastAccessException(token);
		}

		/// <summary>The transform from this object's space to the stage's.</summary>
		public MatrixCache AbsoluteMatrixCache => new MatrixCache(this);

		/// <summary>True when the local point lies inside the object's bounds.</summary>
		public bool HitTest(Vector2 localPoint)
		{
			return LocalBounds.ContainsPoint(localPoint);
		}

		/// <summary>
		/// The local point where a line from the camera meets the stage plane, seen through the
		/// given matrix (no perspective: the line's end on the plane).
		/// </summary>
		protected Vector2 GetLocalPos(Matrix parentToComponent, Line3 line, out bool behind)
		{
			behind = false;
			Vector2 p = new Vector2(line.End.X, line.End.Y);
			p = new Vector2((p.X - parentToComponent.TranslateX) / parentToComponent.ScaleX, (p.Y - parentToComponent.TranslateY) / parentToComponent.ScaleY);
			return new Vector2((p.X - X) / (ScaleX == 0 ? 1 : ScaleX), (p.Y - Y) / (ScaleY == 0 ? 1 : ScaleY));
		}

		/// <summary>
		/// The topmost visible object under the point where a line from the camera meets the stage
		/// (its end): the last-added child first; a container that keeps its children's touches
		/// (MouseChildren off) answers for them; objects that take no touch are skipped. The
		/// matrix is the engine's; the stand-in places objects by their own transforms.
		/// </summary>
		public DisplayObject GetTopMost(Matrix parentMatrix, Line3 line, bool forceIgnoreTouchMask = false)
		{
			if (!Visible || (this is InteractiveObject io && !io.MouseEnabled))
				return null;
			if (this is DisplayObjectContainer c)
			{
				DisplayObject[] children = c.Children;
				for (int i = children.Length - 1; i >= 0; i--)
				{
					DisplayObject hit = children[i].GetTopMost(parentMatrix, line, forceIgnoreTouchMask);
					if (hit != null)
						return c.MouseChildren ? hit : this;
				}
				return null;
			}
			return HitTest(GlobalToLocal(new Vector2(line.End.X, line.End.Y))) ? this : null;
		}

		/// <summary>The transform from this object's space to the stage's.</summary>
		public Matrix GetAbsoluteMatrix()
		{
			Matrix m = new Matrix();
			for (DisplayObject o = this; o != null && !(o is Stage); o = o.Parent)
			{
				m.TranslateX = o.X + m.TranslateX * o.ScaleX;
				m.TranslateY = o.Y + m.TranslateY * o.ScaleY;
				m.ScaleX *= o.ScaleX;
				m.ScaleY *= o.ScaleY;
			}
			return m;
		}

		public Rectangle LocalToGlobal(Rectangle r)
		{
			Vector2 a = LocalToGlobal(new Vector2(r.Left, r.Top)), b = LocalToGlobal(new Vector2(r.Right, r.Bottom));
			return new Rectangle(System.Math.Min(a.X, b.X), System.Math.Min(a.Y, b.Y), System.Math.Abs(b.X - a.X), System.Math.Abs(b.Y - a.Y));
		}

		public Rectangle GlobalToLocal(Rectangle r)
		{
			Vector2 a = GlobalToLocal(new Vector2(r.Left, r.Top)), b = GlobalToLocal(new Vector2(r.Right, r.Bottom));
			return new Rectangle(a.X, a.Y, b.X - a.X, b.Y - a.Y);
		}

		/// <summary>The end of a fast-access token lookup: no base class holds the member.</summary>
		protected static int dig(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			throw new KeyNotFoundException(fastTokenKey.MemberName);
		}

		protected static int __ne3d4c169e652bd281002979e(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);

		// The same end of the lookup under the other names the generated code of the UI's classes calls.
		protected static int GetFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		protected static int ResolveFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		protected static int dsl(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		protected static int bad(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		protected static int dsr(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		protected static int dsq(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		protected static int dsk(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		protected static int dqe(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		protected static int dbs(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		protected static int axs(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		protected static int cap(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		protected static int cwb(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		protected static int __FastMethod(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		protected static int GetToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		protected static int GetTokenFast(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);
		protected static int __GetFastToken(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => dig(fastTokenKey, level);

		// A value by token at a base level, under the names the generated code calls.
		protected object GetInheritedFastValue(int token, int level) => __GetFastValue(token, level);
		protected object __FastGetter(int token, int level) => __GetFastValue(token, level);
		protected object GetFastValueAtLevel(int token, int level) => __GetFastValue(token, level);
		protected object GetBaseFastValue(int token, int level) => __GetFastValue(token, level);
		protected void SetInheritedFastValue(int token, int level, object value) => __SetFastValue(token, level, value);
		protected void __FastSetter(int token, int level, object value) => __SetFastValue(token, level, value);
		protected void SetFastValueAtLevel(int token, int level, object value) => __SetFastValue(token, level, value);
		protected void SetBaseFastValue(int token, int level, object value) => __SetFastValue(token, level, value);
		protected object __FastAccess_GetValue(int token, int level) => __GetFastValue(token, level);
		protected void __FastAccess_SetValue(int token, int level, object value) => __SetFastValue(token, level, value);

		/// <summary>The same fast access under the names the generated code calls.</summary>
		protected virtual void __n93c51a8a61f0a7dde6eca4fe(int token, int level, object value)
		{
			__SetFastValue(token, level, value);
		}

		protected virtual object __n7e112281d370f3d69a0cd4d1(int token, int level)
		{
			return __GetFastValue(token, level);
		}

		internal void SetStage(Stage stage)
		{
			if (Stage == stage)
				return;
			if (Stage != null && stage == null)
			{
				OnRemovedFromStage();
				if (this is DisplayObjectContainer c)
					foreach (DisplayObject child in c.Children)
						child.SetStage(null);
				Stage = null;
				return;
			}
			Stage = stage;
			OnAddedToStage();
			if (this is DisplayObjectContainer container)
				foreach (DisplayObject child in container.Children)
					child.SetStage(stage);
		}

		protected virtual void OnAddedToStage() { AddedToStage?.Invoke(this, EventArgs.Empty); }
		protected virtual void OnRemovedFromStage() { RemovedFromStage?.Invoke(this, EventArgs.Empty); }
	}
}
