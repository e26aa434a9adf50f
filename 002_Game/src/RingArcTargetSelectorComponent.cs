/*
 * Selects game objects inside a ring-shaped arc, the area between InnerRadius and Radius spanning
 * Angle, and offers that selection to scripts and to ITargetSelector callers. Every query goes
 * through the inherited GetAffectedObjects with the RingArc shape, a facing direction and a center
 * point, then maps each result to its GameObject. DrawDebugShape outlines the arc from the
 * inherited lastBasePosition and lastDir. The fast-access members turn a property name into an
 * integer token and read or write RingArc through it, handing other levels to the base class.
 */
using System.Collections.Generic;
using Game.TargetingShapes;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Services.Debug;
using Ixtarex.Sequences;

namespace Game
{
	[Component("Skills/Target Selectors/RingArc", false), Scriptable]
	class RingArcTargetSelectorComponent : BaseTargetSelectorComponent, ITargetSelector, IFastAccess
	{
		/// <summary>
		/// Shape returns this same instance, so the base class queries and draws whatever RingArc
		/// currently holds.
		/// </summary>
		public RingArcTargetingShape RingArc { get; set; } = new RingArcTargetingShape();
		public override BaseTargetingShape Shape => this.RingArc;

		[Scriptable]
		public List<GameObject> GetAffectedObjectsInRingArc(Vector3 dir, Vector3 offset)
		{
			// The direction is normalized before the query, and the center is the owner's world
			// position shifted by offset.
			return this.GetAffectedObjects(this.RingArc, dir.GetNormalized(), this.GameObject.WorldPosition + offset).ConvertAll(position => position.GameObject);
		}

		[Scriptable]
		public List<GameObject> GetAffectedObjectsInRingArcAroundPosition(Vector3 dir, Vector3 position)
		{
			// Same query as above, but the center is the given absolute position rather than an
			// offset from the owner.
			return this.GetAffectedObjects(this.RingArc, dir.GetNormalized(), position).ConvertAll(x => x.GameObject);
		}

		[Scriptable]
		public List<GameObject> GetAffectedObjectsInRingArcAroundObjectPosition(Vector3 dir, GameObject originObject)
		{
			// An invalid origin gives an empty list, so no query runs around it.
			if (!GameUtil.IsValidGameplayObject(originObject))
			{
				return new List<GameObject>();
			}

			return this.GetAffectedObjectsInRingArcAroundPosition(dir, originObject.WorldPosition);
		}

		List<GameObject> ITargetSelector.GetAffectedObjects(Vector3 dir, Vector3 offset)
		{
			// On the interface path the arc always faces the owner's Front, and the passed dir
			// plays no part in the result.
			return this.GetAffectedObjects(this.RingArc, this.GameObject.Front, this.GameObject.WorldPosition + offset).ConvertAll(position => position.GameObject);			
		}

		List<GameObject> ITargetSelector.GetAffectedObjectsAroundPosition(Vector3 dir, Vector3 position)
		{
			return this.GetAffectedObjects(this.RingArc, this.GameObject.Front, position).ConvertAll(x => x.GameObject);
		}

