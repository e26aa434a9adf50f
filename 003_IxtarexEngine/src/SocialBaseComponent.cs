/*
 * Base for social components, setting the world's social manager before creation.
 */
namespace Ixtarex.Engine
{
	public class SocialBaseComponent : UserComponentBase
	{
		public bool IsConnected => Session != null;

		protected override void OnCreate()
		{
			Manager = World.Social;

			base.OnCreate();
		}
	}
}
