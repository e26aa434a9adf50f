/*
 * Builds a physics ragdoll from the physics rig definition of the MorphemeComponent on the same
 * object, once, when the component is created. Each rig bone whose name matches a descendant
 * object gets one collider plus one dynamic rigid body for each of its capsules and boxes. Each
 * rig joint whose name matches a descendant gets a ragdoll constraint with its limits converted
 * from radians. Every generated component is marked not to be saved. The rigid bodies are kept in
 * a list so ActivateRagdoll can hand them all to the physics simulation at once.
 */
using Ixtarex.Util;
using Ixtarex.Logs;
using Ixtarex.Engine;
using Ixtarex.Engine.Math;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	[Component("Animation/MorphemeRagdoll", true)]
	public class MorphemeRagdollComponent : Component
	{
		MorphemeComponent morpheme;
		protected override void OnCreate()
		{
			base.OnCreate();
			// Needs a MorphemeComponent on the same object when OnCreate runs, because
			// CreateRagdoll reads its character definition right away.
			morpheme = GetComponent<MorphemeComponent>();
			CreateRagdoll();
		}
		
		public override void OnPostStart()
		{
			base.OnPostStart();
		}
		
		void CreateRagdoll()
		{
			// The rig definition is disposed as soon as the colliders and constraints are built,
			// so none of its objects may be kept past this block.
			using(var physicsRigDef = morpheme.CharacterDef.GetPhysicsRigDef(morpheme.MorphemeRigName))
			{
				
				int numBones = physicsRigDef.GetNumberOfBones();
				
				for(int i = 0; i < numBones; i++)
				{
					var bone = physicsRigDef.GetBone(i);
					
					// The search is recursive. A bone with no matching descendant gets no shapes
					// and no rigid body.
					var bodyGo = GameObject.GetChildByName(bone.Name, true);
					if(bodyGo != null)
					{
						foreach( var capsule in bone.Capsules )
						{
							// NOTE: Capsule only supported for Y axis.
							var cshape = capsule;
							
							// The capsule endpoints start at plus and minus half the height along
							// Y, then are scaled, rotated and translated by the shape transform.
							// For example, height 2 with scale 1, no rotation and translation
							// (0,1,0) gives endpoints (0,0,0) and (0,2,0).
							var hheight = (-Vector3.Up * cshape.height / 2f);
							var hfoot = (Vector3.Up * cshape.height / 2f);
	
							hheight *= cshape.transform.Scale;
							hheight = cshape.transform.Rotation * hheight;
							hheight += cshape.transform.Translation;
						
	
							hfoot *= cshape.transform.Scale;
							hfoot = cshape.transform.Rotation * hfoot;
							hfoot += cshape.transform.Translation;
							
							var cc = bodyGo.AddComponent<CapsuleColliderComponent>(hheight, hfoot, cshape.radius );
							cc.CanSave = false;
						
							// Each shape adds its own rigid body, so a bone with two shapes ends
							// up with two rigid bodies on the same object.
							var rb = bodyGo.AddComponent<RigidBodyComponent>();
							rb.CanSave = false;
							// Dynamic here, and switched to Free only by ActivateRagdoll.
							rb.AnimationMode = RigidBodyAnimationMode.Dynamic;
							
							
							rigidBodies.Add(rb);
						}
						
						foreach( var box in bone.Boxes )
						{
							var bshape = box;
							
							// Scaling and rotating the zero vector leaves it at zero, so the box
							// centre always equals the shape translation.
							var t = Vector3.Zero;
							t *= bshape.transform.Scale;
							t = bshape.transform.Rotation * t;
							t += bshape.transform.Translation;
							
							
							var halfextents = bshape.extents;
							// The extents are rotated and then made positive per axis to give
							// axis-aligned half extents. For example, (1,2,0.5) rotated 90 degrees
							// about Z becomes (-2,1,0.5), and then (2,1,0.5).
							halfextents = bshape.transform.Rotation * bshape.extents ;// rotate with transform
							halfextents.X = GameMath.Abs(halfextents.X);
							halfextents.Y = GameMath.Abs(halfextents.Y);
							halfextents.Z = GameMath.Abs(halfextents.Z);
							
							var bc = bodyGo.AddComponent<BoxColliderComponent>(t, halfextents);
							bc.CanSave = false;
						
							var rb = bodyGo.AddComponent<RigidBodyComponent>();
							rb.CanSave = false;
							rb.AnimationMode = RigidBodyAnimationMode.Dynamic;
							
							
							rigidBodies.Add(rb);
						}
						
					}
					
					
				}
				
				int numJoints = physicsRigDef.GetNumberOfJoints();
				
				for(int i = 0; i < numJoints; i++)
				{
					var joint = physicsRigDef.GetJoint(i);
					
					var bodyGo = GameObject.GetChildByName(joint.Name, true);
					if(bodyGo != null)
					{
						// The rig stores joint limits in radians; the constraint takes Angle
						// values.
						var rb = bodyGo.AddComponent<RagdollConstraintComponent>();
						rb.CanSave = false;
						
						rb.AxisRotationInParentSpace = joint.Data.axisRotationInParentSpace;
						rb.ReferenceAxisRotation = joint.Data.referenceRotation;
						rb.Pivot = joint.Data.pivot;
						
						rb.PlaneMin =  Angle.FromRadians(joint.Data.planeMinAngle);
						rb.PlaneMax =  Angle.FromRadians(joint.Data.planeMaxAngle);
						
						rb.TwistMin = Angle.FromRadians(joint.Data.twistMinAngle);
						rb.TwistMax = Angle.FromRadians(joint.Data.twistMaxAngle);
						
						rb.ConeAngle = Angle.FromRadians(joint.Data.coneAngle);
						
						
					}
				}
				
			}
		}
		
		public void ActivateRagdoll()
		{
			// Hands every rigid body collected in CreateRagdoll to the simulation by switching it
			// to Free.
			rigidBodies.ForEach(x => x.AnimationMode = RigidBodyAnimationMode.Free );	
		}
		
		
		/// <summary>
		/// Filled only by CreateRagdoll and never cleared, so it holds every rigid body made for
		/// this ragdoll.
		/// </summary>
		List<RigidBodyComponent> rigidBodies = new List<RigidBodyComponent>();
	}
}
