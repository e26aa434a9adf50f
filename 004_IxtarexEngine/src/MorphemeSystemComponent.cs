/*
 * Wraps a native Morpheme system object and drives every registered MorphemeComponent through the
 * frame. Construction creates the native handle, installs the native log callbacks, and makes one
 * component bucket per Morpheme thread. Components register into the least-filled bucket. In each
 * physics update, the native pre-simulation step runs first, then the component update phases.
 * With multithreading on, bucket 0 runs on the calling thread while the other buckets run on pool
 * tasks. Each post update runs the native post-simulation step, then the post-update phase, then
 * ResetMem. Character networks are cached by platform-formatted path with use counts, and unused
 * ones are disposed in a delayed pass after start.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using MonoTouch;


using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.Engine;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public partial class MorphemeSystemComponent : Component, System.IDisposable, INativeReference
	{
		public MorphemeSystemComponent()
		{
			// The handle must exist before anything else, since every instance binding throws
			// ObjectDisposedException on a zero handle.
			ConstructNative();
			SetNativeCallbacks(BeginProfilingFuncDelegate, EndProfilingFuncDelegate, LogWarningFuncDelegate);
			// ThreadInit is a static method, so removing it before adding keeps a single
			// subscription however many instances are constructed. With two instances, the
			// second's removal cancels the first's addition.
			World.ThreadInit -= ThreadInit;
			World.ThreadInit += ThreadInit;
			// The bucket count is read from native once, here. RegisterMorpheme needs at least one
			// bucket to exist.
			for(int i=0;i<MorphemeThreadCount;i++)
			{
				morphemeComponents.Add(new List<MorphemeComponent>());
			}
		}
		/// <summary>
		/// Gates both update passes. It is set by the first registration and recomputed on
		/// unregistration.
		/// </summary>
		bool shouldUpdate=false;
		public override void OnStart()
		{
			base.OnStart();
			// Updates stay off after start until a later RegisterMorpheme or UnregisterMorpheme
			// sets the flag again.
			shouldUpdate = false;
		}
		public override void OnPostStart()
		{
			base.OnPostStart();
			// Cleanup is scheduled once per start, as a delayed post rather than run inline.
			CleanupUnusedNetworksAndAnimations();
		}
		/// <summary>
		/// Raised at the top of every physics update, before the shouldUpdate check, so it fires
		/// even with no registered components.
		/// </summary>
		public event System.EventHandler StartMorphemeUpdateEvent;
		
		public readonly object CreateMutex=new object();
		
		public void EnsureInitialization()
		{
			// Send runs Initialize on the application context and blocks the caller until it
			// returns.
			GameApplication.Instance.Context.Send((x) => Initialize(), null);
		}
		
		protected override void OnDestroy()
		{
			base.OnDestroy();
			
			// Network disposal is handed to World.Context with Post; DeInitialize below does not
			// wait for it.
			World.Context.Post((x)=>{
				
				lock(networks)
				{
					foreach(var network in networks)
					{
						network.Value.Dispose();
					}
					networks.Clear();
				}
			}, null);
			
			DeInitialize();
		}
		
		void Initialize()
		{
			// The IsInitialized guard makes repeated calls initialize the native system only once,
			// against the physics world and its heap allocator.
			if(!IsInitialized())
			{
				var physics = World.Physics;
				Initialize_private(physics.GetWorld(),physics.GetHeapAllocator());
			}
		}
		
		public void DeInitialize()
		{
			if(IsInitialized())
			{
				DeInitialize_private();
			}
		}
		
		
		/// <summary>
		/// Both profiling callbacks are empty. Of the three native callbacks, only warnings reach
		/// the managed log.
		/// </summary>
		[MonoTouch.MonoPInvokeCallback(typeof(BeginProfilingFunc))]
		private static void OnBeginProfilingFunc(string ScopeName)
		{
		}
		
		[MonoTouch.MonoPInvokeCallback(typeof(EndProfilingFunc))]
		private static void OnEndProfilingFunc()
		{
		}
		
		[MonoPInvokeCallback(typeof(LogWarningFunc))]
		private static void OnLogWarningFunc(string warningMsg)
		{
			Ixtarex.Log.Warning(warningMsg);
		}
		
		/// <summary>
		/// Keyed by the platform-formatted path. Every access is made under lock(networks).
		/// </summary>
		Dictionary<string,CharacterDef> networks = new Dictionary<string, CharacterDef>();
		
		/// <summary>
		/// One bucket per Morpheme thread. Bucket 0 is always processed on the calling thread, and
		/// the others on pool tasks when multithreading is on.
		/// </summary>
		List<List<MorphemeComponent>> morphemeComponents = new List<List<MorphemeComponent>>();
		
		/// <summary>
		/// Returns the chosen bucket index, or null if the component is already registered.
		/// Registration takes no lock.
		/// </summary>
		public int? RegisterMorpheme(MorphemeComponent morphemeComponent)
		{
			int? listIndex = null;
			{
				if(!morphemeComponent.IsRegistered)
				{
					shouldUpdate = true;
					listIndex = 0;
					for( int i=1;i < morphemeComponents.Count;i++)
					{
						// Strict greater-than sends ties to the lowest index. For example, counts
						// [2,1,1] pick bucket 1.
						if(morphemeComponents[listIndex.Value].Count > morphemeComponents[i].Count)
							listIndex = i;
					}
					
					morphemeComponents[listIndex.Value].Add(morphemeComponent);
					morphemeComponent.IsRegistered=true;
				}
			}
			return listIndex;
		}
		
		public void UnregisterMorpheme(MorphemeComponent morphemeComponent)
		{
			{
				if(morphemeComponent.IsRegistered)
				{
					for( int i=0;i < morphemeComponents.Count;i++)
					{
						// Only the first bucket holding the component is searched to completion;
						// the loop stops after one removal.
						if(morphemeComponents[i].Exists(x=>x==morphemeComponent))
						{
							morphemeComponents[i].Remove(morphemeComponent);
							morphemeComponent.IsRegistered = false;
							break;
						}
					}
					// Updates turn off once every bucket is empty.
					shouldUpdate = morphemeComponents.Any(x=>x.Any());
				}
			}
		}
		
		/// <summary>
		/// Reuses a loaded network for the same formatted path, else loads and caches it, and
		/// counts one more use either way; null when the network does not load.
		/// </summary>
		public CharacterDef GetCharacterNetwork(string networkPath, bool loadAllAnimations)
		{
			networkPath = GetFormatedPerPlatformNetworkFilename(networkPath);
			lock(networks)
			{
				CharacterDef def;
				if(!networks.TryGetValue(networkPath, out def))
				{
					def = CharacterDef.CreateCharacterDef(networkPath, loadAllAnimations);
					
					// A failed load is not cached, so the same path is tried again next time,
					// and nothing is used: the caller gets null.
					if(def == null)
						return null;
					networks.Add(networkPath, def);
				}
				
				// The increment happens for cache hits and fresh loads alike, so each successful
				// call must be paired with ReleaseCharacterNetwork.
				System.Threading.Interlocked.Increment(ref def.NumberOfUses);
				
				return def;
			}
		}
		
		/// <summary>
		/// Only lowers the count. Disposal happens later, in CleanupUnusedNetworksAndAnimations,
		/// for networks at zero.
		/// </summary>
		public void ReleaseCharacterNetwork(CharacterDef characterDef)
		{
			lock(networks)
				Interlocked.Decrement(ref characterDef.NumberOfUses);
		}
		
		void CleanupUnusedNetworksAndAnimations()
		{
			// Runs later on World.Context. Every cached network drops its unused rigs, and only
			// those with zero uses are disposed and removed.
			World.Context.DelayedPost((x) =>
			{
				lock(networks)
				{
					// The keys are copied first so entries can be removed while iterating.
					foreach(var pair in networks.Keys.ToArray())
					{
						var network = networks[pair];
						
						network.CleanupUnusedRigs();
						
						if(network.NumberOfUses == 0)
						{
							network.Dispose();
							networks.Remove(pair);
						}
					}
				}
			}, null);
		}
		
		/// <summary>
		/// Splits a list into consecutive chunks of nSize, with a shorter last chunk. For example,
		/// 5 items with size 2 give chunks of 2, 2 and 1. An empty list gives no chunks.
		/// </summary>
		public static List<List<T>> splitList<T>(List<T> locations, int nSize=2) 
		{
		    List<List<T>> list = new List<List<T>>();

		    for (int i = 0; i < locations.Count; i += nSize) 
		    {
		        list.Add(locations.GetRange(i, System.Math.Min(nSize, locations.Count - i)));
		    }
	
		    return list;
		}
		
		/// <summary>
		/// The order is: the event, the shouldUpdate gate, the native pre-simulation step with the
		/// frame delta in seconds, then the component phases.
		/// </summary>
		public override void OnPhysicsUpdate()
		{
			base.OnPhysicsUpdate();
			
			StartMorphemeUpdateEvent?.Invoke(this, EventArgs.Empty);
			if(!shouldUpdate)
				return;
			
			var deltaTime = World.DeltaTime;
			
			PreSimulationPhysics(deltaTime.Seconds);
			
			if(MorphemeComponent.MorphemeUseMultithreading)
			{
				var simulationTasks = new List<Task>(morphemeComponents.Count);
				
				for(int i=1;i<morphemeComponents.Count;i++)
				{
					if(morphemeComponents[i].Count > 0)
					{
						// A for-loop variable is shared by all iterations, so without this copy
						// the tasks could read a later value of i.
						var ii = i;//capture i
						simulationTasks.Add(World.RunTask(()=> {
							foreach(var morphemeComponent in morphemeComponents[ii])
							{
								morphemeComponent.OnUpdatePreThreaded();
							}
							
						}, Ixtarex.Util.ThreadPool.Priority.HIGH));
					}
				}
				
				if(morphemeComponents.Count>0)
				{
					// Bucket 0 runs here while the other buckets run on their tasks.
					foreach(var c in morphemeComponents[0])
					{
						c.OnUpdatePreThreaded();
					}
				}
				
				foreach(var st in simulationTasks)
				{
					// All pre-threaded work must finish before the phases below start.
					st.WaitAndWork();
				}
				
				simulationTasks.Clear();
				
				// These phases run serially, bucket by bucket, for every component after all the
				// tasks are done.
				for(int i=0;i<morphemeComponents.Count;i++)
				{
					foreach(var morphemeComponent in morphemeComponents[i])
					{
						morphemeComponent.OnUpdateThreadedNotSafe();
						morphemeComponent.OnUpdatePostThreaded();
						morphemeComponent.OnUpdatePostThreadedNotSafe();
					}
				}
			}
			else
			{
				// Without multithreading, each component runs all four phases back to back before
				// the next component starts.
				for(int i=0;i<morphemeComponents.Count;i++)
				{
						foreach(var morphemeComponent in morphemeComponents[i])
					{
						morphemeComponent.OnUpdatePreThreaded();
						morphemeComponent.OnUpdateThreadedNotSafe();
						morphemeComponent.OnUpdatePostThreaded();
						morphemeComponent.OnUpdatePostThreadedNotSafe();
					}
				}
			}
		}
		
		/// <summary>
		/// Mirrors OnPhysicsUpdate for the post-update phase. ResetMem runs only after every task
		/// has joined, and is skipped while shouldUpdate is false.
		/// </summary>
		public override void OnPostUpdate()
		{
			base.OnPostUpdate();
			if(!shouldUpdate)
				return;
			var deltaTime = World.DeltaTime;
			
			PostSimulationPhysics(deltaTime.Seconds);
			
			
			if(MorphemeComponent.MorphemeUseMultithreading)
			{
				var simulationTasks = new List<Task>(morphemeComponents.Count);
				
				for(int i=1;i<morphemeComponents.Count;i++)
				{

					if(morphemeComponents[i].Count > 0)
					{
						var ii = i;//capture i
						simulationTasks.Add(World.RunTask(()=> {
							foreach(var morphemeComponent in morphemeComponents[ii])
							{
								morphemeComponent.OnPostUpdateThread();
							}
						}, Ixtarex.Util.ThreadPool.Priority.HIGH));
					}
				}
				
				if(morphemeComponents.Count>0)
				{
					foreach(var c in morphemeComponents[0])
					{
						c.OnPostUpdateThread();
					}
				}
				
				foreach(var st in simulationTasks)
				{
					st.WaitAndWork();
				}
			}
			else
			{
				for(int i=0;i<morphemeComponents.Count;i++)
				{
					foreach(var morphemeComponent in morphemeComponents[i])
					{
						morphemeComponent.OnPostUpdateThread();
					}
				}
			}
			ResetMem();
		}
		
		/// <summary>
		/// Checks the tags in the order LE32, BE32, LE64. The first tag found is replaced, at every
		/// occurrence, by the name returned from GetFormatedNetworkFilename. For example, a path
		/// containing only "LE32" has that tag swapped for the native name. A path without any tag
		/// is returned unchanged.
		/// </summary>
		string GetFormatedPerPlatformNetworkFilename(string networkPath)
		{
			var options = new string[]{"LE32", "BE32", "LE64"};
			for(int i=0;i<options.Length;i++)
				if(networkPath.IndexOf(options[i])>=0)
					return networkPath.Replace(options[i], GetFormatedNetworkFilename());
			
			return networkPath;
		}
	}
}

/* NOTE: This class was auto-generated. DO NOT modify its contents. */
namespace Ixtarex.Engine
{
	public partial class MorphemeSystemComponent : Component, System.IDisposable, INativeReference
	{
		/// <summary>
		/// The delegates are held in static fields so they stay reachable while native code holds
		/// the function pointers made from them.
		/// </summary>
		public delegate void BeginProfilingFunc([MarshalAs(UnmanagedType.LPStr)] string ScopeName);
		private static BeginProfilingFunc BeginProfilingFuncDelegate = new BeginProfilingFunc(OnBeginProfilingFunc);

