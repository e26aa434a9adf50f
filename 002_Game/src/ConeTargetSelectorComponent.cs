/*
 * Selects game objects inside a cone and draws its outline for debugging. Each query hands Cone, a
 * direction and an origin to the inherited GetAffectedObjects and maps each hit to its GameObject.
 * The Scriptable methods normalize the direction, while GetAffectedObjectsInConeWithNormalizedDir
 * and the explicit ITargetSelector methods pass it unchanged. ConeRadius and ConeAngleDegrees
 * write straight through to Cone.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Util.Base;
using Ixtarex.Util.Optimization;
using Newtonsoft.Json;
using Game;
using Game.TargetingShapes;
using Ixtarex.DynamicCall;
using Ixtarex;

namespace Game
{
	[Scriptable]
	[Component( "Skills/Target Selectors/Cone" )]
	class ConeTargetSelectorComponent : BaseTargetSelectorComponent, ITargetSelector, IFastAccess
	{
		public override BaseTargetingShape Shape { get { return Cone; } }

		[Scriptable , TemplateIgnore(true) , Browsable(false)]
		public float ConeRadius
		{
			get { return Cone.Radius; }
			set { Cone.Radius = value; }
		}

		[Scriptable , TemplateIgnore(true) , Browsable(false)]
		public float ConeAngleDegrees
		{
			get { return Cone.Angle.Degrees; }
			set { Cone.Angle = Angle.FromDegrees( value ); }
		}

		public ConeTargetingShape Cone { get; set; } = new ConeTargetingShape();

		[Scriptable]
		public List<GameObject> GetAffectedObjectsInCone( Vector3 dir , Vector3 offset )
		{
			return GetAffectedObjectsInConeWithNormalizedDir( dir.GetNormalized() , offset );
		}

		public List<GameObject> GetAffectedObjectsInConeWithNormalizedDir( Vector3 dir , Vector3 offset )
		{
			return GetAffectedObjects( Cone , dir , GameObject.WorldPosition + offset ).ConvertAll( x => x.GameObject );
		}

		[Scriptable]
		public List<GameObject> GetAffectedObjectsInConeAroundPosition( Vector3 dir , Vector3 position )
		{
			return GetAffectedObjects( Cone , dir.GetNormalized() , position ).ConvertAll( x => x.GameObject );
		}

		[Scriptable]
		public List<GameObject> GetAffectedObjectsInConeAroundObjectPosition( Vector3 dir , GameObject originObject )
		{
			if( !GameUtil.IsValidGameplayObject( originObject ) )
			{
				return new List<GameObject>();
			}
			return GetAffectedObjectsInConeAroundPosition( dir , originObject.WorldPosition );
		}

		List<GameObject> ITargetSelector.GetAffectedObjects( Vector3 dir , Vector3 offset )
		{
			return GetAffectedObjects( Cone , dir , GameObject.WorldPosition + offset ).ConvertAll( x => x.GameObject );
		}

		List<GameObject> ITargetSelector.GetAffectedObjectsAroundPosition( Vector3 dir , Vector3 position )
		{
			return GetAffectedObjects( Cone , dir , position ).ConvertAll( x => x.GameObject );
		}

		protected override void DrawDebugShape()
		{
			if( lastBasePosition != null && lastDir != null )
			{
				// Segment count scales with the cone's share of a full turn, at 32 segments per
				// turn; a 90 degree cone gives 90/360*32 = 8 segments of 11.25 degrees each.
				int numQuadrants = (int)(Cone.Angle / Angle.Tau * 32);
				// This is the heading of lastDir, measured from Right around the Down axis, and it
				// marks the middle of the arc.
				Angle centerDir = Vector3.AngleAroundAxis( Vector3.Right , lastDir.Value , Vector3.Down );
				Angle angleIncrement = Cone.Angle / numQuadrants;

				// Add a small delta to avoid numerical instability on the last iteration
				Angle maxDir = centerDir + Cone.Angle/2 + Angle.FromRadians(0.000001f);

				// The queue starts with the apex, so the first segment drawn is a straight edge
				// from the apex to the arc.
				Queue<Vector3> points = new Queue<Vector3>();
				points.Enqueue( lastBasePosition.Value );
				
				for( Angle currDir = centerDir - Cone.Angle/2 ; currDir <= maxDir ; currDir += angleIncrement )
				{
					points.Enqueue( lastBasePosition.Value + new Vector3( Cone.Radius * GameMath.Cos( currDir ) , 0 , Cone.Radius * GameMath.Sin( currDir ) ) );
					// Each new point pairs with the one before it: the older point is dequeued and
					// a segment is drawn, which leaves one point for the next step.
					if( points.Count == 2 )
					{
						Vector3 a = points.Dequeue();
						Vector3 b = points.Peek();

						DrawDebug.DrawLine( Line3.FromPoints( a , b ) , Color.Red );
					}
				}
					
				// The final arc point left in the queue is joined back to the apex; a 90 degree
				// cone draws 9 arc points, 8 arc segments and 2 straight edges.
				DrawDebug.DrawLine( Line3.FromPoints( points.Dequeue() , lastBasePosition.Value ) , Color.Red );
			}
		}
	}
}
