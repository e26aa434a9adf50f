namespace Game.Data
{
    /// <summary>
    /// a Test flow describes different steps that a test can go through
    /// </summary>
    public enum TestFlow
    {
        NotRelevant,
        WillNotRun,

        LoadingRequired,
        Pending,
        Starting,
        LoadingLevel,
        PostStart,
        SpawningParty,
        LoadedLevel,
        RootCreated,
        Ready,


        Running,
        Finished,        
        InterTest,
        Saving,

        Crashed,
        GlobalTimeout,
        Timeout,
        RestartNeeded,
        Exiting,

        /// <summary>
        /// Count is the number of flow steps and must stay last.
        /// </summary>
        Count,
    }
}
