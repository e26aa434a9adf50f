/*
 * Bends a chain of objects toward a target on each post-update, using one backward reaching pass.
 * Links are placed from the tip back to the base, each aimed at the point where the next link
 * starts. The whole chain is then shifted so its first link sits on the root. Link lengths can be
 * measured once after start from the objects' starting spacing, with the last link measured to the
 * target. The root's up axis sets each link's roll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    class IKChainComponent : Component
    {
        public class IKLink
        {
            public GameObject Object { get; set; }
            public float Length { get; set; } = 1.0f;
        }

        public GameObject IKRoot { get; set; }
        public GameObject IKTarget { get; set; }
        public bool ComputeLenghtsAtStart { get; set; } = true;
        public List<IKLink> IKChain { get; set; } = new List<IKLink>();

        public override void OnPostStart()
        {
            if (!ComputeLenghtsAtStart) return;
            for (int i = 0; i < IKChain.Count - 1; i++)
            {
                IKChain[i].Length = Vector3.Distance(IKChain[i].Object.WorldPosition, IKChain[i + 1].Object.WorldPosition);
            }
            IKChain[IKChain.Count - 1].Length = Vector3.Distance(IKChain[IKChain.Count - 1].Object.WorldPosition, IKTarget.WorldPosition);
        }

        public override void OnPostUpdate()
        {
            UpdateChain();
        }

        private void UpdateChain()
        {
            if (IKChain == null || IKChain.Count <= 1) return;
            if (IKTarget == null || IKRoot == null) return;

            // The pass is skipped when the tip end lies within 0.01 of the target; the tip end is
            // the last link's position plus its forward axis times its length.
            if (Vector3.Distance(IKTarget.WorldPosition, IKChain[IKChain.Count - 1].Object.WorldPosition + IKChain[IKChain.Count - 1].Object.Front * IKChain[IKChain.Count - 1].Length) < 0.01f) return;

            Vector3 nextPosition = IKTarget.WorldPosition;

            for (int i = IKChain.Count - 1; i >= 0; --i)
            {
                IKLink link = IKChain[i];
                // A missing or non-positive-length link ends the backward pass early. Links before
                // it keep their rotation but are still moved by the offset below.
                if (link == null || link.Object == null || link.Length <= 0.0f) break;

                Vector3 toward = (nextPosition - link.Object.WorldPosition).GetNormalized();
                // The double cross product equals the root's up minus its part along toward,
                // giving an up vector perpendicular to the link direction.
                Vector3 up = Vector3.Cross(Vector3.Cross(toward, IKRoot.Up), toward).GetNormalized();

                link.Object.WorldRotation = Quaternion.LookRotation(toward, up);
                link.Object.WorldPosition = nextPosition - link.Object.Front * link.Length;
                nextPosition = link.Object.WorldPosition;
            }

            // Adding the same offset to every link keeps their layout but pins the first link onto
            // the root, so the tip can end short of the target.
            Vector3 offset = IKRoot.WorldPosition - nextPosition;
            for (int i = 0; i < IKChain.Count; i++)
            {
                if (IKChain[i] == null || IKChain[i].Object == null) break;

                IKChain[i].Object.WorldPosition = IKChain[i].Object.WorldPosition + offset;
            }
        }
    }
}
