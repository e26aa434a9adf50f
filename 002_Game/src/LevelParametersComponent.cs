/*
 * Holds per-level gameplay and HUD display settings as plain properties with defaults and no logic
 * of its own.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.OnlinePlatform;

namespace Game
{
    [Component("Gameplay/Level Parameters", false)]
    class LevelParametersComponent : Component
    {
         
        public bool GoldDrop { get; set; } = true;

        public bool RestrictFootstepSounds { get; set; } = true;

        /// <summary>
        /// Maximum distance from camera for displaying VXF effects in multiplayer.
        /// </summary>
        public float MultiplayerVXFDisplayMaxCameraDistance { get; set; } = -1;

        /// <summary>
        /// These three buff icon flags have no initializer, so each stays false unless a level sets
        /// it.
        /// </summary>
        public bool ShowAllyBuffIcons { get; set; }
        public bool ShowEnemyBuffIcons { get; set; }
        public bool ShowPlayerBuffIcons { get; set; }
        public HudHealthBarsComponent.HPBarVisibility ShowPlayerHPBar { get; set; } = HudHealthBarsComponent.HPBarVisibility.Always;
        /// <summary>
        /// Unlike the player and enemy bars, this has no initializer, so it starts at the enum's
        /// default value.
        /// </summary>
        public HudHealthBarsComponent.HPBarVisibility ShowAllyHPBars { get; set; }
        public HudHealthBarsComponent.HPBarVisibility ShowEnemyHPBars { get; set; } = HudHealthBarsComponent.HPBarVisibility.OnlyIfDamaged;
    }
}
