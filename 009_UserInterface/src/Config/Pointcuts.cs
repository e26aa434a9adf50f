/*
 * Lists pointcut identifiers as string constants, each value beginning with pointcut_.
 */
namespace UserInterface.Config
{
    public class Pointcuts
    {
        #region Constants
        public const string ENDMISSION_DOUBLE_REWARD = "pointcut_endmission_double_reward";
        public const string LOADING_SCREEN = "pointcut_loading_screen";
        /// <summary>
        /// The value names a skipped challenger, not a rival refresh.
        /// </summary>
        public const string REFRESH_RIVAL = "pointcut_skip_challenger";
        public const string REFRESH_BLACKMARKET = "pointcut_blackmarket_refresh";
        public const string RETURN_TO_MAINMENU = "pointcut_return_to_mainmenu";
        public const string XP_BOOST = "pointcut_xp_boost";
        #endregion
    }
}
