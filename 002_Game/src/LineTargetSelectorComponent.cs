/*
 * Selects game objects along a line from an origin in a given direction and draws that line for
 * debugging. Queries pass Line, a direction and an origin to the inherited GetAffectedObjects and
 * keep each hit's GameObject. The Scriptable methods normalize the direction, and the explicit
 * ITargetSelector methods pass it unchanged. OnStart hands the component's World to Line.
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
	[Component( "Skills/Target Selectors/Line" )]
	class LineTargetSelectorComponent : BaseTargetSelectorComponent, ITargetSelector, IFastAccess
	{
		public override BaseTargetingShape Shape { get { return Line; } }

		public LineTargetingShape Line { get; set; } = new LineTargetingShape();
		
		[Scriptable]
		public float ScaledLineLength { get { return Line.Length; } }

		public override void OnStart()
		{
			base.OnStart();

			// This runs after the base start, and only the Line present at that moment gets World.
			// A Line assigned later through the setter does not receive it here.
			Line.World = this.World;
		}

		[Scriptable]
		public List<GameObject> GetAffectedObjectsInLine( Vector3 dir , Vector3 offset )
		{
			return GetAffectedObjects( Line , dir.GetNormalized() , GameObject.WorldPosition + offset ).ConvertAll( x => x.GameObject );
		}

		[Scriptable]
		public List<GameObject> GetAffectedObjectsInLineAroundPosition( Vector3 dir , Vector3 position )
		{
			return GetAffectedObjects( Line , dir.GetNormalized() , position ).ConvertAll( x => x.GameObject );
		}

		[Scriptable]
		public List<GameObject> GetAffectedObjectsInLineAroundObjectPosition( Vector3 dir , GameObject originObject )
		{
			if( !GameUtil.IsValidGameplayObject( originObject ) )
			{
				return new List<GameObject>();
			}
			return GetAffectedObjectsInLineAroundPosition( dir , originObject.WorldPosition );
		}

		List<GameObject> ITargetSelector.GetAffectedObjects( Vector3 dir , Vector3 offset )
		{
			return GetAffectedObjects( Line , dir , GameObject.WorldPosition + offset).ConvertAll( x => x.GameObject );
		}

		List<GameObject> ITargetSelector.GetAffectedObjectsAroundPosition( Vector3 dir , Vector3 position )
		{
			return GetAffectedObjects( Line , dir , position ).ConvertAll( x => x.GameObject );
		}

		protected override void DrawDebugShape()
		{
			// We need to wait until the skill is started to draw the debug
			if( lastBasePosition != null && lastDir != null )
			{
				// The end point is lastDir scaled by Line.Length, so the drawn length equals
				// Line.Length only when lastDir has unit length.
				DrawDebug.DrawLine( Line3.FromPoints( lastBasePosition.Value , lastBasePosition.Value + lastDir.Value * Line.Length ) , Color.Red );
			}
		}
	}
}
