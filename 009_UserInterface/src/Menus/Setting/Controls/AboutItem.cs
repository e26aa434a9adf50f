using Ixtarex.Util;
using UserInterface.Components.Attributes;

namespace UserInterface.Menus.Setting.Controls
{
    /// <summary>
    /// The kind of list that is to be shown when entering into the About Screen
    /// </summary>
    internal enum AboutItem
    {
        /// <summary>
        /// Each item carries the string id used for its label.
        /// </summary>
        [String(id = "s_tnc_privacylink")]
        Privacy = 0,
        [String(id = "s_tnc_termslink")]
        Terms,
        [String(id = "s_tnc_eulaink")]
        EULA,
        [String(id = "s_tnc_parentallink")]
        ParentalInfo,
        [String(id = "s_credits")]
        Credits,
        /// <summary>
        /// Cookies is last.
        /// </summary>
        [String(id = "s_tnc_cookielink")]
        Cookies,
    }
}
