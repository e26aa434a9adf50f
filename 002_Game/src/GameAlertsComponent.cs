/*
 * Keeps the alerts component running only on a server world, and routes fast-access reads and
 * writes through the class hierarchy by token and level. It declares no fast-access members of its
 * own. A level-0 token therefore always throws FastAccessException, and a deeper level goes to the
 * base class with one level removed.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Game
{
    public class GameAlertsComponent : AlertsComponent, IFastAccess
    {
        #region AlertsComponent
        protected override async Task InitAsync(CancellationToken ct)
        {
            // Enabled is cleared before base.InitAsync runs, so on a non-server world the base
            // initialisation already sees the component disabled.
            if (World.IsServer() == false)
                Enabled = false;

            await base.InitAsync(ct);
        }

        #endregion

		#region FastAccess
		#region Members
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level == 0)
			{
				switch (token)
				{
				    default:
			            throw new FastAccessException(token);
				}
			}
			else
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
		}
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level == 0)
			{
				switch (token)
				{
				    default:
			            throw new FastAccessException(token);
				}
			}
			return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
		}
		#endregion
		#region TokensMap
		protected new static int __Ixtarex_API_Game_Components_GameAlertsComponent(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
		{
			// The map has no entries, so every key misses and the lookup moves on to
			// AlertsComponent at level + 1.
			if (__FastAccessMap == null) lock (typeof(GameAlertsComponent)) if (__FastAccessMap == null) __FastAccessMap = new Dictionary<FastTokenKey, int>(0)
			{
			};
			int token;
			return __FastAccessMap.TryGetValue(fastTokenKey, out token)
				? token | (level << 24) 
				: Ixtarex.Engine.AlertsComponent.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
		}
		private static Dictionary<FastTokenKey, int> __FastAccessMap = null;
		#endregion
		#endregion
    }
}
