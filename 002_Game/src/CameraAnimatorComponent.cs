/*
 * Layers camera animations onto a child camera after each update. Every registered CameraAnimation
 * contributes offsets, and the animator sums them into the camera object's transform and field of
 * view. Animations enter through AddAnimation, which starts them. They leave when their Update
 * sets IsDone, or through RemoveAnimation or Reset, which stop them. The camera and its base FOV
 * are found lazily on the first child holding a CameraComponent and then cached.
 */
using Ixtarex.Engine;
using Ixtarex.Templates;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    /// <summary>
    /// Base for one animation layer. The defaults contribute nothing (zero offsets, identity
    /// rotation, no world override), so subclasses override only the channels they drive.
    /// </summary>
    class CameraAnimation
    {
        /// <summary>
        /// Set to true when the animation is done and can be destroyed
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [TemplateIgnore]
        public bool IsDone { get; protected set; }

        public virtual Angle FovOffset { get { return Angle.Zero; } }

        public virtual Vector3 LocalPosition { get { return Vector3.Zero; } }

        public virtual Quaternion LocalRotation { get { return Quaternion.Identity; } }

        /// <summary>
        /// A non-null value makes the animator set the camera's world position instead of the
        /// summed local position.
        /// </summary>
        public virtual Vector3? WorldPosition { get { return null; } }

        public virtual Quaternion? WorldRotation { get { return null; } }

        public virtual void Start() { }

        public virtual void PreUpdate(Time dt) { }

        public virtual void Update(Time dt) { }

        public virtual void PostUpdate(Time dt) { }

        public virtual void Stop() { }
    }

    [Component("Camera/Camera Animator")]
    [KeepInHeadlessMode(false)]
    class CameraAnimatorComponent : Component
    {
        /// <summary>
        /// List order matters, because each later animation's rotation is multiplied on the left of
        /// the earlier ones.
        /// </summary>
        readonly List<CameraAnimation> animations = new List<CameraAnimation>();
        GameObject cameraGameObject;
        CameraComponent camera;
        /// <summary>
        /// Remembers the last offset written, so the FOV is only reassigned when the summed offset
        /// changes.
        /// </summary>
        Angle previousFovOffset = Angle.Zero;

        public CameraComponent Camera
        {
            get
            {
                FindCamera();

                return camera;
            }
        }

        /// <summary>
        /// FOV the camera had when it was first found. Offsets are added to it, and OnStop restores
        /// it.
        /// </summary>
        public Angle BaseFov { get; private set; }

        protected override void OnCreate()
        {
            base.OnCreate();

            FindCamera();
        }

        public override void OnStop()
        {
            base.OnStop();

            Camera.FOV = BaseFov;
        }

        public override void OnPostUpdate()
        {
            base.OnPostUpdate();

            Vector3 localPos = Vector3.Zero;
            var localRot = Quaternion.Identity;
            Vector3? worldPos = null;
            Quaternion? worldRot = null;
            Angle fovOffset = Angle.Zero;

            // Each phase walks the list backwards. The Update phase may remove entries, and a
            // descending index keeps a removal from skipping the next one.
            for (int i = animations.Count - 1; i >= 0; i--)
            {
                animations[i].PreUpdate(World.DeltaTime);
            }

            // Values are read before this frame's Update calls, so they reflect the state left by
            // the previous Update or by Start.
            foreach (var animation in animations)
            {
                localPos += animation.LocalPosition;
                localRot = animation.LocalRotation * localRot;

                var animWorldPos = animation.WorldPosition;
                if (animWorldPos != null)
                {
                    // World positions from several animations are added together, with the first
                    // one seeding the sum.
                    if (worldPos != null) worldPos += animWorldPos.Value;
                    else worldPos = animWorldPos;
                }

                var animWorldRot = animation.WorldRotation;
                if (animWorldRot != null)
                {
                    if (worldRot != null) worldRot = animWorldRot.Value * worldRot.Value;
                    else worldRot = animWorldRot;
                }

                fovOffset += animation.FovOffset;
            }

            for (int i = animations.Count - 1; i >= 0; i--)
            {
                animations[i].Update(World.DeltaTime);
                // A finished animation is stopped and removed at once, so it gets no PostUpdate
                // this frame.
                if (animations[i].IsDone) RemoveAnimation(animations[i]);
            }

            // Any world override replaces the local sum for that channel.
            if (worldPos != null) cameraGameObject.WorldPosition = worldPos.Value;
            else cameraGameObject.LocalPosition = localPos;

            if (worldRot != null) cameraGameObject.WorldRotation = worldRot.Value;
            else cameraGameObject.LocalRotation = localRot;

            // Example: offsets of 5° and -2° give FOV = BaseFov + 3°. With no animations the
            // offset is zero, and the FOV returns to BaseFov.
            if (fovOffset != previousFovOffset)
            {
                Camera.FOV = BaseFov + fovOffset;
                previousFovOffset = fovOffset;
            }

            for (int i = animations.Count - 1; i >= 0; i--)
            {
                animations[i].PostUpdate(World.DeltaTime);
            }
        }

        public void AddAnimation(CameraAnimation animation)
        {
            animations.Add(animation);
            // The animation is already in the list when its Start runs.
            animation.Start();
        }

        public void RemoveAnimation(CameraAnimation animation)
        {
            animation.Stop();
            animations.Remove(animation);
        }

        /// <summary>
        /// Stops every animation and empties the list. The camera returns to a zero local offset,
        /// identity rotation and base FOV on the next post-update.
        /// </summary>
        public void Reset()
        {
            foreach (var animation in animations)
            {
                animation.Stop();
            }

            animations.Clear();
        }

        void FindCamera()
        {
            if (camera == null)
            {
                // Requires a child with a CameraComponent. The first such child is cached, and
                // BaseFov is captured only on this first lookup.
                cameraGameObject = GameObject.Children.FirstOrDefault(x => x.GetComponent<CameraComponent>() != null);

                camera = cameraGameObject.GetComponent<CameraComponent>();
                BaseFov = camera.FOV;
            }
        }
    }
}
