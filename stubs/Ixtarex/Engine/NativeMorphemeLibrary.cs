// Stand-in for the native animation middleware library "nativemorpheme" (the Morpheme runtime),
// which is not rebuilt: the project's DllImport calls of that library reach these members
// instead. Each native object is a managed state behind a GC handle. It keeps what the callers
// set (system state, thread count, controller and visual transforms, control parameters, flags)
// and loads a rig's animation files through the file callbacks; it reads no network bundle, so
// a character has no bones, events or messages and a definition has no rigs; a node asked for by
// its name gets an id of its own.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	internal static class NativeMorphemeLibrary
	{
		class SystemState
		{
			public bool Initialized;
		}

		class CharacterDefState
		{
			public string FilePath;
			public readonly Dictionary<string, List<byte[]>> RigAnimations = new Dictionary<string, List<byte[]>>();
			public readonly Dictionary<string, int> NodeIds = new Dictionary<string, int>();
		}

		class PhysicsRigState
		{
		}

		class CharacterState
		{
			public bool Active;
			public bool Created;
			public int ThreadId;
			public Vector3 ControllerPos;
			public Quaternion ControllerQuat = Quaternion.Identity;
			public Vector3 VisualPos;
			public Quaternion VisualQuat = Quaternion.Identity;
			public bool UpdateBoneTransforms = true;
			public bool UpdateTrajectory = true;
			public bool ControllerGravityEnabled = true;
			public bool NetworkSerializationEnabled;
			public readonly Dictionary<int, object> ControlParams = new Dictionary<int, object>();
			public readonly Dictionary<string, int> NodeIds = new Dictionary<string, int>();
		}

		static int threadCount = 1;
		static CharacterDef.OpenAnimFileFunc openAnimFile;
		static CharacterDef.GetAnimFileSizeFunc getAnimFileSize;
		static CharacterDef.GetAnimFileFunc getAnimFile;
		static CharacterDef.CloseAnimFileFunc closeAnimFile;
		static readonly ConcurrentDictionary<string, IntPtr> strings = new ConcurrentDictionary<string, IntPtr>();

		static IntPtr New(object state)
		{
			return GCHandle.ToIntPtr(GCHandle.Alloc(state));
		}

		static T Get<T>(IntPtr self)
		{
			return (T)GCHandle.FromIntPtr(self).Target;
		}

		static void Free(IntPtr self)
		{
			GCHandle.FromIntPtr(self).Free();
		}

		/// <summary>
		/// A string the library owns, as the native side returns it: it stays valid for the process.
		/// </summary>
		static IntPtr NativeString(string s)
		{
			return strings.GetOrAdd(s, Marshal.StringToHGlobalAnsi);
		}

		static Exception NoSuch(string what, int index)
		{
			return new ArgumentOutOfRangeException("index", index, "The stand-in runtime has no " + what + " " + index + ".");
		}

		#region MorphemeSystemComponent
		public static IntPtr MorphemeSystemComponent_Construct()
		{
			return New(new SystemState());
		}

		public static void MorphemeSystemComponent_Destruct(IntPtr self)
		{
			Free(self);
		}

		public static void MorphemeSystemComponent_SetNativeCallbacks(MorphemeSystemComponent.BeginProfilingFunc beginProfilingFunc, MorphemeSystemComponent.EndProfilingFunc endProfilingFunc, MorphemeSystemComponent.LogWarningFunc logWarningFunc)
		{
		}

		public static void MorphemeSystemComponent_SystemInit()
		{
		}

		public static void MorphemeSystemComponent_SystemQuit()
		{
		}

		public static void MorphemeSystemComponent_ThreadInit()
		{
		}

		public static void MorphemeSystemComponent_ThreadQuit()
		{
		}

		public static void MorphemeSystemComponent_Initialize_private(IntPtr self, IntPtr havokWorld, IntPtr heapAllocator)
		{
			Get<SystemState>(self).Initialized = true;
		}

		public static void MorphemeSystemComponent_DeInitialize_private(IntPtr self)
		{
			Get<SystemState>(self).Initialized = false;
		}

		public static void MorphemeSystemComponent_ResetMem(IntPtr self)
		{
		}

		public static int MorphemeSystemComponent_GetMorphemeThreadCount()
		{
			return threadCount;
		}

		public static void MorphemeSystemComponent_SetMorphemeThreadCount(int count)
		{
			threadCount = count;
		}

		public static bool MorphemeSystemComponent_IsInitialized(IntPtr self)
		{
			return Get<SystemState>(self).Initialized;
		}

		/// <summary>
		/// The platform tag of the network files this machine reads: byte order and pointer size.
		/// </summary>
		public static IntPtr MorphemeSystemComponent_GetFormatedNetworkFilename(IntPtr self)
		{
			return NativeString((BitConverter.IsLittleEndian ? "LE" : "BE") + (IntPtr.Size * 8));
		}

		public static void MorphemeSystemComponent_PreSimulationPhysics(IntPtr self, float timestep)
		{
		}

		public static void MorphemeSystemComponent_PostSimulationPhysics(IntPtr self, float timestep)
		{
		}
		#endregion

		#region CharacterDef
		public static void CharacterDef_SetNativeCallbacks(CharacterDef.OpenAnimFileFunc openAnimFileFunc, CharacterDef.GetAnimFileSizeFunc getAnimFileSizeFunc, CharacterDef.GetAnimFileFunc getAnimFileFunc, CharacterDef.CloseAnimFileFunc closeAnimFileFunc)
		{
			openAnimFile = openAnimFileFunc;
			getAnimFileSize = getAnimFileSizeFunc;
			getAnimFile = getAnimFileFunc;
			closeAnimFile = closeAnimFileFunc;
		}

		/// <summary>
		/// An empty bundle is no definition.
		/// </summary>
		public static IntPtr CharacterDef_CreateCharacterDef_private(IntPtr bundle, int bundleSize, string filepath)
		{
			if (bundle == IntPtr.Zero || bundleSize <= 0)
				return IntPtr.Zero;
			return New(new CharacterDefState { FilePath = filepath });
		}

		public static IntPtr CharacterDef_Construct(IntPtr characterDef)
		{
			return New(Get<CharacterDefState>(characterDef));
		}

		public static void CharacterDef_Destruct(IntPtr self)
		{
			Free(self);
		}

		public static int CharacterDef_GetRigIndex(IntPtr self, string rigName)
		{
			return -1;
		}

		public static IntPtr CharacterDef_GetPhysicsRigDef_private(IntPtr self, string rigName)
		{
			return IntPtr.Zero;
		}

		public static int CharacterDef_GetNumberOfRigs_private(IntPtr self)
		{
			return 0;
		}

		public static IntPtr CharacterDef_GetRigNameFromIndex_private(IntPtr self, int rigIndex)
		{
			throw NoSuch("rig", rigIndex);
		}

		public static int CharacterDef_GetNodeIDFromNodeName(IntPtr self, string nodeName)
		{
			return NodeId(Get<CharacterDefState>(self).NodeIds, nodeName);
		}

		/// <summary>
		/// There is no graph to evaluate: the inputs are left as they are.
		/// </summary>
		public static bool CharacterDef_Prediction_private(IntPtr self, int nodeId, string modelName, string rigName, IntPtr dataTypeArray, IntPtr dataArray, int numberOfDataEntries)
		{
			return false;
		}

		public static void CharacterDef_LoadAllAnimations_private(IntPtr self, string animFilesDirectory)
		{
			LoadAnimFiles(Get<CharacterDefState>(self), "", animFilesDirectory);
		}

		/// <summary>
		/// Loads the rig's animation files, named after the rig: Rig_Walk.anim is Rig's Walk.
		/// </summary>
		public static bool CharacterDef_LoadAnimationsForRigName_private(IntPtr self, string rigName, string animFilesDirectory)
		{
			LoadAnimFiles(Get<CharacterDefState>(self), rigName, animFilesDirectory);
			return true;
		}

		public static bool CharacterDef_UnloadAnimationsForRigName_private(IntPtr self, string rigName)
		{
			var state = Get<CharacterDefState>(self);
			lock (state.RigAnimations)
				return state.RigAnimations.Remove(rigName ?? "");
		}

		/// <summary>
		/// Reads each file through the callbacks, as the runtime does: open, size, data, close.
		/// </summary>
		static void LoadAnimFiles(CharacterDefState state, string rigName, string directory)
		{
			rigName = rigName ?? "";
			directory = string.IsNullOrEmpty(directory) ? "." : directory;
			var animations = new List<byte[]>();
			if (Directory.Exists(directory))
			{
				foreach (var file in Directory.GetFiles(directory, rigName.Length > 0 ? rigName + "_*.anim" : "*.anim"))
				{
					openAnimFile(file);
					var data = new byte[getAnimFileSize(file)];
					var pointer = getAnimFile(file);
					if (pointer != IntPtr.Zero)
						Marshal.Copy(pointer, data, 0, data.Length);
					closeAnimFile(file);
					animations.Add(data);
				}
			}
			lock (state.RigAnimations)
				state.RigAnimations[rigName] = animations;
		}
		#endregion

		#region PhysicsRigDef
		public static IntPtr PhysicsRigDef_Construct(IntPtr physicsRigDef)
		{
			return New(new PhysicsRigState());
		}

		public static void PhysicsRigDef_Destruct(IntPtr self)
		{
			Free(self);
		}

		public static int PhysicsRigDef_GetNumberOfBones(IntPtr self)
		{
			return 0;
		}

		public static IntPtr PhysicsRigDef_GetBoneName_private(IntPtr self, int boneIndex)
		{
			throw NoSuch("bone", boneIndex);
		}

		public static Transform PhysicsRigDef_GetBoneTransform_private(IntPtr self, int boneIndex)
		{
			throw NoSuch("bone", boneIndex);
		}

		public static int PhysicsRigDef_GetNumberOfCapsuleShapes(IntPtr self, int boneIndex)
		{
			throw NoSuch("bone", boneIndex);
		}

		public static void PhysicsRigDef_GetCapsule(IntPtr self, int boneIndex, int capsuleIndex, IntPtr ret)
		{
			throw NoSuch("bone", boneIndex);
		}

		public static int PhysicsRigDef_GetNumberOfBoxShapes(IntPtr self, int boneIndex)
		{
			throw NoSuch("bone", boneIndex);
		}

		public static void PhysicsRigDef_GetBox(IntPtr self, int boneIndex, int boxIndex, IntPtr ret)
		{
			throw NoSuch("bone", boneIndex);
		}

		public static int PhysicsRigDef_GetNumberOfJoints(IntPtr self)
		{
			return 0;
		}

		public static IntPtr PhysicsRigDef_GetJointName_private(IntPtr self, int jointIndex)
		{
			throw NoSuch("joint", jointIndex);
		}

		public static void PhysicsRigDef_GetJointData_private(IntPtr self, int jointIndex, IntPtr ret)
		{
			throw NoSuch("joint", jointIndex);
		}
		#endregion

		#region MorphemeComponent
		public static IntPtr MorphemeComponent_Construct(IntPtr morphemeSystem)
		{
			return New(new CharacterState());
		}

		public static void MorphemeComponent_Destruct(IntPtr self)
		{
			Free(self);
		}

		public static void MorphemeComponent_SetActive(IntPtr self, bool active)
		{
			Get<CharacterState>(self).Active = active;
		}

		public static void MorphemeComponent_Terminate(IntPtr self)
		{
			Get<CharacterState>(self).Created = false;
		}

		/// <summary>
		/// The character starts where it is given: its controller and visual transforms.
		/// </summary>
		public static bool MorphemeComponent_CreateMorphemeCharacter_private(IntPtr self, IntPtr characterDef, string rigName, float px, float py, float pz, float qx, float qy, float qz, float qw, float scale)
		{
			if (characterDef == IntPtr.Zero)
				return false;
			var state = Get<CharacterState>(self);
			state.ControllerPos = state.VisualPos = new Vector3(px, py, pz);
			state.ControllerQuat = state.VisualQuat = new Quaternion(qx, qy, qz, qw);
			state.Created = true;
			return true;
		}

		public static void MorphemeComponent_SetMorphemeThreadId(IntPtr self, int idx)
		{
			Get<CharacterState>(self).ThreadId = idx;
		}

		public static void MorphemeComponent_UpdateNetworkPreCharacterControllerThreaded(IntPtr self, float deltaTime)
		{
		}

		public static void MorphemeComponent_UpdateNetworkCharacterControllerNotSafe(IntPtr self, float deltaTime)
		{
		}

		public static void MorphemeComponent_UpdateNetworkPostCharacterControllerThreaded(IntPtr self, float deltaTime)
		{
		}

		public static void MorphemeComponent_UpdateNetworkFinishNotSafe(IntPtr self, float deltaTime)
		{
		}

		public static void MorphemeComponent_UpdateNetwork(IntPtr self, float deltaTime)
		{
		}

		public static void MorphemeComponent_PostUpdateNetwork(IntPtr self)
		{
		}

		public static int MorphemeComponent_GetBoneCount(IntPtr self)
		{
			return 0;
		}

		public static IntPtr MorphemeComponent_GetBoneName(IntPtr self, int id)
		{
			throw NoSuch("bone", id);
		}

		public static void MorphemeComponent_GetLocalBonePos_private(IntPtr self, int id, IntPtr pos)
		{
			throw NoSuch("bone", id);
		}

		public static void MorphemeComponent_GetLocalBoneScale_private(IntPtr self, int id, IntPtr scale)
		{
			throw NoSuch("bone", id);
		}

		public static void MorphemeComponent_GetLocalBoneQuat_private(IntPtr self, int id, IntPtr q)
		{
			throw NoSuch("bone", id);
		}

		public static void MorphemeComponent_GetLocalBonesPos_private(IntPtr self, int bonesCount, IntPtr pos)
		{
			if (bonesCount > 0)
				throw NoSuch("bone", 0);
		}

		public static void MorphemeComponent_GetLocalBonesScale_private(IntPtr self, int bonesCount, IntPtr scale)
		{
			if (bonesCount > 0)
				throw NoSuch("bone", 0);
		}

		public static void MorphemeComponent_GetLocalBonesQuat_private(IntPtr self, int bonesCount, IntPtr q)
		{
			if (bonesCount > 0)
				throw NoSuch("bone", 0);
		}

		public static void MorphemeComponent_UpdateBonesTransforms(IntPtr self, IntPtr worldTransforms)
		{
		}

		public static unsafe void MorphemeComponent_GetWorldPhysicControllerPos_private(IntPtr self, IntPtr pos)
		{
			*(Vector3*)pos = Get<CharacterState>(self).ControllerPos;
		}

		public static unsafe void MorphemeComponent_SetWorldPhysicControllerPos_private(IntPtr self, IntPtr pos)
		{
			Get<CharacterState>(self).ControllerPos = *(Vector3*)pos;
		}

		public static unsafe void MorphemeComponent_GetWorldPhysicControllerQuat_private(IntPtr self, IntPtr q)
		{
			*(Quaternion*)q = Get<CharacterState>(self).ControllerQuat;
		}

		public static unsafe void MorphemeComponent_SetWorldPhysicControllerQuat_private(IntPtr self, IntPtr quat)
		{
			Get<CharacterState>(self).ControllerQuat = *(Quaternion*)quat;
		}

		public static unsafe void MorphemeComponent_GetWorldVisualPos_private(IntPtr self, IntPtr pos)
		{
			*(Vector3*)pos = Get<CharacterState>(self).VisualPos;
		}

		public static unsafe void MorphemeComponent_SetWorldVisualPos_private(IntPtr self, IntPtr pos)
		{
			Get<CharacterState>(self).VisualPos = *(Vector3*)pos;
		}

		public static unsafe void MorphemeComponent_GetWorldVisualQuat_private(IntPtr self, IntPtr q)
		{
			*(Quaternion*)q = Get<CharacterState>(self).VisualQuat;
		}

		public static unsafe void MorphemeComponent_SetWorldVisualQuat_private(IntPtr self, IntPtr quat)
		{
			Get<CharacterState>(self).VisualQuat = *(Quaternion*)quat;
		}

		public static bool MorphemeComponent_GetUpdateBoneTransforms(IntPtr self)
		{
			return Get<CharacterState>(self).UpdateBoneTransforms;
		}

		public static void MorphemeComponent_SetUpdateBoneTransforms(IntPtr self, bool update)
		{
			Get<CharacterState>(self).UpdateBoneTransforms = update;
		}

		public static bool MorphemeComponent_GetUpdateTrajectory(IntPtr self)
		{
			return Get<CharacterState>(self).UpdateTrajectory;
		}

		public static void MorphemeComponent_SetUpdateTrajectory(IntPtr self, bool update)
		{
			Get<CharacterState>(self).UpdateTrajectory = update;
		}

		public static bool MorphemeComponent_GetControllerGravityEnabled(IntPtr self)
		{
			return Get<CharacterState>(self).ControllerGravityEnabled;
		}

		public static void MorphemeComponent_SetControllerGravityEnabled(IntPtr self, bool enabled)
		{
			Get<CharacterState>(self).ControllerGravityEnabled = enabled;
		}

		public static float MorphemeComponent_GetAnimationDuration(IntPtr self, int nodeId)
		{
			return 0f;
		}

		public static IntPtr MorphemeComponent_GetAnimSetName(IntPtr self, int animSetIndex)
		{
			return IntPtr.Zero;
		}

		public static bool MorphemeComponent_IsInRagdoll(IntPtr self)
		{
			return false;
		}

		public static void MorphemeComponent_InitNetworkSerialization(IntPtr self)
		{
			Get<CharacterState>(self).NetworkSerializationEnabled = true;
		}

		public static void MorphemeComponent_InitNetworkSerializationPacket(IntPtr self)
		{
		}

		public static void MorphemeComponent_SetAllControlParamSerialization(IntPtr self, bool serialize)
		{
		}

		public static void MorphemeComponent_SetControlParamSerializationDesc(IntPtr self, int nodeId, bool serialize, bool quantiseFloat, float quantiseFactor, float quantiseOffset, int bitsOfPrecision)
		{
		}

		public static void MorphemeComponent_SetControlParamSerializationDescWithRange(IntPtr self, int nodeId, bool serialize, bool quantiseFloat, float minValue, float maxValue, int bitsOfPrecision)
		{
		}

		public static void MorphemeComponent_SetSerializeMessageID(IntPtr self, int messageId, bool serialize)
		{
		}

		public static void MorphemeComponent_SetNetworkSyncPacket(IntPtr self, IntPtr data)
		{
		}

		public static IntPtr MorphemeComponent_CreateNetworkSyncPacket(IntPtr self)
		{
			return IntPtr.Zero;
		}

		public static int MorphemeComponent_GetNetworkSyncPacketSize(IntPtr self)
		{
			return 0;
		}

		public static void MorphemeComponent_ClearAllNetworkSerializationMessage(IntPtr self)
		{
		}

		public static bool MorphemeComponent_GetIsNetworkSerializationEnabled(IntPtr self)
		{
			return Get<CharacterState>(self).NetworkSerializationEnabled;
		}

		public static int MorphemeComponent_GetNodeIDFromNodeName(IntPtr self, string nodeName)
		{
			return NodeId(Get<CharacterState>(self).NodeIds, nodeName);
		}

		/// <summary>
		/// A node's id by its name: each name its own, given in the order they are first asked for.
		/// </summary>
		static int NodeId(Dictionary<string, int> ids, string nodeName)
		{
			lock (ids)
			{
				if (!ids.TryGetValue(nodeName, out int id))
					ids[nodeName] = id = ids.Count;
				return id;
			}
		}

		public static int MorphemeComponent_GetNodeIDFromTagName(IntPtr self, string tagName)
		{
			return -1;
		}

		public static int MorphemeComponent_GetNodeIDsFromTagName_private(IntPtr self, string tagName, IntPtr nodeIDArray)
		{
			return 0;
		}

		public static IntPtr MorphemeComponent_GetNodeNameFromNodeID(IntPtr self, int nodeID)
		{
			return IntPtr.Zero;
		}

		public static int MorphemeComponent_GetActiveNodes_private(IntPtr self, IntPtr nodeIds, int maxLength)
		{
			return 0;
		}

		public static int MorphemeComponent_GetMessageId(IntPtr self, string msgName)
		{
			return -1;
		}

		public static bool MorphemeComponent_SendMessage(IntPtr self, int msgId)
		{
			return false;
		}

		public static bool MorphemeComponent_SendScalingMessage(IntPtr self, int msgId, IntPtr scaleValues, int numberOfValues)
		{
			return false;
		}

		static T GetParam<T>(IntPtr self, int nodeId)
		{
			var parameters = Get<CharacterState>(self).ControlParams;
			lock (parameters)
			{
				object value;
				return parameters.TryGetValue(nodeId, out value) && value is T ? (T)value : default(T);
			}
		}

		static void SetParam(IntPtr self, int nodeId, object value)
		{
			var parameters = Get<CharacterState>(self).ControlParams;
			lock (parameters)
				parameters[nodeId] = value;
		}

		public static void MorphemeComponent_SetFloat_private(IntPtr self, int nodeId, float Value)
		{
			SetParam(self, nodeId, Value);
		}

		public static void MorphemeComponent_SetInt(IntPtr self, int nodeId, int Value)
		{
			SetParam(self, nodeId, Value);
		}

		public static void MorphemeComponent_SetUInt(IntPtr self, int nodeId, uint Value)
		{
			SetParam(self, nodeId, Value);
		}

		public static void MorphemeComponent_SetBool(IntPtr self, int nodeId, bool Value)
		{
			SetParam(self, nodeId, Value);
		}

		public static unsafe void MorphemeComponent_SetVector3_private(IntPtr self, int nodeId, IntPtr Value)
		{
			SetParam(self, nodeId, *(Vector3*)Value);
		}

		public static float MorphemeComponent_GetFloat_private(IntPtr self, int nodeId)
		{
			return GetParam<float>(self, nodeId);
		}

		public static int MorphemeComponent_GetInt(IntPtr self, int nodeId)
		{
			return GetParam<int>(self, nodeId);
		}

		public static uint MorphemeComponent_GetUInt(IntPtr self, int nodeId)
		{
			return GetParam<uint>(self, nodeId);
		}

		public static bool MorphemeComponent_GetBool(IntPtr self, int nodeId)
		{
			return GetParam<bool>(self, nodeId);
		}

		public static unsafe void MorphemeComponent_GetVector3_private(IntPtr self, int nodeId, IntPtr pos)
		{
			*(Vector3*)pos = GetParam<Vector3>(self, nodeId);
		}

		public static int MorphemeComponent_FillEventList(IntPtr self)
		{
			return 0;
		}

		public static int MorphemeComponent_GetEventTrackId(IntPtr self, int index)
		{
			throw NoSuch("event", index);
		}

		public static int MorphemeComponent_GetEventNameId(IntPtr self, int index)
		{
			throw NoSuch("event", index);
		}

		public static float MorphemeComponent_GetEventValue(IntPtr self, int index)
		{
			throw NoSuch("event", index);
		}

		public static float MorphemeComponent_GetEventBlendWeight(IntPtr self, int index)
		{
			throw NoSuch("event", index);
		}

		public static bool MorphemeComponent_IsEventDiscrete(IntPtr self, int index)
		{
			throw NoSuch("event", index);
		}

		public static IntPtr MorphemeComponent_GetEventTrackName(IntPtr self, int id)
		{
			return IntPtr.Zero;
		}

		public static IntPtr MorphemeComponent_GetEventName_private(IntPtr self, int id)
		{
			return IntPtr.Zero;
		}

		public static void MorphemeComponent_ClearEventList(IntPtr self)
		{
		}

		public static int MorphemeComponent_GetBroadcastedMessageCount(IntPtr self)
		{
			return 0;
		}

		public static void MorphemeComponent_GetBroadcastedMessageIDs(IntPtr self, IntPtr messageIds, int size)
		{
		}
		#endregion
	}
}
