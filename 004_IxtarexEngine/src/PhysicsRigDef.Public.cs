/*
 * Declares plain data types for rig queries: Bone and Joint are settable classes assembled in
 * managed code, while BoxShape, CapsuleShape and JointData are structs that native code writes
 * into directly through pointers.
 */
using System.Runtime.CompilerServices;
using Ixtarex;
using Ixtarex.Templates;
using Ixtarex.Async;
using Ixtarex.Async.Extensions;

namespace Ixtarex.Engine
{
    public partial class PhysicsRigDef
    {
        /// <summary>
        /// A managed snapshot of one bone, built by GetBone. Its arrays are sized from native shape
        /// counts.
        /// </summary>
        public class Bone
        {
            public string Name { get; set; }
            public Ixtarex.Engine.Transform Transform { get; set; }
            public CapsuleShape[] Capsules { get; set; }
            public BoxShape[] Boxes { get; set; }
        }
    }
}

namespace Ixtarex.Engine
{
    public partial class PhysicsRigDef
    {
        /// <summary>
        /// A managed snapshot of one joint, built by GetJoint.
        /// </summary>
        public class Joint
        {
            public string Name { get; set; }
            public JointData Data { get; set; }
        }
    }
}

namespace Ixtarex.Engine
{
    public partial class PhysicsRigDef
    {
        /// <summary>
        /// Filled by native code through a pointer, so field order and types must not change.
        /// </summary>
        public  struct BoxShape 
        {
            public Ixtarex.Engine.Transform transform;
            public Ixtarex.Engine.Vector3 extents;
        }
    }
}

namespace Ixtarex.Engine
{
    public partial class PhysicsRigDef
    {
        /// <summary>
        /// Field order and types must match what native capsule queries write.
        /// </summary>
        public  struct CapsuleShape 
        {
            public Ixtarex.Engine.Transform transform;
            public float height;
            public float radius;
        }
    }
}

namespace Ixtarex.Engine
{
    public partial class PhysicsRigDef
    {
        /// <summary>
        /// Filled byte for byte by native joint queries. The order of the two quaternions, the
        /// pivot and the six floats must stay as declared.
        /// </summary>
        public  struct JointData 
        {
            public Ixtarex.Engine.Quaternion axisRotationInParentSpace;
            public Ixtarex.Engine.Quaternion referenceRotation;
            public Ixtarex.Engine.Vector3 pivot;
            public float planeMinAngle;
            public float planeMaxAngle;
            public float twistMinAngle;
            public float twistMaxAngle;
            public float coneAngle;
            public float angularLimitTauFactor;
        }
    }
}
