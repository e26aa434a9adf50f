/*
 * Exception carrying only a reason message, usable just within this assembly.
 */
using System;

namespace Game
{
    internal class KillAppException : Exception
    {
        internal KillAppException(string reason)
            : base(reason)
        {
        }
    }
}
