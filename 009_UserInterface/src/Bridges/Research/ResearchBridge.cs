/*
 * Exposes research buildings from the global ResearchComponent to menus as BuildingVO view
 * objects. Buildings are read from the component's collection and filtered by type for counted,
 * indexed access. Each view object gets the player's current level from Profile.BuildingLevels.
 * When the player has no level entry, the building counts as locked, and the id of the building
 * whose levels unlock it is recorded. Level-up requests are passed straight to Profile along with
 * the caller's callback.
 */
using Game;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.Research.VO;
using UserInterface.Managers;

namespace UserInterface.Bridges.Research
{
	public class ResearchBridge : Bridge
	{
		private ResearchComponent _researchComponent = null;

		public ResearchBridge(RootManager root)
			: base(root)
		{
			_researchComponent = Stage.World.GetGlobalComponent<ResearchComponent>();
		}

		public override void Destroy()
		{
			base.Destroy();

			_researchComponent = null;
		}

		#region private

		private List<Building> GetBuildingsSorted()
		{
			return _researchComponent.Buildings.Values.OrderBy(x => x.Name).ToList();
		}

		private List<Building> GetBuildingsByType(BuildingType type)
		{
			// The filtered list keeps the enumeration order of Buildings.Values, and
			// GetBuildingByIndex indexes into that same order.
			return _researchComponent.Buildings.Values.Where(x => x.Type == type).ToList();
		}

		private BuildingVO CreateBuildingVO(Building instance)
		{
			BuildingVO vo = new BuildingVO(instance);
			int level;
			// TryGetValue sets level to 0 when the id is missing, so a locked building reports
			// CurrentLevel 0.
			bool locked = !Profile.BuildingLevels.TryGetValue(instance.Id, out level);
			vo.CurrentLevel = level;
			if (locked == true)
				vo.LockingBuildingId = GetLockingBuildingId(instance.Id);

			return vo;
		}

        #endregion

        #region public

        #region GetMethods

        public int GetBuildingCount(BuildingType type)
        {
            return GetBuildingsByType(type).Count;
        }

        public BuildingVO GetBuildingByIndex(BuildingType type, int index)
        {
            List<Building> buildings = GetBuildingsByType(type);

            // An index equal to or past the count returns null instead of throwing, so a menu can
            // loop until it gets null.
            if (index >= buildings.Count)
                return null;

            return CreateBuildingVO(buildings[index]);
        }

        public BuildingVO GetBuildingByID(string buildingId)
        {
            Building building;
            _researchComponent.Buildings.TryGetValue(buildingId, out building);
            if (building == null)
                return null;
            return CreateBuildingVO(building);
        }
        #endregion

        public void LevelUpBuilding(string buildingId, Action<ResearchLevelUpResponse> callback)
        {
            Profile.LevelUpBuilding(buildingId, callback);
        }

		/// <summary>
		/// Scans every level of every building and returns the first building whose
		/// BuildingsToUnlock contains the id. If no building lists it, returns UNASSIGNED_ID.
		/// </summary>
		public string GetLockingBuildingId(string buildingId)
		{
			foreach(Building building in _researchComponent.Buildings.Values)
			{
				foreach(BuildingLevel level in building.Levels)
				{
					if (level.BuildingsToUnlock.Contains(buildingId))
						return building.Id;
				}
			}

			return UNASSIGNED_ID;
		}

		#endregion
	}
}
