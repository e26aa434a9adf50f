using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// A ban: what the user is banned from, and the asset and text id of the message to show.
	/// </summary>
	public class BannedFrom
	{
		public BannedFrom()
		{
		}

		public BannedFrom(string from, string assetName, string textId, string expiration)
		{
			From = from;
			AssetName = assetName;
			TextId = textId;
			Expiration = expiration;
		}

		[JsonProperty("from")]
		public string From { get; set; }

		[JsonProperty("asset_name")]
		public string AssetName { get; set; }

		[JsonProperty("text_id")]
		public string TextId { get; set; }

		[JsonProperty("expiration")]
		public string Expiration { get; set; }

		/// <summary>
		/// The message texts by text id and language, once loaded.
		/// </summary>
		[JsonIgnore]
		public JObject Texts { get; private set; }

		/// <summary>
		/// Reads a refused authorization's body: {"banned_from": {FROM: {"message": {...}, "expiration": ...}}}.
		/// </summary>
		public static BannedFrom FromForbiddenHttpRequest(JObject body)
		{
			var entry = ((JObject)body["banned_from"]).Properties().First();
			var ban = (JObject)entry.Value;
			var message = ban["message"] as JObject;
			return new BannedFrom(entry.Name, message.SafeGetString("asset_name"), message.SafeGetString("text_id"), ban.SafeGetString("expiration", ""));
		}

		/// <summary>
		/// Loads the message texts from the assets service; a ban without an asset has none.
		/// </summary>
		public async Task LoadBanAssetsFromFederation(CancellationToken ct, Session session)
		{
			if (string.IsNullOrEmpty(AssetName))
			{
				return;
			}
			var token = await session.GetService<AssetsService>().GetJsonAsset(AssetName, ct);
			Texts = token as JObject;
		}

		/// <summary>
		/// Loads the message texts from the asset's file among the game's data; a ban without an
		/// asset, or whose file is not there, has none.
		/// </summary>
		public void LoadBanAssetsFromFile(Ixtarex.Engine.World world)
		{
			if (string.IsNullOrEmpty(AssetName))
			{
				return;
			}
			string path = System.IO.Path.Combine(Ixtarex.Engine.GameApplication.Instance.DataPath, AssetName);
			if (System.IO.File.Exists(path))
			{
				Texts = JObject.Parse(System.IO.File.ReadAllText(path));
			}
		}

		public string GetLocalizedMessage(string language)
		{
			return Texts?[TextId ?? ""]?[language]?.ToString() ?? TextId;
		}
	}
}
