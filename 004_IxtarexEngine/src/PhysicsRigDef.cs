/*
 * Builds whole Bone and Joint snapshots by chaining the indexed native queries, so callers need no
 * per-shape calls.
 */
using System;
using System.Linq;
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
        /// Reads the name and transform, then the capsule count, then that many capsules by index 0
        /// to count-1, and the same for boxes. A count of 0 gives an empty array. Every inner call
        /// re-checks for disposal.
        /// </summary>
        public Bone GetBone(int boneIndex)
        {
            return new Bone { Name = GetBoneName_private(boneIndex), Transform = GetBoneTransform_private(boneIndex), Capsules = Enumerable.Range(0, GetNumberOfCapsuleShapes(boneIndex)).Select((capsuleIndex) => { return GetCapsule(boneIndex, capsuleIndex); }).ToArray(), Boxes = Enumerable.Range(0, GetNumberOfBoxShapes(boneIndex)).Select((boxIndex) => { return GetBox(boneIndex, boxIndex); }).ToArray() };
        }

        public Joint GetJoint(int jointIndex)
        {
            // Replace removes every occurrence of "Limit", so "HipLimit" becomes "Hip". A null
            // native name would throw here.
            return new Joint { Name = GetJointName_private(jointIndex).Replace("Limit", ""), Data = GetJointData_private(jointIndex) };
        }

    }
}
