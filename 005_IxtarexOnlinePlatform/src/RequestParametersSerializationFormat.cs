namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// How a request's parameters are written: form encoded (in the query for GET and DELETE, in the
	/// body otherwise), always in the query, or as a JSON body.
	/// </summary>
	public enum RequestParametersSerializationFormat
	{
		FormUrlEncoded,
		FormUrlEncodedCustom,
		Json
	}
}
