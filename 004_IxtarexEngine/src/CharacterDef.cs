using Ixtarex.Templates;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Ixtarex.Util;
using System.Threading;
using System.IO;

namespace Ixtarex.Engine
{
	public class CharacterDef : IDisposable, INativeReference
	{
		public delegate void OpenAnimFileFunc(string animFileName);
		public delegate void CloseAnimFileFunc(string animFileName);
		public delegate int GetAnimFileSizeFunc(string animFileName);
		public delegate IntPtr GetAnimFileFunc(string animFileName);

		string filePath;
		bool loadAllAnimations;
		public int NumberOfUses;
		
		/// <summary>
		/// The native loader calls back into managed code on the same thread that started the load,
		/// so the per-thread dictionary lets concurrent loads on different threads keep separate
		/// file sets. It is non-null only inside LoadAnimationsForRigName or LoadAllAnimations;
		/// callbacks arriving outside that window do nothing.
		/// </summary>
		static ThreadLocal<Dictionary<string, Tuple<byte[], PinnedPointer>>> animFiles = new ThreadLocal<Dictionary<string,Tuple<byte[],PinnedPointer>>>();
		
		/// <summary>
		/// The delegates are kept in static fields so the garbage collector never collects them
		/// while native code still holds their function pointers.
		/// </summary>
		static OpenAnimFileFunc OpenAnimFileFuncDelegate = new OpenAnimFileFunc(OnOpenAnimFileFunc);
		static GetAnimFileSizeFunc GetAnimFileSizeFuncDelegate = new GetAnimFileSizeFunc(OnGetAnimFileSizeFunc);
		static GetAnimFileFunc GetAnimFileFuncDelegate = new GetAnimFileFunc(OnGetAnimFileFunc);
		static CloseAnimFileFunc CloseAnimFileFuncDelegate = new CloseAnimFileFunc(OnCloseAnimFileFunc);

		[TemplateIgnore]
		IntPtr self = IntPtr.Zero;

		bool disposed = false;

		#region Import
		[DllImport("nativemorpheme", EntryPoint = "CharacterDef_Destruct", CallingConvention = CallingConvention.Cdecl)]
		static extern void CharacterDef_Destruct(IntPtr self);

