using System;
using Ixtarex.Engine;

namespace Game
{
    public static class PlayerProfileWorldExt
    {
        private static string[] ChinaDatacentersAndSilos = { "bdc", "chn", "bdb" };

        /// <summary>
        /// Check if we are in China, using the datacenter id.
        /// Return false if the datacenter is not valid.
        /// </summary>
        /// <param name="World"> world </param>
        /// <param name="default_value"> The default value if the response is null or could not be found </param>
        /// <returns> flag </returns>
        public static bool IsChina(this World World, bool default_value = false)
        {
            // The debug simulation flag overrides every datacenter check.
            if (GameApplication.Instance?.Settings?.GetComponent<GameDebugAppPreferenceComponent>()?.SimulateChinaBuild == true)
            {
                return true;
            }

            string datacenter = World?.OnlinePlatform?.Datacenter;

            if (string.IsNullOrEmpty(datacenter))
            {
                // Falls back to the datacenter id last saved locally when the online platform has
                // none yet.
                if (SaveStream.Exists("datacenter"))
                {
                    datacenter = SaveStream.ReadAllText("datacenter");
                }
            }

            if (!string.IsNullOrEmpty(datacenter))
            {
                // Exact, case-sensitive match against the listed ids.
                return Array.Exists(ChinaDatacentersAndSilos, x => x == datacenter);
            }
            else
            {
                // Reached only when neither the platform nor the saved file gives an id.
                return default_value;
            }
        }
    }
}
