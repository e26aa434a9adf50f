/*
 * Sets up the player's game modes after login, delivers purchased item bundles, and loads the
 * player's customer-care data. InitGameModes unlocks the adventure, then awaits the CRM and clan
 * components and each game-mode initialiser one after another, stopping between steps if
 * cancelled. _AddItems runs the granted counts through refund handling, matches what remains to a
 * store item, may build an inbox message, applies each reward and posts the transaction.
 * GetCustomerCareData wraps LoadMessageRequest, which either forwards the request remotely or
 * reads a profile storage field.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Ixtarex.Engine;
using Game.DHC.Utils;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform.Entitlement;

namespace Game
{
	public partial class PlayerProfileComponent : IRequestResponseHandler
	{
		/// <summary>
		/// Each step starts only after the previous one finishes, and the cancellation check after
		/// each await stops the chain there; InitGuildwarGameMode gets no token.
		/// </summary>
		async Task InitGameModes(CancellationToken ct)
		{
			// The adventure is open from the first login (its first scenario at the Normal difficulty).
			UnlockMode(LevelType.Mission);

			await World.CRM.GetUserComponentAsync<GameCrmComponent>(FedId, ct);
			ct.ThrowIfCancellationRequested();

			await World.Clan.GetUserComponentAsync<ClanComponent>(FedId, ct);
			ct.ThrowIfCancellationRequested();

			await UpdateBestEventSeasonsServer(ct);
			ct.ThrowIfCancellationRequested();

			await InitArenaGameMode(ct);
			ct.ThrowIfCancellationRequested();

			await InitMobaGameMode(ct);
			ct.ThrowIfCancellationRequested();

			await InitGuildwarGameMode();
			ct.ThrowIfCancellationRequested();

			await RefreshEventStatus(ct);
			ct.ThrowIfCancellationRequested();
		}

		async Task _AddItems(IReadOnlyDictionary<string, int> diff, string subtitleLocId)
		{
			EnsureServerOrClientOffline();
			// The read-only map is copied into a new dictionary before OnRefundsComplete receives
			// it, and the count is checked after that call.
			var diffItems = diff.ToDictionary(k => k.Key, v => v.Value);

			await OnRefundsComplete(diffItems);

			if (diffItems.Count != 0)
			{
				InboxMessage message = null;

				var gameCrm = await World.CRM.GetUserComponentAsync<GameCrmComponent>(FedId, World.CancellationToken);
				if (gameCrm != null)
				{

					//Distinguish IAP package from various currencies
					IapStoreItem iapItem = null;
					// With no pending item id, the store item is found from the granted counts and
					// its EntryId is remembered; otherwise the pending id selects it.
					if (CurrentItemId == null || CurrentItemId == "")
					{
						iapItem = gameCrm.GetItem(diffItems);
						CurrentItemId = iapItem?.EntryId;
					}
					else
					{
						iapItem = gameCrm.GetItem(CurrentItemId);
					}

					if (iapItem != null)
					{
						//Patch some iap item, if we have modified some price
						if (!gameCrm.VerifyItems(iapItem, diffItems))
						{
							// If the selected item does not verify against the granted counts, the
							// lookup falls back to matching by the counts.
							iapItem = gameCrm.GetItem(diffItems);
						}

						if (iapItem != null)
						{
							var deliveryType = gameCrm.FindItemKey(iapItem, "DeliveryType");

							// A message is built only when the item has no DeliveryType key, when
							// that key is "Inbox", or for a Google redeem; otherwise rewards are
							// processed with a null message.
							if (deliveryType == null || deliveryType == "Inbox" || IsGoogleRedeem)
							{
								message = new InboxMessage(
									InboxMessage.Category.SystemNotification,
									new InboxMessage.LocInfo(iapItem.Name),
									new InboxMessage.LocInfo(subtitleLocId),
									null,
									InboxMessage.Sender.Shop.ToString(),
									99);

								message.IapContentId = iapItem.BillingMethods.FirstOrDefault().ContentId;

								try
								{
									// The transaction id lookup is bounded by WAIT_SYNC_MS and the
									// world token; any exception leaves IapTransactionId unset,
									// and LastTrackingTransactionID is cleared in every case.
									var transactionCts = CancellationTokenSource.CreateLinkedTokenSource(World.CancellationToken);
									transactionCts.CancelAfter(WAIT_SYNC_MS);
									message.IapTransactionId = await GetLastTrackingTransactionID(transactionCts.Token);
								}
								catch
								{
								}
								finally
								{
									LastTrackingTransactionID = null;
								}
							}

							int cascadeItemId;
							if (gameCrm.IsCascadeItem(iapItem)
								&& int.TryParse(gameCrm.FindItemKey(iapItem, "cascade_index"), out cascadeItemId))
							{
								SetCurrentCascadeItem(gameCrm.FindItemKey(iapItem, "cascade_id"), cascadeItemId);
							}

							if (!IsSubscriptionBought && gameCrm.IsSubscription(iapItem))
							{
								IsSubscriptionBought = true;
							}
						}
					}

					// These checks use CurrentItemId, which is null when no store item matched the
					// counts.
					if (gameCrm.IsItemUnique(CurrentItemId))
					{
						UniqueIaps.Add(CurrentItemId);
					}

					if (gameCrm.GetLimitation(CurrentItemId) != BuyLimitation.None)
					{
						UpdateItemsWithLimitations(CurrentItemId);
					}
				}

				foreach (var kvp in diffItems)
				{
					ProcessReward(message, kvp, Tracking.IncomeSource.IAP_BUNDLE);
				}

				// The message reaches the inbox only if ProcessReward attached at least one reward
				// to it.
				if (message != null && message.Rewards.Count > 0)
				{
					AddMessage(message);
				}

				LastItemId = CurrentItemId;
				// Clearing the pending id makes the next delivery look up its store item from the
				// counts again.
				CurrentItemId = "";
				HasNewItemsAfterRestartingApp = true;
				HasNewItemsInInboxAfterRestartingApp = message != null;

				await PostTransaction(World.CancellationToken, true);
			}
		}

		public async Task<string> GetCustomerCareData()
		{
			var customerCareResponse = new CustomerCareResponse();

			try
			{
				// Cancellation marks a timeout and any other error marks Failure; the ticket data
				// returned is whatever was set, possibly null.
				customerCareResponse = (CustomerCareResponse)await LoadMessageRequest(World.CancellationToken);
			}
			catch (OperationCanceledException)
			{
				customerCareResponse.SetTimeout(false);
			}
			catch
			{
				customerCareResponse.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
			}

			return customerCareResponse.CustomerCareTicketData;
		}

		async Task<UserInterfaceRequestResponse> LoadMessageRequest(CancellationToken ct)
		{
			CustomerCareResponse customerCareResponse = new CustomerCareResponse();
			var remoteRequestContext = this.RemoteRequest();
			bool forbidden = false;
			// When the request must run remotely, its result is returned as is and the local
			// storage read is skipped.
			if (remoteRequestContext.ShouldInvoke)
			{
				return (UserInterfaceRequestResponse)await remoteRequestContext.InvokeAsync(ct);
			}

			try
			{
				var storageService = Session.GetService<Ixtarex.OnlinePlatform.StorageService>();
				if (storageService != null)
				{
					// The read uses the world token; ct is only checked after it completes.
					customerCareResponse.CustomerCareTicketData = await storageService.GetProfileField(CustomerCareComponent.CUSTOMER_CARE_KEY, "storage_ro", Credential.Me, World.CancellationToken);
					ct.ThrowIfCancellationRequested();
					customerCareResponse.Status = UserInterfaceRequestResponse.RequestStatus.Success;
				}
			}
			catch (OperationCanceledException)
			{
				customerCareResponse.SetTimeout(false);
			}
			catch (Exception e)
			{
				// Only an HTTP 403 from the online request sets forbidden; other errors leave the
				// status unchanged.
				var requestFailed = e as OnlineRequestFailedException;
				if (requestFailed != null && requestFailed.Response.StatusCode == System.Net.HttpStatusCode.Forbidden)
				{
					forbidden = true;
				}
			}

			if (forbidden)
			{
				try
				{
					var storageService = Session.GetService<Ixtarex.OnlinePlatform.StorageService>();
					if (storageService != null)
					{
						// On a forbidden read, an empty JSON object is written to the field;
						// errors other than cancellation are ignored and the response still has no
						// ticket data.
						await storageService.SetProfileField(CustomerCareComponent.CUSTOMER_CARE_KEY, new JObject().ToCompactString(), "storage storage_restricted", Credential.Me, null, default(StorageApi.Operation), ct);
					}
				}
				catch (OperationCanceledException)
				{
					customerCareResponse.SetTimeout(false);
				}
				catch (Exception)
				{
				}
			}

			return customerCareResponse;
		}
	}


}
