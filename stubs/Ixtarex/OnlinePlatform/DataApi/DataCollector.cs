// Stand-in for the online platform's data collector: the kind of account id its services are asked with.
namespace Ixtarex.OnlinePlatform.DataApi
{
	public static class DataCollector
	{
		public const string ACCOUNT_ID_TYPE = "account";
	}
}
