/*
 * Fetches the CRM game configuration for a server and turns it into merged JSON parameters. On a
 * server, OnCreate starts RetrieveServerConfig in the background; elsewhere it disables the
 * component. RetrieveServerConfig opens a game server session and requests the config. It stores
 * the whole reply in GameCampaign, builds GameParameters from the default section plus the section
 * for the application ClientId, and raises ServerConfigReceived. If the request fails with a
 * not-found reply saying a profile is needed, it creates a default profile and retries once.
 * GetGameParametersAsync lets callers await the same result, and GetClientConfig layers the stored
 * campaign per client.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[KeepInHeadlessMode(true)]
	[Component("Online Platform/Crm Server Settings", false)]
	public class CRMServerSettingsComponent : Component
	{
		static readonly string SERVER_CONFIG = "_ServerConfig";
		static readonly string DEFAULT_CONFIG_KEY = "default";
		static readonly string DEFAULT_CLIENTS_CONFIG_KEY = "clients";

		public JObject GameParameters { get; set; }

		public JObject GameCampaign { get; set; }

		/// <summary>
		/// Returns the cached parameters, or else waits for the next ServerConfigReceived. The
		/// component's own CancellationToken and ct are linked, so cancelling either makes the
		/// await throw an OperationCanceledException.
		/// </summary>
		public async Task<JObject> GetGameParametersAsync(CancellationToken ct)
		{
			if (GameParameters != null)
			{
				return GameParameters;
			}

			var tcs = new TaskCompletionSource<JObject>();
			EventHandler<JObject> serverConfigReceived = null;
			try
			{
				using (var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken, ct))
				using (linkedCts.Token.Register(() => tcs.TrySetCanceled()))
				{
					serverConfigReceived = (sender, e) => tcs.TrySetResult(e);
					ServerConfigReceived += serverConfigReceived;

					return await tcs.Task;
				}
			}
			finally
			{
				// Runs on success and on cancellation alike, so the temporary handler never stays
				// subscribed. If the handler was never assigned, removing null has no effect.
				ServerConfigReceived -= serverConfigReceived;
			}
		}

		public event EventHandler<JObject> ServerConfigReceived;

		protected override void OnCreate()
		{
			base.OnCreate();

			if (SceneExtentions.IsServer(World))
			{
				MoreAsync.FireAndForgetTask(RetrieveServerConfig(CancellationToken, false));
			}
			else
			{
				Enabled = false;
			}
		}

		/// <summary>
		/// Merges three layers in order: default, then the entry under "clients" for the session's
		/// ClientId, then the section for the application ClientId. Later layers override scalar
		/// values and arrays are concatenated, so default {"a":1,"l":[1]} with client
		/// {"a":2,"l":[2]} gives {"a":2,"l":[1,2]}. Missing layers become empty objects.
		/// </summary>
		public JObject GetClientConfig(string clientId)
		{
			var serverConfigs = GameCampaign?.Value<JObject>(SERVER_CONFIG);

			// default
			var defaultConfig = serverConfigs?.Value<JObject>(DEFAULT_CONFIG_KEY) ?? new JObject();

			// by client
			var defaultClients = serverConfigs?.Value<JObject>(DEFAULT_CLIENTS_CONFIG_KEY) ?? new JObject();
			var clientConfig = defaultClients?.Value<JObject>(World.Authentication.Session.ClientId) ?? new JObject();

			// by clientUpdateId
			var clientUpdateConfig = serverConfigs?.Value<JObject>(GameApplication.Instance.ClientId)
				?? serverConfigs?.Value<JObject>(GetEscapedClientId()) ?? new JObject();

			var gameParams = (JObject)defaultConfig.DeepClone();
			gameParams.Merge(clientConfig, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Concat } );
			gameParams.Merge(clientUpdateConfig, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Concat } );

			return gameParams;
		}

		/// <summary>
		/// Alternative key form of the application ClientId, looked up when there is no section
		/// under the raw ClientId.
		/// </summary>
		protected string GetEscapedClientId()
		{
			return GameApplication.Instance.ClientId.Replace(new [] {'.', ':', ','}, '_');
		}

		/// <summary>
		/// Returns true once parameters are published, and false on a non-OK or empty reply or on
		/// cancellation inside the request. Other failures return the exception. giveUpOnFailure
		/// blocks the profile-creation retry, so the recursive call runs at most once.
		/// </summary>
		protected async Task<ResultWithException> RetrieveServerConfig(CancellationToken ct, bool giveUpOnFailure = false)
		{
			var r = await World.Authentication.OpenGameServerSession(ct);
			// This check sits outside the try below, so cancellation here propagates to the caller
			// instead of returning false.
			ct.ThrowIfCancellationRequested();
			var serverSession = World.Authentication.Session;

			if (r && serverSession != null && !ct.IsCancellationRequested)
			{
				using (var crmConfigRequest = CrmApi.GetConfigRequest(World.Authentication.Session, "game"))
				{
					try
					{
						var response = await serverSession.Federation.SendRequest(crmConfigRequest, ct);
						ct.ThrowIfCancellationRequested();

						if (response.StatusCode == System.Net.HttpStatusCode.OK && !ct.IsCancellationRequested)
						{
							var content = await response.Content.ReadAsStringAsync();
							ct.ThrowIfCancellationRequested();
							if (content != null)
							{
								GameCampaign = Json.LoadObject(content);

								var serverConfigs = GameCampaign?.Value<JObject>(SERVER_CONFIG);

								// default
								var defaultConfig = serverConfigs?.Value<JObject>(DEFAULT_CONFIG_KEY) ?? new JObject();

								// by clientUpdateId, for next session load. Not applied in this session
								var clientUpdateConfig = (serverConfigs?.Value<JObject>(GameApplication.Instance.ClientId)
									?? serverConfigs?.Value<JObject>(GetEscapedClientId()))
									?? new JObject();

								// Clone, as GetClientConfig does, so the default object inside
								// GameCampaign does not get the ClientId overrides too.
								GameParameters = (JObject)defaultConfig.DeepClone();
								GameParameters.Merge(clientUpdateConfig, new JsonMergeSettings{MergeArrayHandling = MergeArrayHandling.Concat});

								ServerConfigReceived?.Invoke(this, GameParameters);

								return true;
							}
						}
					}
					catch(OperationCanceledException)
					{
						return false;
					}
					catch (Exception e)
					{
						var httpEx = e as IOnlineRequestException;
						if (serverSession.IsOpen && httpEx?.Response?.StatusCode == System.Net.HttpStatusCode.NotFound)
						{
							var errorMessage = await httpEx?.Response?.GetMessage();

							if (!giveUpOnFailure && !ct.IsCancellationRequested && errorMessage?.Contains("needs a profile") == true)
							{
								var createDefaultProfileResult = await CreateDefaultProfile(ct);

								if (createDefaultProfileResult && !ct.IsCancellationRequested)
								{
									return await RetrieveServerConfig(ct, true);
								}
							}
						}

						return e;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Sends a profile-setting request with the super credential and an empty JSON body. It
		/// returns true on an OK reply, the exception if sending fails or is cancelled, and false
		/// otherwise.
		/// </summary>
		protected async Task<ResultWithException> CreateDefaultProfile(CancellationToken ct)
		{
			using (var createProfileRequest = Ixtarex.OnlinePlatform.StorageApi.SetProfileRequest(
				World.Authentication.Session,
				World.Authentication.SuperCredential,
				"storage_ro storage_restricted",
				"{}",
				GameApplication.Instance.GameProfileSelector))
			{
				try
				{
					var response = await World.Authentication.Session.Federation.SendRequest(createProfileRequest, ct);
					ct.ThrowIfCancellationRequested();

					if (response.StatusCode == System.Net.HttpStatusCode.OK)
					{
						return true;
					}
				}
				catch (OperationCanceledException e)
				{
					return e;
				}
				catch (Exception e)
				{
					return e;
				}

				return false;
			}
		}
	}
}
