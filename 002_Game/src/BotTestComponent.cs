/*
 * Runs an automated metagame bot on a client started with a "-BotTest" argument, optionally
 * configured by a JSON file named in the next argument. OnStart reads the settings and launches
 * Test once; TestMetagame then loops MenuTransaction until the sum of requested waits reaches
 * maxDuration, and the process is killed afterwards. Each transaction either pops a queued request
 * from pendingTransaction or draws a random one. Result handlers push follow-up requests onto that
 * stack, so the follow-ups run before any further random picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using System.IO;
using Newtonsoft.Json;
using Ixtarex.Aspects;
using Status = Game.UserInterfaceRequestResponse.RequestStatus;

namespace Game
{
    [Component("Game Specific/Tests/Bot Test", false)]
    class BotTestComponent : Component, IFastAccess
    {
        /// <summary>
        /// Time budget for the bot loop, in milliseconds; the default of 3600 * 1000 = 3,600,000 ms
        /// is one hour.
        /// </summary>
        int maxDuration = 3600//s
                        * 1000;//ms

        int duration = 0;//ms

        Random random = new Random();
        /// <summary>
        /// Requests queued by result handlers. Because it is a stack, the last request pushed runs
        /// first.
        /// </summary>
        Stack<BotTaskRequest> pendingTransaction = new Stack<BotTaskRequest>();

        /// <summary>
        /// Bounds in seconds for the pause after each transaction.
        /// </summary>
        int transactionMinWaitingTime = 3;
        int transactionMaxWaitingTime = 12;
        /// <summary>
        /// Bounds in seconds for the pause after a started mission; the JSON gives them in minutes.
        /// </summary>
        int missionMinWaitingTime = 180;//s
        int missionMaxWaitingTime = 300;//s

        string gachaId = "Rare";

        /// <summary>
        /// Percent chances for the mid and fast fake-interrupt lengths; the remainder selects the
        /// long one.
        /// </summary>
        int MidInterruptPCT = 10;
        int FastInterruptPCT = 85;

        PlayerProfileComponent profile;
        bool withFakeInterrupt = false;

        /// <summary>
        /// random.Next excludes its upper bound, so the +1 makes maxSec reachable; for example, (3,
        /// 12) yields 3000 to 12000 ms in whole seconds.
        /// </summary>
        private int GetNextMSWaitingTime(int minSec, int maxSec)
        {
            return random.Next(minSec,maxSec+1) * 1000;//ms
        }

        public override void OnStart()
        {
            random = new Random(DateTime.UtcNow.Millisecond);
            string[] args = GameApplication.Instance.Args.Args;

            // Only a client qualifies, and only when "-BotTest" is found after position 0; a
            // following argument that does not start with "-" is taken as the config path.
            int index = args.IndexOf("-BotTest");
            string file = "";
            if (!World.IsServer() && index > 0)
            {
                index++;
                if (args.Length > index && !args[index].StartsWith("-"))
                {
                    file = args[index];

                    if (TalrolinStream.Exists(file))
                    {
                        try
                        {                              
                            // Any exception here is swallowed, so settings read before the failure
                            // keep their new values and the rest keep their defaults.
                            JObject json = JObject.Load(new JsonTextReader(new StringReader(AssetStream.ReadAllText(file, true))));

                            if (!json["maxDuration"].IsNullOrEmpty())
                            {
                                // JSON minutes become milliseconds; for example, 30 gives 30 * 60
                                // * 1000 = 1,800,000.
                                maxDuration = json.SafeGetInt("maxDuration", 0) * 60//m
                                * 1000;//ms
                            }

                            if ( !json["transactionMinWaitingTime"].IsNullOrEmpty())
                            {
                                transactionMinWaitingTime = json.SafeGetInt("transactionMinWaitingTime", 0);//s 
                            }

                            if (!json["transactionMaxWaitingTime"].IsNullOrEmpty())
                            {
                                transactionMaxWaitingTime = json.SafeGetInt("transactionMaxWaitingTime", 0);//s 
                            }

                            if (!json["missionMinWaitingTime"].IsNullOrEmpty())
                            {
                                missionMinWaitingTime = json.SafeGetInt("missionMinWaitingTime", 0) * 60;
                            }

                            if (!json["missionMaxWaitingTime"].IsNullOrEmpty())
                            {
                                missionMaxWaitingTime = json.SafeGetInt("missionMaxWaitingTime", 0) * 60;
                            }

                            if (!json["gachaId"].IsNullOrEmpty())
                            {
                                gachaId = json.SafeGetString("gachaId", "");
                            }

                            if (!json["withFakeInterrupt"].IsNullOrEmpty())
                            {
                                // The two percentages are read only when withFakeInterrupt is
                                // present, falling back to 10 and 85.
                                withFakeInterrupt = json.SafeGetBool("withFakeInterrupt", false);
                                MidInterruptPCT = json.SafeGetInt("MidInterruptPCT", 10);
                                FastInterruptPCT = json.SafeGetInt("FastInterruptPCT", 85);
                            }
                        }
                        catch (Exception) { }

                    }
                }

                Enabled = true;
                // Guards against starting a second bot loop if OnStart runs again.
                if (!testInProgress)
                {
                    testInProgress = true;
                    Test(CancellationToken).FireAndForgetTask();
                }
            }
        }

        bool testInProgress = false;

        private async Task WaitCondition(Func<bool> condition, CancellationToken ct)
        {
            while (!condition())
            {
                await Task.Delay(1000);
            }
        }

        async Task Test(CancellationToken ct)
        {
            // Local storage is disabled, when that component exists, before the bot starts.
            LocalStorageComponent ls = World.GetGlobalComponent<LocalStorageComponent>();
            if (ls != null)
            {
                ls.Enabled = false;
            }
            await Task.Yield();

            using (var t = new ScopedTest("Test"))
            {
                using (var t2 = new ScopedTest("Metagame"))
                {
                    await TestMetagame(ct);
                }
            }
            
            // Ends the process once the metagame loop has used up its time budget.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        async Task TestMetagame(CancellationToken ct)
        {
            profile =  await World.Profile?.GetUserComponentAsync<PlayerProfileComponent>(ct);

            // Two startup pauses, of 0 to 10 s and then 1 to 2 s, which also count against the
            // budget.
            await Wait(ct, GetNextMSWaitingTime(0,10));

            await Wait(ct, GetNextMSWaitingTime(1, 2));
         
            // duration grows only through Wait, so time spent inside tasks or fake interrupts does
            // not count toward maxDuration.
            while (duration < maxDuration)
            {
                await MenuTransaction(ct);
            }
        }

        /// <summary>
        /// Adds the requested delay to duration before waiting, so the budget is charged even if
        /// the delay ends early.
        /// </summary>
        async Task Wait(CancellationToken ct, int durationMs)
        {
            duration += durationMs;
            await Task.Delay(durationMs);
        }

        BotTaskRequest currentBotTaskRequest;

        /// <summary>
        /// The random pick covers only the values before LastBotTaskRequest. The values after it
        /// are reached only when something is pushed onto pendingTransaction.
        /// </summary>
        public enum BotTaskRequest
        {
            PowerUpHeroTask,
            StartGachaTask,
            StartMissionTask,
            FakeInterrupt,
            LastBotTaskRequest,
            StartDebugAddCurrencyTask,
            StartDebugAddEnergyTask,
            EndMissionSatck,
        }

        /// <summary>
        /// Measures the time between construction and disposal of a scope.
        /// </summary>
        class ScopedTest : IDisposable
        {
            private string name;
            private DateTime start;

            public ScopedTest(string name)
            {
                this.name = name;
                start = DateTime.UtcNow;
            }

            public void Dispose()
            {
                var seconds = (DateTime.UtcNow - start).TotalSeconds;
            }
        }

        async Task MenuTransaction(CancellationToken ct)
        {
            // A queued request takes priority. Otherwise the pick is random.Next(0, 4), one of the
            // first four enum values.
            currentBotTaskRequest = (BotTaskRequest)(pendingTransaction.Count > 0 ? (int)pendingTransaction.Pop() : random.Next(0, (int)BotTaskRequest.LastBotTaskRequest));
            switch (currentBotTaskRequest)
            {
                case BotTaskRequest.FakeInterrupt:
                    if (withFakeInterrupt)
                    {
                        int iDuration = 0;
                        // rndVal is 0 to 99. With the defaults, values below 10 give a 40 to 69 s
                        // pause, 10 to 94 give 4 to 9 s, and 95 to 99 give 70 to 119 s.
                        int rndVal = random.Next(0, 100);
                        if (rndVal < MidInterruptPCT)
                        {
                            iDuration = random.Next(40, 70) * 1000;
                        }
                        else if (rndVal < (MidInterruptPCT + FastInterruptPCT))
                        {
                            iDuration = random.Next(4, 10) * 1000;
                        }
                        else if (rndVal < 100)
                        {
                            iDuration = random.Next(70, 120) * 1000;
                        }

                        // This blocks the calling thread rather than awaiting.
                        System.Threading.Thread.Sleep(iDuration);
                    }

                    break;
                
                case BotTaskRequest.PowerUpHeroTask:
                    // Power-up needs at least two heroes: it targets the first hero and consumes
                    // the last. With fewer heroes, the bot queues a gacha pull and then a retry;
                    // Gacha is pushed last, so it pops first.
                    if (profile.Heroes.Count > 1)
                    {
                        List<int> materials = new List<int>();
                        materials.Add(profile.Heroes.Last().Instance);
                        await profile.PowerUpHeroTask(ct, profile.Heroes.FirstOrDefault().Instance, materials, PowerUpHeroTaskResultHandler);
                    }
                    else
                    {
                        pendingTransaction.Push(BotTaskRequest.PowerUpHeroTask);
                        pendingTransaction.Push(BotTaskRequest.StartGachaTask);
                    }
                    break;
                
                case BotTaskRequest.StartGachaTask:
                    string id = gachaId;
                    // If the configured gacha is not visible, the first visible one is used. When
                    // none is visible, the id stays empty and the step is skipped.
                    if (profile.VisibleGachas.FirstOrDefault(_ => _.Id == id) == null)
                    {
                        id = profile.VisibleGachas.FirstOrDefault()?.Id ?? "";
                    }

                    if (!string.IsNullOrEmpty(id))
                    {
                        await profile.StartGachaTask(ct, id, 0, StartGachaTaskResultHandler);
                    }
                    break;

                case BotTaskRequest.StartMissionTask:
                    {
                        List<int> materials = new List<int>();
                        materials.Add(profile.Heroes.FirstOrDefault().Instance);
                        // Starts mission "1","1" on Normal difficulty, with the first hero as the
                        // team, as a fake debug-redirected level.
                        await profile.StartLevel(ct, Difficulty.Normal, string.Empty, StartMissionResultHandler, LevelType.Mission, "1", "1", materials, leaderTraitIdx: 0, redirection: MissionRedirection.Debug, isFake: true);
                    }

                    // If StartMissionResultHandler has already pushed EndMissionSatck, the bot
                    // waits a mission-length pause so that the end request comes after a plausible
                    // play time.
                    if (pendingTransaction.Count > 0 && pendingTransaction.Peek() == BotTaskRequest.EndMissionSatck)
                    {
                        await Wait(CancellationToken, GetNextMSWaitingTime(missionMinWaitingTime, missionMaxWaitingTime));
                    }

                    break;

                ///this is NOT a TransactionTask, handle here because the EndMissionSatck is an automatism
                case BotTaskRequest.EndMissionSatck:

                        EndMissionArgs endMission = new EndMissionArgs();
                        // Chooses one of the first three MissionResult.Status values at random.
                        endMission.Status = (MissionResult.Status)random.Next(0, 3); 
                        endMission.PlayAnimation = false;
                        endMission.TutoFailId = "";
                        await profile.EndMission(endMission, ct, null);

                    break;
            }

            // Every transaction, including ones skipped or not handled by any case, is followed by
            // this pause.
            await Wait(ct, GetNextMSWaitingTime(transactionMinWaitingTime, transactionMaxWaitingTime));
        }

        void StartMissionResultHandler(StartMissionResult obj)
        {
            // When energy runs out, AddEnergy is pushed after the retry so that it runs first. On
            // success, ending the mission is queued as the next request.
            if (obj.SubStatus == StartMissionStatus.NotEnoughEnergy)
            {
                pendingTransaction.Push(BotTaskRequest.StartMissionTask);
                pendingTransaction.Push(BotTaskRequest.StartDebugAddEnergyTask);
            }
            else if(obj.SubStatus == StartMissionStatus.Success)
            {
                pendingTransaction.Push(BotTaskRequest.EndMissionSatck);
            }
        }

        void GenericResultHandler(UserInterfaceRequestResponse obj)
        {
            if (obj.Status == Status.Failure)
            {
                
            }
        }


        void EvolveHeroTaskResultHandler(EvolutionUserInterfaceRequestResponse obj)
        {
            // On a currency shortfall, the retry is queued behind a currency top-up, which pops
            // first.
            if (obj.Status != Status.OK && obj.SubStatus == EvolutionStatus.NotEnoughCurrency)
            {
                pendingTransaction.Push(BotTaskRequest.PowerUpHeroTask);
                pendingTransaction.Push(BotTaskRequest.StartDebugAddCurrencyTask);
            }
        }

        void PowerUpHeroTaskResultHandler(PowerUpUserInterfaceRequestResponse obj)
        {
            // Same retry pattern for power-up: the currency top-up runs first, then
            // PowerUpHeroTask is attempted again.
            if (obj.Status != Status.OK && obj.SubStatus == PowerUpStatus.NotEnoughCurrency)
            {
                pendingTransaction.Push(BotTaskRequest.PowerUpHeroTask);
                pendingTransaction.Push(BotTaskRequest.StartDebugAddCurrencyTask);
            }
        }

        void StartGachaTaskResultHandler(GachaUserInterfaceRequestResponse obj)
        {
            // A gacha pull that fails for lack of currency is retried after a currency top-up.
            if (obj.Status != Status.OK && obj.SubStatus == GachaStatus.NotEnoughCurrency)
            {
                pendingTransaction.Push(BotTaskRequest.StartGachaTask);
                pendingTransaction.Push(BotTaskRequest.StartDebugAddCurrencyTask);
            }
        }
    }
}
