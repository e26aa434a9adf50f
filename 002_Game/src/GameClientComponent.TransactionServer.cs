/*
 * Connects the game client to its transaction server and later resumes that link after gameplay or
 * a pause. InitializeServerCore hooks the handshake post-processor, shows an early popup, then
 * runs the status and DLC checks under a token tied to both the caller and the connection.
 * ResumeTransactionServer takes one of three paths, depending on whether the current link is the
 * transaction link and on forceResume; exceptions inside each path go to failureCallback.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Newtonsoft.Json.Linq;
#pragma warning disable 4014

namespace Game
{

	public partial class GameClientComponent : ClientComponent, IFastAccess
	{
		protected override async Task InitializeServerCore(CancellationToken ct, ClientLink link)
		{
			// show early popup before result of handshake.
			link.Connection.UnRegisterControlMessagePostProcessorDelegate(Ixtarex.Engine.Connection.RequestName.Handshake, OnHandshakePostProcess);
			link.Connection.RegisterControlMessagePostProcessorDelegate(Ixtarex.Engine.Connection.RequestName.Handshake, OnHandshakePostProcess);

			await ShowEarlyPopup(ct, link);

			// The linked source cancels when either the caller's token or the connection's own
			// token cancels, and `using var` disposes it when the method ends.
			using var silentCloseTokenSource = CancellationTokenSource.CreateLinkedTokenSource(ct, link.Connection.CancellationToken);

			bool isLanguagePromptNeededBeforeLogin = World.Localization.LanguagePromptNeeded;
			if(!isLanguagePromptNeededBeforeLogin)
			{
				string languageCode = World.Localization.Language.LanguageCode;
			}

			await CheckEveStatus(link, silentCloseTokenSource.Token);
			await HandleDlc(link, silentCloseTokenSource.Token);
		}

		internal async Task ResumeTransactionServer(CancellationToken ct, bool resetProfile, string levelToLoadOnResume, Action failureCallback, bool forceResume)
		{
			// The current link is not the transaction server. The method closes the current link,
			// may drop the profile, and waits a fixed 4000 ms. It then resumes the transaction
			// link if that link is connected, and otherwise makes a single reconnect attempt whose
			// result is not checked.
			if(!IsTransactionServerLink(CurrentClientLink))
			{
				try
				{
					isResumingTS = true;
					await CloseConnection(CurrentClientLink, ct);
					if(resetProfile)
					{
						World.GetProfile()?.GameObject.Destroy();
					}

					await Task.Delay(4000);

					if(TransactionServerLink?.IsConnected ?? false)
					{
						// The payload carries levelToLoadOnResume only when the level is
						// non-empty. A null level sends an empty object.
						JObject resumeData = new JObject();
						if(!string.IsNullOrEmpty(levelToLoadOnResume))
						{
							resumeData["levelToLoadOnResume"] = levelToLoadOnResume;
						}
						await ResumeServer(TransactionServerLink, resumeData, ct);
						World.Synchronization.StartSynchronization(true, null);
					}
					else
					{
						await TryReconnectOnce(null, ct);
					}
				}
				catch(Exception)
				{
					failureCallback?.Invoke();
				}
			}
			else if(forceResume)
			{
				try
				{
					isResumingTS = true;
					if(GameplayServerLink.Connection?.IsConnected ?? false)
					{
						await CloseConnection(GameplayServerLink, ct);
					}

					// Resume happens only when the link is both connected and paused. Otherwise
					// this branch sends nothing but still unpauses synchronization below.
					if((TransactionServerLink?.IsConnected ?? false) && (TransactionServerLink.Connection?.Paused ?? false))
					{
						JObject resumeData = new JObject();
						if(!string.IsNullOrEmpty(levelToLoadOnResume))
						{
							resumeData["levelToLoadOnResume"] = levelToLoadOnResume;
						}
						await ResumeServer(TransactionServerLink, resumeData, ct);
						World.Synchronization.StartSynchronization(true, null);
					}
				}
				catch(Exception)
				{
					failureCallback?.Invoke();
				}
				// This sits outside the try, so synchronization is unpaused even when the resume
				// threw.
				World.Synchronization.Paused = false;
			}
			else if(IsTransactionServerLink(CurrentClientLink))
			{
				try
				{
					if(GameplayServerLink.Connection?.IsConnected ?? false)
					{
						await CloseConnection(GameplayServerLink, ct);
					}

					if(TransactionServerLink?.IsConnected ?? false)
					{
						if(TransactionServerLink.Connection?.Paused ?? false)
						{
							JObject resumeData = new JObject();
							if(!string.IsNullOrEmpty(levelToLoadOnResume))
							{
								resumeData["levelToLoadOnResume"] = levelToLoadOnResume;
							}
							await ResumeServer(TransactionServerLink, resumeData, ct);
							World.Synchronization.StartSynchronization(true, null);
						}
						else
						{
							// The link is connected but not paused, so only synchronization
							// restarts.
							World.Synchronization.StartSynchronization(true, null);
						}
					}
					else
					{
						// The failure callback runs only when the single reconnect attempt fails.
						if(!await TryReconnectOnce(null, ct))
						{
							failureCallback?.Invoke();
						}
					}
				}
				catch(Exception)
				{
					failureCallback?.Invoke();
				}
				World.Synchronization.Paused = false;
			}

			// Every branch ends here, so the flag is cleared even on the path that never set it.
			isResumingTS = false;
		}
	}
}