		protected override void DrawDebugShape()
		{
			if (this.lastBasePosition.HasValue && this.lastDir.HasValue)
			{
				// One segment per thirty-second of a full turn; for a quarter arc (Tau/4) this
				// gives 8 segments, each Tau/32 wide.
				int numSegments = (int) (this.RingArc.Angle / Angle.Tau * 32f);
				Angle midAngle   = Vector3.AngleAroundAxis(Vector3.Right, this.lastDir.Value, Vector3.Down);
				Angle segmentStep = this.RingArc.Angle / numSegments;
				Angle startAngle  = midAngle - this.RingArc.Angle / 2;

				// add some extra angle to make sure we close the loop and fill everything
				Angle endAngle    = midAngle + this.RingArc.Angle / 2 + Angle.FromRadians(1e-6f);

				Vector3? firstCoord                    = null;
				Queue<Vector3> lastVisitedVertexCoords = new Queue<Vector3>();
				// Traces the inner edge from start to end. The queue keeps only the latest point
				// between iterations, so each new point draws one segment from the previous point.
				for (Angle angle = startAngle; angle <= endAngle; angle += segmentStep)
				{
					Vector3 coord = this.lastBasePosition.Value + new Vector3(this.RingArc.InnerRadius * GameMath.Cos(angle), 0, this.RingArc.InnerRadius * GameMath.Sin(angle));
					if (!firstCoord.HasValue)
					{
						firstCoord = coord;
					}

					lastVisitedVertexCoords.Enqueue(coord);

					if (lastVisitedVertexCoords.Count == 2)
					{
						Vector3 coord1 = lastVisitedVertexCoords.Dequeue();
						Vector3 coord2 = lastVisitedVertexCoords.Peek();
						DrawDebug.DrawLine(Line3.FromPoints(coord1, coord2), Color.Red);
					}
				}

				// The outer edge runs from end back to start, so its first point links to the last
				// inner point and draws the radial edge on that side.
				for (Angle angle = endAngle; angle >= startAngle; angle -= segmentStep)
				{
					Vector3 coord = this.lastBasePosition.Value + new Vector3(this.RingArc.Radius * GameMath.Cos(angle), 0, this.RingArc.Radius * GameMath.Sin(angle));
					if (!firstCoord.HasValue)
					{
						firstCoord = coord;
					}

					lastVisitedVertexCoords.Enqueue(coord);

					if (lastVisitedVertexCoords.Count == 2)
					{
						Vector3 coord1 = lastVisitedVertexCoords.Dequeue();
						Vector3 coord2 = lastVisitedVertexCoords.Peek();
						DrawDebug.DrawLine(Line3.FromPoints(coord1, coord2), Color.Red);
					}
				}

				// The one point left in the queue is the last outer point, and joining it to the
				// first inner point closes the outline.
				DrawDebug.DrawLine(Line3.FromPoints(lastVisitedVertexCoords.Dequeue(), firstCoord.Value), Color.Red);
			}
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A nonzero level means the token belongs to an ancestor, so one level is stripped and
			// the call passes to the base.
			if (level != 0)
			{
				base.SetFastValue(token, level - 1, value);
			}
			else
			{
				switch(token)
				{
					// Shape is derived from RingArc, so setting it is accepted but changes
					// nothing.
					case 2 /*{[Game.dll]Game.RingArcTargetSelectorComponent}Shape*/:
						break;
					case 1 /*{[Game.dll]Game.RingArcTargetSelectorComponent}RingArc*/:
						RingArc = (RingArcTargetingShape)value;
						break;
					default:
						throw new FastAccessException(token);
				}
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			object result;

			if (level != 0)
			{
				result = base.GetFastValue(token, level - 1);
			}
			else
			{
				switch(token)
				{
					case 2 /*{[Game.dll]Game.RingArcTargetSelectorComponent}Shape*/:
						result = this.Shape;
						break;
					case 1 /*{[Game.dll]Game.RingArcTargetSelectorComponent}RingArc*/:
						result = RingArc;
						break;
					default:
						throw new FastAccessException(token);
				}
			}

			return result;
		}

		// {[Game.dll]Game.RingArcTargetSelectorComponent}RingArc
		const int jtk_1 = 1;
		// {[Game.dll]Game.RingArcTargetSelectorComponent}Shape
		const int jtk_2 = 2;

		static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Synchronized so that concurrent first calls build the lazily created map only once.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static new int ptm(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>
				{
					{ new FastTokenKey("[Game.dll]Game.RingArcTargetSelectorComponent", "RingArc"), jtk_1 },
					{ new FastTokenKey("[Game.dll]Game.RingArcTargetSelectorComponent", "Shape"), jtk_2 }
				};
			}

			int token;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
			{
				token = BaseTargetSelectorComponent.GetFastToken(fastTokenKey, level + 1);
			}
			else
			{
				// The level is packed above bit 24; for example, RingArc at level 2 gives 1 | (2
				// << 24).
				token |= (level << 24);
			}

			return token;
		}
	}
}