		public delegate void EndProfilingFunc();
		private static EndProfilingFunc EndProfilingFuncDelegate = new EndProfilingFunc(OnEndProfilingFunc);

		public delegate void LogWarningFunc([MarshalAs(UnmanagedType.LPStr)] string warningMsg);
		private static LogWarningFunc LogWarningFuncDelegate = new LogWarningFunc(OnLogWarningFunc);

		[Ixtarex.Templates.TemplateIgnoreAttribute(true)]
		private IntPtr self;
		[Ixtarex.Templates.TemplateIgnoreAttribute(true)]
		IntPtr INativeReference.Self { get { return self; } }

		/// <summary>
		/// When false, the native object is never destructed by this wrapper and finalization is
		/// suppressed.
		/// </summary>
		private bool autoDestroy = true;
		protected event Action Disposing;

		protected void InitSelf(IntPtr _self, bool autoDestroy=true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
			if (!this.autoDestroy)
				GC.SuppressFinalize(this);
		}

		private void CloseHandle()
		{
			// Zeroing the handle makes a second close a no-op and makes later instance bindings
			// throw.
			if (self != IntPtr.Zero && autoDestroy)
			{
				NativeMorphemeLibrary.MorphemeSystemComponent_Destruct(self);
				self = IntPtr.Zero;
			}
		}

