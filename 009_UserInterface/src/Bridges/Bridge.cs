/*
 * Base class for UI bridges bound to a RootManager. The constructor takes the root and its stage,
 * subscribes to the global DebugChanged event and creates a tween cancellation token. Destroy
 * reverses this: it unsubscribes, raises BridgeDestroyed, clears Stage and Root, and invokes the
 * token. Subclasses can override the debug handler and the dependency-loading hooks, which do
 * nothing by default.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Util;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UserInterface.Managers;

namespace UserInterface.Bridges
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public abstract class VariableObject
	{
		public VariableObject()
		{
		}
	}

	public class BridgeEventArgs : Event
	{

		public BridgeEventArgs(bool bubbles = true, bool cancelable = true) : base(bubbles, cancelable)
		{
		}

	}

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public abstract class Bridge
	{
		public delegate void BridgeEventHandler(object sender, BridgeEventArgs args);
		
		public const int UNASSIGNED_INDEX = -1;
		public const string UNASSIGNED_ID = "unassigned";
		public const int UNASSIGNED_INVENTORY_ID = -1;
		public const string UNASSIGNED_PATH = "./";
		public const string INVALID_SKILLID = "generic_passive";

		protected TweenCancellationToken _cancellationToken;

		public Stage Stage
		{
			get;
			private set;
		}

		public RootManager Root
		{
			get;
			private set;
		}

		public  Game.PlayerProfileComponent Profile
        {
            get
            {
			    // Null once Destroy has cleared Root, because of the null-conditional access.
			    return this.Root?.Profile;
            }
        }

		public event BridgeEventHandler BridgeDestroyed;


		/// <summary>
		/// root must not be null, since root.Stage and its dispatcher are read directly.
		/// </summary>
		public Bridge(RootManager root)
		{
			this.Root = root;
			this.Stage = root.Stage;
			this.Root.GlobalEventDispatcher.DebugChanged += new GlobalEventDispatcher.GenericEventHandler(this.DebugChangedHandler);
			this._cancellationToken = new TweenCancellationToken();
		}


		public virtual void Destroy()
		{
			// A new delegate for the same target and method compares equal, so this removes the
			// constructor's subscription and the dispatcher stops calling this bridge.
			this.Root.GlobalEventDispatcher.DebugChanged -= new GlobalEventDispatcher.GenericEventHandler(this.DebugChangedHandler);
			// Raised before Stage and Root are cleared, so handlers can still read them.
			this.DispatchBridgeDestroyed(new BridgeEventArgs(true, true));
			this.Stage = null;
			this.Root = null;

			// Invokes the token only if it has not already been invoked.
			if (!_cancellationToken.HasBeenInvoked)
			{
				_cancellationToken.Invoke();
			}
		}

		protected virtual void DispatchBridgeDestroyed(BridgeEventArgs args)
		{
			this.BridgeDestroyed?.Invoke(this, args);
		}


		protected virtual void DebugChangedHandler(EventDispatcher sender, Event e)
		{
		}

		/// <summary>
		/// The default ignores ct and returns an already completed task.
		/// </summary>
		public virtual Task AsyncLoadDependencies(CancellationToken ct)
		{
			// Resolve all bridge-dependent assets
			return Task.FromResult<object>(null);
		}

		public virtual void LoadDependenciesFailed(OperationCanceledException e)
		{
		}


	}
}
