/*
 * Divides the XZ plane into square cells so that characters, towers, bushes and other
 * faction-visible objects can be found by position without scanning every object. OnStart derives
 * the grid bounds from the child objects' positions and allocates the cells, which every later
 * call indexes, so it must run first. OnPostStart then assigns each bush to the cells it overlaps.
 * Add, UpdatePosition and Remove keep each object's cell, bush, tower-in-range lists and
 * nearby-champion lists current. Range queries map a position to a block of cells and drop the
 * cells that are too far away; with fewer than two children the whole map is a single cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// The grid is two-dimensional: wherever a Vector2 is built from a world position here, its Y
	/// holds the world Z coordinate.
	/// </summary>
	[Component("Util/Grid", false)]
	class GridComponent : Component, IFastAccess
	{
		/// <summary>
		/// Per-cell buckets. The grid fills bushes and towers directly, while Add and Remove keep
		/// factionVisibleObjects and characters in step, with characters holding only the
		/// CharacterComponent subset.
		/// </summary>
		internal class Cell
		{
			public List<BushComponent> bushes = new List<BushComponent>();
			public List<TowerComponent> towers = new List<TowerComponent>();
			public List<CharacterComponent> characters = new List<CharacterComponent>();
			public List<IFactionVisible> factionVisibleObjects = new List<IFactionVisible>();

			public void Add(IFactionVisible factionVisibleObject)
			{
				this.factionVisibleObjects.Add(factionVisibleObject);

				// Characters are also kept in their own list so that character queries never need
				// to filter out other visible objects.
				var charComp = factionVisibleObject as CharacterComponent;
				if (charComp != null)
				{
					this.characters.Add(charComp);
				}
			}

			public void Remove(IFactionVisible factionVisibleObject)
			{
				// List.Remove drops only the first occurrence and ignores an object that is not in
				// the cell.
				this.factionVisibleObjects.Remove(factionVisibleObject);

				var charComp = factionVisibleObject as CharacterComponent;
				if (charComp != null)
				{
					this.characters.Remove(charComp);
				}
			}
		};

		/// <summary>
		/// Towers grouped by owning faction. AddTowerInFaction fills it, and GetTowerList and
		/// GetEnemyTowerList read it.
		/// </summary>
		Dictionary<FactionComponent, List<TowerComponent>> towers = new Dictionary<FactionComponent, List<TowerComponent>>();
		/// <summary>
		/// Every registered champion, scanned by UpdatePosition to maintain the nearby-champion
		/// pairs.
		/// </summary>
		public List<CharacterComponent> champions = new List<CharacterComponent>();
		/// <summary>
		/// Maintained only when HasGrid is true; without a grid, GetAllCharacters reads cell [0,0]
		/// instead.
		/// </summary>
		public List<CharacterComponent> characters = new List<CharacterComponent>();
		GameplayComponent gameplayComponent;

		/// <summary>
		/// Set by OnStart when the grid object has at least two children; while it is false, every
		/// position maps to cell (0,0).
		/// </summary>
		[TemplateIgnore(true)]
		[Browsable(false)]
		public bool HasGrid { get; private set; }

		/// <summary>
		/// Edge length of a square cell in world units.
		/// </summary>
		public float CellSize { get; set; } = 12f;
		/// <summary>
		/// Cell counts default to 1, so a component without a grid still allocates exactly one
		/// cell.
		/// </summary>
		int nbX = 1;
		public int NbCellX { get { return this.nbX; } }
		int nbY = 1;
		public int NbCellY { get { return this.nbY; } }
		/// <summary>
		/// Filled by ComputeQuantizeParameters from the final cell counts.
		/// </summary>
		public int QuantizeXShift { get; private set; }
		public int QuantizeYShift { get; private set; }
		public int QuantizeXAnd { get; private set; }
		public int QuantizeYAnd { get; private set; }
		public int QuantizeDeltaXAnd { get; private set; }
		public int QuantizeDeltaYAnd { get; private set; }
		public float QuantizeDeltaX { get; private set; }
		public float QuantizeDeltaY { get; private set; }

		[Browsable(false)]
		[TemplateIgnore(true)]
		public float BiggestHitBoxRadius { get; private set; }

		/// <summary>
		/// Keeps the largest radius ever registered; a smaller radius never lowers it.
		/// </summary>
		public void RegisterHitBox(float radius)
		{
			if (radius > this.BiggestHitBoxRadius)
			{
				this.BiggestHitBoxRadius = radius;
			}
		}

		/// <summary>
		/// Padded grid bounds, with X as world X and Y as world Z; they stay 0 when HasGrid is
		/// false.
		/// </summary>
		float minX;
		float minY;
		float maxX;
		float maxY;

		public override void OnStart()
		{
			base.OnStart();

			this.gameplayComponent = this.World.GetGlobalComponent<GameplayComponent>();

			// At least two children are needed to give the grid an extent.
			if (this.GameObject.Children.Count() >= 2)
			{
				// HasGrid must be true before AdjustLimits runs, because CountSquaresBefore
				// returns 0 while it is false.
				this.HasGrid = true;

				// Starting the bounds at opposite extremes lets the first child set both min and
				// max.
				minX = minY = float.MaxValue;
				maxX = maxY = float.MinValue;

				foreach (var goSquare in this.GameObject.Children)
				{
					ExtendTo(ref minX, ref maxX, goSquare.WorldPosition.X);
					ExtendTo(ref minY, ref maxY, goSquare.WorldPosition.Z);
				}

				// Example with CellSize 12 and children spanning X 0 to 30: this gives 3 cells and
				// bounds of -3 to 33.
				AdjustLimits(ref minX, ref maxX, out this.nbX);
				AdjustLimits(ref minY, ref maxY, out this.nbY);
			}

			// The cells are allocated whether or not a grid exists, so cells[0,0] is always valid
			// after OnStart.
			this.cells = new Cell[nbX, nbY];
			for (int i = 0; i < this.nbX; i++)
			{
				for (int j = 0; j < this.nbY; j++)
				{
					this.cells[i, j] = new Cell();
				}
			}

			this.ComputeQuantizeParameters();
		}

		/// <summary>
		/// Runs after every component has started, so the bush edges and the grid bounds both
		/// exist. Each active bush is added to every cell its zone touches.
		/// </summary>
		public override void OnPostStart()
		{
			base.OnPostStart();

			foreach (var comp in World.EnumerateActiveComponents<BushComponent>())
			{
				var center = comp.Zone2D.Center;

				Vector2 minEdge = comp.minEdge;
				Vector2 maxEdge = comp.maxEdge;

				int minX, minY, maxX, maxY;
				// Both edges must fall strictly inside the grid, so a bush with either edge on or
				// beyond the bounds is added to no cell. Without a grid, both lookups return (0,0)
				// and true, so every bush lands in the single cell.
				if (FindGridIndices(minEdge, out minX, out minY) && FindGridIndices(maxEdge, out maxX, out maxY))
				{
					// no need to check every cell
					if (minX == maxX && minY == maxY)
					{
						this.cells[minX, minY].bushes.Add(comp);
					}
					else
					{
						// Corners 0 to 3 are joined in order below into a closed outline of four
						// edges.
						Vector2[] corners = comp.GetCorners();

						// minimum bounding box of the bush zone
						for (int x = minX; x <= maxX; x++)
						{
							for (int y = minY; y <= maxY; y++)
							{
								// Lower-left corner of cell (x, y), in world X and Z.
								var cellPoint = new Vector2(this.minX + x * this.CellSize, this.minY + y * this.CellSize);

								// A cell whose corner lies inside the zone overlaps the bush.
								// Otherwise overlap is found by intersecting the cell rectangle
								// with each bush edge, stopping at the first hit so the bush is
								// added only once.
								if (comp.IsInZone(cellPoint))
								{
									this.cells[x, y].bushes.Add(comp);
								}
								else
								{
									var cellRect = new Rect(cellPoint.X, cellPoint.Y, this.CellSize, this.CellSize);

									Line2[] lines = {new Line2(corners[0], corners[1]),
											   new Line2(corners[1], corners[2]),
											   new Line2(corners[2], corners[3]),
											   new Line2(corners[3], corners[0])};

									for (int line = 0; line < 4; line++)
									{
										if (cellRect.Intersects(lines[line]))
										{
											this.cells[x, y].bushes.Add(comp);
											break;
										}

									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Describes splitting 16 bits into a cell index field and a lower field. For NbCellX 10:
		/// (int)log2(10) is 3, plus 1 gives 4 bits, mask 15; the lower field has 12 bits with a
		/// maximum of 4095; the stored shift ends as 12, the position of the index field. With a
		/// single cell: 1 bit, mask 1, maximum 32767, shift 15.
		/// </summary>
		void ComputeQuantizeParameters()
		{
			QuantizeXShift = (int)Math.Log(NbCellX, 2) + 1;
			QuantizeYShift = (int)Math.Log(NbCellY, 2) + 1;

			QuantizeXAnd = (int)Math.Pow(2.0, QuantizeXShift) - 1;
			QuantizeYAnd = (int)Math.Pow(2.0, QuantizeYShift) - 1;

			QuantizeDeltaX = (float)(Math.Pow(2.0, 16 - QuantizeXShift) - 1.0);
			QuantizeDeltaY = (float)(Math.Pow(2.0, 16 - QuantizeYShift) - 1.0);
			QuantizeDeltaXAnd = (int)QuantizeDeltaX;
			QuantizeDeltaYAnd = (int)QuantizeDeltaY;

			QuantizeXShift = 16 - QuantizeXShift;
			QuantizeYShift = 16 - QuantizeYShift;
		}

		/// <summary>
		/// Widens the [minValue, maxValue] interval so that it includes newPoint.
		/// </summary>
		void ExtendTo(ref float minValue, ref float maxValue, float newPoint)
		{
			minValue = GameMath.Min(minValue, newPoint);
			maxValue = GameMath.Max(maxValue, newPoint);
		}

		/// <summary>
		/// Returns how many whole cells lie between minValue and value, and outputs the remainder
		/// inside the last cell. Example with min -3, value 20 and size 12: delta 23 gives 1 cell
		/// and a remainder of 11. Without a grid it returns 0 and a remainder of 0.
		/// </summary>
		int CountSquaresBefore(float value, float minValue, out float delta)
		{
			if (this.HasGrid == false)
			{
				delta = 0f;
				return 0;
			}

			delta = value - minValue;
			int nb = (int)(delta / this.CellSize);
			delta = delta - this.CellSize * nb;
			return nb;
		}

		int CountSquaresBefore(float value, float minValue)
		{
			float delta; // unused here
			return CountSquaresBefore(value, minValue, out delta);
		}

		/// <summary>
		/// Rounds the span up to a whole number of cells and spreads the extra length evenly on
		/// both sides. Example with a span of 0 to 30 and size 12: 2 cells with a remainder of 6,
		/// so nbCells becomes 3, each side grows by 3, and the bounds become -3 to 33, which is 36
		/// = 3 × 12. A span that is an exact multiple of the cell size is left unchanged.
		/// </summary>
		void AdjustLimits(ref float minValue, ref float maxValue, out int nbCells)
		{
			float delta;
			nbCells = CountSquaresBefore(maxValue, minValue, out delta);
			if (delta > 0)
			{
				nbCells = nbCells + 1;
				// Split the missing cell extent automatically on both ends
				var halfNewBorder = (CellSize - delta) * 0.5f;
				minValue -= halfNewBorder;
				maxValue += halfNewBorder;
			}
		}

		/// <summary>
		/// Drops the height and uses the world X and Z coordinates.
		/// </summary>
		public bool FindGridIndices(Vector3 position, out int x, out int y, out Vector2 delta)
		{
			var pos2D = new Vector2(position.X, position.Z);
			return FindGridIndices(pos2D, out x, out y, out delta);
		}

		public bool FindGridIndices(Vector2 position, out int x, out int y)
		{
			Vector2 delta;
			return FindGridIndices(position, out x, out y, out delta);
		}

		/// <summary>
		/// Result of a range lookup: pos2D is the source in XZ, (x, y) is its cell, and x1..x2 by
		/// y1..y2 is the inclusive block of cells covering the square of half-side range around it.
		/// </summary>
		internal struct CellRange
		{
			public Vector2 pos2D;
			public int x;
			public int y;
			public int x1;
			public int y1;
			public int x2;
			public int y2;
		}

		/// <summary>
		/// Returns false, with a zeroed block, when the source itself is on or outside the grid
		/// bounds; range queries then find nothing.
		/// </summary>
		bool FindGridIndices(float range, Vector3 sourcePos, out CellRange cellRange)
		{
			cellRange.pos2D = new Vector2(sourcePos.X, sourcePos.Z);

			var found = FindGridIndices(cellRange.pos2D, out cellRange.x, out cellRange.y);
			if (found)
			{
				var max = new Vector2(range, range);
				var min1 = cellRange.pos2D - max;
				var max1 = cellRange.pos2D + max;
				// The corner lookups clamp to the edge cells, so the block always stays within the
				// grid even when the square extends past it. Their inside flags are ignored.
				FindGridIndices(min1, out cellRange.x1, out cellRange.y1);
				FindGridIndices(max1, out cellRange.x2, out cellRange.y2);
				return found;
			}

			cellRange.x1 = cellRange.y1 = cellRange.x2 = cellRange.y2 = 0;
			return found;
		}

		/// <summary>
		/// Returns true only for a point strictly inside the bounds. A point outside is clamped to
		/// the nearest edge cell with false returned, and delta stays zero on that axis. Without a
		/// grid it returns (0,0) and true for any position.
		/// </summary>
		bool FindGridIndices(Vector2 position, out int x, out int y, out Vector2 delta)
		{
			delta = new Vector2();

			var inside = true;
			if (HasGrid == false)
			{
				x = y = 0;
				return inside;
			}

			if (position.X <= minX)
			{
				x = 0;
				inside = false;
			}
			else if (position.X >= maxX)
			{
				x = nbX - 1;
				inside = false;
			}
			else
			{
				x = CountSquaresBefore(position.X, minX, out delta.X);
				// The clamp guards against float rounding just below the upper bound that could
				// produce an index equal to the cell count.
				x = Math.Min(x, this.nbX - 1);
			}

			if (position.Y <= minY)
			{
				y = 0;
				inside = false;
			}
			else if (position.Y >= maxY)
			{
				y = nbY - 1;
				inside = false;
			}
			else
			{
				y = CountSquaresBefore(position.Y, minY, out delta.Y);
				y = Math.Min(y, this.nbY - 1);
			}

			return inside;
		}

		/// <summary>
		/// Returns null for positions on or outside the bounds, so objects there have no cell.
		/// </summary>
		Cell FindCell(Vector2 position)
		{
			int x, y;
			Vector2 delta;
			if (FindGridIndices(position, out x, out y, out delta)) return this.cells[x, y];
			return null;
		}

		public Cell FindCell(Vector3 position)
		{
			return FindCell(new Vector2(position.X, position.Z));
		}

		/// <summary>
		/// Inverse of FindGridIndices: the cell's lower corner plus the in-cell delta, with the
		/// height set to 0.
		/// </summary>
		public Vector3 FindWorldPosition(int gridX, int gridY, Vector2 delta)
		{
			var worldX = minX + gridX * CellSize + delta.X;
			var worldY = minY + gridY * CellSize + delta.Y;
			return new Vector3(worldX, 0, worldY);
		}

		/// <summary>
		/// Normalizes the position over the padded bounds: minX maps to 0 and maxX maps to 1. For
		/// example, with bounds -3 to 33, X 15 maps to 0.5. GetPositionFromRatio reverses this and
		/// returns a height of 0.
		/// </summary>
		public Vector2 GetPositionRatio(Vector3 position)
		{
			var ratioPosition = Vector2.Zero;
			ratioPosition.X = (position.X - minX) / (maxX - minX);
			ratioPosition.Y = (position.Z - minY) / (maxY - minY);
			return ratioPosition;
		}

		public Vector3 GetPositionFromRatio(Vector2 ratioPosition)
		{
			var position = Vector3.Zero;
			position.X = ratioPosition.X * (maxX - minX) + minX;
			position.Z = ratioPosition.Y * (maxY - minY) + minY;
			return position;
		}

		/// <summary>
		/// Returns the list of the first faction, in dictionary order, whose enemy relation to the
		/// character matches enemy. The returned list is the stored one, so changing it changes the
		/// grid's state. The empty fallback is a new list each time.
		/// </summary>
		public List<TowerComponent> GetTowerList(CharacterComponent character, bool enemy)
		{
			foreach (var pair in towers)
			{
				if (pair.Key.IsEnemy(character.Faction) == enemy)
				{
					return pair.Value;
				}
			}

			return new List<TowerComponent>();
		}

		public List<TowerComponent> GetEnemyTowerList(FactionComponent faction)
		{
			foreach (var pair in towers)
			{
				if (pair.Key.IsEnemy(faction))
				{
					return pair.Value;
				}
			}

			return new List<TowerComponent>();
		}

		/// <summary>
		/// Returns the smallest fraction of the path from start to end that can be walked before
		/// entering an enemy tower's danger zone, clamped to 0 or more. For example, towers
		/// reporting 0.7 and 0.4 give 0.4. The loop stops early once a ratio of 0 or less is found,
		/// and a character already threatened gets 0 at once.
		/// </summary>
		public float GetRatioBeforeEnteringDangerousTowerRange(CharacterComponent character, Vector3 start, Vector3 end)
		{
			// if we are already in a tower's range, we don't have to test anything
			if (character.EnemyTowersWithinRange.Any(t => t.IsDangerousFor(character)))
			{
				return 0f;
			}

			float ratio = 1f;
			foreach (TowerComponent t in GetTowerList(character, true))
			{
				float r = t.GetRatioBeforeEnteringDangerZone(character, start, end);
				if (r < ratio)
				{
					ratio = r;
					if (ratio <= 0f)
					{
						break;
					}
				}
			}

			return GameMath.Max(ratio, 0f);
		}

		/// <summary>
		/// Returns the first enemy tower whose danger zone the path enters before its end, or null
		/// if there is none.
		/// </summary>
		public TowerComponent WillEnterDangerousTowerRange(CharacterComponent character, Vector3 start, Vector3 end)
		{
			foreach (TowerComponent t in GetTowerList(character, true))
			{
				if(t.GetRatioBeforeEnteringDangerZone(character, start, end) < 1f)
				{
					return t;
				}
			}

			return null;
		}

		/// <summary>
		/// Registration order matters: the position update on the server sets the cell before the
		/// lists are filled. A tower is also added to every cell within its range, which lets
		/// UpdatePosition find candidate towers from the moving character's own cell alone.
		/// </summary>
		public void Add(CharacterComponent character)
		{
			if (!World.IsClientMultiplayer())
			{
				UpdatePosition(character);
			}

			if (this.HasGrid)
			{
				this.characters.Add(character);
			}

			if (character.IsChampion)
			{
				this.champions.Add(character);
			}

			var tower = character.GetComponent<TowerComponent>();
			if (tower != null)
			{
				if (character.Faction != null && !World.IsClientMultiplayer())
				{
					AddTowerInFaction(tower, character.Faction);
				}
				foreach (var cell in FindCellsInRange(tower.GameObject, tower.Range))
				{
					cell.towers.Add(tower);
				}
			}
		}

		public void OnFactionSet(CharacterComponent character, FactionComponent faction)
		{
			if (faction != null)
			{
				var tower = character.GetComponent<TowerComponent>();
				if (tower != null)
				{
					AddTowerInFaction(tower, faction);
				}
			}

			UpdatePosition(character);
		}

		/// <summary>
		/// The faction list is created on first use. Adding the same tower twice stores it twice.
		/// </summary>
		public void AddTowerInFaction(TowerComponent tower, FactionComponent faction)
		{
			if (!towers.ContainsKey(faction)) towers[faction] = new List<TowerComponent>();
			towers[faction].Add(tower);
		}

		public void RemoveTower(TowerComponent tower, FactionComponent faction)
		{
			if (towers.ContainsKey(faction)) towers[faction].Remove(tower);
		}

		/// <summary>
		/// The cell is updated first, because the tower checks below read character.Cell. In MOBA
		/// mode, towers now out of range are dropped from both lists before in-range towers from
		/// the current cell are added.
		/// </summary>
		public void UpdatePosition(CharacterComponent character)
		{
			UpdatePosition((IFactionVisible)character);

			if (gameplayComponent.IsMoba())
			{
				UpdateNearbyTowers(character.EnemyTowersWithinRange, character, true);
				UpdateNearbyTowers(character.AlliedTowersWithinRange, character, false);

				if (character.Cell != null)
				{
					foreach (var tower in character.Cell.towers)
					{
						// A tower is skipped if it is disposed, if its own character is dead, or
						// if the tower's character is the mover itself.
						if (!tower.GameObject.IsDisposed() &&
							!tower.TowerCharacter.IsDead && tower.TowerCharacter != character &&
												tower.IsInRange(character))
						{
							AddNearbyTower(character, tower);
						}
					}
				}

				if (character.IsChampion)
				{
					for (int i = 0; i < champions.Count; ++i)
					{
						var curChampion = champions[i];
						if (curChampion != character && curChampion.Faction != null)
						{
							// Hysteresis: a champion joins at 14 units or less but leaves only
							// beyond 16 units. For example, at 15 units a champion already nearby
							// stays, and one not yet nearby is not added, so the lists do not
							// flicker at the edge.
							const float nearbyRangeBegin = 14f;
							const float nearbyRangeBeginSq = nearbyRangeBegin * nearbyRangeBegin;
							const float nearbyRangeEnd = 16f;
							const float nearbyRangeEndSq = nearbyRangeEnd * nearbyRangeEnd;

							bool curChampionIsAlly = curChampion.IsAlly(character);
							var nearbyChampions = character.GetChampionsNearby(curChampionIsAlly);

							float dist2Sq = curChampion.Transform.Position.Distance2DSq(character.Transform.Position);
							if (nearbyChampions.Contains(curChampion))
							{
								if (dist2Sq > nearbyRangeEndSq)
								{
									nearbyChampions.Remove(curChampion);
									// The pair is updated on both champions, so each appears in
									// the other's list.
									curChampion.GetChampionsNearby(curChampionIsAlly).Remove(character);
								}
							}
							else
							{
								if (dist2Sq <= nearbyRangeBeginSq)
								{
									nearbyChampions.Add(curChampion);
									curChampion.GetChampionsNearby(curChampionIsAlly).Add(character);
								}
							}
						}
					}
				}

				character.Lane?.UpdatePosition(character);
			}
		}

		/// <summary>
		/// The cell lists change only when the cell actually changes, with removal from the old
		/// cell before addition to the new one. A null cell means the object is outside the grid.
		/// </summary>
		public void UpdatePosition(IFactionVisible factionVisibleObject)
		{
			Cell cell = FindCell(factionVisibleObject.Position);
			if (factionVisibleObject.Cell != cell)
			{
				factionVisibleObject.Cell?.Remove(factionVisibleObject);
				cell?.Add(factionVisibleObject);

				factionVisibleObject.Cell = cell;
			}

			if (gameplayComponent.IsMoba())
			{
				// Called only for its side effect of setting the Bush property; the result is
				// discarded.
				IsInBush(factionVisibleObject);
			}
		}

		/// <summary>
		/// Undoes every relation Add and UpdatePosition created. This covers towers on both sides,
		/// nearby-champion entries in other champions' lists, the cell, and the characters list.
		/// </summary>
		public void Remove(CharacterComponent character)
		{
			ClearNearbyTowers(character);

			if (character.IsChampion)
			{
				this.champions.Remove(character);

				for (int i = 0; i < character.AlliedChampionsNearby.Count; ++i)
				{
					var it = character.AlliedChampionsNearby[i];
					it.AlliedChampionsNearby.Remove(character);
				}
				character.AlliedChampionsNearby.Clear();

				for (int i = 0; i < character.EnemyChampionsNearby.Count; ++i)
				{
					var it = character.EnemyChampionsNearby[i];
					it.EnemyChampionsNearby.Remove(character);
				}
				character.EnemyChampionsNearby.Clear();
			}

			if (character.Cell != null)
			{
				character.Cell.Remove(character);
				character.Cell = null;
			}

			if (HasGrid)
			{
				this.characters.Remove(character);
			}
		}

		/// <summary>
		/// Each tower is told to forget the character before the character's lists are cleared.
		/// </summary>
		void ClearNearbyTowers(CharacterComponent character)
		{
			foreach (TowerComponent nearbyTower in character.EnemyTowersWithinRange)
			{
				nearbyTower.RemoveCharacterInRange(character, true);
			}
			character.EnemyTowersWithinRange.Clear();

			foreach (TowerComponent nearbyTower in character.AlliedTowersWithinRange)
			{
				nearbyTower.RemoveCharacterInRange(character, false);
			}
			character.AlliedTowersWithinRange.Clear();
		}

		void UpdateNearbyTowers(List<TowerComponent> towerList, CharacterComponent character, bool enemyTowers)
		{
			// Iterating backwards keeps the indices valid while RemoveAt shrinks the list.
			for (int i = towerList.Count - 1; i >= 0; --i)
			{
				TowerComponent tower = towerList[i];
				if (!tower.GameObject.IsDisposed() && !tower.IsInRange(character))
				{
					tower.RemoveCharacterInRange(character, enemyTowers);
					towerList.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Nothing happens unless both factions are set. The Contains check keeps
		/// AddCharacterInRange from being called twice for the same pair.
		/// </summary>
		void AddNearbyTower(CharacterComponent character, TowerComponent tower)
		{
			if (character.Faction != null && tower.Faction != null)
			{
				bool towerIsEnemy = tower.Faction.IsEnemy(character.Faction);
				var charTowerList = towerIsEnemy ? character.EnemyTowersWithinRange : character.AlliedTowersWithinRange;
				if (!charTowerList.Contains(tower))
				{
					tower.AddCharacterInRange(character, towerIsEnemy);
					charTowerList.Add(tower);
				}
			}
		}

		/// <summary>
		/// Keeps the current bush while the position stays inside it. Otherwise it looks for
		/// another bush in the object's cell and sets Bush to it, or to null. An object with no
		/// cell returns false and leaves Bush untouched.
		/// </summary>
		bool IsInBush(IFactionVisible factionVisibleObject)
		{
			if (factionVisibleObject.Cell == null)
			{
				return false;
			}

			if (factionVisibleObject.Bush?.IsInZone(factionVisibleObject.Position) == true)
			{
				return true;
			}

			var bushes = factionVisibleObject.Cell.bushes;
			for (var i = 0; i < bushes.Count; ++i)
			{
				var bush = bushes[i];
				if (bush != factionVisibleObject.Bush && bush.IsInZone(factionVisibleObject.Position))
				{
					factionVisibleObject.Bush = bush;
					return true;
				}
			}

			factionVisibleObject.Bush = null;
			return false;
		}

		/// <summary>
		/// Lazily yields the cells that may hold something within range of the source. Without a
		/// grid this is always the single cell, and a source outside the bounds yields no cells.
		/// </summary>
		public IEnumerable<Cell> FindCellsInRange(GameObject source, float range)
		{
			if (this.HasGrid == false)
			{
				yield return cells[0, 0];
				yield break;
			}

			CellRange cellRange;
			if (this.FindGridIndices(range, source.WorldPosition, out cellRange))
			{
				float rangeSq = range * range;
				for (int x = cellRange.x1; x <= cellRange.x2; x++)
				{
					for (int y = cellRange.y1; y <= cellRange.y2; y++)
					{
						if (IsCellInRange(cellRange.pos2D, rangeSq, cellRange.x, cellRange.y, x, y))
						{
							yield return cells[x, y];
						}
					}
				}
			}
		}

		/// <summary>
		/// Conservative test: a cell in the source's row or column always passes. For other cells,
		/// the corner nearest the source cell is checked. For example, with source cell (5,5) and
		/// candidate (3,7), nextX is 4 and nextY is 7: the candidate's right edge and its lower
		/// edge.
		/// </summary>
		private bool IsCellInRange(Vector2 pos2D, float rangeSq, int xRef, int yRef, int x, int y)
		{
			bool result = true; // directly identical x or y means at least one edge of the cell is in, so in range
			if (x != xRef && y != yRef) // not directly identical x and y, so we need to find out which edge is closer
			{
				int nextX = x < xRef ? x + 1 : x;
				int nextY = y < yRef ? y + 1 : y;
				var nextBorderPos = new Vector2(this.minX + nextX * this.CellSize, this.minY + nextY * this.CellSize);
				result = nextBorderPos.DistanceSq(pos2D) <= rangeSq;
			}
			return result;
		}

		private bool IsCharacterAround(Vector3 sourcePosition, CharacterComponent character, float rangeSq, Func<CharacterComponent, bool> testFunction = null)
		{
			// The comparison is strict, so a character exactly at the range distance is excluded;
			// testFunction runs only on characters within range.
			if (character.Transform.Position.Distance2DSq(sourcePosition) < rangeSq)
			{
				return testFunction != null ? testFunction(character) : true;
			}

			return false;
		}

		public List<CharacterComponent> FindCharactersAround(CharacterComponent source, float range, bool justNeedOne,
			Func<CharacterComponent, bool> testFunction = null)
		{
			var characterList = new List<CharacterComponent>(10);
			this.FindCharactersAround(source, range, justNeedOne, ref characterList, testFunction);
			return characterList;
		}

		/// <summary>
		/// Clears the list first. A negative range means the whole map, filtered only by
		/// testFunction. The source itself is never excluded, so testFunction must reject it when
		/// needed.
		/// </summary>
		public void FindCharactersAround(CharacterComponent source, float range, bool justNeedOne, ref List<CharacterComponent> characterList,
			Func<CharacterComponent, bool> testFunction = null)
		{
			characterList.Clear();
			if (range < 0)
			{
				foreach (var character in GetAllCharacters().Where(character => testFunction?.Invoke(character) ?? true))
				{
					characterList.Add(character);
					if (justNeedOne)
					{
						return;
					}
				}
			}
			else
			{
				this.FindCharactersAround(source.Transform.Position, range, justNeedOne, ref characterList, testFunction);
			}
		}

		public List<CharacterComponent> FindCharactersAround(Vector3 sourcePosition, float range, bool justNeedOne, Func<CharacterComponent, bool> testFunction = null)
		{
			var characterList = new List<CharacterComponent>(10);
			this.FindCharactersAround(sourcePosition, range, justNeedOne, ref characterList, testFunction);
			return characterList;
		}

		/// <summary>
		/// Appends to characterList without clearing it. With justNeedOne, it returns as soon as
		/// one match is added.
		/// </summary>
		public void FindCharactersAround(Vector3 sourcePosition, float range, bool justNeedOne, ref List<CharacterComponent> characterList, Func<CharacterComponent, bool> testFunction = null)
		{
			float rangeSq = range * range;

			CellRange cellRange;
			if (HasGrid == false)
			{
				// Without a grid, the single cell is scanned directly, with only the distance and
				// test checks.
				for (int j = 0; j < this.cells[0,0].characters.Count; j++)
				{
					if (IsCharacterAround(sourcePosition, this.cells[0,0].characters[j], rangeSq, testFunction))
					{
						characterList.Add(this.cells[0,0].characters[j]);
						if (justNeedOne) return;
					}
				}
			}
			else if (FindGridIndices(range, sourcePosition, out cellRange))
			{
				for (int x = cellRange.x1; x <= cellRange.x2; x++)
				{
					for (int y = cellRange.y1; y <= cellRange.y2; y++)
					{
						if (IsCellInRange(cellRange.pos2D, rangeSq, cellRange.x, cellRange.y, x, y))
						{
							var cellCharacterList = this.cells[x, y].characters;

							for (int j = 0, count = cellCharacterList.Count; j < count; ++j)
							{
								var currentReachableCharacter = cellCharacterList[j];
								if (!currentReachableCharacter.GameObject.IsDisposed() &&
									IsCharacterAround(sourcePosition, currentReachableCharacter, rangeSq, testFunction))
								{
									characterList.Add(currentReachableCharacter);
									if (justNeedOne) return;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the first match or null; the single-match search stops at that first hit.
		/// </summary>
		public CharacterComponent FindCharacterAround(Vector3 sourcePosition, float range, Func<CharacterComponent, bool> testFunction = null)
		{
			return FindCharactersAround(sourcePosition, range, true, testFunction).FirstOrDefault();
		}

		public CharacterComponent FindCharacterAround(CharacterComponent source, float range, Func<CharacterComponent, bool> testFunction = null)
		{
			return FindCharactersAround(source, range, true, testFunction).FirstOrDefault();
		}

		public bool HasCharacterAround(CharacterComponent source, float range, Func<CharacterComponent, bool> testFunction = null)
		{
			var result = FindCharacterAround(source, range, testFunction);
			return result != null;
		}

		/// <summary>
		/// Builds the full match list only to count it.
		/// </summary>
		public int NbCharactersAround(CharacterComponent source, float range, Func<CharacterComponent, bool> testFunction = null)
		{
			var result = FindCharactersAround(source, range, false, testFunction);
			return result.Count;
		}

		/// <summary>
		/// Yields every character in the cells touched by the box, with no distance test, so
		/// callers get candidates rather than exact overlaps. The box's Y values are world Z.
		/// </summary>
		public IEnumerable<CharacterComponent> FindCharactersInCellsOverlappingAABB(AxisBox2 AABB, Func<CharacterComponent, bool> testFunction = null)
		{
			int minX, minY, maxX, maxY;
			FindGridIndices(AABB.MinEdge, out minX, out minY);
			FindGridIndices(AABB.MaxEdge, out maxX, out maxY);

			if (minX < 0 || minY < 0) yield break;

			for (int x = minX; x <= maxX; x++)
			{
				for (int y = minY; y <= maxY; y++)
				{
					var cell = cells[x, y];
					foreach (var characterComponent in cell.characters)
					{
						if (testFunction?.Invoke(characterComponent) ?? true)
						{
							yield return characterComponent;
						}
					}
				}
			}
		}

		/// <summary>
		/// Same cell walk as FindCharactersAround, but over all faction-visible objects, with no
		/// early exit; it appends to the list without clearing it.
		/// </summary>
		public void FindFactionVisibleObjectsAround(Vector3 sourcePosition, float range, ref List<IFactionVisible> factionVisibleList,
			Func<IFactionVisible, bool> testFunction = null)
		{
			float rangeSq = range * range;

			CellRange cellRange;
			if (this.HasGrid == false)
			{
				for (int j = 0; j < this.cells[0,0].factionVisibleObjects.Count; j++)
				{
					if (cells[0,0].factionVisibleObjects[j].Position.Distance2DSq(sourcePosition) < rangeSq)
					{
						if (testFunction != null ? testFunction(cells[0, 0].factionVisibleObjects[j]) : true)
						{
							factionVisibleList.Add(cells[0, 0].factionVisibleObjects[j]);
						}
					}
				}
			}
			else if (this.FindGridIndices(range, sourcePosition, out cellRange))
			{
				for (int x = cellRange.x1; x <= cellRange.x2; x++)
				{
					for (int y = cellRange.y1; y <= cellRange.y2; y++)
					{
						if (IsCellInRange(cellRange.pos2D, rangeSq, cellRange.x, cellRange.y, x, y))
						{
							List<IFactionVisible> objectList = cells[x, y].factionVisibleObjects;
							for (int j = 0, count = objectList.Count; j < count; ++j)
							{
								var object1 = objectList[j];

								if (!object1.GameObject.IsDisposed())
								{
									if (object1.Position.Distance2DSq(sourcePosition) < rangeSq)
									{
										if (testFunction != null ? testFunction(object1) : true)
										{
											factionVisibleList.Add(object1);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Without a grid, the single cell's character list already holds every registered
		/// character that has a cell.
		/// </summary>
		public IEnumerable<CharacterComponent> GetAllCharacters()
		{
			return HasGrid ? characters : cells[0, 0].characters;
		}

		/// <summary>
		/// Allocated in OnStart; it is null before then, so every lookup needs OnStart to have run.
		/// </summary>
		Cell[,] cells;

		/// <summary>
		/// Maps field names to tokens; built on the first call to GetFastToken.
		/// </summary>
		static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Level 0 addresses this class's own fields, and any higher level is passed to the base
		/// class one level down. Tokens 13 and 14 are accepted but ignored, because NbCellX and
		/// NbCellY are read-only views of nbX and nbY. An unknown token throws.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			if (level != 0)
			{
				base.SetFastValue(token, level - 1, value);
				return;
			}

			switch (token)
			{
				case 13:
					break;
				case 14:
					break;
				case 1:
					this.towers = (Dictionary<FactionComponent,List<TowerComponent>>)value;
					break;
				case 2:
					this.champions = (List<CharacterComponent>)value;
					break;
				case 3:
					this.characters = (List<CharacterComponent>)value;
					break;
				case 4:
					this.gameplayComponent = (GameplayComponent)value;
					break;
				case 5:
					this.minX = (float)value;
					break;
				case 6:
					this.minY = (float)value;
					break;
				case 7:
					this.maxX = (float)value;
					break;
				case 8:
					this.maxY = (float)value;
					break;
				case 9:
					this.nbX = (int)value;
					break;
				case 10:
					this.nbY = (int)value;
					break;
				case 11:
					this.HasGrid = (bool)value;
					break;
				case 12:
					this.CellSize = (float)value;
					break;
				case 15:
					this.QuantizeXShift = (int)value;
					break;
				case 16:
					this.QuantizeYShift = (int)value;
					break;
				case 17:
					this.QuantizeXAnd = (int)value;
					break;
				case 18:
					this.QuantizeYAnd = (int)value;
					break;
				case 19:
					this.QuantizeDeltaXAnd = (int)value;
					break;
				case 20:
					this.QuantizeDeltaYAnd = (int)value;
					break;
				case 21:
					this.QuantizeDeltaX = (float)value;
					break;
				case 22:
					this.QuantizeDeltaY = (float)value;
					break;
				case 23:
					this.BiggestHitBoxRadius = (float)value;
					break;
				default:
					throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// Mirrors SetFastValue, with the same tokens and the same level handling, and throws for
		/// an unknown token.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.GetFastValue(token, level - 1);
			}

			switch (token)
			{
				case 1:
					return this.towers;
				case 2:
					return this.champions;
				case 3:
					return this.characters;
				case 4:
					return this.gameplayComponent;
				case 5:
					return this.minX;
				case 6:
					return this.minY;
				case 7:
					return this.maxX;
				case 8:
					return this.maxY;
				case 9:
					return this.nbX;
				case 10:
					return this.nbY;
				case 11:
					return this.HasGrid;
				case 12:
					return this.CellSize;
				case 13:
					return this.NbCellX;
				case 14:
					return this.NbCellY;
				case 15:
					return this.QuantizeXShift;
				case 16:
					return this.QuantizeYShift;
				case 17:
					return this.QuantizeXAnd;
				case 18:
					return this.QuantizeYAnd;
				case 19:
					return this.QuantizeDeltaXAnd;
				case 20:
					return this.QuantizeDeltaYAnd;
				case 21:
					return this.QuantizeDeltaX;
				case 22:
					return this.QuantizeDeltaY;
				case 23:
					return this.BiggestHitBoxRadius;
			}
			throw new FastAccessException(token);
		}

		/// <summary>
		/// Synchronized on a static method locks on the type, so the lazy map is built once even
		/// with concurrent callers.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected new static int GetFastToken(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>
				{
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "towers"),
						1
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "champions"),
						2
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "characters"),
						3
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "gameplayComponent"),
						4
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "minX"),
						5
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "minY"),
						6
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "maxX"),
						7
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "maxY"),
						8
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "nbX"),
						9
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "nbY"),
						10
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "HasGrid"),
						11
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "CellSize"),
						12
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "NbCellX"),
						13
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "NbCellY"),
						14
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "QuantizeXShift"),
						15
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "QuantizeYShift"),
						16
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "QuantizeXAnd"),
						17
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "QuantizeYAnd"),
						18
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "QuantizeDeltaXAnd"),
						19
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "QuantizeDeltaYAnd"),
						20
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "QuantizeDeltaX"),
						21
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "QuantizeDeltaY"),
						22
					},
					{
						new FastTokenKey("[Game.dll]Game.GridComponent", "BiggestHitBoxRadius"),
						23
					}
				};
			}
			int result;
			// Keys not found here are looked up in the base class one level higher. A key found
			// here carries its level in the bits from 24 upward; for example, token 5 at level 1
			// becomes 5 | (1 << 24).
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
			{
				result = Component.GetFastToken(fastTokenKey, level + 1);
			}
			else
			{
				result |= level << 24;
			}
			return result;
		}
	}
}
