namespace UserInterface.Bridges.Setting
{
    /// <summary>
    /// Set to the type of language you are to handle from what the service returns from Service Key: [s_current_language_id].
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// Count stays last and equals the number of supported languages.
        /// </summary>
        English,
        Chinese,
        Count
    }
}
