/*
 * Game modes that chat can be scoped to, with explicit values 0 through 4.
 */
namespace UserInterface.Bridges.Chat
{
    public enum ChatGameMode
    {
        Default = 0,
        MOBA = 1,
        Coop = 2,
        Guild = 3,
        Guildwar = 4,
    }
}
