namespace Ixtarex.Engine
{
	public partial class SocialComponent
	{
		public void SetAccessToken(Sns sns, string accessToken) => socialLib.SetAccessToken(sns, accessToken);

		public bool IsSnsInitialized(Sns sns) => socialLib.IsInitialized(sns);
	}
}
