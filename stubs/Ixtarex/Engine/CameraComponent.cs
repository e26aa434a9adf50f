// Stand-in for the renderer: a camera keeps its field of view, clip planes and matrices (nothing is drawn).
namespace Ixtarex.Engine
{
	public class CameraComponent : Component
	{
		public enum FOVModeType
		{
			Vertical,
			Horizontal,
		}

		[System.Flags]
		public enum CameraTransformBit
		{
			None = 0,
			ViewMatrix = 1,
			ProjectionMatrix = 2,
		}

		public Angle FOV { get; set; }

		// The camera the world is seen through (nothing is drawn).
		public bool Main { get; set; }

		public float AspectRatio { get; set; } = 16f / 9f;

		// An orthographic camera's half height in world units.
		public float Magnification { get; set; } = 1f;

		// The matrices last handed to the renderer (nothing is drawn).
		public CameraTransformBit AppliedTransform { get; private set; }

		public void ApplyTransform(CameraTransformBit bits) => AppliedTransform = bits;

		// Where a point of the world is on the screen, from (0, 0) top left to (1, 1) bottom right, for a
		// perspective camera at its object's place looking along its front.
		public Vector2 WorldToScreenRatio(Vector3 point)
		{
			Vector3 d = point - (GameObject?.WorldPosition ?? Vector3.Zero);
			Quaternion rotation = GameObject?.WorldRotation ?? Quaternion.Identity;
			float z = Vector3.Dot(d, rotation * Vector3.Front);
			float tan = (float)System.Math.Tan(FOV.Radians / 2);
			if (z == 0 || tan == 0)
				return new Vector2(0.5f, 0.5f);
			float x = Vector3.Dot(d, rotation * Vector3.Right) / (z * tan * AspectRatio);
			float y = Vector3.Dot(d, rotation * Vector3.Up) / (z * tan);
			return new Vector2((x + 1) / 2, (1 - y) / 2);
		}

		// The line of the world seen at a point of the screen, from the near plane to the far one.
		public Line3 ScreenRatioToWorld(Vector2 ratio)
		{
			Vector3 position = GameObject?.WorldPosition ?? Vector3.Zero;
			Quaternion rotation = GameObject?.WorldRotation ?? Quaternion.Identity;
			float tan = (float)System.Math.Tan(FOV.Radians / 2);
			Vector3 direction = rotation * Vector3.Front + rotation * Vector3.Right * ((2 * ratio.X - 1) * tan * AspectRatio) + rotation * Vector3.Up * ((1 - 2 * ratio.Y) * tan);
			return Line3.FromPoints(position + direction * Near, position + direction * Far);
		}

		// The camera's native handle: its object's.
		public System.IntPtr Self => GameObject?.Self ?? System.IntPtr.Zero;

		// Which of the two fields of view is kept when the screen's shape changes.
		public FOVModeType FOVMode { get; set; }

		public Angle VerticalFov
		{
			get { return FOV; }
			set { FOV = value; }
		}

		public Angle HorizontalFov { get; set; }

		public float Near { get; set; } = 0.1f;

		public float Far { get; set; } = 1000f;

		// The matrices the renderer computes for the view; kept as set (identity until then).
		public Matrix4 View { get; set; } = Matrix4.Identity;

		public Matrix4 Projection { get; set; } = Matrix4.Identity;

		public Matrix4 ProjectionInverse { get; set; } = Matrix4.Identity;

		public Matrix4 ViewProjection { get; set; } = Matrix4.Identity;

		public Matrix4 ViewProjectionInverse { get; set; } = Matrix4.Identity;

		// Whether a point is between the clip planes, in front of the camera.
		public bool IsInFrustum(Vector3 point)
		{
			if (GameObject == null)
				return true;
			float depth = Vector3.Dot(point - GameObject.WorldPosition, GameObject.Front);
			return depth >= Near && depth <= Far;
		}
	}
}
