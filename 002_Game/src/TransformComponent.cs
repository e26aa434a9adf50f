/*
 * Holds a copy of the game object's world position and rotation for faster reads. While
 * UseOptimizedPath is on, which is the default, the getters return the copy. The copy is filled at
 * start and on every set made through this component. With the flag off, the getters read the game
 * object directly. The setters always write both the copy and the game object.
 */
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
    public class TransformComponent : Component
    {
        [TemplateIgnore(true)]
        public Vector3 Position
        {
            get
            {
                // If something other than this component moves the game object, the copy is stale
                // until OnStart or a setter runs again.
                if (UseOptimizedPath)
                {
                    return position;
                }
                else
                {
                    return GameObject.WorldPosition;
                }
            }
            set
            {
                // Writing the copy first keeps the optimized getter in step with the game object.
                position = value;

                GameObject.WorldPosition = value;
            }
        }

        [TemplateIgnore(true)]
        public Quaternion Rotation
        {
            get
            {
                if (UseOptimizedPath)
                {
                    return rotation;
                }
                else
                {
                    return GameObject.WorldRotation;
                }
            }
            set
            {
                rotation = value;

                GameObject.WorldRotation = value;
            }
        }

        public override void OnStart()
        {
            base.OnStart();

            SyncFromGameObject();
        }

        void SyncFromGameObject()
        {
            position = GameObject.WorldPosition;
            rotation = GameObject.WorldRotation;
        }

        public bool UseOptimizedPath { get; set; } = true;

        private Vector3 position = Vector3.Zero;
        private Quaternion rotation = Quaternion.Identity;
    }
}
