/*
 * Background kinds a screen can use, from none to social hub.
 */
namespace UserInterface.Controls.Background
{
    public enum BackgroundType
    {
        None,
        SeeThrough,
        Default,
        LoadingHint,
        MobaLoading,
        SocialHub,
    }
}
