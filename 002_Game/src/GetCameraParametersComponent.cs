/*
 * Copies the pose, field-of-view mode and angles, and clip planes of a camera on the same game
 * object into editable properties during editor updates, and passes each of the seven to
 * SetTemplateOverride. The camera, and then a top-down camera on the parent, are each looked up on
 * separate updates. So copying starts only on the update after the camera is found, and the
 * top-down offset and rotation apply only from the update after that.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
    [Component("Util/GetCameraParameters", false)]
    internal class GetCameraParametersComponent : Component
    {
        [EnabledIf(nameof(Disabled))]
        public Vector3 WorldPosition { get; set; }
        [EnabledIf(nameof(Disabled))]
        public Quaternion WorldRotation { get; set; }
        [EnabledIf(nameof(Disabled))]
        public CameraComponent.FOVModeType FOVType { get; set; }
        [EnabledIf(nameof(Disabled))]
        public Angle VerticalFOV { get; set; }
        [EnabledIf(nameof(Disabled))]
        public Angle HorizontalFOV { get; set; }
        [EnabledIf(nameof(Disabled))]
        public float NearClip { get; set; }
        [EnabledIf(nameof(Disabled))]
        public float FarClip { get; set; }
        /// <summary>
        /// When set, the stored position is made relative to this object's world position.
        /// </summary>
        public GameObject SpawnPosition { get; set; }

        private CameraComponent Camera;
        private TopDownCameraComponent TopDownCamera;

        public override void OnEditorUpdate()
        {
            if (Camera != null)
            {
                WorldPosition = GameObject.WorldPosition;
                WorldRotation = GameObject.WorldRotation;
                FOVType = Camera.FOVMode;
                HorizontalFOV = Camera.HorizontalFov;
                VerticalFOV = Camera.VerticalFov;
                NearClip = Camera.Near;
                FarClip = Camera.Far;
                if(TopDownCamera != null)
                {
                    // The offset is added to the camera's position, but the rotation is replaced
                    // outright by the top-down camera's initial rotation instead of being combined
                    // with it.
                    WorldPosition += TopDownCamera.InitialPositionOffset;
                    WorldRotation = TopDownCamera.InitialRotation;
                }
                else if(GameObject.Parent != null)
                {
                    // Looked up only once the camera exists; its offset and rotation are applied
                    // from the next update on.
                    TopDownCamera = GameObject.Parent.GetComponent<TopDownCameraComponent>();
                }
                
                // Example: a camera at (0,10,0) with a top-down offset of (0,5,-5) and a spawn
                // object at (0,0,2) stores (0,15,-7).
                if(SpawnPosition != null)
                    WorldPosition -= SpawnPosition.WorldPosition;
                
                SetTemplateOverride(TName.PropertyName("WorldPosition"), true);
                SetTemplateOverride(TName.PropertyName("WorldRotation"), true);
                SetTemplateOverride(TName.PropertyName("FOVType"), true);
                SetTemplateOverride(TName.PropertyName("VerticalFOV"), true);
                SetTemplateOverride(TName.PropertyName("HorizontalFOV"), true);
                SetTemplateOverride(TName.PropertyName("NearClip"), true);
                SetTemplateOverride(TName.PropertyName("FarClip"), true);
            }
            else Camera = GameObject.GetComponent<CameraComponent>();
        }
    }
}
