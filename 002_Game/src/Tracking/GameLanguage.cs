/*
 * Language ids, each set explicitly and mostly consecutive from 125368 upward.
 */
namespace Game.Tracking
{
    public enum GameLanguage
    {
        FRENCH = 125368,
        SPANISH = 125369,
        GERMAN = 125370,
        JAPANESE = 125371,
        ITALIAN = 125372,
        CHINESESIMPLIFIEDMANDARIN = 125373,
        DUTCH = 125374,
        PORTUGUESE = 125375,
        RUSSIAN = 125376,
        KOREAN = 125377,
        SWEDISH = 125378,
        CHINESETRADITIONALCANTONESE = 125379,
        ENGLISH = 125380,
        NORWEGIAN = 125381,
        ARABICMODERNSTANDARD = 125382,
        POLISH = 125383,
        DANISH = 125384,
        TURKISH = 125385,
        PORTUGAL_PORTUGUESE = 125386,
        HEBREW = 125387,
        GREEK = 125388,
        FINNISH = 125389,
        UKRAINIAN = 125390,
        THAI = 125391,
        CZECH = 125392,
        /// <summary>
        /// INDONESIAN is 125394 and no member holds 125393, so the values cannot be treated as an
        /// unbroken range; no member is zero either.
        /// </summary>
        INDONESIAN = 125394,
    }
}
