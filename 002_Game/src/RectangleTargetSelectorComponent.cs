/*
 * Selects game objects inside a rectangle placed at an origin and turned to face a direction, and
 * draws its outline for debugging. Queries hand Rectangle, a direction and an origin to the
 * inherited GetAffectedObjects and keep each hit's GameObject. The Scriptable methods normalize
 * the direction, and the explicit ITargetSelector methods pass it unchanged. RectangleX and
 * RectangleY edit the two components of Rectangle.Size.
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
	[Component( "Skills/Target Selectors/Rectangle" )]
	class RectangleTargetSelectorComponent : BaseTargetSelectorComponent, ITargetSelector, IFastAccess
	{
		public override BaseTargetingShape Shape { get { return Rectangle; } }

		[Scriptable]
		public float RectangleX
		{
			get { return Rectangle.Size.X; }
			// Size is reassigned as a whole with one component replaced, rather than changed in
			// place.
			set { Rectangle.Size = Rectangle.Size.WithX( value ); }
		}

		[Scriptable]
		public float RectangleY
		{
			get { return Rectangle.Size.Y; }
			set { Rectangle.Size = Rectangle.Size.WithY( value ); }
		}

		public RectangleTargetingShape Rectangle { get; set; } = new RectangleTargetingShape();

		[Scriptable]
		public List<GameObject> GetAffectedObjectsInRectangle( Vector3 dir , Vector3 offset )
		{
			return GetAffectedObjects( Rectangle , dir.GetNormalized() , GameObject.WorldPosition + offset ).ConvertAll( x => x.GameObject );
		}

		[Scriptable]
		public List<GameObject> GetAffectedObjectsInRectangleAroundPosition( Vector3 dir , Vector3 position )
		{
			return GetAffectedObjects( Rectangle , dir.GetNormalized() , position ).ConvertAll( x => x.GameObject );
		}

		[Scriptable]
		public List<GameObject> GetAffectedObjectsInRectangleAroundObjectPosition( Vector3 dir , GameObject originObject )
		{
			if( !GameUtil.IsValidGameplayObject( originObject ) )
			{
				return new List<GameObject>();
			}
			return GetAffectedObjectsInRectangleAroundPosition( dir , originObject.WorldPosition );
		}

		List<GameObject> ITargetSelector.GetAffectedObjects( Vector3 dir , Vector3 offset )
		{
			return GetAffectedObjects( Rectangle , dir , GameObject.WorldPosition + offset ).ConvertAll( x => x.GameObject );
		}

		List<GameObject> ITargetSelector.GetAffectedObjectsAroundPosition( Vector3 dir , Vector3 position )
		{
			return GetAffectedObjects( Rectangle , dir , position ).ConvertAll( x => x.GameObject );
		}

		protected override void DrawDebugShape()
		{
			if( lastDir != null && lastBasePosition != null )
			{
				Vector3 forward = lastDir.Value;
				// A direction with a vertical part is flattened onto the XZ plane and
				// renormalized; a direction that is already flat is kept as it is, without
				// normalizing.
				if( forward.Y != 0 )
				{
					forward = forward.WithY( 0 ).GetNormalized();
				}

				// This gives a perpendicular in the XZ plane; for example, forward (0,0,1) gives
				// right (-1,0,0).
				Vector3 right = forward.WithX( -forward.Z ).WithZ( forward.X );
				Vector2 halfSize = Rectangle.Size * 0.5f;
				if( Rectangle.UseCenterAsBasePosition )
				{
					// In centered mode with Size (4,10), the corners lie 5 units ahead of and
					// behind the base position and 2 units to each side.
					DrawDebug.DrawPoly( lastBasePosition.Value + forward * halfSize.Y - right * halfSize.X , lastBasePosition.Value - forward * halfSize.Y - right * halfSize.X , lastBasePosition.Value - forward * halfSize.Y + right * halfSize.X , lastBasePosition.Value + forward * halfSize.Y + right * halfSize.X , Color.Red , false);
				}
				else
				{
					// Otherwise the base position is the middle of the near edge: with Size (4,10)
					// that edge is 4 wide and the far edge lies 10 ahead.
					DrawDebug.DrawPoly( lastBasePosition.Value - right * halfSize.X + forward * Rectangle.Size.Y , lastBasePosition.Value - right * halfSize.X , lastBasePosition.Value + right * halfSize.X , lastBasePosition.Value + right * halfSize.X + forward * Rectangle.Size.Y , Color.Red , false);
				}
			}
		}
	}
}
