// Stand-in for the engine runtime: the platform ids (the host stand-in is Android).
namespace Ixtarex.Engine
{
	public enum PlatformId
	{
		Android,
		Windows,
		WinRT,
		Pc,
		iOS,
		PetaVariant,
		MOBILE_WIN,
		OUYA,
		MODULE,
		Win = Windows,
		MICROSOFT = Windows,
		iPhone = iOS,
		ANDROID = Android,
		WIN32 = Windows,
		WINDOWS = Windows,
		WINRT = WinRT
	}
}
