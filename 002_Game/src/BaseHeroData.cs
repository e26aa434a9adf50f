/*
 * Describes a hero's shared static data: identity, family, group, class, element, universe, star
 * range, default level, saga and asset paths. Each field can also be read and written by integer
 * token through IFastAccess. Stars and default level are stored zero-based, and each has a
 * one-based property and a zero-based property over the same field. Token lookups address this
 * class only at level 0; subclasses such as HeroData handle level 0 themselves and pass a reduced
 * level down here.
 */
using System.Diagnostics;
using Ixtarex.Aspects;

namespace Game
{
	/// <summary>
	/// DebuggerDisplay makes the debugger show an instance as its Family and Element joined by a
	/// dash.
	/// </summary>
	[FastAccess]
	[DebuggerDisplay("{Family}-{Element}")]
	public abstract class BaseHeroData : IHasId<string>, IFastAccess
	{
        // Properties
        public string HeroID { get; set; }
        public string Family { get; set; }
        public string Group { get; set; }
        public CharacterComponent.CharClass CharacterClass { get; set; }
        public Element Element { get; set; }
        public Universe Universe { get; set; }
        public bool Awakened { get; set; }

        public string StatsTable { get; set; }
        public string TemplatePath { get; set; }
        public string IconPath { get; set; }

        /// <summary>
        /// Stored zero-based: setting MinStar to 3 stores 2, and ZeroBasedMinStar then reads 2.
        /// </summary>
        private int minStar;
        public int MinStar { get { return minStar + 1; } set { minStar = value - 1; } }
        public int ZeroBasedMinStar { get { return minStar; } set { minStar = value; } }
		
		/// <summary>
		/// Same scheme as minStar, so MaxStar 6 is stored as 5.
		/// </summary>
		private int maxStar;
		public int MaxStar { get { return maxStar + 1; } set { maxStar = value - 1; } }

		public int ZeroBasedMaxStar {
			get { return maxStar; }
			set { maxStar = value; }
		}

		/// <summary>
		/// Same scheme again: DefaultLevel 1 is stored as 0.
		/// </summary>
		private int defaultLevel;
		public int DefaultLevel { get { return defaultLevel + 1; } set { defaultLevel = value - 1; } }

		public int ZeroBasedDefaultLevel {
			get { return defaultLevel; }
			set { defaultLevel = value; }
		}

        public string LocId { get; set; }
		// ~Properties

		string IHasId<string>.GetId()
		{
			// HeroID is the key this type exposes through IHasId.
			return this.HeroID;
		}

	    public Saga Saga { get; set; }
        public bool IsMaxXp { get; set; }
        public bool IsMaxEvolution { get; set; }

		#region IFastAccess implementation

		/// <summary>
		/// The explicit interface members forward to protected methods so a subclass's own explicit
		/// implementation can reach them through base.
		/// </summary>
		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			SetFastValue (token, level, value);
		}

		object IFastAccess.GetFastValue (int token, int level)
		{
			return GetFastValue (token, level);
		}

		/// <summary>
		/// Level 0 addresses members declared in this class, and any other level is ignored without
		/// error. Tokens 1-3 write the raw zero-based fields, while 14-19 go through the
		/// properties. So token 1 and token 15 with value 2 both store 2, and token 14 with value 3
		/// also stores 2. Unboxing casts throw InvalidCastException unless the boxed type matches
		/// exactly. For example, a long sent for an int token fails. An unknown token throws
		/// FastAccessException.
		/// </summary>
		protected void SetFastValue (int token, int level, object value)
		{
			if (level != 0)
				return;
			switch (token) {
				case 1:
					this.minStar = (int)value;
					break;
				case 2:
					this.maxStar = (int)value;
					break;
				case 3:
					this.defaultLevel = (int)value;
					break;
				case 4:
					this.HeroID = (string)value;
					break;
				case 5:
					this.Family = (string)value;
					break;
				case 6:
					this.Group = (string)value;
					break;
				case 7:
					this.CharacterClass = (CharacterComponent.CharClass)value;
					break;
				case 8:
					this.Element = (Element)value;
					break;
				case 9:
					this.Universe = (Universe)value;
					break;
				case 10:
					this.Awakened = (bool)value;
					break;
				case 11:
					this.StatsTable = (string)value;
					break;
				case 12:
					this.TemplatePath = (string)value;
					break;
				case 13:
					this.IconPath = (string)value;
					break;
				case 14:
					this.MinStar = (int)value;
					break;
				case 15:
					this.ZeroBasedMinStar = (int)value;
					break;
				case 16:
					this.MaxStar = (int)value;
					break;
				case 17:
					this.ZeroBasedMaxStar = (int)value;
					break;
				case 18:
					this.DefaultLevel = (int)value;
					break;
				case 19:
					this.ZeroBasedDefaultLevel = (int)value;
					break;
				case 20:
					this.LocId = (string)value;
					break;
                case 21:
					this.Saga = (Saga)value;
					break;
                case 22:
					this.IsMaxXp = (bool)value;
					break;
				case 23:
					this.IsMaxEvolution = (bool)value;
					break;
				default:
					throw new FastAccessException (token);
			}
		}

		/// <summary>
		/// Mirrors SetFastValue token for token, but a nonzero level returns null instead of being
		/// ignored. Token 1 returns the zero-based minStar and token 14 the one-based MinStar.
		/// </summary>
		protected object GetFastValue (int token, int level)
		{
			if (level != 0)
				return null;
			switch (token) {
				case 1:
					return this.minStar;
				case 2:
					return this.maxStar;
				case 3:
					return this.defaultLevel;
				case 4:
					return this.HeroID;
				case 5:
					return this.Family;
				case 6:
					return this.Group;
				case 7:
					return this.CharacterClass;
				case 8:
					return this.Element;
				case 9:
					return this.Universe;
				case 10:
					return this.Awakened;
				case 11:
					return this.StatsTable;
				case 12:
					return this.TemplatePath;
				case 13:
					return this.IconPath;
				case 14:
					return this.MinStar;
				case 15:
					return this.ZeroBasedMinStar;
				case 16:
					return this.MaxStar;
				case 17:
					return this.ZeroBasedMaxStar;
				case 18:
					return this.DefaultLevel;
				case 19:
					return this.ZeroBasedDefaultLevel;
				case 20:
					return this.LocId;
				case 21:
					return this.Saga;
				case 22:
					return this.IsMaxXp;
				case 23:
					return this.IsMaxEvolution;
				default:
					throw new FastAccessException (token);
			}
		}

		#endregion
	}
}