		[DllImport("nativemorpheme", EntryPoint = "CharacterDef_Construct", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CharacterDef_Construct(IntPtr characterDef);

		[DllImport("nativemorpheme", EntryPoint = "CharacterDef_GetRigIndex", CallingConvention = CallingConvention.Cdecl)]
		static extern int CharacterDef_GetRigIndex(IntPtr self, string rigName);

		[DllImport("nativemorpheme", EntryPoint = "CharacterDef_GetPhysicsRigDef_private", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CharacterDef_GetPhysicsRigDef_private(IntPtr self, string rigName);

		[DllImport("nativemorpheme", EntryPoint = "CharacterDef_LoadAllAnimations_private", CallingConvention = CallingConvention.Cdecl)]
		static extern void CharacterDef_LoadAllAnimations_private(IntPtr self, string animFilesDirectory);

		[DllImport("nativemorpheme", EntryPoint = "CharacterDef_LoadAnimationsForRigName_private", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool CharacterDef_LoadAnimationsForRigName_private(IntPtr self, string rigName, string animFilesDirectory);

		[DllImport("nativemorpheme", EntryPoint = "CharacterDef_UnloadAnimationsForRigName_private", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool CharacterDef_UnloadAnimationsForRigName_private(IntPtr self, string rigName);

		[DllImport("nativemorpheme", EntryPoint = "CharacterDef_GetNodeIDFromNodeName", CallingConvention = CallingConvention.Cdecl)]
		static extern int CharacterDef_GetNodeIDFromNodeName(IntPtr self, string nodeName);

		[DllImport("nativemorpheme", EntryPoint = "CharacterDef_GetNumberOfRigs_private", CallingConvention = CallingConvention.Cdecl)]
		static extern int CharacterDef_GetNumberOfRigs_private(IntPtr self);

		[DllImport("nativemorpheme", EntryPoint = "CharacterDef_GetRigNameFromIndex_private", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CharacterDef_GetRigNameFromIndex_private(IntPtr self, int rigIndex);

		[DllImport("nativemorpheme", EntryPoint = "CharacterDef_Prediction_private", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		static extern bool CharacterDef_Prediction_private(IntPtr self, int nodeId, string modelName, string rigName, IntPtr dataTypeArray, IntPtr dataArray, int numberOfDataEntries);

		[DllImport("nativemorpheme", EntryPoint = "CharacterDef_SetNativeCallbacks", CallingConvention = CallingConvention.Cdecl)]
		static extern void CharacterDef_SetNativeCallbacks(OpenAnimFileFunc openAnimFileFunc, GetAnimFileSizeFunc getAnimFileSizeFunc, GetAnimFileFunc getAnimFileFunc, CloseAnimFileFunc closeAnimFileFunc);

		[DllImport("nativemorpheme", EntryPoint = "CharacterDef_CreateCharacterDef_private", CallingConvention = CallingConvention.Cdecl)]
		static extern IntPtr CharacterDef_CreateCharacterDef_private(IntPtr bundle, int bundleSize, string filepath);
		#endregion

		/// <summary>
		/// Holds the typed input values provided to a Morpheme prediction
		/// </summary>
		public class PredictionData
		{
			internal Vector4[] data;			
			internal int[] dataType;

			public int Count
			{
				get { return data.Length; }
			}
#pragma warning disable 169, 0649
			/// <summary>
			/// These values are the integers written into dataType and passed natively: 0 float, 1
			/// three-component vector, 2 quaternion.
			/// </summary>
			private enum PredictionDataType : int
			{
				Float,
				Vector3,
				Quaternion
			}
#pragma warning restore 169, 0649
			/// <summary>
			/// Prepares an array on a predictionData.
			/// </summary>
			/// <param name="numberOfEntries">Number of different inputs provided to Morpheme.  Usually should match the number of RootControlParameter matches present in Morpheme AnimGraph.</param>
			public PredictionData(int numberOfEntries)
			{
				data = new Vector4[numberOfEntries];
				dataType = new int[numberOfEntries];				
			}

			/// <summary>
			/// Retrieves the floating point input to the Morpheme graph at the specified index.
			/// </summary>
			/// <param name="index">DEPENDENT on nodeName argument defined for prediction execution. Index input for which node the input should be applied.</param>			
			public float GetFloat(int index)
			{
				// The int type tag is compared after conversion to float; this works for these
				// small enum values.
				Log.Assert(dataType[index] == (float)PredictionDataType.Float);
				return data[index].X;
			}

			/// <summary>
			/// Provide a floating point input to the Morpheme graph at the specified index.
			/// </summary>
			/// <param name="index">DEPENDENT on nodeName argument defined for prediction execution. Index input for which node the input should be applied.</param>			
			public void SetFloat(int index, float value)
			{
				dataType[index] = (int)PredictionDataType.Float;
				// Every entry takes one Vector4 slot whatever its type, so data and dataType stay
				// index-aligned. A float 2.5 is stored as (2.5, 0, 0, 0).
				data[index] = new Vector4(value, 0, 0, 0);
			}

			/// <summary>
			/// Retrieves the vector3 input to the Morpheme graph at the specified index.
			/// </summary>
			/// <param name="index">DEPENDENT on nodeName argument defined for prediction execution. Index input for which node the input should be applied.</param>
			public Vector3 GetVector3(int index)
			{
				Log.Assert(dataType[index] == (float)PredictionDataType.Vector3);
				return new Vector3(data[index].X, data[index].Y, data[index].Z);
			}

			/// <summary>
			/// Provide a vector3 input to the Morpheme graph at the specified index.
			/// </summary>
			/// <param name="index">DEPENDENT on nodeName argument defined for prediction execution. Index input for which node the input should be applied.</param>
			public void SetVector3(int index, Vector3 value)
			{
				dataType[index] = (int)PredictionDataType.Vector3;				
				data[index] = new Vector4(value, 0);	// Vector3 is converted to Vector4 due to memory alignment structure of engine.
			}

			/// <summary>
			/// Retrieves the quaternion input to the Morpheme graph at the specified index
			/// </summary>
			/// <param name="index">DEPENDENT on nodeName argument defined for prediction execution. Index input for which node the input should be applied.</param>
			public Quaternion GetQuaternion(int index)
			{
				Log.Assert(dataType[index] == (float)PredictionDataType.Quaternion);
				return new Quaternion
				{
					X = data[index].X,
					Y = data[index].Y,
					Z = data[index].Z,
					W = data[index].W
				};
			}

			/// <summary>
			/// Provides a quaternion input to the Morpheme graph at the specified index
			/// </summary>
			/// <param name="index">DEPENDENT on nodeName argument defined for prediction execution. Index input for which node the input should be applied.</param>
			public void SetQuaternion(int index, Quaternion value)
			{
				dataType[index] = (int)PredictionDataType.Quaternion;				
				data[index] = new Vector4(value.X, value.Y, value.Z, value.W);
			}
		}

		/// <summary>
		/// Enumerates the RigNames that are available for the given CharacterDef
		/// </summary>
		public IEnumerable<string> AvailableRigs
		{
			get
			{
				int numberOfRigs = GetNumberOfRigs_private();
				for (int i = 0; i < numberOfRigs; ++i)
					yield return GetRigNameFromIndex_private(i);
			}
		}

		/// <summary>
		/// Enumerates the rig animation file names that are currently loaded
		/// </summary>
		public IEnumerable<string> LoadedRigs
		{
			get
			{
				return loadedRigs.Keys;
			}
		}

		Dictionary<string, int> loadedRigs = new Dictionary<string, int>();
		/// <summary>
		/// Registers the file callbacks once per process, before any native load can ask for an
		/// animation file.
		/// </summary>
		static CharacterDef()
		{
			CharacterDef.SetNativeCallbacks(OpenAnimFileFuncDelegate, GetAnimFileSizeFuncDelegate, GetAnimFileFuncDelegate, CloseAnimFileFuncDelegate);
		}

		bool autoDestroy = true;
		/// <summary>
		/// The native handle is constructed before any animation load because every load call
		/// throws ObjectDisposedException while self is zero.
		/// </summary>
		internal CharacterDef(string filePath, bool loadAllAnimations, IntPtr nativeCharacterDef)
		{
			this.filePath = filePath;
			this.loadAllAnimations = loadAllAnimations;
			ConstructNative(nativeCharacterDef);
			if (loadAllAnimations)
			{
				string characterDefDirectory = Path.GetDirectoryName(filePath);
				LoadAllAnimations();
			}
		}

		/// <summary>
		/// Evaluates whether the physics rig definition exists for this CharacterDef
		/// </summary>
		public bool HasPhysicsRigDef(string rigName)
		{			
			return GetPhysicsRigDef_private(rigName) != IntPtr.Zero;
		}

		/// <summary>
		/// Retrieves a PhysicsRigDef for the given RigName
		/// </summary>
		public PhysicsRigDef GetPhysicsRigDef(string rigName)
		{			
			return new PhysicsRigDef(GetPhysicsRigDef_private(rigName));
		}

		/// <summary>
		/// Creates an initialized character def from the .bundle character definition file.
		/// </summary>
		/// <param name="filePath">The file path of the character def to load</param>
		/// <param name="loadAllAnimations">Specify if every single animation files are loaded, or only animations set on the network instance will be loaded</param>
		public static CharacterDef CreateCharacterDef(string filePath, bool loadAllAnimations)
		{
			byte[] data = AssetStream.ReadAllBytes(filePath);
			// The bundle bytes are pinned only for the creation call. A zero result is logged and
			// turned into a null return, so callers must check for null.
			using (var dataPtr = new PinnedPointer(data))
			{
				IntPtr result = CharacterDef.CreateCharacterDef_private(dataPtr, data.Length, filePath);
				if (result != IntPtr.Zero)
					return new CharacterDef(filePath, loadAllAnimations, result);
			}

			Log.Warning("MORPHEME UNABLE TO LOAD: " + filePath);
			return null;
		}
		
		/// <summary>
		/// Given a dictionary of dependents and input values, procedures a prediction.  The prediction is generally offset 
		/// between the framerate of the native code and the game.  This offset means that a different prediction should be
		/// requested than for the next timestep or frame.  Not fully implemented but generally a "60Hz framerate" value should
		/// be provided to get a consistent prediction independent of the framerate.
		/// </summary>
		/// <param name="nodeName">String name of the node that should be evaluated</param>
		/// <param name="modelName">String name of the network instance</param>
		/// <param name="rigName">String value of the name of the rig that is desired for a prediction run/param>
		/// <param name="predictionData">A list of data definitions that describe the rigs parameter input values for prediction</param>
		/// <returns>True if prediction evaluation succeeded</returns>
		public bool Predict(string nodeName, string modelName, string rigName, PredictionData predictionData)
		{
			return Predict(this.GetNodeIDFromNodeName(nodeName), modelName, rigName, predictionData);			
		}

		/// <summary>
		/// Given a dictionary of dependents and input values, procedures a prediction.  The prediction is generally offset 
		/// between the framerate of the native code and the game.  This offset means that a different prediction should be
		/// requested than for the next timestep or frame.  Not fully implemented but generally a "60Hz framerate" value should
		/// be provided to get a consistent prediction independent of the framerate.
		/// </summary>
		/// <param name="nodeId">Integer index of the node to be evaluated</param>
		/// <param name="modelName">String name of the network instance</param>
		/// <param name="rigName">String value of the name of the rig that is desired for a prediction run/param>
		/// <param name="predictionData">A list of data definitions that describe the rigs parameter input values for prediction</param>
		/// <returns>True if prediction evaluation succeeded</returns>
		public bool Predict(int nodeId, string modelName, string rigName, PredictionData predictionData)
		{
			// Both arrays stay pinned only until the native prediction returns; native code must
			// not keep the pointers afterwards.
			using (var dataPtr = new PinnedPointer(predictionData.data))
			using (var dataType = new PinnedPointer(predictionData.dataType))
				return Prediction_private(nodeId, modelName, rigName, dataType, dataPtr, predictionData.Count);
		}

		/// <summary>
		/// Duty of this function is to add an AnimFile to the managed list of RigName and then load it natively.
		/// It does not matter how many times the same rigName is referenced, the same file is loaded only once.
		/// ReserveAnimationsForRigName and ReleaseAnimationsForRigName calls are balanced, meaning for one call to ReleaseAnimationsForRigName is required a call to ReserveAnimationsForRigName to 
		/// ensure the data is unloaded properly. See CleanupUnusedRigs function that is used to effectively unload unused AnimFile.
		/// </summary>
		/// <param name="rigName">Filename of the rig to be loaded</param>
		public void ReserveAnimationsForRigName(string rigName)
		{
			// No need to manage RigName if loadAllAnimations is called, since AnimFiles are loaded instantly.
			if (loadAllAnimations)
				return;
			
			// A single lock covers both the native load and the counter update, so two threads
			// reserving the same new rig load it only once.
			lock (loadedRigs)
			{
				if (!loadedRigs.ContainsKey(rigName))
				{
					// If the native load fails, nothing is recorded, so the next reserve tries the
					// load again rather than only incrementing a counter.
					if (LoadAnimationsForRigName(rigName))
						loadedRigs.Add(rigName, 1);
				}
				else {
					++loadedRigs[rigName];
				}
			}
		}
		
		/// <summary>
		/// Duty of this function is to decrement the RigName usage, however the managed and natively loaded AnimFile is not unloaded, see CleanupUnusedRigs for more informations.
		/// ReserveAnimationsForRigName and ReleaseAnimationsForRigName calls are balanced, meaning for one call to ReleaseAnimationsForRigName is required a call to ReserveAnimationsForRigName to 
		/// ensure the data is unloaded properly.
		/// </summary>
		/// <param name="rigName">Filename of the rig to be unloaded (if unsued)</param>
		public void ReleaseAnimationsForRigName(string rigName)
		{
			// No need to manage RigName if loadAllAnimations is called, since AnimFiles are loaded instantly.
			if (loadAllAnimations)
				return;

			lock (loadedRigs)
			{
				// Releasing a rig that was never reserved, or whose load failed, is ignored. The
				// count can still go below zero when release calls outnumber reserve calls, and
				// such a rig is then never cleaned up.
				if (loadedRigs.ContainsKey(rigName)) {
					--loadedRigs[rigName];
				}
			}
		}

		/// <summary>
		/// Duty of this function is to identify unused RigNames based on the managed reference counter and to unload the associated AnimFile.
		/// ReserveAnimationsForRigName and ReleaseAnimationsForRigName calls are balanced, meaning for one call to ReleaseAnimationsForRigName is required a call to ReserveAnimationsForRigName to 
		/// ensure the data is unloaded properly.
		/// </summary>
		public void CleanupUnusedRigs()
		{
			// No need to manage RigName if loadAllAnimations is called, since AnimFiles are loaded instantly.
			if (loadAllAnimations)
				return;

			lock (loadedRigs)
			{
				// The keys are copied to an array first because entries are removed while
				// iterating.
				foreach (var rigName in loadedRigs.Keys.ToArray())
				{
					// Only rigs whose count is exactly zero are unloaded. If the native unload
					// fails, the entry stays with count zero and is retried on the next cleanup.
					if (loadedRigs[rigName] == 0)
						if (UnloadAnimationsForRigName(rigName))
							loadedRigs.Remove(rigName);
				}
			}
		}

		bool LoadAnimationsForRigName(string rigName)
		{
			bool retVal = false;
			// A fresh dictionary per call means files read during one rig load are never reused by
			// the next one.
			animFiles.Value = new Dictionary<string, Tuple<byte[], PinnedPointer>>();
			try {
				string characterDefDirectory = Path.GetDirectoryName(filePath);
				retVal = LoadAnimationsForRigName_private(rigName, characterDefDirectory);
			}
			finally {
				// The finally block unpins every file the native side did not close, even when the
				// native load throws (for example a FileNotFoundException from the open callback).
				// Buffers stay pinned only for the duration of the native call.
				foreach (var f in animFiles.Value)
					f.Value.Item2.Dispose();
				animFiles.Value = null;
			}
			return retVal;
		}

		bool UnloadAnimationsForRigName(string rigName)
		{
			return UnloadAnimationsForRigName_private(rigName);
		}

		void LoadAllAnimations()
		{
			animFiles.Value = new Dictionary<string, Tuple<byte[], PinnedPointer>>();
			try
			{
				string characterDefDirectory = Path.GetDirectoryName(filePath);
				LoadAllAnimations_private(characterDefDirectory);
			} finally
			{
				foreach (var f in animFiles.Value)
					f.Value.Item2.Dispose();
				animFiles.Value = null;
			}
		}

		#region AnimFile loading
		[MonoTouch.MonoPInvokeCallback(typeof(OpenAnimFileFunc))]
		static void OnOpenAnimFileFunc(string animFileName)
		{
			// Opening a file name that is already open is a no-op. The file is read whole and
			// pinned so its address stays fixed until close or the end of the load.
			if (animFiles.Value != null && !animFiles.Value.ContainsKey(animFileName))
			{
				if (!TalrolinStream.Exists(animFileName))
					throw new FileNotFoundException("Unable to find animation file " + animFileName, animFileName);

				byte[] data = AssetStream.ReadAllBytes(animFileName);
				animFiles.Value.Add(animFileName, new Tuple<byte[], PinnedPointer>(data, new PinnedPointer(data)));
			}
		}

		[MonoTouch.MonoPInvokeCallback(typeof(GetAnimFileSizeFunc))]
		static int OnGetAnimFileSizeFunc(string animFileName)
		{
			if (animFiles.Value != null && animFiles.Value.ContainsKey(animFileName))
			{
				// A size of 0 and a null pointer are what native code receives for a file that was
				// never opened.
				return animFiles.Value[animFileName].Item1.Length;
			}
			return 0;
		}

		[MonoTouch.MonoPInvokeCallback(typeof(GetAnimFileFunc))]
		static IntPtr OnGetAnimFileFunc(string animFileName)
		{
			if (animFiles.Value != null && animFiles.Value.ContainsKey(animFileName))
			{
				return animFiles.Value[animFileName].Item2;
			}
			return IntPtr.Zero;
		}

		[MonoTouch.MonoPInvokeCallback(typeof(CloseAnimFileFunc))]
		static void OnCloseAnimFileFunc(string animFileName)
		{
			if (animFiles.Value != null && animFiles.Value.ContainsKey(animFileName))
			{
				// The pin is released on close; the byte array itself is freed later by the
				// garbage collector once the entry is removed.
				animFiles.Value[animFileName].Item2.Dispose();
				animFiles.Value.Remove(animFileName);
			}
		}
		#endregion

		#region GENERATED CODE by MorphemeGenerator.py don't touch
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self 
		{ 
			get{ return self; } 
		}

		protected event System.Action Disposing;

		protected void InitSelf(IntPtr _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;

			if (!autoDestroy)
			{
				// Without auto-destroy, there is nothing for the finalizer to release.
				GC.SuppressFinalize(this);
			}
		}

		void CloseHandle()
		{
			// When autoDestroy is false the native object is owned elsewhere and is never
			// destructed here.
			if (self != IntPtr.Zero && autoDestroy)
			{
				NativeMorphemeLibrary.CharacterDef_Destruct(self);
				self = IntPtr.Zero;
			}
		}

		void IDisposable.Dispose()
		{
			this.Dispose2(true);
			GC.SuppressFinalize(this);
		}

		public void Dispose()
		{
			((IDisposable)this).Dispose();
		}

		protected virtual void Dispose2(bool disposing)
		{
			// Repeated Dispose calls are no-ops. The Disposing event fires only on an explicit
			// Dispose, never from a finalizer path.
			if (!this.disposed)
			{
				if(disposing)
				{
					var temp = Disposing;
					if(temp != null)
					{
						temp();
					}
				}
				CloseHandle();
				disposed = true;
			}
		}

		~CharacterDef()
		{
			// The finalizer only warns and does not free the native object, so an undisposed
			// CharacterDef leaks its native side.
			Console.WriteLine("WARNING: Object of type CharacterDef was not disposed");
		}
	

		protected virtual void ConstructNative(IntPtr characterDef)
		{
			InitSelf(NativeMorphemeLibrary.CharacterDef_Construct(characterDef), true);
		}


		/// <summary>
		/// Retrieve the index of the rig with the given name
		/// </summary>
		/// <param name="rigName">name of the rig</param>
		/// <returns>index (or -1 if it doesn't exist)</returns>
		public int GetRigIndex(string rigName)
		{
			// Every wrapper checks the handle first; after Dispose, self is zero and the call
			// throws rather than passing a null native pointer.
			IntPtr obj = ((INativeReference)this).Self;
			if (obj == IntPtr.Zero)
			{
				Log.Error("CharacterDef", "Failed to call CharacterDef_GetRigIndex. CharacterDef is disposed.", new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_GetRigIndex. CharacterDef is disposed."));
				throw new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_GetRigIndex. CharacterDef is disposed.");
			}
			return NativeMorphemeLibrary.CharacterDef_GetRigIndex(obj, rigName);
		}

		/// <summary>
		/// Retrieves the physics rig definition for a given rig if it exists.
		/// </summary>
		/// <param name="rigName">name of the rig</param>
		/// <returns>native physics rig definition (or zero if it doesn't exist)</returns>
		protected IntPtr GetPhysicsRigDef_private(string rigName)
		{
			IntPtr obj = ((INativeReference)this).Self;
			if (obj == IntPtr.Zero)
			{
				Log.Error("CharacterDef", "Failed to call CharacterDef_GetPhysicsRigDef_private. CharacterDef is disposed.", new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_GetPhysicsRigDef_private. CharacterDef is disposed."));
				throw new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_GetPhysicsRigDef_private. CharacterDef is disposed.");
			}
			return NativeMorphemeLibrary.CharacterDef_GetPhysicsRigDef_private(obj, rigName);
		}

		/// <summary>
		/// Load all animation files associated with the CharacterDef
		/// </summary>
		/// <param name="animFilesDirectory">path to the .anim files</param>
		protected void LoadAllAnimations_private(string animFilesDirectory)
		{
			IntPtr obj = ((INativeReference)this).Self;
			if (obj == IntPtr.Zero)
			{
				Log.Error("CharacterDef", "Failed to call CharacterDef_LoadAllAnimations_private. CharacterDef is disposed.", new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_LoadAllAnimations_private. CharacterDef is disposed."));
				throw new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_LoadAllAnimations_private. CharacterDef is disposed.");
			}
			NativeMorphemeLibrary.CharacterDef_LoadAllAnimations_private(obj, animFilesDirectory);
		}

		/// <summary>
		/// Loads all animations for a given rigName.  The rigName is typically prepended to animation files.  IE Rig_Walk.anim is the "Walk" animation for the "Rig" rig
		/// </summary>
		/// <param name="rigName">Rig to load animations for.</param>
		/// <param name="animFilesDirectory">path to the .anim files</param>
		protected bool LoadAnimationsForRigName_private(string rigName, string animFilesDirectory)
		{
			IntPtr obj = ((INativeReference)this).Self;
			if (obj == IntPtr.Zero)
			{
				Log.Error("CharacterDef", "Failed to call CharacterDef_LoadAnimationsForRigName_private. CharacterDef is disposed.", new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_LoadAnimationsForRigName_private. CharacterDef is disposed."));
				throw new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_LoadAnimationsForRigName_private. CharacterDef is disposed.");
			}
			return NativeMorphemeLibrary.CharacterDef_LoadAnimationsForRigName_private(obj, rigName, animFilesDirectory);
		}

		/// <summary>
		/// Unloads all animations associated with rigName (particularly those associated when calling LoadAnimationsForRigName
		/// </summary>
		/// <param name="rigName">Rig to unload animations for.</param>
		protected bool UnloadAnimationsForRigName_private(string rigName)
		{
			IntPtr obj = ((INativeReference)this).Self;
			if (obj == IntPtr.Zero)
			{
				Log.Error("CharacterDef", "Failed to call CharacterDef_UnloadAnimationsForRigName_private. CharacterDef is disposed.", new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_UnloadAnimationsForRigName_private. CharacterDef is disposed."));
				throw new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_UnloadAnimationsForRigName_private. CharacterDef is disposed.");
			}
			return NativeMorphemeLibrary.CharacterDef_UnloadAnimationsForRigName_private(obj, rigName);
		}

		public int GetNodeIDFromNodeName(string nodeName)
		{
			IntPtr obj = ((INativeReference)this).Self;
			if (obj == IntPtr.Zero)
			{
				Log.Error("CharacterDef", "Failed to call CharacterDef_GetNodeIDFromNodeName. CharacterDef is disposed.", new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_GetNodeIDFromNodeName. CharacterDef is disposed."));
				throw new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_GetNodeIDFromNodeName. CharacterDef is disposed.");
			}
			return NativeMorphemeLibrary.CharacterDef_GetNodeIDFromNodeName(obj, nodeName);
		}

		/// <summary>
		/// Enumerates the number of rigs associated with a character def
		/// </summary>
		protected int GetNumberOfRigs_private()
		{
			IntPtr obj = ((INativeReference)this).Self;
			if (obj == IntPtr.Zero)
			{
				Log.Error("CharacterDef", "Failed to call CharacterDef_GetNumberOfRigs_private. CharacterDef is disposed.", new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_GetNumberOfRigs_private. CharacterDef is disposed."));
				throw new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_GetNumberOfRigs_private. CharacterDef is disposed.");
			}
			return NativeMorphemeLibrary.CharacterDef_GetNumberOfRigs_private(obj);
		}

		/// <summary>
		/// Enumerates the names of the rigs associated with a character def instance.
		/// </summary>
		/// <param name="rigIndex">rigIndex</param>
		protected string GetRigNameFromIndex_private(int rigIndex)
		{
			IntPtr obj = ((INativeReference)this).Self;
			if (obj == IntPtr.Zero)
			{
				Log.Error("CharacterDef", "Failed to call CharacterDef_GetRigNameFromIndex_private. CharacterDef is disposed.", new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_GetRigNameFromIndex_private. CharacterDef is disposed."));
				throw new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_GetRigNameFromIndex_private. CharacterDef is disposed.");
			}
			// The returned native string is copied as ANSI; the managed side does not free it.
			return Marshal.PtrToStringAnsi(NativeMorphemeLibrary.CharacterDef_GetRigNameFromIndex_private(obj, rigIndex));
		}

		/// <summary>
		/// Given a map of dependents and input values, procedures a prediction.  The prediction is generally offset between the framerate of the native code and the game.  This offset means that a different prediction should be requested than for the next timestep or frame.  Not fully implemented but generally a "60Hz framerate" value should be provided to get a consistent prediction independent of the framerate.
		/// </summary>
		/// <param name="nodeId">nodeName</param>
		/// <param name="modelName">modelName</param>
		/// <param name="rigName">name of the rig</param>
		/// <param name="dataTypeArray">Value list of data types to be evaluated (0 for float, 1 for Vector4f, 2 for Quaternion).</param>
		/// <param name="dataArray">Value list of data associated with datatype Supports the following values: float, Vector4f, Quaternion</param>
		/// <param name="numberOfDataEntries">Number of inputs (numbers of entries in the two above arrays).</param>
		protected bool Prediction_private(int nodeId, string modelName, string rigName, IntPtr dataTypeArray, IntPtr dataArray, int numberOfDataEntries)
		{
			IntPtr obj = ((INativeReference)this).Self;
			if (obj == IntPtr.Zero)
			{
				Log.Error("CharacterDef", "Failed to call CharacterDef_Prediction_private. CharacterDef is disposed.", new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_Prediction_private. CharacterDef is disposed."));
				throw new ObjectDisposedException("CharacterDef", "Failed to call CharacterDef_Prediction_private. CharacterDef is disposed.");
			}
			return NativeMorphemeLibrary.CharacterDef_Prediction_private(obj, nodeId, modelName, rigName, dataTypeArray, dataArray, numberOfDataEntries);
		}

		public static void SetNativeCallbacks(OpenAnimFileFunc openAnimFileFunc, GetAnimFileSizeFunc getAnimFileSizeFunc, GetAnimFileFunc getAnimFileFunc, CloseAnimFileFunc closeAnimFileFunc)
		{
			NativeMorphemeLibrary.CharacterDef_SetNativeCallbacks(openAnimFileFunc, getAnimFileSizeFunc, getAnimFileFunc, closeAnimFileFunc);
		}

		/// <summary>
		/// Provided a handle to an exported bundle character def, creates the required RAM structure for the character def for use by subsequent instances.  This is a function of the Native Character Def, so loading a character def instance will internally call this function.
		/// </summary>
		/// <param name="bundle">exported character def</param>
		/// <param name="bundleSize">size of the exported character def file</param>
		/// <param name="filepath">Character Def Package (.bundle, multiple tagged character defs)</param>
		protected static IntPtr CreateCharacterDef_private(IntPtr bundle, int bundleSize, string filepath)
		{
			return NativeMorphemeLibrary.CharacterDef_CreateCharacterDef_private(bundle, bundleSize, filepath);
		}

		#endregion // GENERATED CODE ENDS HERE

	}
}
