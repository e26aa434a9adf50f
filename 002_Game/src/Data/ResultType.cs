namespace Game.Data
{
    /// <summary>
    /// The outcome of a test
    /// </summary>
    public enum ResultType
    {
        Undefined,
        Pass,
        Fail,
        Timeout,
        Crash,
        CannotRun,
        /// <summary>
        /// Count must stay last so that it equals the number of results.
        /// </summary>
        Count
    }
}
