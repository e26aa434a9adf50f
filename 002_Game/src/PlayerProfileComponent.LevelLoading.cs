using System;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	// The levels the player goes to: through the server, which keeps the level to load once the
	// profile is loaded, and the assets the menus fetch as a root starts.
	public partial class PlayerProfileComponent
	{
		/// <summary>
		/// Goes to a level through the server: the server keeps it as the level to load, the
		/// callback hears the result and, unless the server failed, the client switches to it.
		/// </summary>
		public void LoadLevelTransaction(LevelArguments level, Action<LoadLevelTransactionResult> callback = null)
		{
			LoadLevelTransactionAsync(World.CancellationToken, level?.TemplateFile, level?.Index ?? -1, callback).FireAndForgetTask();
		}

		/// <summary>
		/// The level at an index of the game's list; -1: the player's default level (the hub).
		/// </summary>
		public void LoadLevelTransactionFromIndex(int index, Action<LoadLevelTransactionResult> callback)
		{
			LoadLevelTransaction(LevelArguments.FromIndex(index), callback);
		}

		async Task LoadLevelTransactionAsync(CancellationToken ct, string levelPath, int index, Action<LoadLevelTransactionResult> callback)
		{
			LoadLevelTransactionResult result;
			try
			{
				result = await LoadLevelTransactionRequest(ct, levelPath, index);
			}
			catch (Exception e)
			{
				result = new LoadLevelTransactionResult { ServerError = true, ErrorMessage = e.Message };
			}

			callback?.Invoke(result);
			if (!result.ServerError)
			{
				(World.Synchronization as GameSynchronizationComponent)?.ClientSwitchLevel(result.LevelPath);
			}
		}

		public async Task<LoadLevelTransactionResult> LoadLevelTransactionRequest(CancellationToken ct, string levelPath, int index)
		{
			var request = MakeRemote(ct, true, "LoadLevelTransactionRequest");
			if (request.ShouldInvoke)
			{
				return (LoadLevelTransactionResult)await request.InvokeAsync(ct, levelPath, index);
			}

			var result = new LoadLevelTransactionResult();
			string path = levelPath;
			if (string.IsNullOrEmpty(path))
			{
				// No level list is kept beside the default level, so every index leads to it.
				path = World.GetGlobalComponent<TutorialComponent>()?.GetDefaultLevel();
			}
			if (string.IsNullOrEmpty(path))
			{
				result.ServerError = true;
				result.ErrorMessage = "No level to load";
				return result;
			}

			LevelToLoad = path;
			result.LevelPath = path;
			result.LevelToLoad = path;
			await PostTransaction(ct, false);
			return result;
		}

		/// <summary>
		/// The level the player goes to once the profile is loaded (none: the boot's empty level).
		/// </summary>
		[SyncReliable(false, -1), TemplateIgnore(false)]
		public string LevelToLoad { get; set; }

		/// <summary>
		/// The profile's level to load, when it names one.
		/// </summary>
		public bool CheckLevelToLoad(out SynchronizationComponent.LevelInfo level)
		{
			level = new SynchronizationComponent.LevelInfo(LevelToLoad);
			return !string.IsNullOrEmpty(LevelToLoad);
		}

		/// <summary>
		/// The downloadable assets (database key, asset name) the menus ask the pack downloader to
		/// fetch as soon as a root starts; this build names none.
		/// </summary>
		public static readonly (string DBKey, string AssetName)[] PRELOAD_ASSET_SET_IRIS = new (string DBKey, string AssetName)[0];
	}
}
