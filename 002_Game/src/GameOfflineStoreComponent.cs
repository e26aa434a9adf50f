/*
 * Offline store component whose purchase call does nothing and whose fast-access hooks pass each
 * request one level down to the base class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Activation;
using Ixtarex.Engine.Memory;
using Ixtarex.Engine.Scripting;
using Ixtarex.Engine.Serialization;
using Ixtarex.Util;
using Ixtarex.Logs;
namespace Game
{
	[KeepInHeadlessMode(true)]
	[Component("Game Specific/MetaGame/Game Offline Store", false)]
	internal class GameOfflineStoreComponent : Ixtarex.Engine.OfflineStoreBase, IFastAccess
	{
		#region some_private_static_fields
		private static System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, Int32> __FastAccessMap;
		#endregion

		public GameOfflineStoreComponent()
		{
		}

		public override void BuyItem(string item, int quantity)
		{
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static Int32 lxm(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, Int32 level)
		{
			// The map starts empty and is created on first use; the Synchronized attribute locks
			// on the type, so concurrent first calls do not race.
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, Int32>(0);
			}
			System.Int32 fastToken;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out fastToken))
			{
				// Keys missing here go to the base class with the level raised by one.
				fastToken = global::Ixtarex.Engine.OfflineStoreBase.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			else
			{
				// A cached token carries the level in its top byte: level 2 and token 5 give
				// 0x02000005.
				fastToken = (fastToken | (level << 24));
			}
			return fastToken;
		}

		void IFastAccess.SetFastValue(Int32 token, Int32 level, System.Object value)
		{
			if (level != 0)
			{
				// Nonzero levels are handed to the base with one level removed; level 0 belongs to
				// this class, which stores nothing.
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}
			Int32 lclToken = token;
		}

		System.Object IFastAccess.GetFastValue(Int32 token, Int32 level)
		{
			Int32 lclToken;
			System.Object result = default(System.Object);
			if (level != 0)
			{
				result = base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			else
			{
				lclToken = token;
			}
			return result;
		}
	}
}
