/*
 * Runs a single performance measurement when the game is started for automated tests, and reports
 * it over a local TCP socket. OnCreate starts a server that waits for one client. OnUpdate waits
 * until five seconds of time have accumulated, then fills the shared results object and sets
 * sendResult. The server polls that flag, writes the results as one JSON line and then kills the
 * process. The fast-access members map field keys to numeric tokens and use those tokens to read
 * and write the same fields.
 */
using System;
using System.Net.Sockets;
using System.IO;
using System.Threading.Tasks;
using Ixtarex.Util;
using Ixtarex.Engine;
using Newtonsoft.Json;
using System.Diagnostics;
using Ixtarex.Aspects;
using System.Collections.Generic;

namespace Game
{

    /// <summary>
    /// Serialized as the JSON reply. LoadingTime is in whole seconds; the other three values are
    /// copied from the world's render statistics.
    /// </summary>
    public class AutomatedTestsResults
    {
        public int LoadingTime { get; set; }
        public int DrawCalls { get; set; }
        public int FPS { get; set; }
        public int Triangles { get; set; }
    }

    [Ixtarex.Engine.Component("Game Specific/Tests/Automated Tests")]
    class AutomatedTestsComponent : Ixtarex.Engine.Component, IFastAccess
    {       
        /// <summary>
        /// Built on the first call to cio and shared by every instance. It maps a class-and-field
        /// key to a token from 1 to 6.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        private AutomatedTestsResults results = new AutomatedTestsResults();
        /// <summary>
        /// Set in the constructor, so LoadingTime counts from component construction to the first
        /// measurement.
        /// </summary>
        private DateTime loadingStartTime;
        private Time totalUpdatedTime = Time.Zero;
        private bool firstUpdate = true;
        /// <summary>
        /// Cleared by the first measurement, so OnUpdate measures once unless SetFastValue sets
        /// this flag again.
        /// </summary>
        private bool enableTest = true;
        /// <summary>
        /// Written by the update path and polled by the Server task. Once it is true, the server
        /// sends the results and ends the process.
        /// </summary>
        private bool sendResult = false;
               
        public AutomatedTestsComponent()
        {
            loadingStartTime = DateTime.Now;
        }

        protected override void OnCreate()
        {
            // The server starts only under the automated-tests argument. Server runs synchronously
            // up to its first await, which binds the listener, and then hands its Task back here.
            if (GameApplication.Instance.Args.AutomatedTests)
            {
                Enabled = true;
                Server().FireAndForgetTask();
            }
        }

        public override void OnUpdate()
        {
            totalUpdatedTime += GameApplication.Instance.ApplicationDeltaTime;

            // Nothing is measured until five seconds of application time have built up. At about
            // 16.7 ms per frame that is roughly 300 updates.
            if (totalUpdatedTime < Time.FromSeconds(5.0f))
                return;

            // Each measurement returns whether to repeat. Both return false, so the loop body runs
            // once and later updates skip the loop entirely.
            while (enableTest)
            {
                if (GameApplication.Instance.Args.MemoryMonitor)
                {
                    enableTest = MeasureMemory();
                }
                else
                {
                    enableTest = MeasurePerformance();
                }                
            }            
        }

        private bool MeasurePerformance()
        {
            // Loading time is taken only on the first measurement and truncated to whole seconds,
            // so 7.9 s since construction becomes 7.
            if (firstUpdate)
            {
                results.LoadingTime = (int)(DateTime.Now - loadingStartTime).TotalSeconds;
                firstUpdate = false;
            }

            results.DrawCalls = World.RenderStats.DrawCalls;
            results.FPS = World.RenderStats.FPS;
            results.Triangles = World.RenderStats.Triangles;

            // This must follow the field writes, because the server serializes results as soon as
            // it sees the flag.
            sendResult = true;
            return false;
        }

        private bool MeasureMemory()
        {
            return false;
        }

