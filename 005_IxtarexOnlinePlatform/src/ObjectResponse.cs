using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A service's JSON reply read as an object of type T; an empty body gives the default.
	/// </summary>
	public class ObjectResponse<T>
	{
		public ObjectResponse(JsonResponse jsonResponse)
		{
			JsonResponse = jsonResponse;
			Value = jsonResponse.Token == null || jsonResponse.Token.Type == JTokenType.Null ? default(T) : jsonResponse.Token.ToObject<T>();
		}

		public JsonResponse JsonResponse { get; private set; }
		public T Value { get; private set; }
	}
}
