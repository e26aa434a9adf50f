/*
 * Runs an automated match loop when the client is launched with -MobaTest. It reads the hero, game
 * count and player count from command-line arguments or a JSON file, then drives matchmaking and
 * play. OnStart parses the settings and hooks World.LoadedScene. A hub or meta scene then starts
 * automatch as a bot, and a moba scene waits for the local player to be ready and switches its AI
 * to auto mode. Each finished fight decrements the remaining game count, leading either to leaving
 * the match or, after the last game, to killing the process. MobaState only moves forward and
 * gates each step so it runs once.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using System.Threading;
using Ixtarex.Engine.UDNAPI;
using Ixtarex.OnlinePlatform.Data;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.Templates.Edit;
using Ixtarex.Engine.GUI;
using Ixtarex.Util.Settings;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.IO;

namespace Game
{
    [Component("Game Specific/Tests/Moba Test")]
    class MobaTestComponent : Component
    {
        /// <summary>
        /// Values are compared with &lt; and &gt;=, so their declaration order is the order of
        /// progress.
        /// </summary>
        enum MobaState
        {
            Invalid,
            SettingsRead,
            TestInProgress,
            Loaded,
            MatchStarted,
        }
        
        PlayerProfileComponent profile;
        GameMatchmakingComponent gameMatchmakingComponent;
        MultiplayerComponent multiplayerCmp;        

        GameClientComponent gameClient;
        FightManagerComponent fightManager;
        Random random = new Random();

        string heroId = null;
        /// <summary>
        /// Copied into the matchmaking component's Fill whenever it is given.
        /// </summary>
        int PlayerCount = 0;
        /// <summary>
        /// Number of matches to play. Each fight-over event subtracts one.
        /// </summary>
        int GameCount = 1;
        MobaState mobaState = MobaState.Invalid;

        public override void OnStart()
        {
            base.OnStart();

            // Ensures settings are read only once, even if OnStart runs again.
            if (mobaState >= MobaState.SettingsRead) return;

            mobaState = MobaState.SettingsRead;

            // Check if in headless/server mode, exit
            if (World.IsServer())
            {
                return;
            }

            // Check command line args if unit testing
            if (GameApplication.Instance.Args.Args.IndexOf("-MobaTest") <= 0)
            {
                // Not in Unit testing mode, exit
                return;
            }

            GameApplication.Instance.Settings.GetComponent<GameDebugAppPreferenceComponent>().SkipTutorial = true;

            // Starts at 1, skipping the first argument. A value is the following argument unless
            // it begins with '-', and a consumed value is skipped by the extra increment at the
            // end. Example: -heroID h1 -MobaGameCount 3 sets heroId to h1 and GameCount to 3.
            for (int i = 1; i < GameApplication.Instance.Args.Args.Length; ++i)
            {
                string currentArgument = GameApplication.Instance.Args.Args[i];
                string nextArgument = i + 1 < GameApplication.Instance.Args.Args.Length && !GameApplication.Instance.Args.Args[i + 1].StartsWith("-") ? GameApplication.Instance.Args.Args[i + 1] : null;

                if (currentArgument.Equals("-MobaTest", StringComparison.OrdinalIgnoreCase))
                {
                    if (!String.IsNullOrEmpty(nextArgument) && TalrolinStream.Exists(nextArgument))
                    {
                        try
                        {
                            // The JSON file may set heroId, MobaGameCount and MobaPlayerCount, and
                            // missing keys keep the current values. Any exception while loading is
                            // ignored, which keeps whatever was assigned before it.
                            var json = JObject.Load(new JsonTextReader(new StringReader(AssetStream.ReadAllText(nextArgument))));

                            if (!json["heroId"].IsNullOrEmpty())
                            {
                                heroId = JTokenExtentions.SafeGetString(json, "heroId");
                            }
                            if (!json["MobaGameCount"].IsNullOrEmpty())
                            {
                                GameCount = JTokenExtentions.SafeGetInt(json, "MobaGameCount", 1);
                            }
                            if (!json["MobaPlayerCount"].IsNullOrEmpty())
                            {
                                PlayerCount = JTokenExtentions.SafeGetInt(json, "MobaPlayerCount", 0);
                                World.GetGlobalComponent<GameMatchmakingComponent>().Fill = PlayerCount;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else if (currentArgument.Equals("-heroID", StringComparison.OrdinalIgnoreCase))
                {
                    heroId = nextArgument;
                }
                else if (currentArgument.Equals("-MobaGameCount", StringComparison.OrdinalIgnoreCase))
                {
                    // Convert.ToInt32(null) yields 0, so a flag without a value sets the count to
                    // 0.
                    GameCount = Convert.ToInt32(nextArgument);
                }
                else if (currentArgument.Equals("-MobaPlayerCount", StringComparison.OrdinalIgnoreCase))
                {
                    PlayerCount = Convert.ToInt32(nextArgument);
                    World.GetGlobalComponent<GameMatchmakingComponent>().Fill = PlayerCount;
                }

                if (!string.IsNullOrEmpty(nextArgument))
                {
                    ++i;
                }
            }

            if (heroId == null)
            {
                // Without a hero from the arguments or the file, a random one is chosen.
                heroId = World.Root.GetComponent<MultiplayerComponent>().GetRandomMobaHeroId();
            }

            World.LoadedScene += World_LoadedScene; ;
        }

        private async void World_LoadedScene(object source, EventArgs e)
        {
            // The profile is fetched again on every scene load.
            profile = await PlayerProfileSceneExtension.GetAsyncProfile(World, CancellationToken);
            profile.MyUserDetails.Age = 99;

            // Level paths are matched with case-sensitive Contains. Each branch runs only while
            // the state is still below its step.
            if ((World.CurrentLevelPath.Contains("socialhub") || World.CurrentLevelPath.Contains("meta")) && mobaState < MobaState.TestInProgress)
            {
                mobaState = MobaState.TestInProgress;
                gameMatchmakingComponent = World.GetGlobalComponent<GameMatchmakingComponent>();
                gameClient = World.GetGlobalComponent<GameClientComponent>();

                Test(CancellationToken).FireAndForgetTask();
            }
            else if (World.CurrentLevelPath.Contains("moba") && mobaState < MobaState.Loaded)
            {
                mobaState = MobaState.Loaded;

                fightManager = World.GetGlobalComponent<FightManagerComponent>();
                multiplayerCmp = World.GetGlobalComponent<MultiplayerComponent>();

                multiplayerCmp.OnPlayerReady += OnPlayerReady;
            }
        }


        async Task Test(CancellationToken ct)
        {
            // If the profile does not own heroId, the first owned hero is used instead.
            var hero = profile.Heroes.FirstOrDefault(x => x.HeroID == heroId) ?? profile.Heroes.FirstOrDefault();
            heroId = hero.HeroID;
            var heroUniqueId = hero.GetUniqueID();

            // Marks this client as a bot, picks the champion, then starts automatch. The join
            // handler is attached after the start call.
            gameClient.NativeMarkAs(UserLobbyState.Bot);
            gameClient.NativeSetMobaChampion(heroUniqueId, heroId);

            gameClient.NativeStartAutomatch(null, null);

            gameClient.OnAutomatchJoined += (object sender, GameClientComponent.UIRoomInfo e) =>
            {
                // Only the first join triggers a match start; later joins just keep the state at
                // MatchStarted.
                if (mobaState < MobaState.MatchStarted)
                    gameClient.NativeOnStartMatch();

                mobaState = MobaState.MatchStarted;
            };
        }

        void OnPlayerReady(object sender, EventArgs e)
        {
            multiplayerCmp.MyPlayer.Character.AIController.MobaTestActivateAutomode();
            // Removing before adding keeps exactly one subscription, even if the player-ready
            // event fires repeatedly.
            fightManager.FightOverEvent -= OnMobaGameFinished;
            fightManager.FightOverEvent += OnMobaGameFinished;
        }

        void OnMobaGameFinished(object sender, FightOverEventArgs e)
        {
            // Unsubscribed so each fight is counted once. OnPlayerReady subscribes again for the
            // next match.
            fightManager.FightOverEvent -= OnMobaGameFinished;

            GameCount--;

            // Example: with GameCount 2, the first fight leaves the match with 1 game remaining,
            // and the second ends the process at 0.
            if (GameCount < 1)
            {
                EndApp(CancellationToken).FireAndForgetTask();
            }
            else
            {
                GotoHUB(CancellationToken).FireAndForgetTask();
            }
        }

        async Task GotoHUB(CancellationToken ct)
        {
            // Pauses one second before leaving the match.
            await Wait(1);
            //leave match
            World.GetGlobalComponent<GameMatchmakingComponent>().StopUpdateLobby();

            World.GetGlobalComponent<GameClientComponent>().NativeStopAutomatch(true, false);
            World.GetGlobalComponent<GameClientComponent>().SendResumeTSServer(false, "");
        }

        async Task EndApp(CancellationToken ct)
        {
            await Wait(15);
            // Terminates the process outright after a 15-second delay.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        int GetRandomTimeMs(int minSec, int maxSec)
        {
            // Random.Next excludes the upper bound, so (2, 5) yields 2000, 3000 or 4000 ms.
            return random.Next(minSec, maxSec) * 1000;
        }

        async Task Wait(int minDuration, int maxDuration)
        {
            await Task.Delay(GetRandomTimeMs(minDuration, maxDuration));
        }

        async Task Wait(int duration)
        {
            // Duration is in seconds.
            await Task.Delay(duration * 1000);
        }
    }
}