        /// <summary>
        /// Connects to a listener on local port 60000, sends one "ping" line, waits for one reply
        /// line and then closes the connection.
        /// </summary>
        [Verb]
        public async void Connect()
        {
            var client = new TcpClient();
            await client.ConnectAsync("127.0.0.1", 60000);
            var stream = client.GetStream();
            var reader = new StreamReader(stream);
            var writer = new StreamWriter(stream);

            await writer.WriteLineAsync("ping");
            writer.Flush();

            var response = await reader.ReadLineAsync();

            stream.Close();
            client.Close();
        }

        private async Task Server()
        {
            // Listens on loopback only and accepts a single client, then never calls Accept again.
            var listener = new TcpListener(System.Net.IPAddress.Loopback, GameApplication.Instance.Args.AutomatedTestsPort.Value);
            listener.Start();
            var client = await listener.AcceptTcpClientAsync();
            var stream = client.GetStream();
            var reader = new StreamReader(stream);
            var writer = new StreamWriter(stream);

            // Polls once per second until a measurement sets sendResult. The accepted client stays
            // connected while it waits.
            while (!sendResult)
            {
                await Task.Delay(1000);
            }

            var result = JsonConvert.SerializeObject(results);
            await writer.WriteLineAsync(result);
            await writer.FlushAsync();

            stream.Close();
            client.Close();
            listener.Stop();

            // Ends the game process right after the reply is flushed, so nothing runs after the
            // results are sent.
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// At level 0 this writes one of this class's six fields by token; a higher level is passed
        /// to the base class with the level reduced by one. An unknown token at level 0 throws
        /// FastAccessException, and a value of the wrong type fails on the cast.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
         if (level != 0) {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            switch (token) {
                case 1:
                    this.results = ((Game.AutomatedTestsResults)(value));
                    return;
                case 2:
                    this.loadingStartTime = ((System.DateTime)(value));
                    return;
                case 3:
                    this.totalUpdatedTime = ((Ixtarex.Engine.Time)(value));
                    return;
                case 4:
                    this.firstUpdate = ((bool)(value));
                    return;
                case 5:
                    this.enableTest = ((bool)(value));
                    return;
                case 6:
                    this.sendResult = ((bool)(value));
                    return;
                default:
                    throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }

        /// <summary>
        /// Mirrors SetFastValue: at level 0 it returns the field for the token, and otherwise it
        /// defers to the base class one level down.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
         if (level != 0) {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            switch (token) {
                case 1:
                    return this.results;
                case 2:
                    return this.loadingStartTime;
                case 3:
                    return this.totalUpdatedTime;
                case 4:
                    return this.firstUpdate;
                case 5:
                    return this.enableTest;
                case 6:
                    return this.sendResult;
                default:
                    throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }


        /// <summary>
        /// Resolves a class-and-field key to a token and builds the map lazily. Because the method
        /// is static and Synchronized, concurrent first calls are serialized, so the map is built
        /// once.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int cio(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) {
            if ((null == Game.AutomatedTestsComponent.__FastAccessMap)) {
                Game.AutomatedTestsComponent.__FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(6) {
                        {
                            new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.AutomatedTestsComponent", "results"),
                            1},
                        {
                            new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.AutomatedTestsComponent", "loadingStartTime"),
                            2},
                        {
                            new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.AutomatedTestsComponent", "totalUpdatedTime"),
                            3},
                        {
                            new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.AutomatedTestsComponent", "firstUpdate"),
                            4},
                        {
                            new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.AutomatedTestsComponent", "enableTest"),
                            5},
                        {
                            new Ixtarex.Aspects.FastTokenKey("[Game.dll]Game.AutomatedTestsComponent", "sendResult"),
                            6}};
            }
            int token;
            if (!Game.AutomatedTestsComponent.__FastAccessMap.TryGetValue(fastTokenKey, out token)) {
                // Keys not in this class's map are passed to the base component with the level
                // raised by one.
                token = Ixtarex.Engine.Component.__ne3d4c169e652bd281002979e(fastTokenKey, (level + 1));
            }
            else {
                // Known keys carry the level in the high bits. For example, sendResult at level 2
                // gives 6 | (2 << 24) = 33554438.
                token = (token | (level << 24));
            }
            return token;
        }
    }

}
