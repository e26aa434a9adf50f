/*
 * Selects game objects inside a ring around an origin and draws its two circles for debugging.
 * Every query passes Ring, this object's Front and an origin to the inherited GetAffectedObjects
 * and keeps each hit's GameObject. The dir arguments of the ITargetSelector methods are ignored,
 * because the ring is always queried with Front.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Game;
using Game.TargetingShapes;
using Ixtarex.Util;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.DynamicCall;

namespace Game
{
	[Scriptable]
	[Component( "Skills/Target Selectors/Ring" )]
	class RingTargetSelectorComponent : BaseTargetSelectorComponent, ITargetSelector, IFastAccess
	{
		public override BaseTargetingShape Shape { get { return Ring; } }

		public RingTargetingShape Ring { get; set; } = new RingTargetingShape();

		[Scriptable]
		public List<GameObject> GetAffectedObjectsInRing( Vector3 offset )
		{
			return GetAffectedObjects( Ring , GameObject.Front , GameObject.WorldPosition + offset ).ConvertAll( x => x.GameObject );
		}

		[Scriptable]
		public List<GameObject> GetAffectedObjectsInRingAroundPosition( Vector3 position )
		{
			return GetAffectedObjects( Ring , GameObject.Front , position ).ConvertAll( x => x.GameObject );
		}

		[Scriptable]
		public List<GameObject> GetAffectedObjectsInRingAroundObjectPosition( GameObject originObject )
		{
			// An invalid origin yields an empty list instead of a query at its position, so
			// callers can iterate the result directly.
			if( !GameUtil.IsValidGameplayObject( originObject ) )
			{
				return new List<GameObject>();
			}
			return GetAffectedObjectsInRingAroundPosition( originObject.WorldPosition );
		}

		List<GameObject> ITargetSelector.GetAffectedObjects( Vector3 dir , Vector3 offset )
		{
			return GetAffectedObjects( Ring , GameObject.Front , GameObject.WorldPosition + offset ).ConvertAll( x => x.GameObject );
		}

		List<GameObject> ITargetSelector.GetAffectedObjectsAroundPosition( Vector3 dir , Vector3 position )
		{
			return GetAffectedObjects( Ring , GameObject.Front , position ).ConvertAll( x => x.GameObject );
		}

		protected override void DrawDebugShape()
		{
			// We need to wait until the skill is started to draw the debug
			if( lastBasePosition != null )
			{
				// Only the base position is needed because circles have no heading; the circles at
				// InnerRadius and Radius bound the ring.
				DrawDebug.DrawCircle( lastBasePosition.Value , Ring.InnerRadius , Color.Red );
				DrawDebug.DrawCircle( lastBasePosition.Value , Ring.Radius , Color.Red );
			}
		}
	}
}
