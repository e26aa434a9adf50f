/*
 * Holds fixed UI numbers: bar and chat heights, two animation durations, an input blocker color,
 * font names, a root name, and a master rectangle from the engine's geometry types.
 */
using Ixtarex.Engine.UI.Flash.Geom;

namespace UserInterface.Config
{
    public class Global
    {
        public const float FreemiumBarHeight = 102f;

        /// <summary>The fonts the UI names.</summary>
        public static class FontTypes
        {
            public const string BebasNeue = "BebasNeue";
            public const string Roboto = "Roboto";
        }

        public const float MinimizedChatHeight = 54f;
        public const float AnimationDurationDefault = 300f;
        public const float AnimationDurationClaim = 1500f;
        public const uint InputBlockerColor = 0x1C1F34;

        public readonly static string RootName = "root";

        /// <summary>
        /// Spans 2048 by 1154 from the origin, a width-to-height ratio of about 1.77.
        /// </summary>
        public readonly static Rectangle Master = new Rectangle(0, 0, 2048, 1154);
    }
}