		void System.IDisposable.Dispose()
		{
			// Dispose2 raises Disposing and closes the handle. The disposed flag makes repeated
			// calls no-ops.
			Dispose2(true);
			GC.SuppressFinalize(this);
		}

		public void Dispose()
		{
			((System.IDisposable)this).Dispose();
		}

		private bool disposed;

		protected virtual void Dispose2(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					Action disposing_ = Disposing;
					if (disposing_ != null)
						disposing_();
				}
				CloseHandle();
				disposed = true;
			}
		}

		~MorphemeSystemComponent()
		{
			// The finalizer only prints a warning. It does not close the handle, so the native
			// object is destroyed only through Dispose.
			System.Console.WriteLine("WARNING: Object of type MorphemeSystemComponent was not disposed");
		}


		protected virtual void ConstructNative()
		{
			InitSelf(NativeMorphemeLibrary.MorphemeSystemComponent_Construct(), true);
		}

		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		static extern void MorphemeSystemComponent_Destruct(IntPtr self);

		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr MorphemeSystemComponent_Construct();
		public static void SetNativeCallbacks(BeginProfilingFunc beginProfilingFunc, EndProfilingFunc endProfilingFunc, LogWarningFunc logWarningFunc)
		{
			NativeMorphemeLibrary.MorphemeSystemComponent_SetNativeCallbacks(beginProfilingFunc, endProfilingFunc, logWarningFunc);
		}

		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		static extern void MorphemeSystemComponent_SetNativeCallbacks(BeginProfilingFunc beginProfilingFunc, EndProfilingFunc endProfilingFunc, LogWarningFunc logWarningFunc);
		public static void SystemInit()
		{
			NativeMorphemeLibrary.MorphemeSystemComponent_SystemInit();
		}

		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		static extern void MorphemeSystemComponent_SystemInit();
		public static void SystemQuit()
		{
			NativeMorphemeLibrary.MorphemeSystemComponent_SystemQuit();
		}

		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		static extern void MorphemeSystemComponent_SystemQuit();
		public static void ThreadInit()
		{
			NativeMorphemeLibrary.MorphemeSystemComponent_ThreadInit();
		}

		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		static extern void MorphemeSystemComponent_ThreadInit();
		public static void ThreadQuit()
		{
			NativeMorphemeLibrary.MorphemeSystemComponent_ThreadQuit();
		}

		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		static extern void MorphemeSystemComponent_ThreadQuit();
		protected void Initialize_private(IntPtr havokWorld, IntPtr heapAllocator)
		{
			// Like the other instance bindings, this one logs the error and throws
			// ObjectDisposedException when the handle is zero, rather than passing a null handle
			// to native code.
			var self_ = ((INativeReference)this).Self;
			if(self_ == IntPtr.Zero)
			{
				Log.Error("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_Initialize_private. MorphemeSystemComponent is disposed.", new ObjectDisposedException("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_Initialize_private. MorphemeSystemComponent is disposed."));
				throw new ObjectDisposedException("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_Initialize_private. MorphemeSystemComponent is disposed.");
			}
			NativeMorphemeLibrary.MorphemeSystemComponent_Initialize_private(self_, havokWorld, heapAllocator);
		}

		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		static extern void MorphemeSystemComponent_Initialize_private(IntPtr self, IntPtr havokWorld, IntPtr heapAllocator);

		protected void DeInitialize_private()
		{
			var self_ = ((INativeReference)this).Self;
			if(self_ == IntPtr.Zero)
			{
				Log.Error("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_DeInitialize_private. MorphemeSystemComponent is disposed.", new ObjectDisposedException("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_DeInitialize_private. MorphemeSystemComponent is disposed."));
				throw new ObjectDisposedException("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_DeInitialize_private. MorphemeSystemComponent is disposed.");
			}
			NativeMorphemeLibrary.MorphemeSystemComponent_DeInitialize_private(self_);
		}

		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		static extern void MorphemeSystemComponent_DeInitialize_private(IntPtr self);

		public void ResetMem()
		{
			var self_ = ((INativeReference)this).Self;
			if(self_ == IntPtr.Zero)
			{
				Log.Error("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_ResetMem. MorphemeSystemComponent is disposed.", new ObjectDisposedException("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_ResetMem. MorphemeSystemComponent is disposed."));
				throw new ObjectDisposedException("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_ResetMem. MorphemeSystemComponent is disposed.");
			}
			NativeMorphemeLibrary.MorphemeSystemComponent_ResetMem(self_);
		}

		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		static extern void MorphemeSystemComponent_ResetMem(IntPtr self);
		/// <summary>
		/// A static native setting. Changing it after construction does not resize the buckets made
		/// in the constructor.
		/// </summary>
		public static int MorphemeThreadCount
		{
			get { return NativeMorphemeLibrary.MorphemeSystemComponent_GetMorphemeThreadCount(); }
			set { NativeMorphemeLibrary.MorphemeSystemComponent_SetMorphemeThreadCount(value); }
		}

		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		static extern int MorphemeSystemComponent_GetMorphemeThreadCount();

		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		static extern void MorphemeSystemComponent_SetMorphemeThreadCount(int threadCount);
		public bool IsInitialized()
		{
			var self_ = ((INativeReference)this).Self;
			if(self_ == IntPtr.Zero)
			{
				Log.Error("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_IsInitialized. MorphemeSystemComponent is disposed.", new ObjectDisposedException("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_IsInitialized. MorphemeSystemComponent is disposed."));
				throw new ObjectDisposedException("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_IsInitialized. MorphemeSystemComponent is disposed.");
			}
			bool __ret = NativeMorphemeLibrary.MorphemeSystemComponent_IsInitialized(self_);
			return __ret;
		}

		/// <summary>
		/// The native bool is marshalled as a single byte.
		/// </summary>
		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		[return: MarshalAs (UnmanagedType.U1)]
		static extern bool MorphemeSystemComponent_IsInitialized(IntPtr self);
		public string GetFormatedNetworkFilename()
		{
			var self_ = ((INativeReference)this).Self;
			if(self_ == IntPtr.Zero)
			{
				Log.Error("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_GetFormatedNetworkFilename. MorphemeSystemComponent is disposed.", new ObjectDisposedException("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_GetFormatedNetworkFilename. MorphemeSystemComponent is disposed."));
				throw new ObjectDisposedException("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_GetFormatedNetworkFilename. MorphemeSystemComponent is disposed.");
			}
			// PtrToStringAnsi copies the native string into a managed one. The native buffer is
			// not freed here.
			string __ret = Marshal.PtrToStringAnsi(NativeMorphemeLibrary.MorphemeSystemComponent_GetFormatedNetworkFilename(self_));
			return __ret;
		}

		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		static extern IntPtr MorphemeSystemComponent_GetFormatedNetworkFilename(IntPtr self);
		/// <summary>
		/// The timestep comes from World.DeltaTime in seconds.
		/// </summary>
		public void PreSimulationPhysics(float timestep)
		{
			var self_ = ((INativeReference)this).Self;
			if(self_ == IntPtr.Zero)
			{
				Log.Error("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_PreSimulationPhysics. MorphemeSystemComponent is disposed.", new ObjectDisposedException("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_PreSimulationPhysics. MorphemeSystemComponent is disposed."));
				throw new ObjectDisposedException("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_PreSimulationPhysics. MorphemeSystemComponent is disposed.");
			}
			NativeMorphemeLibrary.MorphemeSystemComponent_PreSimulationPhysics(self_, timestep);
		}

		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		static extern void MorphemeSystemComponent_PreSimulationPhysics(IntPtr self, float timestep);
		public void PostSimulationPhysics(float timestep)
		{
			var self_ = ((INativeReference)this).Self;
			if(self_ == IntPtr.Zero)
			{
				Log.Error("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_PostSimulationPhysics. MorphemeSystemComponent is disposed.", new ObjectDisposedException("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_PostSimulationPhysics. MorphemeSystemComponent is disposed."));
				throw new ObjectDisposedException("MorphemeSystemComponent", "Failed to call MorphemeSystemComponent_PostSimulationPhysics. MorphemeSystemComponent is disposed.");
			}
			NativeMorphemeLibrary.MorphemeSystemComponent_PostSimulationPhysics(self_, timestep);
		}

		[DllImport ("nativemorpheme", CallingConvention=CallingConvention.Cdecl)]
		static extern void MorphemeSystemComponent_PostSimulationPhysics(IntPtr self, float timestep);
	}
}
