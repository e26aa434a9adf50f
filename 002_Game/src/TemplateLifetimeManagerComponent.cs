/*
 * Records the process's peak private memory and frees templates and Collada databases when a scene
 * starts loading. Creation subscribes to the world's scene-loading event and to profile-loaded
 * events, and destruction removes both subscriptions. Freeing is held back until the main player
 * profile has loaded. The peak is kept across all instances and is only raised, never lowered.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
    public class TemplateLifetimeManagerComponent : Component
    {
        public static int MemoryPeak
        {
            get { return memoryPeak; }
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            World.LoadingScene += OnLoadingScene;
            World.AddHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);

            UpdateOnLoad = true;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            World.LoadingScene -= OnLoadingScene;
            World.RemoveHandler<ProfileComponent.ProfileEventArgs>(ProfileComponent.ProfileLoaded, ProfileLoaded);
        }

        void ProfileLoaded(Ixtarex.Util.IRoutedEventNode sender, ProfileComponent.ProfileEventArgs e)
        {
            PlayerProfileComponent mainProfile = e.Profile as PlayerProfileComponent;

            // Only the main profile sets the flag. Nothing in this class clears it, so once it is
            // set every later scene load can free memory.
            if (World.TS_IsMainProfile(mainProfile))
            {
                profileLoaded = true;
            }
        }

        void OnLoadingScene(object sender, EventArgs e)
        {
            // Nothing is freed when the level's template file equals the current level path.
            if (profileLoaded && World.CurrentLevelArguments.TemplateFile != World.CurrentLevelPath)
            {
                TemplateManager.Default.ReleaseAll();
                ColladaManager.ReleaseAllDatabases(true);
            }
        }

        public override void OnUpdate()
        {
            if (currentProcess == null)
            {
                currentProcess = System.Diagnostics.Process.GetCurrentProcess();
            }

            // Process caches its figures until Refresh is called, so without this call the peak
            // would stop rising after the first sample.
            currentProcess.Refresh();

            // The 64-bit size is capped at int.MaxValue so that it fits in an int.
            int memory = (int)Math.Min(currentProcess.PrivateMemorySize64, int.MaxValue);

            if (memoryPeak < memory)
            {
                memoryPeak = memory;
            }
        }

        private bool profileLoaded = default(bool);

        private System.Diagnostics.Process currentProcess = default(System.Diagnostics.Process);

        /// <summary>
        /// Because the field is static, MemoryPeak keeps its value after the component is
        /// destroyed.
        /// </summary>
        private static int memoryPeak = default(int);
    }
}
