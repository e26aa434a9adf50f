// Stand-in for the Android host (Mono.Android): how a wrapped Java reference's handle is owned.
namespace Android.Runtime
{
	public enum JniHandleOwnership
	{
		DoNotTransfer = 0,
		TransferLocalRef = 1,
		TransferGlobalRef = 2,
	}
}
