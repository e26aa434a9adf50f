using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// An owned item of the profile's inventory (a hero, a gear), known by its instance number.
	/// Star and Level are zero-based; the display values count from one.
	/// </summary>
	public abstract class InventoryInstance : IUnique
	{
		public int Instance { get; set; } = -1;

		public World aWorld { get; set; }

		public bool IsNew { get; set; }

		public bool Locked { get; private set; }

		public int Star { get; set; }

		public int Level { get; set; }

		public int DisplayStar => Star + 1;

		public int DisplayLevel => Level + 1;

		public void SetLock(bool locked)
		{
			Locked = locked;
		}

		public int GetUniqueID() => Instance;

		public virtual InventoryInstance Clone() => (InventoryInstance)MemberwiseClone();
	}
}
