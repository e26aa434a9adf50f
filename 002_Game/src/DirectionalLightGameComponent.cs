using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The sun of a light rig: its colour and direction, the colour of the shadows it casts and the
	/// clouds' shadows that move over the ground.
	/// </summary>
	[Component("Graphics/Lighting/Directional Light", false)]
	public class DirectionalLightGameComponent : LightGameComponent
	{
		public Color Color { get; set; } = Color.White;

		public Vector3 Direction { get; set; } = new Vector3(0, -1, 0);

		public Color ShadowColor { get; set; } = Color.Black;

		public string CloudTexture { get; set; }

		public Vector2 CloudSpeed { get; set; }

		public float CloudTiling { get; set; } = 1f;

		public float CloudIntensity { get; set; }

		public override HashSum GetHash()
		{
			return HashSum.FromObjects(Color.R, Color.G, Color.B, Direction.X, Direction.Y, Direction.Z, (int)base.GetHash());
		}
	}
}
